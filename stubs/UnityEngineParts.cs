// Stand-in for the Unity engine, continued: vectors and rotations, colliders and the physics
// queries, the camera's projection, and the animation, sound and render components, which only
// remember what they were told (nothing is drawn or heard).
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-6f ? this / magnitude : zero;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        /// <summary>The rotation whose forward is <paramref name="forward"/> and whose up lies toward <paramref name="up"/>.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 f = forward.normalized, r = Vector3.Cross(up, f).normalized, u = Vector3.Cross(f, r);
            float trace = r.x + u.y + f.z;
            if (trace > 0)
            {
                float s = MathF.Sqrt(trace + 1f) * 2f;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4f);
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = MathF.Sqrt(1f + r.x - u.y - f.z) * 2f;
                return new Quaternion(s / 4f, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                float s = MathF.Sqrt(1f + u.y - r.x - f.z) * 2f;
                return new Quaternion((u.x + r.y) / s, s / 4f, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float s2 = MathF.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion((f.x + r.z) / s2, (f.y + u.z) / s2, s2 / 4f, (r.y - u.x) / s2);
        }

        /// <summary>Angles in degrees in [0, 360), applied z, then x, then y, as Unity reports them.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                float m12 = 2f * (y * z - w * x), m02 = 2f * (x * z + w * y), m22 = 1f - 2f * (x * x + y * y);
                float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
                float ax = MathF.Asin(Math.Clamp(-m12, -1f, 1f)), ay = MathF.Atan2(m02, m22), az = MathF.Atan2(m10, m11);
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
        }

        static float Degrees(float radians) => ((radians * 180f / MathF.PI) % 360f + 360f) % 360f;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, z, w);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
    }

    /// <summary>Every collider is a segment with a radius: a point for a sphere, an axis for a capsule.</summary>
    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        internal abstract (Vector3 a, Vector3 b, float radius) Shape();

        internal float Distance(Vector3 p)
        {
            var (a, b, r) = Shape();
            Vector3 ab = b - a;
            float t = Vector3.Dot(ab, ab) > 0 ? Math.Clamp(Vector3.Dot(p - a, ab) / Vector3.Dot(ab, ab), 0f, 1f) : 0f;
            return Vector3.Distance(p, a + ab * t) - r;
        }

        internal bool Touches(Collider other)
        {
            var (a, b, r) = Shape();
            return Enumerable.Range(0, 9).Any(i => other.Distance(a + (b - a) * (i / 8f)) <= r);
        }

        public Vector3 ClosestPointOnBounds(Vector3 p)
        {
            var (a, b, r) = Shape();
            return new Vector3(Math.Clamp(p.x, Math.Min(a.x, b.x) - r, Math.Max(a.x, b.x) + r),
                Math.Clamp(p.y, Math.Min(a.y, b.y) - r, Math.Max(a.y, b.y) + r),
                Math.Clamp(p.z, Math.Min(a.z, b.z) - r, Math.Max(a.z, b.z) + r));
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override (Vector3, Vector3, float) Shape()
        {
            Vector3 c = transform.TransformPoint(center);
            return (c, c, radius);
        }
    }

    public class CapsuleCollider : Collider
    {
        /// <summary>The axis: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;
        public float radius = 0.5f, height = 2f;
        internal override (Vector3, Vector3, float) Shape()
        {
            Vector3 axis = direction == 0 ? new Vector3(1, 0, 0) : direction == 1 ? Vector3.up : Vector3.forward;
            Vector3 c = transform.TransformPoint(center), half = transform.rotation * axis * Math.Max(0f, height / 2f - radius);
            return (c - half, c + half, radius);
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        /// <summary>
        /// Tests each collider of GameObject.Active against its segment-and-radius shape, with no
        /// layer mask or trigger option, where Unity tests the real collider geometry and takes
        /// both.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            GameObject.Active.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Distance(position) <= radius).ToArray();
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Sets the transform at once, where Unity applies MovePosition and MoveRotation during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed sizes here; Unity reads pixelWidth and pixelHeight from the camera's render
        /// target.
        /// </summary>
        public int pixelWidth = 1000, pixelHeight = 800;
        public float fieldOfView = 60f;

        /// <summary>Perspective projection: pixels from the bottom-left corner, z the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformDirection(position - transform.position);
            float h = MathF.Tan(fieldOfView * MathF.PI / 360f) * p.z, w = h * pixelWidth / pixelHeight;
            return new Vector3((p.x / w + 1f) / 2f * pixelWidth, (p.y / h + 1f) / 2f * pixelHeight, p.z);
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Holds the name given to the last CrossFade and nothing blends, where Unity's
        /// Animation.playing is a bool and CrossFade fades over time.
        /// </summary>
        public string playing;
        public void CrossFade(string animation) => playing = animation;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Stays true until Stop and time keeps growing, where Unity ends a non-looping clip at its
        /// length.
        /// </summary>
        public bool isPlaying;
        float start;
        /// <summary>Seconds since the sound started; below 0 while a delayed Play waits.</summary>
        public float time => Time.time - start;
        public void Play() => Play(0);
        /// <summary>Restarts the sound after a delay in samples at 44.1 kHz.</summary>
        public void Play(ulong delay) { isPlaying = true; start = Time.time + delay / 44100f; }
        public void Stop() => isPlaying = false;
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
