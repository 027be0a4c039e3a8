// The host's part of Unity for the example and the tests: it keeps the scene objects it made and
// runs frames, sending the lifecycle messages to the active ones as Unity does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class World
{
    public static readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>What the ship's controls do each frame after Update.</summary>
    public static Action afterUpdate;
    static float fixedTime;

    public static GameObject Make(string name, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
            g.transform.parent = parent;
        g.transform.localPosition = Vector3.zero;
        objects.Add(g);
        return g;
    }

    public static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>Awakes the active objects made since the index `first`.</summary>
    public static void Awake(int first)
    {
        foreach (GameObject g in objects.GetRange(first, objects.Count - first))
            if (g.activeInHierarchy)
                g.SendMessage("Awake");
    }

    public static void Send(string message)
    {
        foreach (GameObject g in objects.ToArray())
            if (g.activeInHierarchy)
                g.SendMessage(message);
    }

    /// <summary>One frame: the fixed steps due, Update, the controls, LateUpdate and OnGUI; then
    /// the mouse button events of the frame are over.</summary>
    public static void Frame(float deltaTime = 0.02f)
    {
        for (fixedTime += deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6f; fixedTime -= Time.fixedDeltaTime)
        {
            Time.deltaTime = Time.fixedDeltaTime;
            Send("FixedUpdate");
            Physics.Simulate(Time.fixedDeltaTime);
        }
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        Send("Update");
        if (afterUpdate != null)
            afterUpdate();
        Send("LateUpdate");
        GUI.drawn.Clear();
        Send("OnGUI");
        Input.mouseDown = Input.mouseUp = false;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Frame();
    }

    /// <summary>Runs frames until the condition holds or the wall-clock time is up.</summary>
    public static bool RunUntil(Func<bool> condition, int milliseconds = 3000)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.ElapsedMilliseconds > milliseconds)
                return false;
            Frame();
            Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>A click: the button goes down in one frame and up in the next.</summary>
    public static void Click(Vector3 position)
    {
        Input.mousePosition = position;
        Input.mouseDown = true;
        Frame();
        Input.mouseUp = true;
        Frame();
    }

    /// <summary>Unloads everything, as a scene change does.</summary>
    public static void Unload()
    {
        foreach (GameObject g in objects)
            if (g.transform.parent == null)
                UnityEngine.Object.Destroy(g);
        objects.Clear();
        afterUpdate = null;
    }
}
