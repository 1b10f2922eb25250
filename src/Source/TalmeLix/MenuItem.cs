/*
 * Holds one menu entry: its text, description, lock key, layout position and cursor-grid position.
 * It also keeps parallel lists of actions and their data, which start with one pair and can be
 * extended. Its size comes from measuring the text in the given font, placed at the item's current
 * X and Y, and drawing writes that text at the given position in the given colour.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TalmeLix
{
    public class MenuItem
    {
        public string Text;
        public string Description;
        public string Lock;

        public int X;
        public int Y;
        public int SelectX;
        public int SelectY;

        public List<string> Actions;
        public List<string> Datas;

        /// <summary>
        /// This shorter form leaves both position and selection on AUTO, with an empty description
        /// and lock.
        /// </summary>
        public MenuItem(string text, string action, string data)
            : this(text, action, data, "", "", (int)Menu.EPos.AUTO, (int)Menu.EPos.AUTO, (int)Menu.ESel.AUTO, (int)Menu.ESel.AUTO)
        {
        }

        public MenuItem(string text, string action, string data, string description, string lock_, int x, int y, int selX, int selY)
        {
            Text = text;
            Description = description;
            Lock = lock_;
            X = x;
            Y = y;
            SelectX = selX;
            SelectY = selY;

            // Both lists start with one entry each and must grow together, since action i goes
            // with data i.
            Actions = new List<string>();
            Actions.Add(action);
            Datas = new List<string>();
            Datas.Add(data);
        }

        public virtual Rectangle GetSize(SpriteFont font)
        {
            Vector2 size = font.MeasureString(Text);
            return new Rectangle(X, Y, (int)size.X, (int)size.Y);
        }

        public virtual void Draw(SpriteBatch sprites, SpriteFont font, Vector2 pos, Color color)
        {
            sprites.DrawString(font, Text, pos, color);
        }
    }
}
