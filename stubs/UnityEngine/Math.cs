// Stand-in for the Unity engine's math types. Vectors, quaternions, matrices and planes hand their
// work on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 right => new Vector2(1, 0);
        public float magnitude => new N.Vector2(x, y).Length();

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => ((N.Vector3)this).Length();
        public Vector3 normalized => magnitude > 1e-5f ? N.Vector3.Normalize(this) : zero;

        /// <summary>Unsigned angle in degrees.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float d = from.magnitude * to.magnitude;
            return d < 1e-15f ? 0 : MathF.Acos(Math.Clamp(N.Vector3.Dot(from, to) / d, -1, 1)) * Mathf.Rad2Deg;
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) => (N.Vector3)a * b;

        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
        public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
        public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
        public static Vector3 operator *(float d, Vector3 a) => (N.Vector3)a * d;
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => ((N.Vector3)this).GetHashCode();
        /// <summary>
        /// Prints each component in full, unlike Unity, which rounds to a fixed number of decimals,
        /// so printed values such as a scale can differ in length.
        /// </summary>
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        private N.Quaternion q;

        private Quaternion(N.Quaternion q)
        {
            this.q = q;
        }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        /// <summary>Rotates about z, then x, then y, in degrees.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

        public Vector3 eulerAngles
        {
            get
            {
                float x = q.X, y = q.Y, z = q.Z, w = q.W;
                return new Vector3(Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
                                   Degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
                                   Degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
            }
        }

        private static float Degrees(float radians)
        {
            float degrees = radians * Mathf.Rad2Deg % 360;
            return degrees < 0 ? degrees + 360 : degrees;
        }

        public static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion r, Vector3 v) => N.Vector3.Transform(v, r.q);
    }

    /// <summary>
    /// Kept as the System.Numerics matrix that applies it to a row vector, so the engine's product
    /// a * b (b applied first) is m(b) * m(a) here.
    /// </summary>
    public struct Matrix4x4
    {
        internal N.Matrix4x4 m;

        internal Matrix4x4(N.Matrix4x4 m)
        {
            this.m = m;
        }

        public static Matrix4x4 identity => new Matrix4x4(N.Matrix4x4.Identity);
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(b.m * a.m);
        /// <summary>
        /// Uses System.Numerics' affine Transform, which has no divide by w; for a projection
        /// matrix this differs from Unity's MultiplyPoint, which does that divide.
        /// </summary>
        public Vector3 MultiplyPoint(Vector3 point) => N.Vector3.Transform(point, m);
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180;
        public const float Rad2Deg = 180 / MathF.PI;

        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Pow(float f, float p) => MathF.Pow(f, p);

        public static float MoveTowards(float current, float target, float maxDelta) =>
            MathF.Abs(target - current) <= maxDelta ? target : current + MathF.Sign(target - current) * maxDelta;

        /// <summary>A critically damped spring reaching the target in about smoothTime.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float omega = 2 / MathF.Max(0.0001f, smoothTime);
            float x = omega * Time.deltaTime;
            float decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * Time.deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float output = target + (change + temp) * decay;
            if (target - current > 0 == output > target)
            {
                output = target;
                currentVelocity = 0;
            }
            return output;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }

    /// <summary>Points with normal . p + distance > 0 are on its positive side.</summary>
    public struct Plane
    {
        private N.Plane p;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            // The normal is not normalized here, unlike Unity's constructor. With a normal of
            // length 2, GetDistanceToPoint returns twice the true distance, though the sign is
            // still right.
            p = new N.Plane(inNormal, -N.Vector3.Dot(inNormal, inPoint));
        }

        public Vector3 normal => p.Normal;

        public float distance
        {
            get => p.D;
            set => p.D = value;
        }

        public float GetDistanceToPoint(Vector3 point) => N.Plane.DotCoordinate(p, point);
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far, normals inward.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var t = camera.transform;
            var forward = t.rotation * new Vector3(0, 0, 1);
            var up = t.rotation * new Vector3(0, 1, 0);
            var right = t.rotation * Vector3.right;
            float halfV = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
            float halfH = MathF.Atan(MathF.Tan(halfV) * camera.aspect);
            return new[]
            {
                new Plane(MathF.Cos(halfH) * right + MathF.Sin(halfH) * forward, t.position),
                new Plane(-MathF.Cos(halfH) * right + MathF.Sin(halfH) * forward, t.position),
                new Plane(MathF.Cos(halfV) * up + MathF.Sin(halfV) * forward, t.position),
                new Plane(-MathF.Cos(halfV) * up + MathF.Sin(halfV) * forward, t.position),
                new Plane(forward, t.position + forward * camera.nearClipPlane),
                new Plane(-1 * forward, t.position + forward * camera.farClipPlane),
            };
        }

        /// <summary>False when the box lies wholly on the negative side of a plane.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var plane in planes)
            {
                var n = plane.normal;
                var corner = bounds.center + 0.5f * new Vector3(MathF.CopySign(bounds.size.x, n.x), MathF.CopySign(bounds.size.y, n.y), MathF.CopySign(bounds.size.z, n.z));
                if (plane.GetDistanceToPoint(corner) < 0)
                    return false;
            }
            return true;
        }
    }
}
