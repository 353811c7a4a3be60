// Stand-in for the Unity engine (UnityEngine), written for this project: only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

// The stand-in's host calls: a program drives frames through these.
public static class Engine
{
    // In creation order, which is the scripts' order; destroyed ones are pruned each frame.
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<Component> components = new List<Component>();

    // Snapshot of the T components that are alive and active in hierarchy.
    internal static List<T> Live<T>() where T : Component => components.OfType<T>().Where(c => c.live).ToList();

    public static void RunFrame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        objects.RemoveAll(o => o.destroyed);
        components.RemoveAll(c => c.destroyed);
        foreach (MonoBehaviour m in Live<MonoBehaviour>())
        {
            if (!m.awoken && m.live)
                m.DoAwake();
            if (!m.started && m.live)
            {
                m.started = true;
                m.Send("Start");
            }
        }
        foreach (MonoBehaviour m in Live<MonoBehaviour>())
            if (m.started && m.live)
                m.Send("Update");
        Physics.Step(Time.deltaTime);
        Input.down = Input.up = false;
    }

    // Destroys everything and resets the stand-in's state, for an empty world.
    public static void Clear()
    {
        objects.ForEach(Object.Destroy);
        (objects, components, Camera.all, Physics.contacts) = (new(), new(), new(), new());
        (Physics.gravity, Time.timeScale, Time.deltaTime) = (new Vector3(0f, -9.81f, 0f), 1f, 0f);
        (Input.mousePosition, Input.held, Input.down, Input.up) = (Vector3.zero, false, false, false);
        SceneManagement.SceneManager.requestedScenes.Clear();
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1f;
}

public static class Input
{
    internal static bool held, down, up;

    public static Vector3 mousePosition { get; internal set; }
    public static bool GetMouseButtonDown(int button) => button == 0 && down;
    public static bool GetMouseButtonUp(int button) => button == 0 && up;

    // Host call: moves the mouse; a change of the left button sets its edge for the next frame.
    public static void SetMouse(Vector3 screenPosition, bool leftButtonHeld)
    {
        mousePosition = new Vector3(screenPosition.x, screenPosition.y, 0f);
        down |= leftButtonHeld && !held;
        up |= held && !leftButtonHeld;
        held = leftButtonHeld;
    }
}

public static class Screen
{
    public static int width => 1280;
    public static int height => 720;
}

public static class Debug
{
    public static void Log(object message) => Console.Out.WriteLine(message);
}

public class Camera : Component
{
    internal static List<Camera> all = new List<Camera>();

    public static Camera main => all.Find(c => !c.destroyed);

    public float fieldOfView { get; set; } = 60f;

    // Half the view's height and width at distance 1.
    float halfH => MathF.Tan(fieldOfView * MathF.PI / 360f);
    float halfW => halfH * Screen.width / Screen.height;

    public Vector3 WorldToViewportPoint(Vector3 world)
    {
        Vector3 p = Quaternion.Inverse(transform.rotation) * (world - transform.position);
        return new Vector3(0.5f + 0.5f * p.x / (p.z * halfW), 0.5f + 0.5f * p.y / (p.z * halfH), p.z);
    }

    public Vector3 ViewportToWorldPoint(Vector3 v) =>
        transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * halfW * v.z, (v.y - 0.5f) * 2f * halfH * v.z, v.z);

    public Ray ScreenPointToRay(Vector3 pixel) =>
        new Ray(transform.position, ViewportToWorldPoint(new Vector3(pixel.x / Screen.width, pixel.y / Screen.height, 1f)) - transform.position);
}
