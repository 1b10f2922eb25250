/*
 * Holds one figure's position, money, look and items, and moves it rightward toward a target x at
 * Speed pixels per second.
 */
using System;
using System.Collections.Generic;

namespace AttentionConvention
{
    public class Dude
    {
        public float X;
        public float Y;
        public int Speed;
        public bool Netted;
        public int Moneys;
        public int Look;
        public List<string> Items;

        float TargetX;

        public Dude(int moneys, int look)
        {
            Moneys = moneys;
            Look = look;
            Items = new List<string>();
        }

        public void RunTo(int x)
        {
            TargetX = x;
        }

        public void Update()
        {
            float step = Speed * (float)ConventionGame.CurrentTime.ElapsedGameTime.TotalSeconds;
            // Moves right by step but never past TargetX, and a target to the left of X leaves X
            // unchanged. The clamp lands exactly on the target, so the float equality in
            // ReadyToChange can hold.
            X = Math.Min(X + step, Math.Max(X, TargetX));
        }
    }
}
