// Stand-in for the Unity engine (UnityEngine), written for this project: only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode
{
    Impulse
}

public static class Physics
{
    public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

    // Pairs of collider ids (smaller first) that overlapped at the previous step.
    internal static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

    internal static void Step(float dt)
    {
        foreach (Rigidbody b in Engine.Live<Rigidbody>())
        {
            if (b.isKinematic)
                continue;
            if (b.useGravity)
                b.velocity += gravity * dt;
            b.transform.position += b.velocity * dt;
            Vector3 w = b.angularVelocity;
            if (w.magnitude > 0f)
                b.transform.rotation = Quaternion.AxisAngle(w, w.magnitude * dt) * b.transform.rotation;
        }
        List<Collider> cols = Engine.Live<Collider>();
        var now = new HashSet<(int, int)>();
        var enters = new List<(Collider, Collider)>();
        for (int i = 0; i < cols.Count; i++)
            for (int j = i + 1; j < cols.Count; j++)
            {
                Collider a = cols[i], b = cols[j];
                if ((a.isTrigger || b.isTrigger) && (Overlap(a, b) || Overlap(b, a)) && now.Add((a.id, b.id)) && !contacts.Contains((a.id, b.id)))
                    enters.Add((a, b));
            }
        contacts = now;
        foreach ((Collider a, Collider b) in enters)
        {
            Deliver(a, b);
            Deliver(b, a);
        }
    }

    // Objects that an earlier message deactivated or destroyed get no further messages.
    static void Deliver(Collider to, Collider other)
    {
        foreach (Component c in to.gameObject.components.ToArray())
            if (c is MonoBehaviour m && !m.destroyed && to.live && other.live)
                m.Send("OnTriggerEnter", other);
    }

    // Checks one ordering of the pair; the caller tries both.
    static bool Overlap(Collider a, Collider b)
    {
        if (a is SphereCollider s && b is SphereCollider t)
            return Vector3.Distance(s.worldCenter, t.worldCenter) <= s.worldRadius + t.worldRadius;
        if (a is SphereCollider sphere && b is BoxCollider box)
        {
            // Exact: the closest point of the oriented box to the sphere's centre.
            Vector3 h = box.halfSize, p = Quaternion.Inverse(box.transform.rotation) * (sphere.worldCenter - box.worldCenter);
            var q = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
            return Vector3.Distance(p, q) <= sphere.worldRadius;
        }
        if (!(a is BoxCollider c && b is BoxCollider d))
            return false;
        // Approximation: compares the world axis-aligned bounds of the two oriented boxes.
        Vector3 e = c.worldExtents + d.worldExtents, g = Vector3.Abs(c.worldCenter - d.worldCenter);
        return g.x <= e.x && g.y <= e.y && g.z <= e.z;
    }
}

public class Rigidbody : Component
{
    public Vector3 velocity { get; set; }
    public Vector3 angularVelocity { get; set; }
    public float mass { get; set; } = 1f;
    public bool useGravity { get; set; } = true;
    public bool isKinematic { get; set; }

    // Impulse only; the spin takes a unit inertia about the transform's position.
    public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
    {
        velocity += force / mass;
        angularVelocity += Vector3.Cross(position - transform.position, force) / mass;
    }
}

public class Collider : Component
{
    public bool isTrigger { get; set; }
}

public class BoxCollider : Collider
{
    public Vector3 size { get; set; } = Vector3.one;
    public Vector3 center { get; set; }

    internal Vector3 worldCenter => transform.ToWorld(center);
    internal Vector3 halfSize => Vector3.Abs(Vector3.Mul(size, transform.lossyScale) / 2f);

    // Half-size of the world axis-aligned box around the oriented box.
    internal Vector3 worldExtents
    {
        get
        {
            Quaternion r = transform.rotation;
            Vector3 h = halfSize;
            return Vector3.Abs(r * Vector3.right) * h.x + Vector3.Abs(r * Vector3.up) * h.y + Vector3.Abs(r * Vector3.forward) * h.z;
        }
    }
}

public class SphereCollider : Collider
{
    public float radius { get; set; } = 0.5f;
    public Vector3 center { get; set; }

    internal Vector3 worldCenter => transform.ToWorld(center);
    internal float worldRadius => radius * new[] { transform.lossyScale.x, transform.lossyScale.y, transform.lossyScale.z }.Max(Math.Abs);
}
