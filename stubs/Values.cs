// Stand-in for the Unity engine's value types (not Unity's code): only what the game's scripts and
// the example use, doing plain vector arithmetic.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Vector and colour arithmetic, a seeded random source, ray and plane tests, and attributes
    /// that hold no data.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-6f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        /// <summary>Angle between the two directions in degrees.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float lengths = from.magnitude * to.magnitude;
            if (lengths < 1e-12f)
            {
                return 0;
            }
            return MathF.Acos(Math.Clamp(Dot(from, to) / lengths, -1, 1)) * 180 / MathF.PI;
        }

        /// <summary>
        /// Turns a towards b by the fraction t of the angle between them, with the length going from
        /// a's to b's; opposite directions turn about an axis across them.
        /// </summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float length = a.magnitude + (b.magnitude - a.magnitude) * t;
            Vector3 from = a.normalized, to = b.normalized;
            float angle = Angle(from, to) * MathF.PI / 180;
            if (from.magnitude == 0 || to.magnitude == 0 || angle < 1e-4f)
            {
                return Lerp(a, b, t);
            }
            Vector3 axis = Cross(from, to);
            if (axis.magnitude < 1e-4f)
            {
                Vector3 across = MathF.Abs(from.y) < 0.9f ? up : new Vector3(1, 0, 0);
                axis = across - from * Dot(from, across);
            }
            axis = axis.normalized;
            float turn = angle * t;
            Vector3 turned = from * MathF.Cos(turn) + Cross(axis, from) * MathF.Sin(turn) +
                axis * Dot(axis, from) * (1 - MathF.Cos(turn));
            return turned * length;
        }

        /// <summary>
        /// Drops trailing zeros, so (1, 0.5, 0) prints as shown, unlike Unity, which prints fixed
        /// decimal places.
        /// </summary>
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    /// <summary>Rotations are not modelled: a transform's facing is its forward vector.</summary>
    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }

    /// <summary>Seeded by Engine.Reset, so runs repeat.</summary>
    public static class Random
    {
        internal static System.Random s_random = new System.Random(Engine.Seed);

        public static int Range(int min, int max) => max <= min ? min : s_random.Next(min, max);

        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned, unlike Unity, whose float
        /// Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)s_random.NextDouble() * (max - min);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public struct Plane
    {
        private Vector3 m_normal;
        private float m_distance;

        public Plane(Vector3 normal, Vector3 point)
        {
            m_normal = normal.normalized;
            m_distance = -Vector3.Dot(m_normal, point);
        }

        /// <summary>Distance along the ray to the plane; true only when it lies ahead.</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, m_normal);
            if (MathF.Abs(along) < 1e-6f)
            {
                enter = 0;
                return false;
            }
            enter = -(Vector3.Dot(ray.origin, m_normal) + m_distance) / along;
            return enter > 0;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public enum KeyCode
    {
        Backspace = 8,
        Escape = 27,
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are ignored, unlike Unity, which keeps them in its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, and GameObject.AddComponent here never reads this attribute, so
        /// nothing extra is added, unlike Unity, which adds the required component.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }
}
