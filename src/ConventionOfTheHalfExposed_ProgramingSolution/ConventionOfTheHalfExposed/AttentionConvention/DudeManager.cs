/*
 * Builds and moves the figures for each stage of the game: a few player dudes who buy items one at
 * a time at a shop spot, and a randomly dressed crowd sent across the screen in waves. Set-up
 * methods place and aim the figures for a stage, and the update methods advance them each frame.
 * ComputeScores tallies the money afterwards. The renderer draws from the public Dudes and Crowd
 * lists.
 */
using System;
using System.Collections.Generic;

using TalmeLix;

namespace AttentionConvention
{
    public class DudeManager
    {
        public static int DudeCount = 3;
        public static int WaveCount = 4;
        public static int DudesPerWave = 3;
        public static int LineSpacing = 16;
        public static double GuardInspectionTime = 4.0;
        public static int MoneyRequired = 60;

        public static int LookCount = 4;
        public static int WalkSpeed = 400;

        public static string[] ItemNames = { "Glasses", "Hat", "Mustache", "Suit" };
        public static int[] ItemPrices = { 5, 10, 15, 25 };

        public List<Dude> Dudes;
        public List<Dude> Crowd;
        public int[] DudeSlots;

        public int MoneySnuck;
        public int MoneyRejected;

        int CurrentDude;
        int ShopX;

        Random Rand = new Random();

        public DudeManager()
        {
            Dudes = new List<Dude>();
            Crowd = new List<Dude>();
        }

        public void MakeRandomDudes()
        {
            Dudes.Clear();
            for (int xx = 0; xx < DudeCount; xx++)
            {
                // Rand.Next(20, 51) gives 20 to 50 moneys inclusive, and the look is 0 to
                // LookCount - 1.
                Dudes.Add(new Dude(Rand.Next(20, 51), Rand.Next(LookCount)));
            }
        }

        public void MakeRandomCrowd()
        {
            Crowd.Clear();
            DudeSlots = new int[WaveCount];
            for (int wave = 0; wave < WaveCount; wave++)
            {
                for (int lane = 0; lane < DudesPerWave; lane++)
                {
                    Dude adult = new Dude(Rand.Next(10, 41), Rand.Next(LookCount));
                    if (Rand.Next(2) == 0)
                    {
                        adult.Items.Add(ItemNames[Rand.Next(ItemNames.Length)]);
                    }
                    Crowd.Add(adult);
                }
                // Picks one crowd index inside this wave. For wave 2 with three per wave, it is 6,
                // 7 or 8.
                DudeSlots[wave] = wave * DudesPerWave + Rand.Next(DudesPerWave);
            }
        }

        public Dude GetCurrentDude()
        {
            return Dudes[CurrentDude];
        }

        public bool ReadyToChange()
        {
            // The count check stops GetCurrentDude from indexing past the end of the list once the
            // last dude has left. The equality holds because Dude.Update clamps X exactly to
            // ShopX.
            return CurrentDude < Dudes.Count && GetCurrentDude().X == ShopX;
        }

        public void ChangeDude(string item)
        {
            Dude dude = GetCurrentDude();

            // Done sends the dude off to the right edge and calls the next one to the shop. After
            // the last dude, the game moves on to crowd choosing.
            if (item == "Done")
            {
                dude.RunTo(ConventionRenderer.ScreenWidth);
                CurrentDude++;
                if (CurrentDude < Dudes.Count)
                {
                    GetCurrentDude().RunTo(ShopX);
                }
                else
                {
                    ConventionGame.StateMan.ChangeState(StateManager.StateType.CHOOSE_CROWD);
                }
                return;
            }

            // Any other item must be one of ItemNames. If the price is more than the dude's
            // remaining money, an error sound plays and nothing is bought.
            int price = ItemPrices[Array.IndexOf(ItemNames, item)];
            if (dude.Moneys < price)
            {
                SoundManager.Get().PlaySound("error2");
                return;
            }
            dude.Moneys -= price;
            dude.Items.Add(item);
        }

        public void SetDudesUpForShopping(int x, int y)
        {
            ShopX = x;
            CurrentDude = 0;
            for (int xx = 0; xx < Dudes.Count; xx++)
            {
                Dudes[xx].X = -ConventionRenderer.DudeWidth;
                Dudes[xx].Y = y;
                Dudes[xx].Speed = WalkSpeed;
                // All dudes wait just off the left edge, with a target equal to their position, so
                // only the one sent to x moves.
                Dudes[xx].RunTo(-ConventionRenderer.DudeWidth);
            }
            Dudes[0].RunTo(x);
        }

        public void SetDudesUpForCrowding(int y)
        {
            for (int xx = 0; xx < Crowd.Count; xx++)
            {
                Dude d = Crowd[xx];
                int wave = xx / DudesPerWave;
                int lane = xx % DudesPerWave;
                // Each wave starts a full screen width further left (wave 0 at -64, wave 1 at
                // -1344), so the waves enter one after another. Lanes stack 80 pixels apart.
                d.X = -ConventionRenderer.DudeWidth - wave * ConventionRenderer.ScreenWidth;
                d.Y = y + lane * (ConventionRenderer.DudeHeight + LineSpacing);
                d.Netted = false;
                d.RunTo(ConventionRenderer.ScreenWidth);
            }
            // With 1280 and 4.0, the speed is 320 pixels per second, so a figure takes four
            // seconds to cross the screen.
            SetCrowdSpeed((int)(ConventionRenderer.ScreenWidth / GuardInspectionTime));
        }

        public void SetDudesUpForGuardingInstructions()
        {
            // For three dudes the line is 3 * 80 - 16 = 224 pixels wide. It starts at (1280 - 224)
            // / 2 = 528, putting the dudes at 528, 608 and 688, and they are centred vertically at
            // 328.
            int lineWidth = Dudes.Count * (ConventionRenderer.DudeWidth + LineSpacing) - LineSpacing;
            for (int xx = 0; xx < Dudes.Count; xx++)
            {
                Dudes[xx].X = (ConventionRenderer.ScreenWidth - lineWidth) / 2 +
                    xx * (ConventionRenderer.DudeWidth + LineSpacing);
                Dudes[xx].Y = (ConventionRenderer.ScreenHeight - ConventionRenderer.DudeHeight) / 2;
            }
        }

        public void SetDudesUpForGuarding(int y)
        {
            SetDudesUpForCrowding(y);
        }

        public void SetDudesUpForScoring()
        {
            SetCrowdSpeed(0);
        }

        public void SetCrowdSpeed(int speed)
        {
            for (int xx = 0; xx < Crowd.Count; xx++)
            {
                Crowd[xx].Speed = speed;
            }
        }

        public void UpdateDudes()
        {
            for (int xx = 0; xx < Dudes.Count; xx++)
            {
                // Youths in the crowd move with it
                if (!Crowd.Contains(Dudes[xx]))
                {
                    Dudes[xx].Update();
                }
            }
        }

        public void UpdateCrowd()
        {
            for (int xx = 0; xx < Crowd.Count; xx++)
            {
                Crowd[xx].Update();
            }
        }

        public void ComputeScores()
        {
            MoneySnuck = 0;
            MoneyRejected = 0;
            for (int xx = 0; xx < Crowd.Count; xx++)
            {
                Dude d = Crowd[xx];
                // A player dude in the crowd who is not netted counts as snuck in. A netted figure
                // that is not a player dude counts as rejected. Everyone else adds nothing.
                if (Dudes.Contains(d) && !d.Netted)
                {
                    MoneySnuck += d.Moneys;
                }
                else if (!Dudes.Contains(d) && d.Netted)
                {
                    MoneyRejected += d.Moneys;
                }
            }
        }
    }
}
