using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the scene asked for, steps the engine for the seconds given, builds the next
/// scene when a level is asked for, stops when the game quits, and prints one line a game second.
/// Usage: dotnet run --project example -- menu|level1|02-Landing [seconds]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "level1";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30;
        UnityEngine.Random.seed = 1;
        Scenes.Build(scene);
        var asked = (Application.loadedLevel, Application.loadedLevelName);
        float nextLine = 1;
        while (Time.time < seconds - 0.001f && !Application.quitRequested)
        {
            Engine.Step();
            if ((Application.loadedLevel, Application.loadedLevelName) != asked)
            {
                asked = (Application.loadedLevel, Application.loadedLevelName);
                scene = Application.loadedLevelName ?? Scenes.Names[Application.loadedLevel];
                Scenes.Build(scene);
            }
            if (Time.time >= nextLine - 0.001f)
            {
                Console.WriteLine(Line(scene));
                nextLine += 1;
            }
        }
        if (Application.quitRequested) Console.WriteLine("quit");
    }

    static string Line(string scene)
    {
        GameObject player = GameObject.FindWithTag("Player");
        GameObject camera = GameObject.FindWithTag("MainCamera");
        MouseOrbit orbit = camera ? camera.GetComponent<MouseOrbit>() : null;
        string sounds = string.Join(", ", Engine.Objects
            .Where(o => o != player && o.audio)
            .Select(o => $"{o.name} {o.audio.volume:F2} {(o.audio.isPlaying ? "playing" : "silent")}"));
        return $"{Time.time,5:F1}s {scene} player {(player ? player.transform.position.ToString() : "-")}"
            + $" camera {(orbit ? orbit.CameraMode.ToString() : "-")} sounds [{sounds}]"
            + $" clouds {Count<WoodenClouds>()} rocks {Count<RockController>()} cubes {Count<CubeController>()}";
    }

    static int Count<T>() where T : Component => Engine.Objects.Count(o => o.GetComponent<T>());
}
