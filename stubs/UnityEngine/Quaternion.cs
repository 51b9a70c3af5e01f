// Stand-in for the Unity engine: UnityEngine.Quaternion, a rotation.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        /// <summary>Rotation by z, then x, then y degrees, as the engine composes Euler angles.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, Vector3.right) * AngleAxis(euler.z, Vector3.forward);
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return Euler(new Vector3(x, y, z));
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var half = angle * Mathf.Deg2Rad / 2;
            var n = axis.normalized * (float)Math.Sin(half);
            return new Quaternion(n.x, n.y, n.z, (float)Math.Cos(half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                var sinX = 2 * (w * x - y * z);
                var ex = Math.Abs(sinX) >= 1 ? Math.PI / 2 * Math.Sign(sinX) : Math.Asin(sinX);
                var ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                var ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        private static float Degrees(double radians)
        {
            var degrees = (float)(radians * Mathf.Rad2Deg) % 360;
            return degrees < 0 ? degrees + 360 : degrees;
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            var f = forward.normalized;
            var r = Vector3.Cross(upwards, f).normalized;
            var u = Vector3.Cross(f, r);
            var trace = r.x + u.y + f.z;
            if (trace > 0)
            {
                var s = (float)Math.Sqrt(trace + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            if (r.x > u.y && r.x > f.z)
            {
                var s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                var s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            var t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
    }
}
