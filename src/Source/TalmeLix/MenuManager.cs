/*
 * Loads menus and frames described in an XML file and keeps them for lookup by name through a
 * single shared instance. LoadContent must run first, because it stores the content manager,
 * sprite batch, default font and default border texture that every loaded menu and frame is
 * initialized with. LoadMenus reads the file element by element. It starts a new Menu at each Menu
 * element and attaches the Item, ActionElement and Image elements that follow to the most recent
 * menu or item. Each menu is auto-sized only when the next Menu element begins or the file ends,
 * so all of its items are present by then.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml;

namespace TalmeLix
{
    public class MenuManager
    {
        /// <summary>
        /// Created on the first Get and shared after that; Get does no locking.
        /// </summary>
        private static MenuManager Self;
        /// <summary>
        /// GetMenu searches this list in load order, so the first menu with a given name wins.
        /// </summary>
        private List<Menu> LoadedMenus;
        private List<GUIFrame> LoadedFrames;

        private SpriteBatch Sprites;
        private Texture2D MenuTex;
        private SpriteFont Font;
        private ContentManager Content;
        int ViewportWidth;
        int ViewportHeight;

        private MenuManager() { }

        public static MenuManager Get()
        {
            if (Self == null)
            {
                Self = new MenuManager();
            }
            return Self;
        }

        /// <summary>
        /// Calling this again replaces both lists, dropping everything loaded before. The font and
        /// border loaded here are defaults, which a Font or Border attribute overrides for one menu
        /// or frame.
        /// </summary>
        public void LoadContent(ContentManager content, GraphicsDevice device)
        {
            Content = content;

            LoadedMenus = new List<Menu>();
            LoadedFrames = new List<GUIFrame>();

            Sprites = new SpriteBatch(device);
            Font = content.Load<SpriteFont>("Menu\\Courier12Font");
            MenuTex = content.Load<Texture2D>("Menu\\WhiteMenu2");

            ViewportWidth = device.Viewport.Width;
            ViewportHeight = device.Viewport.Height;
        }

        /// <summary>
        /// Attributes are handled in the order they appear. Numbers go through Convert.ToInt32,
        /// which throws FormatException on anything that is not a number, so only the words Center
        /// and Auto are accepted where checked. Clearing the resolver keeps the reader from
        /// fetching external resources the file refers to.
        /// </summary>
        public void LoadMenus(string filename)
        {
            XmlTextReader reader = new XmlTextReader(filename);
            reader.XmlResolver = null;

            Menu curMenu = null;
            MenuItem curItem = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "Menu")
                    {
                        // The previous menu is finished by now, since all of its items came before
                        // this Menu element, so it can be sized.
                        if (curMenu != null)
                        {
                            curMenu.AutoSize();
                        }
                        curMenu = new Menu();

                        // Attributes that are left out stay zero, so a menu without Width and
                        // Height keeps a zero size instead of being sized automatically.
                        Rectangle rect = new Rectangle();
                        SpriteFont font = Font;
                        Texture2D tex = MenuTex;

                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.Name == "X")
                            {
                                if (reader.Value == "Center")
                                {
                                    rect.X = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    rect.X = Convert.ToInt32(reader.Value);
                                }
                            }
                            else if (reader.Name == "Y")
                            {
                                if (reader.Value == "Center")
                                {
                                    rect.Y = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    rect.Y = Convert.ToInt32(reader.Value);
                                }
                            }
                            else if (reader.Name == "Width")
                            {
                                if (reader.Value == "Auto")
                                {
                                    rect.Width = (int)Menu.EPos.AUTO;
                                }
                                else
                                {
                                    rect.Width = Convert.ToInt32(reader.Value);
                                }
                            }
                            else if (reader.Name == "Height")
                            {
                                if (reader.Value == "Auto")
                                {
                                    rect.Height = (int)Menu.EPos.AUTO;
                                }
                                else
                                {
                                    rect.Height = Convert.ToInt32(reader.Value);
                                }
                            }
                            else if (reader.Name == "Font")
                            {
                                font = Content.Load<SpriteFont>(reader.Value);
                            }
                            else if (reader.Name == "Border")
                            {
                                tex = Content.Load<Texture2D>(reader.Value);
                            }
                            else if (reader.Name == "DefaultAction")
                            {
                                // Name and DefaultAction go straight onto the menu, while the
                                // rectangle, font and border are applied only by Initialize once
                                // all attributes are read.
                                curMenu.DefaultAction = reader.Value;
                            }
                            else if( reader.Name == "Name" )
							{
								curMenu.Name = reader.Value;
							}
                        }

                        // CENTER and AUTO markers reach Initialize as they are; AutoSize turns
                        // them into pixels later.
                        curMenu.Initialize(Sprites, tex, font, rect);
                        LoadedMenus.Add(curMenu);
                    }
                    else if (reader.Name == "Item")
                    {
                        // Defaults for attributes the element leaves out; the AUTO positions and
                        // selections let AddItem stack the item and give it the next row.
                        string text = "Default";
                        string action = "";
                        string data = "";
                        string description = "";
                        string lock_ = "";
                        int x = (int)Menu.EPos.AUTO;
                        int y = (int)Menu.EPos.AUTO;
                        int selX = (int)Menu.ESel.AUTO;
                        int selY = (int)Menu.ESel.AUTO;
                        
                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.Name == "Text")
                            {
                                text = reader.Value;
                            }
                            else if (reader.Name == "Action")
                            {
                                action = reader.Value;
                            }
                            else if (reader.Name == "Data")
                            {
                                data = reader.Value;
                            }
                            else if (reader.Name == "X")
                            {
                                if (reader.Value == "Center")
                                {
                                    x = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    x = Convert.ToInt32(reader.Value);
                                }
                            }
                            else if (reader.Name == "Y")
                            {
                                if (reader.Value == "Center")
                                {
                                    y = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    y = Convert.ToInt32(reader.Value);
                                }
                            }
                            else if (reader.Name == "Select")
                            {
                                // Select accepts "None", a single row such as "3", or a column and
                                // row such as "2,3". A single row leaves the column AUTO, which
                                // AddItem turns into NONE.
                                if (reader.Value == "None")
                                {
                                    selX = (int)Menu.ESel.NONE;
                                    selY = (int)Menu.ESel.NONE;
                                }
                                else
                                {
                                    int split = reader.Value.IndexOf(',');
                                    // The split must be at least 1, so that a column number comes
                                    // before the comma.
                                    if (split >= 1)
                                    {
                                        selX = Convert.ToInt32(reader.Value.Substring(0, split));
                                        selY = Convert.ToInt32(reader.Value.Substring(split + 1));
                                    }
                                    else
                                    {
                                        selY = Convert.ToInt32(reader.Value);
                                    }
                                }
                            }
                            else if (reader.Name == "Description")
                            {
                                description = reader.Value;
                            }
                            else if (reader.Name == "Lock")
                            {
                                lock_ = reader.Value;
                            }
                        }

                        // curItem is kept so that the ActionElement elements that follow can add
                        // to it.
                        curItem = new MenuItem(text, action, data, description, lock_, x, y, selX, selY);
                        curMenu.AddItem(curItem);
                    }
                    else if (reader.Name == "ActionElement" && curMenu != null)
                    {
                        // Each Action and Data attribute is added to the most recently created
                        // item, so these elements must come after their Item. An element with both
                        // attributes adds one entry to each list.
                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.Name == "Action")
                            {
                                curItem.Actions.Add(reader.Value);
                            }
                            if (reader.Name == "Data")
                            {
                                curItem.Datas.Add(reader.Value);
                            }
                        }
                    }
                    else if (reader.Name == "Frame")
                    {
                        // Frames are plain GUIFrames kept apart from menus. Their X, Y, Width and
                        // Height are read only as numbers, without Center or Auto.
                        GUIFrame newFrame = new GUIFrame();

                        Rectangle rect = new Rectangle();
                        SpriteFont font = Font;
                        Texture2D tex = MenuTex;

                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.Name == "X")
                            {
                                rect.X = Convert.ToInt32(reader.Value);
                            }
                            else if (reader.Name == "Y")
                            {
                                rect.Y = Convert.ToInt32(reader.Value);
                            }
                            else if (reader.Name == "Width")
                            {
                                rect.Width = Convert.ToInt32(reader.Value);
                            }
                            else if (reader.Name == "Height")
                            {
                                rect.Height = Convert.ToInt32(reader.Value);
                            }
							else if (reader.Name == "Name")
							{
								newFrame.Name = reader.Value;
							}
                            else if (reader.Name == "Text")
                            {
                                newFrame.DisplayText = reader.Value;
                            }
                            else if (reader.Name == "Font")
                            {
                                font = Content.Load<SpriteFont>(reader.Value);
                            }
                            else if (reader.Name == "Border")
                            {
                                tex = Content.Load<Texture2D>(reader.Value);
                            }
                        }
                        newFrame.Initialize(Sprites, tex, font, rect);
                        LoadedFrames.Add(newFrame);
                    }
                    else if (reader.Name == "Image")
                    {
                        // An Image becomes an item of the current menu. Its position defaults to
                        // 0, and AddItem then adds LineOffset unless the position is Center, which
                        // AutoSize resolves.
                        int x = 0;
                        int y = 0;
                        string texName = "";
                        Texture2D tex = null;

                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.Name == "X")
                            {
                                if (reader.Value == "Center")
                                {
                                    x = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    x = Convert.ToInt32(reader.Value);
                                }
                            }
                            else if (reader.Name == "Y")
                            {
                                if (reader.Value == "Center")
                                {
                                    y = (int)Menu.EPos.CENTER;
                                }
                                else
                                {
                                    y = Convert.ToInt32(reader.Value);
                                }
                            }
                            else if (reader.Name == "Asset")
                            {
                                texName = reader.Value;
                                // texName keeps the asset name alongside the loaded texture.
                                tex = Content.Load<Texture2D>(reader.Value);
                            }
                        }

                        ImageItem image = new ImageItem(tex, texName, x, y);
                        curMenu.AddItem(image);
                    }
                }
            }
            
            // The last menu has no following Menu element to trigger its sizing, so it is sized
            // here.
            if (curMenu != null)
            {
                curMenu.AutoSize();
            }
        }

        /// <summary>
        /// Searches in load order and returns null when no menu has the name.
        /// </summary>
        public Menu GetMenu(string name)
        {
            foreach (Menu cur in LoadedMenus)
            {
                if (cur.Name == name)
                {
                    return cur;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches in load order and returns null when no frame has the name.
        /// </summary>
        public GUIFrame GetFrame(string name)
        {
            foreach (GUIFrame cur in LoadedFrames)
            {
                if (cur.Name == name)
                {
                    return cur;
                }
            }
            return null;
        }
    }
}
