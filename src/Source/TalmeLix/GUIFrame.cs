/*
 * Draws a text panel: a border texture stretched over MenuRect, with DisplayText inset 8 pixels
 * from its top-left corner. Initialize must run before Draw, since it supplies the batch, texture
 * and font.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TalmeLix
{
    public class GUIFrame
    {
        public string Name = "";
        public string DisplayText = "";

        protected SpriteBatch Sprites;
        protected Texture2D BorderTex;
        protected SpriteFont Font;

        public Rectangle MenuRect;
        public Vector2 LineOffset;
        public Vector2 LineSize;
        public Vector2 DestPos;

        public virtual void Initialize(SpriteBatch sprites, Texture2D tex, SpriteFont font, Rectangle rect)
        {
            Sprites = sprites;
            BorderTex = tex;
            Font = font;
            MenuRect = rect;

            LineOffset = new Vector2(8, 8);
            LineSize = new Vector2(0, font.LineSpacing);
        }

        /// <summary>
        /// Empty hook for derived frames to override.
        /// </summary>
        public virtual void Reset()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
            Sprites.Begin();

            DrawMenuBackground(MenuRect, Color.White);

            DestPos.X = MenuRect.X + LineOffset.X;
            DestPos.Y = MenuRect.Y + LineOffset.Y;
            Sprites.DrawString(Font, DisplayText, DestPos, Color.White);

            Sprites.End();
        }

        /// <summary>
        /// Issues no Begin of its own, so it must be called inside an open batch, as Draw does.
        /// </summary>
        public void DrawMenuBackground(Rectangle rect, Color color)
        {
            Sprites.Draw(BorderTex, rect, color);
        }
    }
}
