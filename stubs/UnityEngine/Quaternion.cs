// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Euler builds the rotation from three half-angle axis quaternions multiplied Y, X, Z, and
    /// eulerAngles reads it back through the matching rotation-matrix entries as degrees wrapped
    /// into [0, 360), with values within 1e-4 of 0 or 360 snapped to 0. Transform composes, inverts
    /// and applies these values to move points between spaces. == accepts any pair whose dot
    /// product is within 1e-6 of 1, while Equals and GetHashCode use exact components.
    /// </summary>
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Unity's order: Z first, then X, then Y (q = qY * qX * qZ); degrees.
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
            var qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
            var qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
            var qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return qy * qx * qz;
        }

        public Vector3 eulerAngles
        {
            get
            {
                // Rotation-matrix entries of R = Ry * Rx * Rz.
                double X = x, Y = y, Z = z, W = w;
                double n = X * X + Y * Y + Z * Z + W * W;
                double s = n > 0 ? 2.0 / n : 0.0;
                double m00 = 1 - s * (Y * Y + Z * Z), m01 = s * (X * Y - W * Z), m02 = s * (X * Z + W * Y);
                double m10 = s * (X * Y + W * Z), m11 = 1 - s * (X * X + Z * Z), m12 = s * (Y * Z - W * X);
                double m22 = 1 - s * (X * X + Y * Y);
                double sx = Math.Max(-1.0, Math.Min(1.0, -m12));
                double ax, ay, az;
                if (Math.Abs(sx) < 0.999999)
                {
                    ax = Math.Asin(sx);
                    ay = Math.Atan2(m02, m22);
                    az = Math.Atan2(m10, m11);
                }
                else
                {
                    // Gimbal lock: put the whole remaining turn on Y.
                    ax = sx > 0 ? Math.PI / 2 : -Math.PI / 2;
                    ay = Math.Atan2(sx > 0 ? m01 : -m01, m00);
                    az = 0.0;
                }
                return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
            }
            set { this = Euler(value.x, value.y, value.z); }
        }

        private static float Wrap(double rad)
        {
            double d = rad * 180.0 / Math.PI;
            d %= 360.0;
            if (d < 0) d += 360.0;
            float f = (float)d;
            if (f >= 360f || Math.Abs(d - 360.0) < 1e-4 || Math.Abs(d) < 1e-4) f = 0f;
            return f;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double len = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (len < 1e-9) return identity;
            double h = angle * Math.PI / 360.0;
            double k = Math.Sin(h) / len;
            return new Quaternion((float)(axis.x * k), (float)(axis.y * k), (float)(axis.z * k), (float)Math.Cos(h));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f) return identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v' = v + w*t + u x t, with t = 2 (u x v), u = (x, y, z)
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        private static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        // Approximate, as Unity: dot product above 1 - 1e-6.
        public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1f - 1e-6f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        public bool Equals(Quaternion o) => x == o.x && y == o.y && z == o.z && w == o.w;
        public override bool Equals(object obj) => obj is Quaternion q && Equals(q);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    }
}
