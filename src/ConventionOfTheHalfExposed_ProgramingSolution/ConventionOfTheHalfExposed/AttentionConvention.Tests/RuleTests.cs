/*
 * Tests single rules of the menu, data, scoring and input code in isolation, mostly by calling the
 * classes directly instead of running whole frames. Play.Start still runs first wherever a test
 * needs loaded content, the live ConventionGame.Game or keyboard state. The helpers at the end
 * drive a single Menu, or the Utilities input checks, with keys set through Play.SetKeys. For
 * direction repeats they also use a chosen GameTime.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using AttentionConvention;
using TalmeLix;

public class RuleTests
{
    [Fact]
    public void LoadMenusReadsItemsActionsFramesAndImages()
    {
        Play.Start();
        string file = Path.GetTempFileName();
        File.WriteAllText(file,
            "<Menus><Menu Name='TestMenu' X='Center' Y='40' Width='Auto' Height='Auto'>" +
            "<Item Text='One' Action='SetInt' Data='Count:1'><ActionElement Action='Break' Data='Back' /></Item>" +
            "<Item Text='Two' X='Center' Select='2,3' Lock='TestKey' />" +
            "<Item Text='Note' Select='None' />" +
            "<Image Asset='Cursor' X='4' Y='Center' />" +
            "</Menu><Frame Name='TestFrame' X='1' Y='2' Width='30' Height='40' Text='Hi' /><Frame /></Menus>");
        MenuManager.Get().LoadMenus(file);
        File.Delete(file);

        Menu menu = MenuManager.Get().GetMenu("TestMenu");
        MenuItem one = menu.GetItem(0);
        MenuItem two = menu.GetItem(1);
        MenuItem note = menu.GetItem(2);
        MenuItem image = menu.GetItem(3);
        // A child ActionElement appends its action and data after the item's own, so both lists
        // stay aligned by index.
        Assert.Equal(new[] { "SetInt", "Break" }, one.Actions);
        Assert.Equal(new[] { "Count:1", "Back" }, one.Datas);
        // An item with no Select gets column −1 and the next free row, 0 here. Its automatic
        // position is 8, 8.
        Assert.Equal(new[] { -1, 0, 8, 8 }, new[] { one.SelectX, one.SelectY, one.X, one.Y });
        Assert.Equal(new[] { 2, 3 }, new[] { two.SelectX, two.SelectY });
        Assert.Equal("TestKey", two.Lock);
        // Select='None' gives −1, −1, so the cursor never stops on the note.
        Assert.Equal(new[] { -1, -1 }, new[] { note.SelectX, note.SelectY });
        // Automatic layout stacks the items downward in document order.
        Assert.True(note.Y > two.Y && two.Y > one.Y);
        Assert.IsType<ImageItem>(image);
        // The image's X of 4 is stored as 12, so loading adds 8 to it.
        Assert.Equal(12, image.X);

        Rectangle rect = menu.MenuRect;
        Assert.True(rect.Width > 0 && rect.Height > 0);
        // X='Center' places the menu rectangle in the middle of the screen width.
        Assert.Equal((ConventionRenderer.ScreenWidth - rect.Width) / 2, rect.X);
        Assert.Equal(40, rect.Y);
        // X='Center' on an item centres it inside the menu: (menu width − item width) / 2.
        Assert.Equal((rect.Width - two.GetSize(Font()).Width) / 2, two.X);
        Assert.Equal((rect.Height - image.GetSize(Font()).Height) / 2, image.Y);

        GUIFrame frame = MenuManager.Get().GetFrame("TestFrame");
        Assert.Equal(new Rectangle(1, 2, 30, 40), frame.MenuRect);
        Assert.Equal("Hi", frame.DisplayText);
        Assert.NotNull(MenuManager.Get().GetFrame(""));
    }

    [Fact]
    public void MenuCursorStaysWithinItsItemsAndRemoveItemShiftsThem()
    {
        Play.Start();
        Menu menu = NewMenu();
        MenuItem[] items = new MenuItem[3];
        for (int xx = 0; xx < items.Length; xx++)
        {
            items[xx] = new MenuItem("Item" + xx, "Pick", "" + xx, "d" + xx, "", -1, -1, -2, -2);
            menu.AddItem(items[xx]);
        }

        // Four Downs over three items stop at the last item, and three Ups stop at the first; the
        // cursor does not wrap.
        Tap(menu, Keys.Down, Keys.Down, Keys.Down, Keys.Down);
        Assert.Equal("d2", menu.GetDescription());
        Tap(menu, Keys.Up, Keys.Up, Keys.Up);
        Assert.Equal("d0", menu.GetDescription());

        menu.RemoveItem(items[1]);
        // Removing the middle item moves the last item up to row 1.
        Assert.Equal(1, items[2].SelectY);
        Tap(menu, Keys.Down, Keys.Down);
        // Two Downs over the two remaining items land on items[2], and Enter returns it.
        Assert.Same(items[2], Tap(menu, Keys.Enter));
    }

    [Fact]
    public void LockedItemOpensOnlyOnceItsBoolIsSet()
    {
        Play.Start();
        Menu menu = NewMenu();
        MenuItem locked = new MenuItem("Secret", "Pick", "", "", "TestLock", -1, -1, -2, -2);
        menu.AddItem(locked);

        DataCollector.Get().SetValue("TestLock", false);
        // While its lock bool is false, Enter on the locked item picks nothing.
        Assert.Null(Tap(menu, Keys.Enter));
        DataCollector.Get().SetValue("TestLock", true);
        Assert.Same(locked, Tap(menu, Keys.Enter));
    }

    [Fact]
    public void DataCollectorReadsUnknownKeysAsFalseAndZeroAndKeepsTypesInItsFile()
    {
        DataCollector data = DataCollector.Get();
        // Keys that were never set read as false and 0 instead of failing.
        Assert.False(data.GetBool("NoSuchKey"));
        Assert.Equal(0, data.GetFloat("NoSuchKey"));

        string file = Path.GetTempFileName();
        data.SetValue("TestInt", 3);
        data.SetValue("TestBool", true);
        data.SetValue("TestFloat", 0.5f);
        // A string "true" is stored as a string, yet GetBool reads it back as true.
        data.SetValue("TestString", "true");
        data.Save(file);
        // TestBool is changed in memory so that the true read after Load must come from the file.
        data.SetValue("TestBool", false);
        data.Load(file);
        File.Delete(file);

        Assert.True(data.GetBool("TestBool"));
        Assert.True(data.GetBool("TestString"));
        Assert.Equal(0.5f, data.GetFloat("TestFloat"));
        // An int saved as 3 comes back as 3 through GetFloat.
        Assert.Equal(3, data.GetFloat("TestInt"));
    }

    [Fact]
    public void ScoresCountFreeYouthsAndNettedAdults()
    {
        DudeManager dudeMan = new DudeManager();
        Dude freeYouth = new Dude(5, 0);
        Dude nettedYouth = new Dude(7, 0);
        Dude nettedAdult = new Dude(11, 0);
        Dude freeAdult = new Dude(13, 0);
        nettedYouth.Netted = true;
        nettedAdult.Netted = true;
        dudeMan.Dudes.AddRange(new[] { freeYouth, nettedYouth });
        dudeMan.Crowd.AddRange(new[] { freeYouth, nettedYouth, nettedAdult, freeAdult });

        // Snuck counts only youths who were not netted (5), and rejected counts only netted adults
        // (11). The netted youth's 7 and the free adult's 13 count toward neither.
        dudeMan.ComputeScores();
        Assert.Equal(5, dudeMan.MoneySnuck);
        Assert.Equal(11, dudeMan.MoneyRejected);
    }

    [Fact]
    public void YouthInTheCrowdMovesOnceAFrame()
    {
        DudeManager dudeMan = new DudeManager();
        Dude youth = new Dude(5, 0);
        youth.Speed = 100;
        youth.RunTo(1000);
        dudeMan.Dudes.Add(youth);
        dudeMan.Crowd.Add(youth);

        // An elapsed time of 0.5 s at Speed 100 should move the youth 50 px.
        ConventionGame.CurrentTime = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.5));
        dudeMan.UpdateCrowd();
        // The youth is in both Crowd and Dudes, yet it ends at 50 and not 100, so it is moved only
        // once.
        dudeMan.UpdateDudes();
        Assert.Equal(50, youth.X);
    }

    [Fact]
    public void ButtonCountsOncePerPressAndResetWaitsForRelease()
    {
        Play.Start();
        Utilities.PadState state = new Utilities.PadState();

        Play.SetKeys(Keys.Enter);
        // Enter reads as A once per press; holding the key gives no second press.
        Assert.Equal("A", Buttons(ref state));
        Assert.Equal("", Buttons(ref state));
        Play.SetKeys();
        Assert.Equal("", Buttons(ref state));
        Play.SetKeys(Keys.Space, Keys.Escape, Keys.X, Keys.Y);
        // Space, Escape, X and Y map to A, B, X and Y, and all four register in the same check.
        Assert.Equal("ABXY", Buttons(ref state));

        Play.SetKeys(Keys.Back);
        // After Reset, a key that is still held is ignored until it has been released once;
        // pressing it again then registers, here Back as B.
        state.Reset();
        Assert.Equal("", Buttons(ref state));
        Play.SetKeys();
        Buttons(ref state);
        Play.SetKeys(Keys.Back);
        Assert.Equal("B", Buttons(ref state));
    }

    [Fact]
    public void HeldDirectionRepeatsEveryCursorSpeed()
    {
        Play.Start();
        Play.SetKeys(Keys.Down);

        Utilities.PadState once = new Utilities.PadState();
        // Without a CursorSpeed, a held direction fires only on the first check.
        Assert.Equal(new[] { true, false, false }, Down(ref once, 0, 0.5, 1.0));

        Utilities.PadState repeating = new Utilities.PadState();
        repeating.CursorSpeed = 0.1f;
        // With CursorSpeed 0.1, the held Down fires at 0, 0.11 and 0.22, each at least 0.1 s after
        // the last firing, and not at 0.05 or 0.16.
        Assert.Equal(new[] { true, false, true, false, true }, Down(ref repeating, 0, 0.05, 0.11, 0.16, 0.22));
    }

    static SpriteFont Font()
    {
        return ConventionGame.Game.Content.Load<SpriteFont>("Menu\\Courier12Font");
    }

    static Menu NewMenu()
    {
        Menu menu = new Menu();
        menu.Initialize(null, null, Font(), new Rectangle(0, 0, -1, -1));
        return menu;
    }

    static MenuItem Tap(Menu menu, params Keys[] keys)
    {
        // Each key is held for one Update and released for the next. The item returned is the one
        // picked on the held update of the last key.
        MenuItem picked = null;
        foreach (Keys key in keys)
        {
            Play.SetKeys(key);
            picked = menu.Update(ConventionGame.CurrentTime);
            Play.SetKeys();
            menu.Update(ConventionGame.CurrentTime);
        }
        return picked;
    }

    static string Buttons(ref Utilities.PadState state)
    {
        bool a, b, x, y;
        Utilities.CheckButtons(0, out a, out b, out x, out y, ref state);
        return (a ? "A" : "") + (b ? "B" : "") + (x ? "X" : "") + (y ? "Y" : "");
    }

    static bool[] Down(ref Utilities.PadState state, params double[] times)
    {
        bool[] downs = new bool[times.Length];
        for (int xx = 0; xx < times.Length; xx++)
        {
            bool left, right, up;
            // Repeat timing is read from ConventionGame.CurrentTime, so each check is stamped with
            // its own total time.
            ConventionGame.CurrentTime = new GameTime(TimeSpan.FromSeconds(times[xx]), TimeSpan.Zero);
            Utilities.CheckDirections(0, out left, out right, out up, out downs[xx], ref state);
        }
        return downs;
    }
}
