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

        /// <summary>
        /// Unity's upwards defaults to Vector3.up, but here it must be passed. A zero forward gives
        /// (0, 0, 1, 0) here, while Unity returns identity.
        /// </summary>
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
