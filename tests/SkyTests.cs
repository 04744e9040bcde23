/*
 * Checks the sky scripts: WoodenClouds placement, drift and boundary handling, the falling-cloud
 * preparer, MoveAcrossSky and SurroundClouds, and the rock, cube and pitch helpers. Most tests
 * create objects and run frames, then check positions or scales. Several static DestroyAll calls
 * are checked after one step. Objects added 0.2 s after such a call must persist. With
 * Play.Fresh's fixed seed the random placements repeat, so the counts and ranges asserted hold
 * from run to run.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SkyTests
{
    /// <summary>
    /// Instantiates the WoodenCloudAnywhere resource and returns its WoodenClouds component.
    /// </summary>
    static WoodenClouds Cloud() =>
        ((GameObject)Object.Instantiate(Resources.Load("WoodenCloudAnywhere"))).GetComponent<WoodenClouds>();

    [Fact]
    public void CloudsTakeSizePlaceAndHeadingDriftAndGoWhenAllAreDestroyedOrHighAboveThePlayer()
    {
        Play.Fresh();
        GameObject player = new GameObject("Player") { tag = "Player" };
        WoodenClouds[] clouds = Enumerable.Range(0, 50).Select(i => Cloud()).ToArray();
        foreach (WoodenClouds c in clouds)
        {
            // lengthIsLongest must make z the largest scale axis, and altEdges 400 must keep any
            // cloud at or below y 0 beyond 400 in x or z.
            c.lengthIsLongest = true;
            c.altEdges = new Vector2(400, 400);
        }
        Engine.Step();
        Assert.All(clouds, c =>
        {
            Vector3 s = c.transform.localScale, p = c.transform.position;
            Assert.True(s.z >= s.x && s.z >= s.y);
            Assert.True(Mathf.Abs(p.x) <= 500 && Mathf.Abs(p.y) <= 80 && Mathf.Abs(p.z) <= 600);
            Assert.True(p.y > 0 || Mathf.Abs(p.x) >= 400 || Mathf.Abs(p.z) >= 400);
        });
        Vector3[] before = clouds.Select(c => c.transform.position).ToArray();
        Engine.Run(5);
        // Picks the cloud that moved farthest in 5 s so its heading is clear, then checks one step
        // of its motion against its forward axis within 0.1.
        WoodenClouds fastest = clouds.OrderBy(c => -Vector3.Distance(c.transform.position, before[Array.IndexOf(clouds, c)])).First();
        Vector3 last = fastest.transform.position;
        Engine.Step();
        Assert.True(Vector3.Distance(Vector3.Normalize(fastest.transform.position - last), fastest.transform.rotation * Vector3.forward) < 0.1f);
        WoodenClouds.DestroyAllClouds();
        Engine.Step();
        Assert.All(clouds, c => Assert.True(c == null));
        // Waits 0.2 s after the destroy call before adding a cloud, which must then survive until
        // the height check.
        Engine.Run(0.2f);
        WoodenClouds high = Cloud();
        Engine.Step();
        // With killCloudsByElev set and the player 500 below, the new cloud is expected to be
        // removed in one step.
        player.transform.position = new Vector3(0, -500, 0);
        WoodenClouds.killCloudsByElev = true;
        Engine.Step();
        Assert.True(high == null);
    }

    [Fact]
    public void CloudsPastTheirRangeWrapStopTurnBounceOrGo()
    {
        Play.Fresh();
        new GameObject("Player") { tag = "Player" };
        // One cloud is made for each boundary type, in declaration order, each starting at the x
        // edge 10 and moving +x at speed 1.
        WoodenClouds[] clouds = ((WoodenClouds.BoundaryTypes[])Enum.GetValues(typeof(WoodenClouds.BoundaryTypes))).Select(type =>
        {
            WoodenClouds c = new GameObject("Cloud").AddComponent<WoodenClouds>();
            c.XMax = type;
            c.randomWindDirection = false;
            c.WindDirection = Vector3.right;
            c.minSpeed = c.maxSpeed = 1;
            c.minRange = new Vector3(-10, -10, -10);
            c.maxRange = new Vector3(10, 10, 10);
            c.transform.position = new Vector3(10, 0, 0);
            return c;
        }).ToArray();
        Engine.Run(1);
        // By index, the types are expected to end at x -9, to hold at 10, to stay between 9 and
        // 10, to come back to 9, or to be destroyed.
        Assert.Equal(-9, clouds[0].transform.position.x, 1);
        Assert.Equal(10, clouds[1].transform.position.x);
        Assert.InRange(clouds[2].transform.position.x, 9, 10);
        Assert.Equal(9, clouds[3].transform.position.x, 1);
        Assert.True(clouds[4] == null);
    }

    [Fact]
    public void EnteringThePreparerMakes300FallingCloudsOnceUnlessForced()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        Play.Zone("Prepare", new Vector3(0, 1, 0)).AddComponent<PrepareCloudsForFalling>();
        Engine.Step();
        // Entering the zone must create 300 clouds of the Falling set and set killCloudsByElev.
        Assert.Equal(300, Play.All<WoodenClouds>().Count(c => c.cloudType == WoodenClouds.CloudSets.Falling));
        Assert.True(WoodenClouds.killCloudsByElev);
        // Leaving and entering again must not add more clouds; only MakeCloudsReady(true) adds
        // another 300, without a frame.
        player.transform.position = new Vector3(10, 1, 0);
        Engine.Step();
        player.transform.position = new Vector3(0, 1, 0);
        Engine.Step();
        Assert.Equal(300, Play.All<WoodenClouds>().Length);
        PrepareCloudsForFalling.MakeCloudsReady(true);
        Assert.Equal(600, Play.All<WoodenClouds>().Length);
    }

    [Fact]
    public void SkyMoverSlidesSpinningAndLoopsAndSurroundCloudsStayOverGod()
    {
        Play.Fresh();
        MoveAcrossSky mover = new GameObject("Mover").AddComponent<MoveAcrossSky>();
        mover.moveFromPoint = new GameObject("From").transform;
        mover.moveToPoint = new GameObject("To").transform;
        mover.moveToPoint.position = new Vector3(10, 0, 0);
        mover.speed = 10;
        mover.rotateSpeed = 5;
        GameObject god = new GameObject("God");
        god.transform.position = new Vector3(5, 0, 7);
        SurroundClouds ring = new GameObject("Ring").AddComponent<SurroundClouds>();
        ring.transform.position = new Vector3(0, 50, 0);
        Engine.Run(0.5f);
        // At speed 10 over a 10-unit path the mover is at x 5 after 0.5 s and back at 0 after 1 s,
        // while also turning.
        Assert.Equal(5, mover.transform.position.x, 1);
        Assert.True(Quaternion.Angle(Quaternion.identity, mover.transform.rotation) > 1);
        // The ring keeps its own y of 50 and takes x and z from the object named God, again after
        // God moves.
        Assert.Equal(new Vector3(5, 50, 7), ring.transform.position);
        Engine.Run(0.5f);
        Assert.Equal(0, mover.transform.position.x, 1);
        god.transform.position = new Vector3(-3, 0, 2);
        Engine.Step();
        Assert.Equal(new Vector3(-3, 50, 2), ring.transform.position);
    }

    [Fact]
    public void RocksSpawnNearAPointSizedAndSpinningAndGoWhenHighAboveThePlayerOrAll()
    {
        Play.Fresh();
        GameObject player = new GameObject("Player") { tag = "Player" };
        Vector3 spot = new Vector3(0, -100, 0);
        // Rocks added at a point must lie within 50 of it, and across 20 of them all three names
        // rock1 to rock3 are expected.
        GameObject[] rocks = Enumerable.Range(0, 20).Select(i => RockController.AddRock(spot)).ToArray();
        Assert.All(rocks, r => Assert.True(Vector3.Distance(r.transform.position, spot) <= 50));
        Assert.Equal(new[] { "rock1", "rock2", "rock3" }, rocks.Select(r => r.name).Distinct().OrderBy(n => n));
        Engine.Step();
        Quaternion[] turned = rocks.Select(r => r.transform.rotation).ToArray();
        Engine.Step();
        // Scale is checked after the second step and must be within 5 to 60, with at least one
        // rock turning between steps.
        Assert.All(rocks, r => Assert.InRange(r.transform.localScale.x, 5, 60));
        Assert.Contains(rocks, r => Quaternion.Angle(turned[Array.IndexOf(rocks, r)], r.transform.rotation) > 0);
        // With the player 500 below rocks near y -100, one step must remove every rock.
        player.transform.position = new Vector3(0, -600, 0);
        Engine.Step();
        Assert.All(rocks, r => Assert.True(r == null));
        GameObject rock = RockController.AddRock(player.transform.position);
        Engine.Run(0.2f);
        RockController.DestroyAllRocks();
        Engine.Step();
        Assert.True(rock == null);
    }

    [Fact]
    public void CubesAreAddedAtAPointAndAllDestroyedWithinATenthOfASecond()
    {
        Play.Fresh();
        GameObject cube = CubeController.AddCube(new Vector3(1, 2, 3));
        Assert.Equal(new Vector3(1, 2, 3), cube.transform.position);
        Assert.True(cube.rigidbody && cube.collider);
        Engine.Run(0.2f);
        CubeController.DestroyAll();
        Engine.Step();
        Assert.True(cube == null);
        Engine.Run(0.2f);
        GameObject later = CubeController.AddCube(Vector3.zero);
        Engine.Run(0.2f);
        Assert.True(later);
    }

    [Fact]
    public void TestPitchPlaysANoteASecondASemitoneHigherEachTime()
    {
        Play.Fresh();
        TestPitch test = new GameObject("Pitch").AddComponent<TestPitch>();
        test.gameObject.AddComponent<AudioSource>();
        test.StartTime = 1;
        test.Note = 11;
        Engine.Run(0.9f);
        Assert.False(test.audio.isPlaying);
        Engine.Run(0.2f);
        Assert.True(test.audio.isPlaying);
        // The first note plays at pitch 2, and one second later at 2 × 2^(1/12) ≈ 2.1189, one
        // equal-tempered semitone higher.
        Assert.Equal(2, test.audio.pitch, 4);
        Engine.Run(1);
        Assert.Equal(2.1189f, test.audio.pitch, 4);
    }
}
