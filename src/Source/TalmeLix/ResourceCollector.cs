/*
 * Caches textures by the string used to request them, loading each one at most once, either
 * through the content pipeline or straight from a file. LoadContent must run before any lookup,
 * and calling it again starts an empty cache. Content names and file paths share one dictionary,
 * so a string already used with one method returns the cached texture when passed to the other.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace TalmeLix
{
    public class ResourceCollector
    {
        private static ResourceCollector Self;

        private Dictionary<string, Texture2D> TexData;

        private ContentManager Content;
        private GraphicsDevice Device;

        private ResourceCollector()
        {
        }

        public static ResourceCollector Get()
        {
            if (Self == null)
            {
                Self = new ResourceCollector();
            }
            return Self;
        }

        public void LoadContent(ContentManager content, GraphicsDevice device)
        {
            Content = content;
            Device = device;

            TexData = new Dictionary<string, Texture2D>();
        }

        public Texture2D GetTexture(string contentName)
        {
            if (!IsTextureLoaded(contentName))
            {
                TexData[contentName] = Content.Load<Texture2D>(contentName);
            }
            return TexData[contentName];
        }

        public Texture2D GetTextureFromFile(string filename)
        {
            if (!IsTextureLoaded(filename))
            {
                TexData[filename] = Texture2D.FromFile(Device, filename);
            }
            return TexData[filename];
        }

        public bool IsTextureLoaded(string resourceName)
        {
            return TexData.ContainsKey(resourceName);
        }
    }
}
