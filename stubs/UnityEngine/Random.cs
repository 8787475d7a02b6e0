// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static void InitState(int seed) { _rng = new System.Random(seed); }

        // In [0, 1].
        public static float value => (float)(_rng.Next(0, 16777217) / 16777216.0);

        public static float Range(float min, float max) => min + (max - min) * value;

        // max is exclusive, as Unity.
        public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);
    }
}
