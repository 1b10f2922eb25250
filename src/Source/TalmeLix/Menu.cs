/*
 * Builds and runs a selectable list of menu items placed on a grid of selection coordinates. Items
 * get their positions as they are added, then AutoSize sizes and places the menu and any centered
 * items, so it must run after the last AddItem. Each frame Update reads the pad through the shared
 * PrevState and moves a cursor kept within CursorMaxX and CursorMaxY. It then returns the chosen
 * item, the DefaultItem on cancel, or null. While SubMenu is set, Update hands all input to it,
 * and Draw dims this menu and draws the submenu over it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AttentionConvention;

namespace TalmeLix
{
    public class Menu : GUIFrame
    {
        /// <summary>
        /// Negative values mark "place automatically" and "center" so they stay apart from real
        /// coordinates; AddItem and AutoSize replace them with pixel offsets.
        /// </summary>
        public enum EPos { AUTO = -1, CENTER = -2 };
        /// <summary>
        /// NONE on an axis matches any cursor value on that axis, and AUTO asks AddItem to assign a
        /// value.
        /// </summary>
        public enum ESel { NONE = -1, AUTO = -2 };

        /// <summary>
        /// When false, Draw never shows item descriptions, but GetDescription still returns them.
        /// </summary>
        public static bool AutoDescription = true;

        /// <summary>
        /// Passed by ref to the Utilities input checks on every Update. It is reset, with
        /// CursorSpeed set back to 0.1, after each choice so the next input starts fresh.
        /// </summary>
        Utilities.PadState PrevState;

        int CursorPosX;
        int CursorPosY;
        int CursorMaxX;
        /// <summary>
        /// -1 means there are no selectable rows yet, so the first item with an automatic row gets
        /// row 0.
        /// </summary>
        int CursorMaxY = -1;

        /// <summary>
        /// Limits only how many items Draw shows; Update and selection still consider every item.
        /// </summary>
        int MaxNumItems = 15;

        List<MenuItem> Items;

        /// <summary>
        /// Replaces the cancel item that Update returns when the back button is pressed, building
        /// it from the value the same way the constructor builds its "Break" default.
        /// </summary>
        public string DefaultAction
        {
            set
            {
                DefaultItem = new MenuItem("", value, "");
            }
        }
        MenuItem DefaultItem;

        public Menu PreviousMenu;//Set only for the menu that it is directly a submenu of
        public Menu SubMenu;//Set only for the menu with a submenu, doesn't need to be the direct descendent

        /// <summary>
        /// Box below the menu where the focused item's description is drawn.
        /// </summary>
        Rectangle DescriptionRect;

        public Menu()
            : base()
        {
            Items = new List<MenuItem>();
            // Cancel returns this item unless DefaultAction replaces it.
            DefaultItem = new MenuItem("", "Break", "");
        }

        public override void Initialize(SpriteBatch sprites, Texture2D tex, SpriteFont font, Rectangle rect)
        {
            // The description box set after the base setup is provisional, because AutoSize
            // replaces it with a 300 by 100 box centered under the menu.
            base.Initialize(sprites, tex, font, rect);

            //Set description to central as default
            DescriptionRect = new Rectangle(250, rect.Bottom, 300, 200);
        }

        /// <summary>
        /// Takes the bounding box of all item sizes, with the origin always included because the
        /// bounds start at zero, then resolves AUTO sizes and CENTER positions. For example, items
        /// reaching right 120 and bottom 60 with a LineOffset of (10, 8) give a width of 140 and a
        /// height of 76. The menu size has to be settled before items are centered, because their
        /// centering uses it.
        /// </summary>
        public void AutoSize()
        {
            int top = 0;
            int right = 0;
            int bottom = 0;
            int left = 0;
            
            for (int i = 0; i < Items.Count; ++i)
            {
                Rectangle r = Items[i].GetSize(Font);
                if (r.Left < left)
                {
                    left = r.Left;
                }
                if (r.Right > right)
                {
                    right = r.Right;
                }
                if (r.Top < top)
                {
                    top = r.Top;
                }
                if (r.Bottom > bottom)
                {
                    bottom = r.Bottom;
                }
            }

            //Size<0 automatically calculates the size based on menu items
            if (MenuRect.Width == (int)EPos.AUTO)
            {
                MenuRect.Width = right - left + (int)LineOffset.X * 2;
            }
            if (MenuRect.Height == (int)EPos.AUTO)
            {
                MenuRect.Height = bottom - top + (int)LineOffset.Y * 2;
            }

            //Just center it on screen
            if (MenuRect.X == (int)EPos.CENTER)
            {
                MenuRect.X = (ConventionRenderer.ScreenWidth-MenuRect.Width)/2;
            }
            if (MenuRect.Y == (int)EPos.CENTER)
            {
                MenuRect.Y = (ConventionRenderer.ScreenHeight-MenuRect.Height)/2;
            }

            for (int i = 0; i < Items.Count; ++i)
            {
                MenuItem item = Items[i];
                if (item.X == (int)EPos.CENTER)
                {
                    Rectangle r = item.GetSize(Font);
                    // Item X is an offset inside the menu, so centering uses the menu width and
                    // not the screen width.
                    item.X = (MenuRect.Width-r.Width)/2;
                }
                if (item.Y == (int)EPos.CENTER)
                {
                    Rectangle r = item.GetSize(Font);
                    item.Y = (MenuRect.Height - r.Height) / 2;
                }
            }

            // The 300-pixel box is centered under the menu by starting 150 pixels left of the
            // menu's middle.
            DescriptionRect = new Rectangle(MenuRect.X + MenuRect.Width/2 - 150, MenuRect.Bottom, 300, 100);
        }

        /// <summary>
        /// Puts the cursor back on the top-left cell and clears held input; the items and cursor
        /// bounds stay as they are.
        /// </summary>
        public override void Reset()
        {
            PrevState.Reset();
            PrevState.CursorSpeed = 0.1f;

            CursorPosX = 0;
            CursorPosY = 0;
        }

        /// <summary>
        /// Turns the item's AUTO and plain values into offsets inside the menu and grows the cursor
        /// bounds. An AUTO row stacks the item below those already added: with LineOffset.Y 8 and
        /// LineSize.Y 20, the third item gets Y = 8 + 20 * 2 = 48. CENTER values are left for
        /// AutoSize.
        /// </summary>
        public void AddItem(MenuItem item)
        {
            if (item.X != (int)EPos.CENTER)
            {
                if (item.X == (int)EPos.AUTO)
                {
                    item.X = 0;
                }
                item.X += (int)LineOffset.X;
            }
            if (item.Y != (int)EPos.CENTER)
            {
                if (item.Y == (int)EPos.AUTO)
                {
                    item.Y = (int)(LineOffset.Y + LineSize.Y * Items.Count);
                }
                else
                {
                    item.Y += (int)LineOffset.Y;
                }
            }
            if (item.SelectX == (int)ESel.AUTO)
            {
                // An AUTO column becomes NONE, so the item matches every cursor column.
                item.SelectX = (int)ESel.NONE;
            }
            if (item.SelectY == (int)ESel.AUTO)
            {
                // An automatic row comes after the highest row so far, including explicit rows,
                // because those also raise CursorMaxY below.
                ++CursorMaxY;
                item.SelectY = CursorMaxY;
            }
            if (item.SelectX > CursorMaxX)
            {
                CursorMaxX = item.SelectX;
            }
            if (item.SelectY > CursorMaxY)
            {
                CursorMaxY = item.SelectY;
            }

            Items.Add(item);
        }

        /// <summary>
        /// Rows above the removed item's row move down by one, and CursorMaxY drops by one. The
        /// cursor row is then taken modulo the new maximum. With rows 0 to 4 and the cursor on row
        /// 3, removing row 1 leaves a maximum of 3 and moves the cursor to row 0, while a cursor on
        /// row 2 stays put.
        /// </summary>
        public void RemoveItem(MenuItem item)
        {
            int removedIndex = item.SelectY;

            //This leaves selection index gaps
            //But that's what we want for this usage
            Items.Remove(item);

            //Shift all items down as if in a stack
            foreach (MenuItem i in Items)
            {
                if (i.SelectY > removedIndex)
                {
                    --i.SelectY;
                }
            }
            --CursorMaxY;

            //Clamp this at a step before we stepped off
            if (CursorMaxY > 0)
            {
                CursorPosY %= CursorMaxY;
            }
            else
            {
                CursorPosY = 0;
            }
        }

        /// <summary>
        /// The index is the position in the list, not a selection row.
        /// </summary>
        public MenuItem GetItem(int index)
        {
            return Items[index];
        }

        public void Clear()
        {
            Items.Clear();
            CursorPosX = 0;
            CursorPosY = 0;
            CursorMaxX = 0;
            // -1 brings back the empty state, so the next automatic row is 0 again.
            CursorMaxY = -1;
        }

        /// <summary>
        /// Call once per frame; it returns null while nothing is chosen. Down is checked before up
        /// and right before left, so each call moves at most one step on each axis.
        /// </summary>
        public MenuItem Update(GameTime gameTime)
        {
            if (SubMenu == null)
            {
                bool up, down, left, right;
                Utilities.CheckDirections(0, out left, out right, out up, out down, ref PrevState);

                if (down && CursorPosY < CursorMaxY)
                {
                    SoundManager.Get().PlaySound("blip1");
                    ++CursorPosY;
                }
                else if (up && CursorPosY > 0)
                {
                    SoundManager.Get().PlaySound("blip1");
                    --CursorPosY;
                }
                if (right && CursorPosX < CursorMaxX)
                {
                    SoundManager.Get().PlaySound("blip1");
                    ++CursorPosX;
                }
                else if (left && CursorPosX > 0)
                {
                    SoundManager.Get().PlaySound("blip1");
                    --CursorPosX;
                }

                bool p1, p2, p3, p4;
                Utilities.CheckButtons(0, out p1, out p2, out p3, out p4, ref PrevState);
                bool p1x, p2x, p3x, p4x;
                Utilities.CheckExtraButtons(0, out p1x, out p2x, out p3x, out p4x, ref PrevState);

                // Confirm takes precedence over cancel. The first item in list order that matches
                // the cursor on both axes wins, with NONE matching any value, but an item that is
                // NONE on both axes is never chosen.
                if (p1 || p1x)
                {
                    foreach (MenuItem i in Items)
                    {
                        if ((i.SelectX == CursorPosX || i.SelectX == (int)ESel.NONE) &&
                            (i.SelectY == CursorPosY || i.SelectY == (int)ESel.NONE) &&
                            (i.SelectX != (int)ESel.NONE || i.SelectY != (int)ESel.NONE))
                        {
                            // A non-empty Lock names a DataCollector flag that must be true. A
                            // locked item plays an error sound and the loop goes on, so a later
                            // matching item can still be returned.
                            if (i.Lock == "" || DataCollector.Get().GetBool(i.Lock))
                            {
                                SoundManager.Get().PlaySound("doubleblip");
                                PrevState.Reset();
                                PrevState.CursorSpeed = 0.1f;
                                return i;
                            }
                            else
                            {
                                SoundManager.Get().PlaySound("error2");
                            }
                        }
                    }
                }
                else if (p2 || p2x)
                {
                    // Cancel always returns DefaultItem, whose action is "Break" unless
                    // DefaultAction changed it.
                    SoundManager.Get().PlaySound("error2");
                    PrevState.Reset();
                    PrevState.CursorSpeed = 0.1f;
                    return DefaultItem;
                }

                return null;
            }
            else
            {
                // Menus form a chain, and only the deepest one, which has no SubMenu of its own,
                // handles input.
                return SubMenu.Update(gameTime);
            }
        }

        /// <summary>
        /// The whole menu is drawn in one immediate batch. The batch ends before the submenu draws,
        /// so the submenu appears on top.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Sprites.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            
            //Set Colors
            Color normalItemColor = Color.White;
            Color barColor = Color.Gray;
            Color bgColor = Color.White;
            // With a submenu open, this menu is drawn in grays to show that it is not active.
            if (SubMenu != null)
            {
                normalItemColor = Color.Gray;
                barColor = new Color(50, 50, 50);
                bgColor = barColor;
            }
            
            //Draw Menu Background
            DrawMenuBackground(MenuRect, normalItemColor);

            Color curColor = Color.Red;

            //Draw each line
            int maximum = Math.Min(MaxNumItems, Items.Count);
            for (int i = 0; i < maximum; ++i)
            {
                MenuItem item = Items[i];

                // NONE matches any cursor value here, so items that are NONE on both axes, such as
                // fixed labels, always take the highlight color.
                if ((item.SelectX == CursorPosX || item.SelectX == (int)ESel.NONE) &&
                    (item.SelectY == CursorPosY || item.SelectY == (int)ESel.NONE))
                {
                    curColor = bgColor;

                    // The description needs an exact match on at least one axis, so items that are
                    // NONE on both axes never show one.
                    if ((item.SelectX == CursorPosX || item.SelectY == CursorPosY) && item.Description != "" && AutoDescription)
                    {
                        DrawMenuBackground(DescriptionRect, normalItemColor);

                        Vector2 shift = LineOffset;
                        shift.X += DescriptionRect.Left;
                        shift.Y += DescriptionRect.Top;

                        // The text position is cut to whole pixels before drawing.
                        shift.X = (int)shift.X;
                        shift.Y = (int)shift.Y;

                        Sprites.DrawString(Font, item.Description, shift, bgColor);
                    }
                }
                else
                {
                    curColor = barColor;
                }

                // Item coordinates are offsets from the menu's top-left corner.
                DestPos.X = MenuRect.X + item.X;
                DestPos.Y = MenuRect.Y + item.Y;
                item.Draw(Sprites, Font, DestPos, curColor);
            }

            Sprites.End();

            if (SubMenu != null)
            {
                SubMenu.Draw(gameTime);
            }
        }
        
        /// <summary>
        /// Unlike Draw, this needs an exact row match. It returns the first such item's
        /// description, or an empty string when no item matches.
        /// </summary>
        public string GetDescription()
        {
            for (int i = 0; i < Items.Count; ++i)
            {
                if ((Items[i].SelectX == CursorPosX || Items[i].SelectX == (int)ESel.NONE) &&
                    (Items[i].SelectY == CursorPosY))
                {
                    return Items[i].Description;
                }
            }
            return "";
        }
    }
}
