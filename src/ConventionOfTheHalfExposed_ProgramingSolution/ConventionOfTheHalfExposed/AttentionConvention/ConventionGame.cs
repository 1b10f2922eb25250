/*
 * Runs the game loop. The constructor sizes the window, loads saved settings and creates the
 * shared managers, which sit in static fields so other classes reach them through this class. Each
 * frame, Update and Draw store the frame's time and then pass the work to the state manager.
 * Settings are written back when the game exits.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using TalmeLix;

namespace AttentionConvention
{
    public class ConventionGame : Microsoft.Xna.Framework.Game
    {
        public static string SettingsFile = "Content/Settings.xml";

        public static GameTime CurrentTime;
        public static DudeManager DudeMan;
        public static ConventionRenderer Renderer;
        public static ConventionGame Game;
        public static StateManager StateMan;

        GraphicsDeviceManager Graphics;

        public ConventionGame()
        {
            Game = this;

            Graphics = new GraphicsDeviceManager(this);
            Graphics.PreferredBackBufferWidth = ConventionRenderer.ScreenWidth;
            Graphics.PreferredBackBufferHeight = ConventionRenderer.ScreenHeight;
            Content.RootDirectory = "Content";

            // Settings load in the constructor, before any content. If the settings file is
            // missing, the StreamReader inside Load throws.
            DataCollector.Get().Load(SettingsFile);

            DudeMan = new DudeManager();
            Renderer = new ConventionRenderer();
            StateMan = new StateManager();
        }

        protected override void LoadContent()
        {
            // Resources must load before the renderer, because ConventionRenderer.LoadContent
            // fetches its cursor texture from ResourceCollector.
            ResourceCollector.Get().LoadContent(Content, GraphicsDevice);
            Renderer.LoadContent(Content, GraphicsDevice);
            StateMan.LoadContent(Content, GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            // Dude.Update and Utilities.CheckDirections read this static time, so it is refreshed
            // here and again in Draw.
            CurrentTime = gameTime;

            SoundManager.Get().Update(gameTime);
            StateMan.Update();

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            CurrentTime = gameTime;

            GraphicsDevice.Clear(Color.Black);
            StateMan.Draw();

            base.Draw(gameTime);
        }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            DataCollector.Get().Save(SettingsFile);

            base.OnExiting(sender, args);
        }
    }
}
