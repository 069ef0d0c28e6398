// Stands in for UnityEngine.Random: one seeded System.Random (the core reseeds it with InitState(0) on Engine.Reset).
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The generator is System.Random and always starts from seed 0. Sequences therefore repeat
        /// from run to run and never match Unity's, which uses its own xorshift generator and seeds
        /// itself randomly at startup. Random.state is also absent here.
        /// </summary>
        static System.Random rng = new System.Random(0);
        static int currentSeed;

        public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }
        public static int seed { get => currentSeed; set => InitState(value); }

        /// <summary>0..1, both ends included.</summary>
        public static float value => rng.Next(0, 16777217) / 16777216f;
        /// <summary>min..max, both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;
        /// <summary>min included, max excluded; with max &lt; min the range is (max, min].</summary>
        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min > max ? rng.Next(max + 1, min + 1) : min;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = insideUnitSphere;
                    if (v.sqrMagnitude > 1e-6f) return v.normalized;
                }
            }
        }
        /// <summary>Uniformly distributed rotation.</summary>
        public static Quaternion rotation
        {
            get
            {
                double u1 = value, u2 = value * 2 * System.Math.PI, u3 = value * 2 * System.Math.PI;
                double a = System.Math.Sqrt(1 - u1), b = System.Math.Sqrt(u1);
                return new Quaternion((float)(a * System.Math.Sin(u2)), (float)(a * System.Math.Cos(u2)),
                    (float)(b * System.Math.Sin(u3)), (float)(b * System.Math.Cos(u3)));
            }
        }
    }
}
