/*
 * Draws the game's scenes with one SpriteBatch: full-screen backgrounds, the 64 by 64 figures from
 * DudeManager's two lists, a cursor and the score text. Textures come from ResourceCollector by a
 * path made of a folder plus a name or number. Every draw method opens and closes its own batch,
 * so none may be called while another batch on this SpriteBatch is open. LoadContent must run
 * before any of them.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using TalmeLix;

namespace AttentionConvention
{
    public class ConventionRenderer
    {
        /// <summary>
        /// The screen size feeds the back buffer size in ConventionGame and the layout sums in
        /// DudeManager.
        /// </summary>
        public static int ScreenWidth = 1280;
        public static int ScreenHeight = 720;
        public static int DudeWidth = 64;
        public static int DudeHeight = 64;

        public Texture2D CursorTexture;

        SpriteBatch Sprites;
        SpriteFont Font;

        public void LoadContent(ContentManager content, GraphicsDevice device)
        {
            Sprites = new SpriteBatch(device);
            Font = content.Load<SpriteFont>("Menu\\Courier12Font");
            // Relies on ResourceCollector having loaded its content already.
            CursorTexture = ResourceCollector.Get().GetTexture("Cursor");
        }

        public void DrawBackground(string name)
        {
            Sprites.Begin();
            Sprites.Draw(ResourceCollector.Get().GetTexture("Backgrounds\\" + name),
                new Rectangle(0, 0, ScreenWidth, ScreenHeight), Color.White);
            Sprites.End();
        }

        public void DrawDudes()
        {
            List<Dude> dudes = ConventionGame.DudeMan.Dudes;
            for (int xx = 0; xx < dudes.Count; xx++)
            {
                DrawDude(dudes[xx], (int)dudes[xx].X, (int)dudes[xx].Y);
            }
        }

        /// <summary>
        /// Layers are drawn in this order, all stretched to the same 64 by 64 rectangle at (x, y):
        /// the body for dude.Look (Look 2 reads Dudes\Dude2), then each item in list order, then
        /// the net on top.
        /// </summary>
        public void DrawDude(Dude dude, int x, int y)
        {
            Rectangle rect = new Rectangle(x, y, DudeWidth, DudeHeight);

            Sprites.Begin();
            Sprites.Draw(ResourceCollector.Get().GetTexture("Dudes\\Dude" + dude.Look), rect, Color.White);
            for (int xx = 0; xx < dude.Items.Count; xx++)
            {
                Sprites.Draw(ResourceCollector.Get().GetTexture("Items\\" + dude.Items[xx]), rect, Color.White);
            }
            if (dude.Netted)
            {
                Sprites.Draw(ResourceCollector.Get().GetTexture("Net"), rect, Color.White);
            }
            Sprites.End();
        }

        public void DrawSpace(int x, int y)
        {
            Sprites.Begin();
            Sprites.Draw(ResourceCollector.Get().GetTexture("Space"),
                new Rectangle(x, y, DudeWidth, DudeHeight), Color.White);
            Sprites.End();
        }

        public void DrawCursor(int x, int y)
        {
            Sprites.Begin();
            // The cursor is drawn at its texture's own size, with its top-left corner at (x, y).
            Sprites.Draw(CursorTexture, new Vector2(x, y), Color.White);
            Sprites.End();
        }

        public void DrawCrowd()
        {
            List<Dude> crowd = ConventionGame.DudeMan.Crowd;
            for (int xx = 0; xx < crowd.Count; xx++)
            {
                DrawDude(crowd[xx], (int)crowd[xx].X, (int)crowd[xx].Y);
            }
        }

        /// <summary>
        /// Unlike DrawDudes, this draws only each body texture, without items or net, and does it
        /// in a single batch.
        /// </summary>
        public void DrawClones()
        {
            List<Dude> dudes = ConventionGame.DudeMan.Dudes;

            Sprites.Begin();
            for (int xx = 0; xx < dudes.Count; xx++)
            {
                Sprites.Draw(ResourceCollector.Get().GetTexture("Dudes\\Dude" + dudes[xx].Look),
                    new Rectangle((int)dudes[xx].X, (int)dudes[xx].Y, DudeWidth, DudeHeight), Color.White);
            }
            Sprites.End();
        }

        public void DrawScore(int x)
        {
            DudeManager dudeMan = ConventionGame.DudeMan;
            // Text starts 100 pixels below the middle of the screen, which is 460 for a 720
            // height. Each further line is one font line lower.
            int y = ScreenHeight / 2 + 100;

            Sprites.Begin();
            Sprites.DrawString(Font, "Moneys snuck in: $" + dudeMan.MoneySnuck, new Vector2(x, y), Color.White);
            Sprites.DrawString(Font, "Moneys rejected: $" + dudeMan.MoneyRejected,
                new Vector2(x, y + Font.LineSpacing), Color.White);
            Sprites.DrawString(Font, "Moneys required: $" + DudeManager.MoneyRequired,
                new Vector2(x, y + Font.LineSpacing * 2), Color.White);
            Sprites.End();
        }
    }
}
