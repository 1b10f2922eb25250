/*
 * Plays whole game flows the way a player would, using the Play helpers to feed keystrokes to a
 * ConventionGame one frame at a time, then checks the static StateManager.State,
 * ConventionGame.DudeMan and the menus after each step. Every test starts from Play.Start, which
 * resets the state to INTRO and runs two frames so that the main menu is up. Several tests skip
 * phases with StateMan.ChangeState instead of playing them. Tests that lower a static timing value
 * or rewrite the settings file restore it in a finally block, because those statics and that file
 * outlast each game.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using AttentionConvention;
using TalmeLix;

public class GameTests
{
    [Fact]
    public void MainMenuMovesAndStartsNewGame()
    {
        ConventionGame game = Play.Start();
        Assert.Equal(StateManager.StateType.MAIN_MENU, StateManager.State);

        // Two Downs and three Ups end on the first item, because the cursor stops at the top, so
        // Enter picks the item that starts a new game.
        Play.Press(game, Keys.Down, Keys.Down, Keys.Up, Keys.Up, Keys.Up, Keys.Enter);
        Assert.Equal(StateManager.StateType.PREP_YOUTH, StateManager.State);
        // Starting a game fills Dudes with exactly DudeCount youths.
        Assert.Equal(DudeManager.DudeCount, ConventionGame.DudeMan.Dudes.Count);
    }

    [Fact]
    public void SubMenuOpensAndEscapeGoesBack()
    {
        ConventionGame game = Play.Start();
        Play.Press(game, Keys.Down, Keys.Enter);
        // The submenu records the menu it was opened from, and Escape returns to that menu.
        Assert.Same(MenuManager.Get().GetMenu("MainMenu"), MenuManager.Get().GetMenu("HowToPlayMenu").PreviousMenu);

        // Enter in the submenu would only pick Back; in the main menu Up and Enter start a game
        Play.Press(game, Keys.Escape, Keys.Up, Keys.Enter);
        Assert.Equal(StateManager.StateType.PREP_YOUTH, StateManager.State);
    }

    [Fact]
    public void SoundOptionReachesSoundManagerAndIsSavedOnQuit()
    {
        // Quitting saves the settings, so the shipped text is kept here and written back in the
        // finally block.
        string shipped = File.ReadAllText(ConventionGame.SettingsFile);
        try
        {
            ConventionGame game = Play.Start();
            // Opens the third main-menu item and picks its second entry; the assertion below shows
            // that this turns sound off.
            Play.Press(game, Keys.Down, Keys.Down, Keys.Enter, Keys.Down, Keys.Enter);
            SoundManager.Get().RepeatSound("countdown");
            // With sound disabled, RepeatSound does not start the loop.
            Assert.False(SoundManager.Get().IsRepeatingSoundPlaying("countdown"));

            Play.Press(game, Keys.Up, Keys.Enter);
            SoundManager.Get().RepeatSound("countdown");
            Assert.True(SoundManager.Get().IsRepeatingSoundPlaying("countdown"));
            SoundManager.Get().StopSound("countdown");
            Assert.False(SoundManager.Get().IsRepeatingSoundPlaying("countdown"));

            // Turns sound off again and escapes to the main menu. The cursor is still on the third
            // item there, so one Down reaches Quit, the fourth item.
            Play.Press(game, Keys.Down, Keys.Enter, Keys.Escape, Keys.Down, Keys.Enter);
            Assert.True(Play.IsExiting(game));
            // Run lets the requested exit finish, and that writes the settings file that is read
            // back below.
            game.Run();

            // SoundEnabled is set to true first, so a false value after Load can only come from
            // the saved file.
            DataCollector.Get().SetValue("SoundEnabled", true);
            DataCollector.Get().Load(ConventionGame.SettingsFile);
            Assert.False(DataCollector.Get().GetBool("SoundEnabled"));
            Assert.Equal(1.0f, DataCollector.Get().GetFloat("SoundVolume"));
        }
        finally
        {
            File.WriteAllText(ConventionGame.SettingsFile, shipped);
        }
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        ConventionGame game = Play.Start();
        // The three Downs only move the cursor onto Quit; the exit is requested only when Enter is
        // pressed.
        Play.Press(game, Keys.Down, Keys.Down, Keys.Down);
        Assert.False(Play.IsExiting(game));

        Play.Press(game, Keys.Enter);
        Assert.True(Play.IsExiting(game));
    }

    [Fact]
    public void ShoppingBuysRefusesAndDoneLeadsToTheCrowd()
    {
        ConventionGame game = Play.Start();
        DudeManager dudeMan = ConventionGame.DudeMan;
        Play.Press(game, Keys.Enter);
        // Waits out the prep screen so that the next Enter leads to SHOPPING.
        Play.Wait(game, StateManager.PrepTimeout);
        Play.Press(game, Keys.Enter);
        Assert.Equal(StateManager.StateType.SHOPPING, StateManager.State);

        for (int xx = 0; xx < DudeManager.DudeCount; xx++)
        {
            // Two seconds is 121 frames, which is enough for the manager to be ready to hand the
            // shop to the next youth, in list order.
            Play.Wait(game, 2);
            Assert.True(dudeMan.ReadyToChange());
            Dude dude = dudeMan.GetCurrentDude();
            Assert.Same(dudeMan.Dudes[xx], dude);
            dude.Moneys = 12;

            // Glasses cost 5, the Suit 25
            Play.Press(game, Keys.Enter, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            // Of the two purchase attempts, only Glasses goes through: 12 − 5 = 7, and 7 is not
            // enough for the 25 Suit.
            Assert.Equal(7, dude.Moneys);
            Assert.Equal(new[] { "Glasses" }, dude.Items);

            // Down and Enter pick Done, which ends this youth's turn until the next one is ready.
            Play.Press(game, Keys.Down, Keys.Enter);
            Assert.False(dudeMan.ReadyToChange());
        }
        Assert.Equal(StateManager.StateType.CHOOSE_CROWD, StateManager.State);
    }

    [Fact]
    public void ChosenYouthTakesTheWaveSlotAndTimedOutWaveTakesTheCursor()
    {
        // Inspection is cut to 1 second so that each wave times out within a few seconds of
        // frames; the finally block restores it.
        double inspection = DudeManager.GuardInspectionTime;
        DudeManager.GuardInspectionTime = 1.0;
        try
        {
            ConventionGame game = Play.Start();
            DudeManager dudeMan = ConventionGame.DudeMan;
            Play.Press(game, Keys.Enter);
            ConventionGame.StateMan.ChangeState(StateManager.StateType.CHOOSE_CROWD);
            Dude[] youths = dudeMan.Dudes.ToArray();
            // Records the adult in the first wave slot so the test can check that the chosen youth
            // replaces it.
            Dude adult = dudeMan.Crowd[dudeMan.DudeSlots[0]];

            // Right moves the cursor to the second youth, and Enter puts that youth into slot 0 in
            // place of the adult.
            Play.Press(game, Keys.Right, Keys.Enter);
            Assert.Same(youths[1], dudeMan.Crowd[dudeMan.DudeSlots[0]]);
            Assert.DoesNotContain(adult, dudeMan.Crowd);

            // 1.6 s is 97 frames, which is past the 1 s inspection. The timed-out wave then fills
            // the next slot with the youth under the cursor, youths[2].
            Play.Wait(game, 1.6);
            Assert.Same(youths[2], dudeMan.Crowd[dudeMan.DudeSlots[1]]);

            Play.Wait(game, 3);
            Assert.Equal(StateManager.StateType.PREP_GUARD, StateManager.State);
        }
        finally
        {
            DudeManager.GuardInspectionTime = inspection;
        }
    }

    [Fact]
    public void GuardNetsTheLaneInRangeOnly()
    {
        ConventionGame game = Play.Start();
        DudeManager dudeMan = ConventionGame.DudeMan;
        Play.Press(game, Keys.Enter);
        ConventionGame.StateMan.ChangeState(StateManager.StateType.CHOOSE_CROWD);
        ConventionGame.StateMan.ChangeState(StateManager.StateType.GUARDING);
        // The net's left edge in screen pixels is the screen centre plus the NetRangeLeft offset.
        int netLeft = ConventionRenderer.ScreenWidth / 2 + StateManager.NetRangeLeft;

        // Advances frames until the first crowd member is 20 px past that edge, inside the net's
        // range.
        while (dudeMan.Crowd[0].X < netLeft + 20)
        {
            Play.Frames(game, 1);
        }
        Play.Press(game, Keys.Y);

        Assert.True(dudeMan.Crowd[0].Netted);
        // A netted dude is stopped in place.
        Assert.Equal(0, dudeMan.Crowd[0].Speed);
        // Another member of the first wave and the first member of the second wave both stay free.
        Assert.False(dudeMan.Crowd[1].Netted);
        Assert.False(dudeMan.Crowd[DudeManager.DudesPerWave].Netted);
    }

    [Fact]
    public void ScoringShowsTheWinnerAndReturnsToTheMenu()
    {
        double timeout = StateManager.GuardInstructionTimeout;
        // The timeout is set to 0.2 s so that the 0.3 s wait below outlasts it.
        StateManager.GuardInstructionTimeout = 0.2;
        try
        {
            ConventionGame game = Play.Start();
            DudeManager dudeMan = ConventionGame.DudeMan;
            Play.Press(game, Keys.Enter);
            ConventionGame.StateMan.ChangeState(StateManager.StateType.CHOOSE_CROWD);
            Dude youth = dudeMan.Dudes[0];
            dudeMan.Crowd[0] = youth;
            // Every crowd member, the youth included, gets 10; the youth's amount is overwritten
            // next.
            for (int xx = 0; xx < dudeMan.Crowd.Count; xx++)
            {
                dudeMan.Crowd[xx].Moneys = 10;
            }

            youth.Moneys = DudeManager.MoneyRequired;
            ConventionGame.StateMan.ChangeState(StateManager.StateType.SCORING);
            // Nothing is netted, so the youth's whole MoneyRequired counts as snuck and nothing as
            // rejected.
            Assert.Equal(DudeManager.MoneyRequired, dudeMan.MoneySnuck);
            Assert.Equal(0, dudeMan.MoneyRejected);
            Assert.Equal(new Color(110, 30, 30), ScreenColor(game));

            dudeMan.Crowd[1].Netted = true;
            ConventionGame.StateMan.ChangeState(StateManager.StateType.SCORING);
            // Netting Crowd[1] adds its 10 to the rejected total, and the screen switches from the
            // dark red background to the green one.
            Assert.Equal(10, dudeMan.MoneyRejected);
            Assert.Equal(new Color(30, 110, 40), ScreenColor(game));

            // After the shortened instruction timeout, Enter returns to the main menu.
            Play.Wait(game, 0.3);
            Play.Press(game, Keys.Enter);
            Assert.Equal(StateManager.StateType.MAIN_MENU, StateManager.State);
        }
        finally
        {
            StateManager.GuardInstructionTimeout = timeout;
        }
    }

    // The background of Scoring2 (guard wins) is dark red, of Scoring1 green
    static Color ScreenColor(ConventionGame game)
    {
        // Draws the current state into the back buffer, then reads only its top-left pixel.
        ConventionGame.StateMan.Draw();
        Color[] pixel = new Color[1];
        game.GraphicsDevice.GetBackBufferData(new Rectangle(0, 0, 1, 1), pixel, 0, 1);
        return pixel[0];
    }
}
