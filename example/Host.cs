// The example host: it plays the engine's part for the game's scripts. It loads a scene, runs the
// frame loop at a fixed 0.02 s step, takes the keys held and the clicks from standard input, a line
// a frame, and prints what the scene shows whenever that changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    public const float Step = 0.02f;

    static int frame;

    static readonly HashSet<MonoBehaviour> started = new();

    public static void Main(string[] args)
    {
        Scenes.Load(args.Length > 0 ? args[0] : "Menu");
        string line, shown = null;
        while ((line = Console.ReadLine()) != null)
        {
            Feed(line);
            Frame();
            if (Shown() != shown)
                Console.WriteLine($"{Time.time:0.00}s {shown = Shown()}");
            if (Application.quit)
            {
                Console.WriteLine("quit");
                return;
            }
            if (Application.levelToLoad is string level)
            {
                Console.WriteLine("load " + level);
                Scenes.Load(level);
            }
        }
    }

    // A line holds the keys held during the frame and "click X Y" for a click at GUI coordinates.
    static void Feed(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        UnityEngine.Input.keys.Clear();
        for (int i = 0; i < words.Length; i++)
        {
            if (words[i] == "click")
                GUI.click = new Vector2(float.Parse(words[++i], CultureInfo.InvariantCulture), float.Parse(words[++i], CultureInfo.InvariantCulture));
            else
                UnityEngine.Input.keys.Add(words[i]);
        }
    }

    /// <summary>One frame: Start for new scripts, FixedUpdate, Update, the coroutines whose wait is
    /// over, then OnGUI.</summary>
    public static void Frame()
    {
        Time.deltaTime = Step;
        Time.time = frame++ * Step;
        foreach (var script in Scripts().Where(s => !started.Contains(s)))
        {
            started.Add(script);
            Call(script, "Start");
        }
        Send("FixedUpdate");
        Send("Update");
        MonoBehaviour.RunCoroutines();
        GUI.drawn.Clear();
        foreach (var script in Scripts())
        {
            GUI.Begin();
            Call(script, "OnGUI");
        }
        GUI.click = null;
    }

    static MonoBehaviour[] Scripts() => GameObject.scene.ToArray().SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray();

    static void Send(string message)
    {
        foreach (var script in Scripts())
            Call(script, message);
    }

    /// <summary>Sends an engine message by name to the scripts on one object, as Unity does.</summary>
    public static void Send(GameObject target, string message, params object[] args)
    {
        foreach (var script in target.GetComponents<MonoBehaviour>())
            Call(script, message, args);
    }

    static void Call(MonoBehaviour script, string message, params object[] args)
    {
        if (script)
            script.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    /// <summary>A script's field by name, private ones too, as the engine's inspector reads them.</summary>
    public static object Field(object script, string name) =>
        script.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script);

    /// <summary>What the scene shows: the GUI drawn and, in Training, the player car's state.</summary>
    public static string Shown()
    {
        var items = GUI.drawn.Select(d => $"{d.kind} {d.text ?? d.texture.name} ({d.rect.x}, {d.rect.y}, {d.rect.width}, {d.rect.height})"
            + (d.angle != 0 ? $" rotated {d.angle:0.#} about ({d.pivot.x}, {d.pivot.y})" : ""));
        var car = GameObject.Find("Car")?.GetComponent<CarController>();
        if (car)
            items = items.Append($"speed {car.currentSpeed} steer {car.WheelFL.steerAngle} motor {car.WheelRL.motorTorque}/{car.WheelRR.motorTorque}"
                + $" brake {car.WheelRL.brakeTorque}/{car.WheelRR.brakeTorque} front brake {car.WheelFL.brakeTorque}/{car.WheelFR.brakeTorque}"
                + $" laps {car.Laps} wrong way {Field(car, "wrongWayON")}");
        return string.Join(" | ", items);
    }
}
