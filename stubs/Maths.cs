// Stand-in for the Unity engine's maths, colours and random numbers, handing the work to
// System.Numerics and System.Random.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Equality here is exact, component by component. Unity's == operator also counts vectors
    /// within a tiny distance of each other as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
        public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
        public static Vector3 operator *(Vector3 a, float d) => N.Vector3.Multiply(a, d);

        // Too short a vector has no direction and gives zero.
        public Vector3 normalized => Distance(this, zero) > 1e-5f ? N.Vector3.Normalize(this) : zero;
        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, Math.Clamp(t, 0f, 1f));

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Quaternion
    {
        internal N.Quaternion value;
        internal Quaternion(N.Quaternion value) => this.value = value;

        // Forward is +z, as in Unity.
        public static Quaternion LookRotation(Vector3 forward) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(forward.x, forward.z), -MathF.Asin(forward.y), 0f));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.value, b.value, Math.Clamp(t, 0f, 1f)));
        internal static N.Quaternion Euler(Vector3 degrees) => N.Quaternion.CreateFromYawPitchRoll(degrees.y * Mathf.PI / 180f, degrees.x * Mathf.PI / 180f, degrees.z * Mathf.PI / 180f);
    }

    /// <summary>
    /// These colours have no alpha channel, unlike Unity's Color, where red, green and white carry
    /// an alpha of 1.
    /// </summary>
    public record struct Color(float r, float g, float b)
    {
        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color white => new Color(1f, 1f, 1f);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }
}
