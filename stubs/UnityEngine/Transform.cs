// Stand-in for the Unity engine (UnityEngine), written for this project: only what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    [NonSerialized] Transform up;
    [NonSerialized] internal List<Transform> children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public int childCount => children.Count;
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 lossyScale => up is null ? localScale : Vector3.Mul(up.lossyScale, localScale);

    // Setting the parent keeps the world position and rotation, and the scale per axis (approximate).
    public Transform parent
    {
        get => up;
        set
        {
            (Vector3 p, Quaternion r, Vector3 s) = (position, rotation, lossyScale);
            SetParentRaw(value);
            (position, rotation) = (p, r);
            localScale = Vector3.Div(s, value is null ? Vector3.one : value.lossyScale);
        }
    }

    public Vector3 position
    {
        get => up is null ? localPosition : up.ToWorld(localPosition);
        set => localPosition = up is null ? value : up.ToLocal(value);
    }

    public Quaternion rotation
    {
        get => up is null ? localRotation : up.rotation * localRotation;
        set => localRotation = up is null ? value : Quaternion.Inverse(up.rotation) * value;
    }

    internal void SetParentRaw(Transform value)
    {
        up?.children.Remove(this);
        up = value;
        value?.children.Add(this);
    }

    // Map a point from this transform's local space to world space, and back.
    internal Vector3 ToWorld(Vector3 v)
    {
        v = localPosition + localRotation * Vector3.Mul(localScale, v);
        return up is null ? v : up.ToWorld(v);
    }

    internal Vector3 ToLocal(Vector3 v) =>
        Vector3.Div(Quaternion.Inverse(localRotation) * ((up is null ? v : up.ToLocal(v)) - localPosition), localScale);
}
