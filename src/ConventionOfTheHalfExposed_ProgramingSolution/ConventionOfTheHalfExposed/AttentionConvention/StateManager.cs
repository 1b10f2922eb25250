/*
 * Runs the game's screen flow as a state machine over StateType. Update advances the current state
 * each frame from input and elapsed game time, and Draw renders that same state. ChangeState
 * switches state, stamps its start time, prepares the DudeManager for the new screen and then runs
 * Update once. Play goes from the main menu to youth prep, shopping, crowd choosing over several
 * waves, guard prep, a countdown, guarding and scoring, then back to the menu. Menu picks reach
 * HandleMenuResults, which maps each action string to a state change, a menu move or a
 * DataCollector value.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using TalmeLix;

namespace AttentionConvention
{
    public class StateManager
    {
        MenuManager MenuMan;
        Menu CurrentMenu;

        /// <summary>
        /// Button state from the previous frame, passed by ref to every Utilities input check;
        /// LoadContent resets it before the first Update.
        /// </summary>
        Utilities.PadState PreviousState;

        /// <summary>
        /// Static, so every StateManager shares it and it can be read without an instance. It
        /// starts at INTRO, which the first Update turns into MAIN_MENU.
        /// </summary>
        public static StateType State = StateType.INTRO;

        /// <summary>
        /// Game time in seconds when ChangeState last ran; every timed state measures its elapsed
        /// time from here.
        /// </summary>
        double StateStartTime;

        // Prep timeout
        public static double PrepTimeout = 1.0;

        // Guarding instructions timeout
        public static double GuardInstructionTimeout = 10.0;

        // Y offset into which crowd members are drawn
        public static int CrowdLineY = -180;
        /// <summary>
        /// Extra downward Y shift for the candidate under the cursor in CHOOSE_CROWD, which is also
        /// the Y a chosen dude takes when it joins the crowd.
        /// </summary>
        public static int CrowdVolunteerOffset = 20;

        /// <summary>
        /// The net in GUARDING catches X values strictly between screen center plus NetRangeLeft
        /// and that plus NetRange; on a 1280-wide screen that would be 640 &lt; X &lt; 900.
        /// </summary>
        public static int NetRangeLeft = 0;
        public static int NetRange = 260;

        /// <summary>
        /// Gap between screen center and the right edge of the shopping dude, placed in ChangeState
        /// for PREP_YOUTH.
        /// </summary>
        public static int ShoppingDistanceFromCenter = 40;

        /// <summary>
        /// X offset right of screen center where the score is drawn in SCORING.
        /// </summary>
        public static int ScoreTextOffset = 64;

        public enum StateType
        {
            INTRO,
            MAIN_MENU,
            INSTRUCTIONS,
            PREP_YOUTH,
            SHOPPING,
            CHOOSE_CROWD,
            PREP_GUARD,
            GUARDING_INSTRUCTIONS,
            GUARDING,
            SCORING
        }

        /// <summary>
        /// Index into CrowdChoices of the candidate under the cursor, clamped by Update to the
        /// list's range.
        /// </summary>
        public int CursorPos;

        /// <summary>
        /// Candidates for the crowd: the first DudeCount dudes followed by a trailing null that
        /// stands for sending nobody. Each choice removes its entry.
        /// </summary>
        public List<Dude> CrowdChoices;

        /// <summary>
        /// Wave being filled; it also indexes DudeSlots to pick the Crowd slot a choice lands in.
        /// </summary>
        public int CurrentWave;
        /// <summary>
        /// WaveStartTime starts the choosing timer and NextWaveStartTime is when the following wave
        /// begins. Between a choice and that time WaitingForWave is true, input is not read and the
        /// cursor is hidden.
        /// </summary>
        public double WaveStartTime;
        public double NextWaveStartTime;
        public bool WaitingForWave;

        /// <summary>
        /// Must run before Update or Draw: it builds the menus from two XML files, selects
        /// MainMenu, and creates the input state and candidate list those methods use.
        /// </summary>
        public void LoadContent(ContentManager content, GraphicsDevice device)
        {
            MenuMan = MenuManager.Get();
            MenuMan.LoadContent(content, device);
            MenuMan.LoadMenus("Content/Menu/MainMenu.xml");
            MenuMan.LoadMenus("Content/Menu/StoryMenu.xml");
            CurrentMenu = MenuMan.GetMenu("MainMenu");

            PreviousState = new Utilities.PadState();
            PreviousState.Reset();

            CrowdChoices = new List<Dude>();
        }

        public void Update()
        {
            double curTimeSec = ConventionGame.CurrentTime.TotalGameTime.TotalSeconds;

            // INTRO and INSTRUCTIONS have no screen of their own here and go straight to the main
            // menu.
            if (State == StateType.INTRO)
            {
                ChangeState(StateType.MAIN_MENU);
            }
            else if (State == StateType.MAIN_MENU)
            {
                // A non-null result is a chosen entry, and its actions are run.
                MenuItem mi = CurrentMenu.Update(ConventionGame.CurrentTime);
                if (mi != null)
                {
                    HandleMenuResults(mi);
                }
            }
            else if (State == StateType.INSTRUCTIONS)
            {
                ChangeState(StateType.MAIN_MENU);
            }
            else if (State == StateType.PREP_YOUTH)
            {
                // Confirm is not read until PrepTimeout seconds have passed since entry, so the
                // prep screen stays up at least that long.
                if (curTimeSec - StateStartTime > PrepTimeout)
                {
                    bool check, left, right, up;

                    Utilities.CheckButtons(0, out check, out left, out right, out up, ref PreviousState);

                    if (check)
                    {
                        SoundManager.Get().PlaySound("doubleblip");
                        ChangeState(StateType.SHOPPING);
                    }
                }
            }
            else if (State == StateType.SHOPPING)
            {
                // Dudes move every frame, but the shopping menu only takes input once DudeManager
                // reports ReadyToChange.
                ConventionGame.DudeMan.UpdateDudes();

                if (ConventionGame.DudeMan.ReadyToChange())
                {
                    MenuItem mi = CurrentMenu.Update(ConventionGame.CurrentTime);
                    if (mi != null)
                    {
                        HandleMenuResults(mi);
                    }
                }
            }
            else if (State == StateType.CHOOSE_CROWD)
            {
                // Crowd and dudes keep moving in both the choosing and the waiting phase.
                ConventionGame.DudeMan.UpdateCrowd();
                ConventionGame.DudeMan.UpdateDudes();

                if (WaitingForWave)
                {
                    // When the scheduled time arrives, the crowd goes back to normal speed,
                    // ScreenWidth / GuardInspectionTime truncated to int, and choosing resumes
                    // with a fresh timer.
                    if (NextWaveStartTime <= curTimeSec)
                    {
                        // start next wave
                        int crowdSpeed = (int)(ConventionRenderer.ScreenWidth / DudeManager.GuardInspectionTime);
                        ConventionGame.DudeMan.SetCrowdSpeed(crowdSpeed);
                        WaitingForWave = false;
                        WaveStartTime = curTimeSec;

                        // The wave counter only advances here, so the choice made in wave N fills
                        // DudeSlots[N]. After WaveCount waves it wraps to 0 and play moves to
                        // PREP_GUARD.
                        CurrentWave++;
                        if (CurrentWave == DudeManager.WaveCount)
                        {
                            CurrentWave = 0;
                            ChangeState(StateType.PREP_GUARD);
                        }
                    }
                }
                else
                {
                    // Kept so the blip plays only when the cursor position actually changed.
                    int origPos = CursorPos;


                    bool check, left, right, up, down;
                    Utilities.CheckDirections(0, out left, out right, out up, out down, ref PreviousState);

                    if (left)
                    {
                        CursorPos--;
                    }

                    if (right)
                    {
                        CursorPos++;
                    }

                    // Clamp so pushing past either end leaves the cursor on the first or last
                    // entry; with 4 entries, pressing right at 3 stays at 3.
                    CursorPos = Math.Min(Math.Max(0, CursorPos), CrowdChoices.Count - 1);

                    if (origPos != CursorPos)
                    {
                        SoundManager.Get().PlaySound("blip1");
                    }

                    Utilities.CheckButtons(0, out check, out left, out right, out up,
                    ref PreviousState);
                    // A choice is made on confirm or, if none comes, automatically for the entry
                    // under the cursor once GuardInspectionTime has passed since the wave started.
                    if (check || (curTimeSec - WaveStartTime > DudeManager.GuardInspectionTime))
                    {
                        // Chose a dude
                        if (CrowdChoices[CursorPos] != null)
                        {
                            // Fix crowd at correct pos.
                            int crowdWidth = CrowdChoices.Count *
                                ConventionRenderer.DudeWidth
                                + (CrowdChoices.Count - 1) *
                                DudeManager.LineSpacing;
                            // Same centered layout as Draw, with N slots of DudeWidth and
                            // LineSpacing between them; 3 slots of width 64 with spacing 16 give
                            // 224 pixels, starting at (ScreenWidth - 224) / 2. The null entry
                            // skips this placement.
                            int crowdStart = (ConventionRenderer.ScreenWidth -
                                crowdWidth) / 2;
                            int spacePerCrowd =
                                ConventionRenderer.DudeWidth +
                                DudeManager.LineSpacing;
                            int crowdCenterLine = ConventionRenderer.ScreenHeight / 2;
                            CrowdChoices[CursorPos].RunTo(
                                ConventionRenderer.ScreenWidth);
                            // The chosen dude starts from where Draw showed it as the lowered
                            // selection, so it does not jump when it joins the crowd.
                            CrowdChoices[CursorPos].X = crowdStart +
                                spacePerCrowd * CursorPos;
                            CrowdChoices[CursorPos].Y = crowdCenterLine +
                                CrowdLineY + CrowdVolunteerOffset;
                            // Puts the chosen dude into Crowd at the index DudeSlots gives for
                            // this wave, replacing what was there.
                            ConventionGame.DudeMan.
                                Crowd[ConventionGame.DudeMan.DudeSlots[
                                CurrentWave]] = CrowdChoices[CursorPos];
                        }

                        // Whether a dude or the empty entry was picked, the wave ends early: the
                        // crowd runs at double speed and the wait is half of the remaining
                        // inspection time.
                        WaitingForWave = true;
                        int crowdSpeedFast = (int)(ConventionRenderer.ScreenWidth /
                            DudeManager.GuardInspectionTime);
                        ConventionGame.DudeMan.SetCrowdSpeed(crowdSpeedFast * 2);
                        // With a 4 s inspection time and a choice after 1 s, 3 s remain, so the
                        // next wave starts 1.5 s from now.
                        NextWaveStartTime = curTimeSec + (DudeManager.
                            GuardInspectionTime - (curTimeSec - WaveStartTime)) / 2.0;

                        // The choice is used up, and the cursor is clamped again because the list
                        // just shrank; taking the last entry moves it to the new last one.
                        CrowdChoices.RemoveAt(CursorPos);
                        CursorPos = Math.Min(Math.Max(0, CursorPos), CrowdChoices.Count - 1);
                    }
                }
            }
            else if (State == StateType.PREP_GUARD)
            {
                // Same minimum display time as PREP_YOUTH before confirm is read.
                if (curTimeSec - StateStartTime > PrepTimeout)
                {
                    bool check, left, right, up;

                    Utilities.CheckButtons(0, out check, out left, out right, out up, ref PreviousState);

                    if (check)
                    {
                        SoundManager.Get().PlaySound("doubleblip");
                        ChangeState(StateType.GUARDING_INSTRUCTIONS);
                    }
                }
            }
            else if (State == StateType.GUARDING_INSTRUCTIONS)
            {
                // True for the first 0.05 s of each whole second since entry, so a countdown sound
                // is triggered once a second, on every frame that falls in that window.
                if ((curTimeSec - StateStartTime) % 1.0 < .05)
                {
                    // With more than 1.5 s left it uses countdown, after that countdown2; with a
                    // 10 s timeout, the tick at 8 s (2 s left) uses countdown and the tick at 9 s
                    // (1 s left) uses countdown2.
                    if (GuardInstructionTimeout -
                        (curTimeSec - StateStartTime) >
                        1.5)
                    {
                        SoundManager.Get().RepeatSound("countdown");
                    }
                    else
                    {
                        SoundManager.Get().RepeatSound("countdown2");
                    }
                }

                if (curTimeSec - StateStartTime > GuardInstructionTimeout)
                {
                    ChangeState(StateType.GUARDING);
                }
            }
            else if (State == StateType.GUARDING)
            {
                ConventionGame.DudeMan.UpdateCrowd();

                bool check, left, up, down;

                Utilities.CheckButtons(0, out left, out up, out down, out check, ref PreviousState);

                // The quadrant picks the row to net: 0 by default, 1 for down and 2 for left, with
                // left winning if both are held. Any of left, down or check fires the net.
                int quadrant = 0;
                bool guard = left || down || check;
                if (down)
                {
                    quadrant = 1;
                }

                if (left)
                {
                    quadrant = 2;
                }

                // GUARD CHECK
                if (guard)
                {
                    // Check if anyone on this line can
                    // be netted

                    int crowdCenter = ConventionRenderer.ScreenWidth / 2;
                    // Each wave owns DudesPerWave consecutive Crowd entries, so xx * DudesPerWave
                    // + quadrant is the chosen row of wave xx; with 3 per wave, wave 2 row 1 is
                    // index 7.
                    for (int xx = 0; xx < DudeManager.WaveCount; xx++)
                    {
                        Dude d = ConventionGame.DudeMan.Crowd[xx *
                            DudeManager.DudesPerWave + quadrant];

                        // Only dudes strictly inside the net window are stopped and marked Netted,
                        // and nothing here clears the mark.
                        if (d.X > crowdCenter + NetRangeLeft &&
                            d.X < crowdCenter + NetRangeLeft + NetRange)
                        {
                            d.Speed = 0;
                            d.Netted = true;
                        }
                    }
                }

                // After inspection period, move to next state
                if (curTimeSec - StateStartTime >
                    DudeManager.GuardInspectionTime *
                    (DudeManager.WaveCount + 1))
                {
                    // Guarding lasts GuardInspectionTime times (WaveCount + 1): one period per
                    // wave plus one more, so 4 s and 3 waves give 16 s.
                    ChangeState(StateType.SCORING);
                }
            }
            else if (State == StateType.SCORING)
            {
                // After inspection period, move back to main menu
                if (curTimeSec - StateStartTime > GuardInstructionTimeout)
                {
                    // Scoring ignores confirm for GuardInstructionTimeout seconds; after that,
                    // confirm returns to the main menu.
                    bool check, left, right, up;

                    Utilities.CheckButtons(0, out check, out left, out right, out up, ref PreviousState);

                    if (check)
                    {
                        SoundManager.Get().PlaySound("doubleblip");
                        ChangeState(StateType.MAIN_MENU);
                    }
                }
            }
        }

        /// <summary>
        /// The new state and its start time are set first, so the setup for that state and the
        /// Update call at the end see fresh timing. That Update can call ChangeState again, so
        /// pass-through states such as INTRO and INSTRUCTIONS finish within one call.
        /// </summary>
        public void ChangeState(StateType newState)
        {
            State = newState;
            StateStartTime = ConventionGame.CurrentTime.TotalGameTime.TotalSeconds;

            if (newState == StateType.MAIN_MENU)
            {
                // Entering the main menu always selects MainMenu, dropping any submenu that was
                // current.
                CurrentMenu = MenuMan.GetMenu("MainMenu");
            }
            else if (newState == StateType.PREP_YOUTH)
            {
                // New dudes are made for each game. The shopping dude is centered vertically, and
                // its right edge sits ShoppingDistanceFromCenter left of center.
                ConventionGame.DudeMan.MakeRandomDudes();

                int dudeX = ConventionRenderer.ScreenWidth / 2 -
                    ShoppingDistanceFromCenter -
                    ConventionRenderer.DudeWidth;
                int dudeY = (ConventionRenderer.ScreenHeight -
                    ConventionRenderer.DudeHeight) / 2;

                ConventionGame.DudeMan.SetDudesUpForShopping(dudeX, dudeY);
            }
            else if (newState == StateType.SHOPPING)
            {
                CurrentMenu = MenuMan.GetMenu("ShoppingMenu");
            }
            else if (newState == StateType.CHOOSE_CROWD)
            {
                // Resets the wave counters; with WaitingForWave false, choosing starts at once and
                // is timed from now.
                CurrentWave = 0;

                CursorPos = 0;
                WaitingForWave = false;
                WaveStartTime = ConventionGame.CurrentTime.TotalGameTime.TotalSeconds;
                NextWaveStartTime = WaveStartTime;

                // Rebuilds the candidates from the first DudeCount dudes, plus a trailing null for
                // the empty choice.
                CrowdChoices.Clear();
                for (int xx = 0; xx < DudeManager.DudeCount; xx++)
                {
                    CrowdChoices.Add(ConventionGame.DudeMan.Dudes[xx]);
                }
                CrowdChoices.Add(null);

                ConventionGame.DudeMan.MakeRandomCrowd();
                ConventionGame.DudeMan.SetDudesUpForCrowding(
                    ConventionRenderer.ScreenHeight / 2 - ConventionRenderer.DudeHeight);
            }
            else if (newState == StateType.GUARDING_INSTRUCTIONS)
            {
                ConventionGame.DudeMan.SetDudesUpForGuardingInstructions();
            }
            else if (newState == StateType.GUARDING)
            {
                // The crowd is placed on the crowd line, CrowdLineY from screen center.
                ConventionGame.DudeMan.SetDudesUpForGuarding(ConventionRenderer.ScreenHeight / 2 +
                    CrowdLineY);
            }
            else if (newState == StateType.SCORING)
            {
                // Scores are computed on entry so that Draw can read MoneySnuck and MoneyRejected.
                ConventionGame.DudeMan.SetDudesUpForScoring();
                ConventionGame.DudeMan.ComputeScores();
            }

            // Make sure we update the thing, avoiding a frame
            // of draw on the old state.
            Update();
        }

        /// <summary>
        /// Draws only the current state, reading the same State that Update advanced; INTRO and
        /// INSTRUCTIONS draw nothing.
        /// </summary>
        public void Draw()
        {
            if (State == StateType.INTRO)
            {
            }
            else if (State == StateType.MAIN_MENU)
            {
                ConventionGame.Renderer.DrawBackground("Title");

                CurrentMenu.Draw(ConventionGame.CurrentTime);
            }
            else if (State == StateType.INSTRUCTIONS)
            {
            }
            else if (State == StateType.PREP_YOUTH)
            {
                ConventionGame.Renderer.DrawBackground("PrepShopping");
            }
            else if (State == StateType.SHOPPING)
            {
                ConventionGame.Renderer.DrawBackground("Shopping");

                ConventionGame.Renderer.DrawDudes();

                // The cash frame and the menu appear only under the same ReadyToChange check that
                // gates menu input in Update.
                if (ConventionGame.DudeMan.ReadyToChange())
                {
                    // Update current cash
                    GUIFrame moneysFrame = MenuMan.GetFrame("MoneysFrame");
                    moneysFrame.DisplayText = "Moneys: $" +
                        ConventionGame.DudeMan.GetCurrentDude().Moneys;
                    moneysFrame.Draw(ConventionGame.CurrentTime);

                    CurrentMenu.Draw(ConventionGame.CurrentTime);
                }
            }
            else if (State == StateType.CHOOSE_CROWD)
            {
                ConventionGame.Renderer.DrawBackground("Crowding");

                // Display guys, with a cursor for the choosen one.
                int crowdWidth = CrowdChoices.Count *
                    ConventionRenderer.DudeWidth + (CrowdChoices.Count - 1) *
                    DudeManager.LineSpacing;
                int crowdStart = (ConventionRenderer.ScreenWidth -
                    crowdWidth) / 2;
                int spacePerCrowd = ConventionRenderer.DudeWidth +
                    DudeManager.LineSpacing;
                int crowdCenterLine = ConventionRenderer.ScreenHeight / 2;

                // The cursor is centered under the selected slot, at slot X plus half the width
                // difference (64 and 32 give +16). Its Y is just below the lowered dude.
                int cursorX = crowdStart + spacePerCrowd * CursorPos +
                    (ConventionRenderer.DudeWidth -
                    ConventionGame.Renderer.CursorTexture.Width) / 2;
                int cursorY = crowdCenterLine + CrowdLineY +
                    CrowdVolunteerOffset + ConventionRenderer.DudeHeight;

                if (!WaitingForWave)
                {
                    ConventionGame.Renderer.DrawCursor(cursorX, cursorY);
                }

                for (int xx = 0; xx < CrowdChoices.Count; xx++)
                {
                    Dude draw = CrowdChoices[xx];
                    int thisCrowdY = crowdCenterLine + CrowdLineY;
                    // The entry under the cursor is drawn lowered by CrowdVolunteerOffset,
                    // matching where Update places a chosen dude.
                    if (CursorPos == xx && !WaitingForWave)
                    {
                        thisCrowdY = crowdCenterLine + CrowdLineY +
                            CrowdVolunteerOffset;
                    }

                    // The null entry is drawn as an empty space, so the empty choice has a visible
                    // slot.
                    if (draw != null)
                    {
                        ConventionGame.Renderer.DrawDude(draw,
                            crowdStart + xx * spacePerCrowd,
                            thisCrowdY);
                    }
                    else
                    {
                        ConventionGame.Renderer.DrawSpace(crowdStart +
                            xx * spacePerCrowd, thisCrowdY);
                    }
                }

                ConventionGame.Renderer.DrawCrowd();
            }
            else if (State == StateType.PREP_GUARD)
            {
                ConventionGame.Renderer.DrawBackground("PrepGuarding");
            }
            else if (State == StateType.GUARDING_INSTRUCTIONS)
            {
                ConventionGame.Renderer.DrawBackground("GuardingInstructions");
                ConventionGame.Renderer.DrawClones();
            }
            else if (State == StateType.GUARDING)
            {
                ConventionGame.Renderer.DrawBackground("Guarding");
                ConventionGame.Renderer.DrawCrowd();
            }
            else if (State == StateType.SCORING)
            {
                // The background depends on whether snuck plus rejected money strictly exceeds
                // MoneyRequired; an equal amount shows Scoring2.
                if (ConventionGame.DudeMan.MoneySnuck +
                    ConventionGame.DudeMan.MoneyRejected >
                    DudeManager.MoneyRequired)
                {
                    ConventionGame.Renderer.DrawBackground("Scoring1");
                }
                else
                {
                    ConventionGame.Renderer.DrawBackground("Scoring2");
                }

                ConventionGame.Renderer.DrawCrowd();

                // Draw the score
                int crowdCenter = ConventionRenderer.ScreenWidth / 2;

                ConventionGame.Renderer.DrawScore(crowdCenter + ScoreTextOffset);
            }
        }

        /// <summary>
        /// Runs every action of the chosen item in list order, pairing Actions[xx] with Datas[xx];
        /// action strings that match no branch are skipped.
        /// </summary>
        private void HandleMenuResults(MenuItem item)
        {
            for (int xx = 0; xx < item.Actions.Count; xx++)
            {
                string action = item.Actions[xx];
                string data = item.Datas[xx];

                if (action == "NewGame")
                {
                    ChangeState(StateType.PREP_YOUTH);
                }
                else if (action == "ChangeDude")
                {
                    // On Done the current menu is reset before DudeManager switches dude.
                    if (data == "Done")
                    {
                        CurrentMenu.Reset();
                    }

                    ConventionGame.DudeMan.ChangeDude(data);
                }
                else if (action == "NewMenu" || action == "SubMenu")
                {
                    // Change current menu.
                    Menu oldMenu = CurrentMenu;
                    // NewMenu and SubMenu both link back to the menu being left so that Break can
                    // return to it, then reset the new menu.
                    CurrentMenu = MenuMan.GetMenu(data);
                    // Give us a way back.
                    CurrentMenu.PreviousMenu = oldMenu;
                    CurrentMenu.Reset();
                }
                else if (action == "Quit")
                {
                    // Shutting this down just from a menu entry is really
                    // scary.
                    ConventionGame.Game.Exit();
                }
                else if (action == "Break")
                {
                    // Give up and back one level.
                    if (CurrentMenu.PreviousMenu != null)
                    {
                        // Break at a menu with no PreviousMenu leaves the menu unchanged.
                        CurrentMenu = CurrentMenu.PreviousMenu;
                    }
                }
                else if (action == "SetInt")
                {
                    // Set actions take data as key:value split at the first colon, so "Lives:3"
                    // stores the int 3 under "Lives". Data without a colon makes Substring throw,
                    // and text that is not a number makes Convert throw.
                    int index = data.IndexOf(':');
                    string key = data.Substring(0, index);
                    int value = Convert.ToInt32(data.Substring(index + 1));
                    DataCollector.Get().SetValue(key, value);
                }
                else if (action == "SetBool")
                {
                    int index = data.IndexOf(':');
                    string key = data.Substring(0, index);
                    // Convert.ToBoolean accepts only True or False here, in any letter case.
                    bool value = Convert.ToBoolean(data.Substring(index + 1));
                    DataCollector.Get().SetValue(key, value);
                }
                else if (action == "SetString")
                {
                    int index = data.IndexOf(':');
                    string key = data.Substring(0, index);
                    // The value keeps everything after the first colon, so "a:b:c" stores "b:c"
                    // under "a".
                    string value = data.Substring(index + 1);
                    DataCollector.Get().SetValue(key, value);
                }
                else if (action == "SetFloat")
                {
                    int index = data.IndexOf(':');
                    string key = data.Substring(0, index);
                    // Convert.ToSingle parses with the current culture, so the decimal separator
                    // follows system settings.
                    float value = Convert.ToSingle(data.Substring(index + 1));
                    DataCollector.Get().SetValue(key, value);
                }
            }
        }
    }
}
