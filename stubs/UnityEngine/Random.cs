// Stand-in for the Unity engine: Random, seedable (InitState), with Unity's ranges: the float Range
// includes max, the int Range excludes it.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed) { _random = new System.Random(seed); }

        public static float value { get { return (float)_random.NextDouble(); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Vector3 onUnitSphere { get { return insideUnitSphere.normalized; } }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
