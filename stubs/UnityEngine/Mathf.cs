// Stand-in for the Unity engine: UnityEngine.Mathf, float maths.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Max(params float[] values)
        {
            return values.Length == 0 ? 0 : values.Max();
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }
    }
}
