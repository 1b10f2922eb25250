using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using AttentionConvention;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives a real ConventionGame frame by frame with the keyboard, as a player would
static class Play
{
    // Games are not disposed: MonoGame shuts its audio down for good on Dispose,
    // and the SoundManager that the program makes once would lose it
    public static ConventionGame Start()
    {
        // State is static, so it is reset to INTRO to keep earlier tests from leaking into this
        // one.
        StateManager.State = StateManager.StateType.INTRO;
        ConventionGame game = new ConventionGame();
        // Two frames take the game from INTRO to MAIN_MENU.
        Frames(game, 2);
        return game;
    }

    public static void SetKeys(params Keys[] keys)
    {
        // Keyboard.SetKeys is not public in MonoGame. Calling it by reflection sets the keys that
        // the next frame reads as held.
        typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { new List<Keys>(keys) });
    }

    public static void Frames(ConventionGame game, int count, params Keys[] keys)
    {
        for (int i = 0; i < count; i++)
        {
            SetKeys(keys);
            game.RunOneFrame();
        }
    }

    public static void Wait(ConventionGame game, double seconds)
    {
        // Counts 60 frames a second, plus one so the full time has passed: 2 s is 121 frames.
        Frames(game, (int)(seconds * 60) + 1);
    }

    /// <summary>
    /// Each key is held one frame and released the next, so it counts as one press.
    /// </summary>
    public static void Press(ConventionGame game, params Keys[] keys)
    {
        foreach (Keys key in keys)
        {
            Frames(game, 1, key);
            Frames(game, 1);
        }
    }

    public static bool IsExiting(Game game)
    {
        object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        // A count above zero means Exit has been requested.
        return (int)platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(platform) > 0;
    }
}
