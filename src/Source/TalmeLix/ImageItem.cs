/*
 * Shows a texture in a menu instead of text. It sizes itself by the texture's pixel width and
 * height at the item's X and Y, draws the texture at the given position, and passes NONE for both
 * select values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TalmeLix
{
    public class ImageItem : MenuItem
    {
        Texture2D Image;

        public ImageItem(Texture2D tex, string texName, int x, int y)
            : base(texName, "", "", "", "", x, y, (int)Menu.ESel.NONE, (int)Menu.ESel.NONE)
        {
            Image = tex;
        }

        public override Rectangle GetSize(SpriteFont font)
        {
            return new Rectangle(X, Y, Image.Width, Image.Height);
        }

        public override void Draw(SpriteBatch sprites, SpriteFont font, Vector2 pos, Color color)
        {
            sprites.Draw(Image, pos, color);
        }
    }
}
