// Stand-in for the Unity engine's Random: a seedable shared random number source.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }
        public static int seed { get => s_Seed; set => InitState(value); }

        // max is exclusive; an empty range gives min.
        public static int Range(int min, int max) => min < max ? s_Rng.Next(min, max) : min > max ? s_Rng.Next(max + 1, min + 1) : min;
        // both ends inclusive.
        public static float Range(float min, float max) => min + (max - min) * value;
        public static float value => (float)(s_Rng.Next(0, 0x1000001) / (double)0x1000000);
    }
}
