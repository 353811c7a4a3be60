// Stand-in for the Unity engine (UnityEngine), written for this project: only what the game's scripts call.
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    internal N.Vector3 n => new N.Vector3(x, y, z);
    internal static Vector3 V(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 up => new Vector3(0f, 1f, 0f);
    public static Vector3 forward => new Vector3(0f, 0f, 1f);
    public static Vector3 left => new Vector3(-1f, 0f, 0f);
    public static Vector3 right => new Vector3(1f, 0f, 0f);

    public float magnitude => n.Length();
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    /// <summary>
    /// Dot and Cross are internal here, whereas Unity's Vector3.Dot and Vector3.Cross are public,
    /// so only code in this assembly can call them.
    /// </summary>
    internal static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.n, b.n);
    internal static Vector3 Cross(Vector3 a, Vector3 b) => V(N.Vector3.Cross(a.n, b.n));
    internal static Vector3 Abs(Vector3 a) => V(N.Vector3.Abs(a.n));
    internal static Vector3 Mul(Vector3 a, Vector3 b) => V(a.n * b.n);
    // Per axis, with 0 where b is 0.
    internal static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z));
    static float D(float a, float b) => b == 0f ? 0f : a / b;

    public static Vector3 operator +(Vector3 a, Vector3 b) => V(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => V(a.n - b.n);
    public static Vector3 operator -(Vector3 a) => V(-a.n);
    public static Vector3 operator *(Vector3 a, float d) => V(a.n * d);
    public static Vector3 operator *(float d, Vector3 a) => V(a.n * d);
    public static Vector3 operator /(Vector3 a, float d) => V(a.n / d);
}

public struct Quaternion
{
    public float x, y, z, w;

    internal Quaternion(N.Quaternion q) => (x, y, z, w) = (q.X, q.Y, q.Z, q.W);

    internal N.Quaternion n => new N.Quaternion(x, y, z, w);

    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

    internal static Quaternion Inverse(Quaternion q) => new Quaternion(N.Quaternion.Inverse(q.n));
    internal static Quaternion AxisAngle(Vector3 axis, float radians) => new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.normalized.n, radians));

    // Left-handed as in Unity: q*(0,0,1) = forward; right = Cross(up, forward), up re-made as Cross(forward, right).
    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
        Vector3 f = forward.normalized, r = Vector3.Cross(up, f).normalized, u = Vector3.Cross(f, r);
        // A zero forward quietly gives identity here, whereas Unity also logs a message that the
        // viewing vector is zero.
        if (f.magnitude == 0f)
            return identity;
        if (r.magnitude == 0f)
            return FromToRotation(Vector3.forward, f);
        // System.Numerics uses row vectors: the rows are the images of the x, y and z axes.
        var m = new N.Matrix4x4(r.x, r.y, r.z, 0f, u.x, u.y, u.z, 0f, f.x, f.y, f.z, 0f, 0f, 0f, 0f, 1f);
        return new Quaternion(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m)));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.n, b.n, Mathf.Clamp(t, 0f, 1f)));

    public static Quaternion FromToRotation(Vector3 from, Vector3 to)
    {
        Vector3 a = from.normalized, b = to.normalized, axis = Vector3.Cross(a, b);
        float d = Mathf.Clamp(Vector3.Dot(a, b), -1f, 1f);
        if (axis.magnitude < 1e-6f && d > 0f)
            return identity;
        if (axis.magnitude < 1e-6f)
            axis = Vector3.Cross(a, Mathf.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);  // opposite: half a turn
        return AxisAngle(axis, MathF.Acos(d));
    }

    public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.V(N.Vector3.Transform(v.n, q.n));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.n * b.n);
}

public static class Mathf
{
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static int Min(int a, int b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Abs(float f) => Math.Abs(f);
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
}

public static class Random
{
    static System.Random rng = new System.Random();

    public static void InitState(int seed) => rng = new System.Random(seed);
    public static float Range(float min, float max) => min + (max - min) * (rng.Next(0, (1 << 24) + 1) / (float)(1 << 24));  // both ends included
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
}

public struct Ray
{
    public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);

    public Vector3 origin { get; set; }
    public Vector3 direction { get; set; }

    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct Plane
{
    Vector3 normal, point;

    public Plane(Vector3 inNormal, Vector3 inPoint) => (normal, point) = (inNormal.normalized, inPoint);

    public bool Raycast(Ray ray, out float enter)
    {
        float along = Vector3.Dot(ray.direction, normal);
        enter = along == 0f ? 0f : Vector3.Dot(point - ray.origin, normal) / along;
        return enter > 0f;
    }
}
