using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new start of the game for each test, and the scene's objects by name.</summary>
static class Play
{
    /// <summary>Engine.Reset, the scripts' statics back to their start as a new run of the game
    /// has them, a fixed seed, then the scene the example builds.</summary>
    public static void Fresh(string scene = null)
    {
        Engine.Reset();
        foreach (FieldInfo f in typeof(LevelController).Assembly.GetTypes()
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly))
            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        UnityEngine.Random.seed = 1;
        if (scene != null) Scenes.Build(scene);
    }

    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    public static T[] All<T>() where T : Component =>
        Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c).ToArray();

    public static AudioSource Sound(string id) =>
        Engine.Objects.Where(o => o.name == id).Select(o => o.audio).LastOrDefault();

    /// <summary>A trigger box, 10 by 4 by 10.</summary>
    public static GameObject Zone(string name, Vector3 at, string tag = "Untagged")
    {
        GameObject zone = Scenes.Box(name, at, new Vector3(10, 4, 10));
        zone.collider.isTrigger = true;
        zone.tag = tag;
        return zone;
    }

    /// <summary>The example's ball and camera over a floor tagged Ground.</summary>
    public static GameObject Ball(Vector3 at)
    {
        Scenes.Box("Floor", Vector3.zero, new Vector3(40, 1, 40)).tag = "Ground";
        GameObject player = Scenes.Player(at);
        Scenes.Camera(player, at + new Vector3(0, 2, -4));
        return player;
    }
}
