// Stand-in for UnityEngine's Random (the Unity engine can't be had here): a real xorshift128 generator seeded like Unity's, only the members the game uses plus the standard core.
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        private static readonly object s_Lock = new object();
        private static int s_Seed;
        private static uint s_X, s_Y, s_Z, s_W;

        static Random()
        {
            InitState(Environment.TickCount ^ Guid.NewGuid().GetHashCode());
        }

        public static int seed
        {
            get { lock (s_Lock) return s_Seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_Seed = seed;
                s_X = (uint)seed;
                s_Y = s_X * 1812433253u + 1u;
                s_Z = s_Y * 1812433253u + 1u;
                s_W = s_Z * 1812433253u + 1u;
            }
        }

        private static uint NextUInt()
        {
            lock (s_Lock)
            {
                uint t = s_X ^ (s_X << 11);
                s_X = s_Y;
                s_Y = s_Z;
                s_Z = s_W;
                s_W = (s_W ^ (s_W >> 19)) ^ (t ^ (t >> 8));
                return s_W;
            }
        }

        // Uniform in [0, 1], both ends included.
        private static float NextFloat()
        {
            return (NextUInt() & 0x007FFFFFu) * (1.0f / 8388607.0f);
        }

        // Random number in [0, 1] (inclusive).
        public static float value { get { return NextFloat(); } }

        // Random float in [min, max] (inclusive).
        public static float Range(float min, float max)
        {
            float t = NextFloat();
            return min * t + (1f - t) * max;
        }

        // Random int in [min, max) (max exclusive); returns min when min == max; in (max, min] when min > max.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                uint dif = (uint)(max - min);
                return (int)(min + NextUInt() % dif);
            }
            if (min > max)
            {
                uint dif = (uint)(min - max);
                return (int)(min - NextUInt() % dif);
            }
            return min;
        }
    }
}
