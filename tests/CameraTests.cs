/*
 * Checks the MouseOrbit script on the MainCamera-tagged object: following the player, turning,
 * zooming and clamping, being pulled in by a wall, fog and sound under water, and moving to set
 * points. Each test rebuilds the scene with Play.Fresh and places a ball as the player. It then
 * sets Input axes and buttons and advances the Engine by single steps or by seconds. Between runs
 * it asserts on the camera transform and the orbit's public fields.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
    static MouseOrbit Orbit() => GameObject.FindWithTag("MainCamera").GetComponent<MouseOrbit>();

    [Fact]
    public void OrbitCameraFollowsTurnsZoomsClampsAndTogglesAutorotate()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        MouseOrbit orbit = Orbit();
        Engine.Run(1);
        // After one second of following, the camera rests 4 units from the ball, checked to two
        // decimals.
        Assert.Equal(4, Vector3.Distance(orbit.transform.position, player.transform.position), 2);
        Input.SetAxis("Mouse X", 1);
        Engine.Step();
        // A single step with Mouse X at 1 must leave the yaw at 10 degrees.
        Assert.Equal(10, orbit.transform.eulerAngles.y, 2);
        Input.SetAxis("Mouse X", 0);
        Input.SetButton("ZoomOut", true);
        Engine.Run(5);
        // Five seconds of ZoomOut must clamp the distance at exactly dMax, with no overshoot.
        Assert.Equal(orbit.dMax, orbit.distance);
        Input.SetAxis("Mouse Y", -1);
        Engine.Run(1);
        // Holding Mouse Y at -1 for a second tilts the camera straight above the ball, so its
        // height is the ball's height plus dMax.
        Assert.Equal(player.transform.position.y + orbit.dMax, orbit.transform.position.y, 2);
        Input.SetButton("Fire3", true);
        // Two steps with Fire3 held are needed before AutorotateCamera reads true.
        Engine.Step();
        Engine.Step();
        Assert.True(orbit.AutorotateCamera);
    }

    [Fact]
    public void OrbitCameraIsPulledInByAWallAndTurnsBlueBelowTheWaterWithAStone()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        MouseOrbit orbit = Orbit();
        Engine.Run(0.5f);
        GameObject wall = Scenes.Box("Wall", new Vector3(0, 1, -2.5f), new Vector3(4, 4, 0.2f));
        Engine.Step();
        // The wall's box spans z -2.6 to -2.4 (half of 0.2 around -2.5), between the ball and the
        // camera behind it. The camera must come in to z -1.2.
        Assert.Equal(-1.2f, orbit.transform.position.z, 2);
        Object.Destroy(wall);
        AudioController.Play("Jungle");
        Play.Zone("Water", new Vector3(0, 3, 0), "Water");
        // In Stone mode the ball sinks into the Water zone centred at y 3. The camera follows it
        // below the water, which turns on fog and stops the Jungle sound.
        player.GetComponent<PlayerController>().SetMode(PlayerController.PlayerModes.Stone);
        Engine.Run(0.5f);
        Assert.True(RenderSettings.fog);
        Assert.Null(Play.Sound("Jungle"));
        // Tilting up lifts the camera out of the water again, so fog goes off and Jungle plays
        // once more.
        Input.SetAxis("Mouse Y", -1);
        Engine.Run(0.5f);
        Assert.False(RenderSettings.fog);
        Assert.True(Play.Sound("Jungle").isPlaying);
    }

    [Fact]
    public void SetPositionMovesAtConstantSpeedTurnsReportsReachedAndFallAboveLooksDown()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        MouseOrbit orbit = Orbit();
        Transform point = new GameObject("Point").transform;
        point.position = orbit.transform.position + new Vector3(10, 0, 0);
        point.rotation = Quaternion.Euler(0, 90, 0);
        orbit.CameraMode = MouseOrbit.CameraModes.SetPosition;
        orbit.FollowPlayer = false;
        orbit.SetPosition = point;
        orbit.ConstantSpeedSeconds = 2;
        Engine.Run(1);
        // The point lies 10 units away and ConstantSpeedSeconds is 2. After 1 second, 5 units
        // remain, half the gap in half the time, checked to whole units.
        Assert.Equal(5, Vector3.Distance(orbit.transform.position, point.position), 0);
        Assert.False(orbit.TargetReached);
        Engine.Run(8);
        Assert.True(orbit.TargetReached);
        Assert.True(Quaternion.Angle(point.rotation, orbit.transform.rotation) <= 1);
        orbit.FollowPlayer = true;
        Engine.Run(8);
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(player.transform.position - orbit.transform.position), orbit.transform.rotation) <= 1);
        orbit.CameraMode = MouseOrbit.CameraModes.FallAbove;
        Engine.Step();
        Assert.InRange(orbit.transform.eulerAngles.x, 45, 90);
        // FallAbove puts the camera at least 0.7 of its distance above the ball and pitched down
        // between 45 and 90 degrees.
        Assert.True(orbit.transform.position.y - player.transform.position.y >= orbit.distance * 0.7f);
    }
}
