/*
 * Checks the menu, level 1, its falling stage and the landing level end to end. Each test loads a
 * scene by name with Play.Fresh and runs Engine steps or seconds. It finds objects by name, tag or
 * component through GameObject, Play and Engine, and checks sounds by name with Play.Sound. Time
 * is measured with Engine.Run totals and Time.time, so each assertion sits just before or just
 * after an expected switch point, such as the music at 4 seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void MainMenuPlaysLandingMusicAndDriftsCloudsNeverKilledByElevation()
    {
        Play.Fresh("menu");
        // The flag is set to true before the first step, so the assertion below shows that loading
        // the menu clears it.
        WoodenClouds.killCloudsByElev = true;
        Engine.Step();
        AudioSource music = Play.Sound("LandingMusic");
        Assert.True(music.isPlaying);
        Assert.Equal(0.6f, music.volume, 3);
        Assert.Equal(GameObject.Find("Main Camera").transform, music.transform.parent);
        Assert.False(WoodenClouds.killCloudsByElev);
        WoodenClouds[] clouds = Play.All<WoodenClouds>();
        Assert.All(clouds, c => Assert.Equal(GameObject.Find("CloudHolder").transform, c.transform.parent));
        // The menu must hold 300 clouds: 75 drifting, 75 shadows and 150 static.
        Assert.Equal(new[] { 75, 75, 150 }, new[] { "WoodenCloudLevel2", "WoodenCloudLevel2Shadow", "WoodenCloudLevel2Static" }
            .Select(n => clouds.Count(c => c.gameObject.name == n)));
        WoodenClouds drifter = clouds.First(c => !c.Static);
        // One more step comes before the position is recorded, so the second-long run alone must
        // move the cloud.
        Engine.Step();
        Vector3 before = drifter.transform.position;
        Engine.Run(1);
        Assert.NotEqual(before, drifter.transform.position);
    }

    [Fact]
    public void MenuButtonsLoadALevelAndQuit()
    {
        Play.Fresh("menu");
        Engine.Step();
        Play.Get<PlayLevel1>("PlayButton").LoadScene(1);
        Assert.Equal(1, Application.loadedLevel);
        LoadLevel buttons = Play.Get<LoadLevel>("QuitButton");
        buttons.LoadScene(2);
        Assert.Equal(2, Application.loadedLevel);
        buttons.EndGame();
        Assert.True(Application.quitRequested);
        // One step after quitting is requested must leave the scene without any objects.
        Engine.Step();
        Assert.Empty(Engine.Objects);
    }

    [Fact]
    public void Level1OpensWithWaitingPlatformsCubesCloudsAndMusicAfterFourSeconds()
    {
        Play.Fresh("level1");
        PlatformController purple = Play.Get<PlatformController>("PurplePlatform");
        PlatformController green = Play.Get<PlatformController>("GreenPlatform");
        Vector3 purpleStart = purple.transform.position, greenStart = green.transform.position;
        Engine.Step();
        // The first step sets each platform's target above its start: 4 units for purple and 6 for
        // green.
        Assert.Equal(purpleStart + Vector3.up * 4, purple.Destination);
        Assert.Equal(greenStart + Vector3.up * 6, green.Destination);
        // Counts the cubes within 2.5 units of each spawn point. The sum check below ties every
        // cube to some spawn point.
        int[] cubes = new[] { "HomeCubeSpawn", "BasementCubeSpawn", "BasementCubeSpawn2", "BasementCubeSpawn3" }
            .Select(s => Play.All<CubeController>().Count(c => Vector3.Distance(c.transform.position, GameObject.Find(s).transform.position) < 2.5f))
            .ToArray();
        Assert.Equal(Play.All<CubeController>().Length, cubes.Sum());
        Assert.All(cubes.Take(3), n => Assert.InRange(n, 4, 5));
        Assert.InRange(cubes[3], 12, 19);
        Transform holder = GameObject.Find("CloudHolder").transform;
        Assert.Equal(new[] { 150, 50, 100 }, new[] { "WoodenCloudAnywhere", "WoodenCloudAboveMap", "WoodenCloudStatic" }
            .Select(n => Play.All<WoodenClouds>().Count(c => c.gameObject.name == n && c.transform.parent == holder)));
        // Until 3.9 seconds the platforms stay put and no Music exists. By 4.1 seconds it plays,
        // which brackets the 4-second start.
        Engine.Run(3.9f);
        Assert.Equal(purpleStart, purple.transform.position);
        Assert.Null(Play.Sound("Music"));
        Engine.Run(0.2f);
        Assert.True(Play.Sound("Music").isPlaying);
    }

    [Fact]
    public void StandingOnOnePlatformMovesTheOtherAndSteppingOffPausesIt()
    {
        Play.Fresh("level1");
        Engine.Step();
        GameObject player = GameObject.FindWithTag("Player");
        PlatformController purple = Play.Get<PlatformController>("PurplePlatform");
        PlatformController green = Play.Get<PlatformController>("GreenPlatform");
        Vector3 purpleStart = purple.transform.position;
        // Standing on green must set purple moving up.
        player.transform.position = green.transform.position + Vector3.up;
        Engine.Run(1);
        Assert.True(purple.Active && purple.transform.position.y > purpleStart.y);
        // After 7 seconds in all, purple's destination is its start again, so it reached the top
        // and turned back.
        Engine.Run(6);
        Assert.Equal(purpleStart, purple.Destination);
        player.transform.position = new Vector3(0, 1, 0);
        // The first 0.2 seconds let purple stop. After that, its position must not change while
        // nobody stands on green.
        Engine.Run(0.2f);
        Vector3 paused = purple.transform.position;
        Engine.Run(1);
        Assert.Equal(paused, purple.transform.position);
        Assert.False(purple.Active);
        // Standing on purple activates green and leaves purple inactive.
        player.transform.position = purple.transform.position + Vector3.up;
        Engine.Run(1);
        Assert.True(green.Active && !purple.Active);
    }

    [Fact]
    public void WindPlaysOnlyOutsideBothSensors()
    {
        Play.Fresh("level1");
        AudioController.Play("Jungle");
        Engine.Step();
        AudioSource wind = Play.Sound("Wind");
        Assert.True(wind.isPlaying);
        GameObject player = GameObject.FindWithTag("Player");
        // Inside WindSensor2 the wind stops and Jungle goes silent. Back at the origin, both
        // return.
        player.transform.position = GameObject.Find("WindSensor2").transform.position;
        Engine.Run(0.5f);
        Assert.False(wind.isPlaying);
        Assert.Equal(0, Play.Sound("Jungle").volume);
        player.transform.position = new Vector3(0, 1, 0);
        Engine.Run(0.5f);
        Assert.True(wind.isPlaying);
        Assert.Equal(1, Play.Sound("Jungle").volume);
        // Entering and leaving the sensor must not add a second Wind object.
        Assert.Single(Engine.Objects, o => o.name == "Wind");
    }

    /// <summary>Drops the player of level 1 below y -30, into the falling stage; its collider is
    /// made a trigger so that no rock hits it.</summary>
    static GameObject StartFalling(bool trigger)
    {
        Play.Fresh("level1");
        // The first step starts the level before the player is moved.
        Engine.Step();
        GameObject player = GameObject.FindWithTag("Player");
        player.collider.isTrigger = trigger;
        player.transform.position = new Vector3(0, -31, 0);
        Engine.Step();
        return player;
    }

    [Fact]
    public void FallingStageRunsFromCloudsAndRocksToTheLanding()
    {
        GameObject player = StartFalling(true);
        Assert.Equal(MouseOrbit.CameraModes.FallAbove, GameObject.FindWithTag("MainCamera").GetComponent<MouseOrbit>().CameraMode);
        Assert.Equal(PlayerController.ControlType.Arcade, player.GetComponent<PlayerController>().controlType);
        Engine.Run(0.5f);
        // Half a second into the fall, every cube is gone and at least 300 Falling clouds exist.
        Assert.Empty(Play.All<CubeController>());
        Assert.True(Play.All<WoodenClouds>().Count(c => c.cloudType == WoodenClouds.CloudSets.Falling) >= 300);
        GameObject wind = Engine.Objects.Last(o => o.name == "WindEffect");
        // Last picks the newest WindEffect, which must sit 20 units below the player.
        Assert.Equal(player.transform.position.y - 20, wind.transform.position.y, 1);
        // 13.4 seconds into the fall, the music is silent and no rocks exist. By 13.6 seconds the
        // music plays and 2 to 4 rocks exist.
        Engine.Run(12.9f);
        Assert.False(Play.Sound("FallingMusic").isPlaying);
        Assert.Empty(Play.All<RockController>());
        Engine.Run(0.2f);
        Assert.True(Play.Sound("FallingMusic").isPlaying);
        Assert.InRange(Play.All<RockController>().Length, 2, 4);
        Engine.Run(4);
        // Four seconds later, the newest rock is 740 to 860 units below the player.
        Assert.InRange(player.transform.position.y - Play.All<RockController>().Last().transform.position.y, 740, 860);
        HashSet<GameObject> seen = new HashSet<GameObject>();
        // Runs 100 half-second windows. Each counts cloud objects not seen before: the && calls
        // seen.Add only for cloud objects, and Add is true only the first time. Expecting both an
        // empty window and one with more than 5 new clouds shows that clouds arrive in bursts.
        int[] newClouds = Enumerable.Range(0, 100).Select(i =>
        {
            Engine.Run(0.5f);
            return Engine.Objects.Count(o => o.GetComponent<WoodenClouds>() && seen.Add(o));
        }).ToArray();
        Assert.Contains(0, newClouds);
        Assert.Contains(newClouds, n => n > 5);
        // The run totals 82.1 seconds after StartFalling (0.5+12.9+0.2+4+50+14.5) with no level
        // loaded. Half a second more must load 02-Landing.
        Engine.Run(14.5f);
        Assert.Null(Application.loadedLevelName);
        Engine.Run(0.5f);
        Assert.Equal("02-Landing", Application.loadedLevelName);
    }

    [Fact]
    public void RockHitPopsFreezesTheCameraAndRestartsTheFall()
    {
        // A solid collider lets the rock hit the player.
        GameObject player = StartFalling(false);
        MouseOrbit orbit = GameObject.FindWithTag("MainCamera").GetComponent<MouseOrbit>();
        Engine.Run(0.2f);
        WoodenClouds oldCloud = Play.All<WoodenClouds>().Last();
        GameObject rock = RockController.AddRock();
        Engine.Step();
        // Placing the rock on the player makes the next step report the hit.
        rock.transform.position = player.transform.position;
        Engine.Step();
        Assert.NotNull(Play.Sound("pop"));
        Assert.Single(Engine.Objects, o => o.name == "PlayerExplosion");
        Assert.Equal(MouseOrbit.CameraModes.SetPosition, orbit.CameraMode);
        Assert.Equal(orbit.transform, orbit.SetPosition);
        // The hit pops the player, freezes the camera on its own transform and puts the player
        // back at y -30.
        Assert.Equal(-30, player.transform.position.y, 3);
        Engine.Run(1.6f);
        // Within 1.6 seconds the camera returns to FallAbove.
        Assert.Equal(MouseOrbit.CameraModes.FallAbove, orbit.CameraMode);
        Engine.Run(0.5f);
        // Written as == null, not Assert.Null: the engine's == treats a destroyed object as null,
        // while the reference itself still exists.
        Assert.True(oldCloud == null);
        Assert.DoesNotContain(Engine.Objects, o => o.name == "PlayerExplosion");
    }

    [Fact]
    public void LandingRunsItsCameraSequenceAndGravity()
    {
        Play.Fresh("02-Landing");
        Engine.Step();
        MouseOrbit orbit = GameObject.FindWithTag("MainCamera").GetComponent<MouseOrbit>();
        Rigidbody ball = GameObject.FindWithTag("Player").rigidbody;
        Assert.True(Play.Sound("Jungle").isPlaying);
        Assert.False(ball.useGravity);
        Assert.Equal(300, Play.All<WoodenClouds>().Length);
        Transform first = GameObject.Find("setCamera1").transform;
        // Setting setCamera1 to the camera's current pose means the first move starts already at
        // its target.
        first.position = orbit.transform.position;
        first.rotation = orbit.transform.rotation;
        Engine.Run(4.5f);
        Assert.Equal(first, orbit.SetPosition);
        Assert.Equal(MouseOrbit.CameraModes.MouseOrbit, orbit.CameraMode);
        foreach ((float at, string point) in new[] { (5f, "setCamera2"), (6.5f, "setCamera3"), (8f, "setCamera4") })
        {
            // Time.time accumulates across runs. Each run stops 0.04 seconds past the switch time,
            // so the new set point is in place at 5, 6.5 and 8 seconds.
            Engine.Run(at - Time.time + 0.04f);
            Assert.Equal(GameObject.Find(point).transform, orbit.SetPosition);
        }
        // Gravity stays off at 12.04 seconds and is on by 12.14.
        Engine.Run(12.04f - Time.time);
        Assert.True(orbit.FollowPlayer && !ball.useGravity);
        Engine.Run(0.1f);
        Assert.True(ball.useGravity);
        // LandingMusic is silent at 20.04 seconds and plays by 22.04.
        Engine.Run(20.04f - Time.time);
        Assert.Equal(MouseOrbit.CameraModes.MouseOrbit, orbit.CameraMode);
        Assert.False(Play.Sound("LandingMusic").isPlaying);
        Engine.Run(2);
        Assert.True(Play.Sound("LandingMusic").isPlaying);
    }
}
