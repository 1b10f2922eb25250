using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace TalmeLix
{
    public class ResourceCollector
    {
        private static ResourceCollector Self;

        private Dictionary<string, Texture2D> TexData;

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

        public Texture2D GetTexture(string contentName)
        {
            return null;
        }

        public Texture2D GetTextureFromFile(string filename)
        {
            return null;
        }

        public bool IsTextureLoaded(string resourceName)
        {
            return false;
        }
    }
}
