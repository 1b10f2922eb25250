/*
 * Turns gamepad and keyboard input into per-frame button results, using a PadState to remember
 * what was held last frame. Buttons report only the frame they go down, while directions also
 * repeat when held, at the interval in CursorSpeed. Each check changes the state passed by ref, so
 * a caller must keep one PadState and pass the same one every frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AttentionConvention;

namespace TalmeLix
{
    public class Utilities
    {
        /// <summary>
        /// RepeatTime is the last time any direction fired and is shared by all four directions.
        /// CursorSpeed is the repeat interval in seconds, and 0 turns repeating off.
        /// </summary>
        public struct PadState
        {
            public bool AHeld;
            public bool BHeld;
            public bool XHeld;
            public bool YHeld;
            public bool StartHeld;
            public bool BackHeld;
            public bool LeftShoulderHeld;
            public bool RightShoulderHeld;

            public bool LeftHeld;
            public bool RightHeld;
            public bool UpHeld;
            public bool DownHeld;

            public double RepeatTime;
            public float CursorSpeed;

            //Everything counts as held until it is let go
            public void Reset()
            {
                AHeld = true;
                BHeld = true;
                XHeld = true;
                YHeld = true;
                StartHeld = true;
                BackHeld = true;
                LeftShoulderHeld = true;
                RightShoulderHeld = true;

                LeftHeld = true;
                RightHeld = true;
                UpHeld = true;
                DownHeld = true;

                RepeatTime = 0;
                CursorSpeed = 0;
            }
        }

        public static void CheckButtons(int player, out bool a, out bool b, out bool x, out bool y, ref PadState state)
        {
            GamePadState pad = GamePad.GetState((PlayerIndex)player);
            KeyboardState keys = Keyboard.GetState();

            // A counts from pad A or the Enter, Space or A key. B counts from pad B or the Escape,
            // Backspace or B key.
            a = Pressed(pad.Buttons.A == ButtonState.Pressed || keys.IsKeyDown(Keys.Enter) ||
                keys.IsKeyDown(Keys.Space) || keys.IsKeyDown(Keys.A), ref state.AHeld);
            b = Pressed(pad.Buttons.B == ButtonState.Pressed || keys.IsKeyDown(Keys.Escape) ||
                keys.IsKeyDown(Keys.Back) || keys.IsKeyDown(Keys.B), ref state.BHeld);
            x = Pressed(pad.Buttons.X == ButtonState.Pressed || keys.IsKeyDown(Keys.X), ref state.XHeld);
            y = Pressed(pad.Buttons.Y == ButtonState.Pressed || keys.IsKeyDown(Keys.Y), ref state.YHeld);
        }

        public static void CheckExtraButtons(int player, out bool start, out bool back, out bool l, out bool r, ref PadState state)
        {
            GamePadState pad = GamePad.GetState((PlayerIndex)player);

            // These read the gamepad only, with no keyboard keys.
            start = Pressed(pad.Buttons.Start == ButtonState.Pressed, ref state.StartHeld);
            back = Pressed(pad.Buttons.Back == ButtonState.Pressed, ref state.BackHeld);
            l = Pressed(pad.Buttons.LeftShoulder == ButtonState.Pressed, ref state.LeftShoulderHeld);
            r = Pressed(pad.Buttons.RightShoulder == ButtonState.Pressed, ref state.RightShoulderHeld);
        }

        public static void CheckDirections(int player, out bool left, out bool right, out bool up, out bool down, ref PadState state)
        {
            GamePadState pad = GamePad.GetState((PlayerIndex)player);
            KeyboardState keys = Keyboard.GetState();
            // ConventionGame.CurrentTime must already have been set by an Update or Draw.
            double time = ConventionGame.CurrentTime.TotalGameTime.TotalSeconds;

            // A stick tilted past half way counts the same as the pad or arrow key.
            left = Repeated(pad.DPad.Left == ButtonState.Pressed || pad.ThumbSticks.Left.X < -0.5f ||
                keys.IsKeyDown(Keys.Left), ref state.LeftHeld, ref state, time);
            right = Repeated(pad.DPad.Right == ButtonState.Pressed || pad.ThumbSticks.Left.X > 0.5f ||
                keys.IsKeyDown(Keys.Right), ref state.RightHeld, ref state, time);
            up = Repeated(pad.DPad.Up == ButtonState.Pressed || pad.ThumbSticks.Left.Y > 0.5f ||
                keys.IsKeyDown(Keys.Up), ref state.UpHeld, ref state, time);
            down = Repeated(pad.DPad.Down == ButtonState.Pressed || pad.ThumbSticks.Left.Y < -0.5f ||
                keys.IsKeyDown(Keys.Down), ref state.DownHeld, ref state, time);
        }

        static bool Pressed(bool isDown, ref bool held)
        {
            // True only on the frame the button goes down. Down, down, up, down over four frames
            // gives true, false, false, true.
            bool pressed = isDown && !held;
            held = isDown;
            return pressed;
        }

        static bool Repeated(bool isDown, ref bool held, ref PadState state, double time)
        {
            if (Pressed(isDown, ref held))
            {
                state.RepeatTime = time;
                return true;
            }
            // While held, fires again each time CursorSpeed seconds have passed since the last
            // firing. With 0.2, a press at 1.0 fires, 1.1 does not, and 1.2 does.
            if (isDown && state.CursorSpeed > 0 && time - state.RepeatTime >= state.CursorSpeed)
            {
                state.RepeatTime = time;
                return true;
            }
            return false;
        }
    }
}
