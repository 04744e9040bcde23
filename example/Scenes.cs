/*
 * Build turns a scene name into a fresh set of objects and throws ArgumentException for any name
 * it does not know, so a name missing from Names stops the run. Each setup creates its objects
 * directly and fills in the public fields of that scene's controller before any Engine.Step, so
 * those references are already set when Step first calls Start. Box is the shared building block:
 * a named, placed and scaled object with a Collider, which Sensor, Player and the floors build on.
 * Player and Camera serve both levels, and the camera's MouseOrbit targets the player's transform.
 */
using UnityEngine;

/// <summary>
/// The host's part of each scene: the objects, tags and public fields that the scene's controller
/// uses, built in code in place of Unity's scene files. Art is a blank placeholder.
/// </summary>
public static class Scenes
{
    /// <summary>Scene names in build order: level 0, 1 and 2.</summary>
    public static readonly string[] Names = { "menu", "level1", "02-Landing" };

    /// <summary>
    /// Program calls this once at start and again after a level load, with the loaded name or
    /// Names[index]; by then Engine.Step has already destroyed the old scene's objects.
    /// </summary>
    public static void Build(string scene)
    {
        switch (scene)
        {
            case "menu": Menu(); break;
            case "level1": Level1(); break;
            case "02-Landing": Landing(); break;
            default: throw new System.ArgumentException("no scene " + scene);
        }
    }

    static void Menu()
    {
        // This camera has no MouseOrbit, so Program prints "-" for the camera mode in the menu.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        MainMenuController menu = new GameObject("Menu").AddComponent<MainMenuController>();
        menu.cameraPosition = camera.transform;
        menu.CloudHolder = new GameObject("CloudHolder").transform;
        // The buttons are bare objects holding only their script; nothing else is built for them.
        new GameObject("PlayButton").AddComponent<PlayLevel1>();
        new GameObject("QuitButton").AddComponent<LoadLevel>();
    }

    static void Level1()
    {
        // The player starts 30 units above this floor's centre and drops onto it; Box sets no tag,
        // so the tag is set here.
        Box("StartBox", new Vector3(0, 0, 0), new Vector3(20, 1, 20)).tag = "Ground";
        GameObject player = Player(new Vector3(0, 30, 0));
        LevelController level = new GameObject("Level").AddComponent<LevelController>();
        level.player = player;
        // The camera starts 2 units above and 4 behind the player's start at (0, 30, 0).
        level.cameraPosition = Camera(player, new Vector3(0, 32, -4));
        // Both platforms sit 14 units out on either side of the start box, and each wind sensor
        // below sits 3 units above its platform's centre.
        level.PurplePlatform = Box("PurplePlatform", new Vector3(14, 0, 0), new Vector3(4, 1, 4)).AddComponent<PlatformController>();
        level.GreenPlatform = Box("GreenPlatform", new Vector3(-14, 0, 0), new Vector3(4, 1, 4)).AddComponent<PlatformController>();
        level.WindSensor = Sensor("WindSensor", new Vector3(14, 3, 0));
        level.WindSensor2 = Sensor("WindSensor2", new Vector3(-14, 3, 0));
        // The four spawn points lie at (±6, 4, ±6), inside the 20-wide start box.
        level.HomeCubeSpawn = new GameObject("HomeCubeSpawn").transform;
        level.HomeCubeSpawn.position = new Vector3(6, 4, 6);
        level.BasementCubeSpawn = new GameObject("BasementCubeSpawn").transform;
        level.BasementCubeSpawn.position = new Vector3(-6, 4, 6);
        level.BasementCubeSpawn2 = new GameObject("BasementCubeSpawn2").transform;
        level.BasementCubeSpawn2.position = new Vector3(6, 4, -6);
        level.BasementCubeSpawn3 = new GameObject("BasementCubeSpawn3").transform;
        level.BasementCubeSpawn3.position = new Vector3(-6, 4, -6);
        level.CloudHolder = new GameObject("CloudHolder");
        // The wind effect is a plain scene object with a ParticleSystem, not one loaded through
        // Resources.
        level.windEffectPrefab = new GameObject("WindEffect");
        level.windEffectPrefab.AddComponent<ParticleSystem>();
    }

    static void Landing()
    {
        // A 200 by 200 floor, with the player starting 60 units above it.
        Box("JungleFloor", new Vector3(0, 0, 0), new Vector3(200, 1, 200)).tag = "Ground";
        GameObject player = Player(new Vector3(0, 60, 0));
        Level2Controller level = new GameObject("Level").AddComponent<Level2Controller>();
        level.playerPosition = player.transform;
        level.cameraPosition = Camera(player, new Vector3(0, 70, -20));
        // Each point is turned once, at build time, toward the player's start position; it does
        // not follow the player later.
        level.setCamera1 = SetCamera("setCamera1", new Vector3(30, 65, -20), player);
        level.setCamera2 = SetCamera("setCamera2", new Vector3(-25, 55, -10), player);
        level.setCamera3 = SetCamera("setCamera3", new Vector3(0, 45, -30), player);
        level.setCamera4 = SetCamera("setCamera4", new Vector3(10, 20, -25), player);
        level.CloudHolder = new GameObject("CloudHolder").transform;
    }

    public static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        GameObject box = new GameObject(name);
        box.transform.position = position;
        box.transform.localScale = size;
        box.AddComponent<Collider>();
        return box;
    }

    static DetectPlayer Sensor(string name, Vector3 position)
    {
        // A 4 by 4 by 4 trigger, so the player passes through it while DetectPlayer still sees the
        // enter and exit.
        GameObject sensor = Box(name, position, new Vector3(4, 4, 4));
        sensor.collider.isTrigger = true;
        return sensor.AddComponent<DetectPlayer>();
    }

    /// <summary>The ball: rubber floats at RubberFloats' 40; a box stands for the sphere.</summary>
    public static GameObject Player(Vector3 position)
    {
        GameObject player = Box("Player", position, new Vector3(1, 1, 1));
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<AudioSource>();
        player.AddComponent<Renderer>();
        // Floats copies Density into Upforce on entering Water, so 40 is the upward force added
        // every FixedUpdate while underwater.
        player.AddComponent<Floats>().Density = 40;
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.normalMaterial = new Material();
        // Grey at half brightness, so the stone look differs from the default material above.
        controller.stoneMaterial = new Material { color = new Color(0.5f, 0.5f, 0.5f, 1) };
        controller.dustDry = new GameObject("DustDry").transform;
        controller.dustDry.gameObject.AddComponent<ParticleSystem>();
        controller.dustWet = new GameObject("DustWet").transform;
        controller.dustWet.gameObject.AddComponent<ParticleSystem>();
        return player;
    }

    public static Transform Camera(GameObject player, Vector3 position)
    {
        // Each call adds another object tagged MainCamera; Program's FindWithTag then reports one
        // of them.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = position;
        camera.AddComponent<MouseOrbit>().Target = player.transform;
        return camera.transform;
    }

    static Transform SetCamera(string name, Vector3 position, GameObject player)
    {
        Transform point = new GameObject(name).transform;
        point.position = position;
        // If a point sat exactly at the player, the direction would be zero and the stub's
        // LookRotation would give identity.
        point.rotation = Quaternion.LookRotation(player.transform.position - position);
        return point;
    }
}
