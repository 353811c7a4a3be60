using UnityEngine;
using System.Collections.Generic;

public static class MathsExtentionScript
{
    /// <summary>
    /// Shuffles the list in place (Fisher–Yates).
    /// </summary>
    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
    }

    /// <summary>
    /// The launch velocity that carries a shell from "from" to "to" under gravity while it crosses
    /// the ground at "speed": the flight time is the horizontal distance over the speed, so a
    /// slower shell flies a higher arc to the same point.
    /// </summary>
    public static Vector3 GetVelocityForProjectileConstantSpeed(Vector3 from, Vector3 to, float speed, Vector3 gravity)
    {
        Vector3 delta = to - from;
        Vector3 flatDelta = new Vector3(delta.x, 0.0f, delta.z);

        float flightTime = flatDelta.magnitude / speed;

        return delta / flightTime - gravity * (0.5f * flightTime);
    }
}
