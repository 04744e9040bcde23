/*
 * Checks how PlayerController turns input, modes and zones into the ball's motion, sound and dust.
 * Each test starts from Play.Fresh, so all statics and the random seed begin equal, then builds
 * the ball over a floor whose top is at y 0.5. Tests drive time with Engine.Step for one frame or
 * Engine.Run for seconds, and they set Input axes and buttons between runs. Zones added mid-test
 * take effect on the next frame, when their triggers first see the ball.
 */
using UnityEngine;
using Xunit;
using Modes = PlayerController.PlayerModes;

public class PlayerTests
{
    [Fact]
    public void BallRollsRelativeToTheCameraOnlyBelowY25WithCappedSpeedAndDustFollowing()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 30, 0));
        PlayerController controller = player.GetComponent<PlayerController>();
        Rigidbody body = player.rigidbody;
        // The ball starts at y 30 and is still falling after 0.2 s, so forward input must not add
        // any z velocity yet.
        Input.SetAxis("Vertical", 1);
        Engine.Run(0.2f);
        Assert.Equal(0, body.velocity.z);
        Engine.Run(3);
        Assert.True(body.velocity.z > 0.5f);
        // Turning the camera for 0.18 s and then zeroing the velocity means that the same forward
        // input now has to push along +x with almost no z, which shows the push follows the
        // camera.
        Input.SetAxis("Mouse X", 1);
        Engine.Run(0.18f);
        Input.SetAxis("Mouse X", 0);
        body.velocity = Vector3.zero;
        Engine.Run(1);
        Assert.True(body.velocity.x > 0.5f && Mathf.Abs(body.velocity.z) < 0.05f);
        // A velocity of 500 is expected to come back as 150 after a single step.
        body.velocity = new Vector3(0, 0, 500);
        Engine.Step();
        Assert.Equal(150, body.velocity.magnitude, 0);
        // In Arcade mode a single step is expected to set x velocity to exactly 5 while forward
        // input is still held along the turned camera.
        controller.controlType = PlayerController.ControlType.Arcade;
        Engine.Step();
        Assert.Equal(5, body.velocity.x, 2);
        Input.SetAxis("Vertical", 0);
        Engine.Run(0.1f);
        // The dry dust is expected 0.5 below the ball's centre and the wet dust 2.5 below it.
        Assert.Equal(player.transform.position + new Vector3(0, -0.5f, 0), controller.dustDry.position);
        Assert.Equal(player.transform.position + new Vector3(0, -2.5f, 0), controller.dustWet.position);
    }

    [Fact]
    public void BrakeAssistHalvesVelocityAgainstInputOnTheGroundAndStonePushesAtAFifth()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        Rigidbody body = player.rigidbody;
        // One step first so that the ball is on the ground, since the brake assist is tested on
        // the ground.
        Engine.Step();
        body.velocity = new Vector3(0, 0, 8);
        Input.SetAxis("Vertical", -1);
        // With 8 forward and input held backwards, a single step is expected to halve the velocity
        // to 4.
        Engine.Step();
        Assert.Equal(4, body.velocity.z, 1);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 1);
        body.velocity = Vector3.zero;
        Engine.Run(1);
        // The rubber speed after 1 s of sideways push is the baseline; a stone with the same push
        // is expected to reach 0.2 of it.
        float rubber = body.velocity.x;
        player.GetComponent<PlayerController>().SetMode(Modes.Stone);
        body.velocity = Vector3.zero;
        Engine.Run(1);
        Assert.Equal(rubber * 0.2f, body.velocity.x, 3);
    }

    [Fact]
    public void HeldJumpJumpsOnLandingWithALandingSoundAndStoneRollsWithRockSoundAndDust()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 5, 0));
        Rigidbody body = player.rigidbody;
        Input.SetButton("Jump", true);
        // Steps until the landing sound starts, capped at 100 steps so that a sound that never
        // plays fails the asserts below rather than looping forever.
        for (int i = 0; i < 100 && !player.audio.isPlaying; i++) Engine.Step();
        Assert.True(player.audio.volume > 50);
        // Landing pitch is expected to be the ball's height plus 1, and the held Jump button to
        // launch at y velocity 5 in the same frame.
        Assert.Equal(player.transform.position.y + 1, player.audio.pitch, 2);
        Assert.Equal(5, body.velocity.y, 2);
        Input.SetButton("Jump", false);
        Engine.Run(3);
        PlayerController controller = player.GetComponent<PlayerController>();
        controller.SetMode(Modes.Stone);
        body.velocity = new Vector3(3, 0, 0);
        Engine.Step();
        Assert.True(Play.Sound("RockSound").isPlaying);
        Assert.True(controller.dustDry.particleSystem.isPlaying);
        body.velocity = Vector3.zero;
        Engine.Step();
        Engine.Step();
        // Play.Sound returns null once no object named RockSound remains, so two still frames must
        // remove the rock sound.
        Assert.Null(Play.Sound("RockSound"));
        Assert.False(controller.dustDry.particleSystem.isPlaying);
    }

    [Fact]
    public void StoneJumpsOnlyInWater()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        PlayerController controller = player.GetComponent<PlayerController>();
        Engine.Step();
        controller.SetMode(Modes.Stone);
        Input.SetButton("Jump", true);
        Engine.Run(0.5f);
        // 1.01 allows for the ball resting on the floor at y 1, so the held Jump must not lift a
        // stone on dry ground.
        Assert.True(player.transform.position.y < 1.01f);
        Play.Zone("Water", new Vector3(0, 2, 0), "Water");
        Engine.Run(0.1f);
        Assert.True(player.transform.position.y > 1.01f);
    }

    [Fact]
    public void StoneModeSwapsMaterialAndBuoyancyRevertsUnlessLockedAndIsSetByZones()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        PlayerController controller = player.GetComponent<PlayerController>();
        Floats floats = player.GetComponent<Floats>();
        Engine.Step();
        // The second argument makes the mode temporary: after 1.1 s the ball is expected back in
        // Normal with rubber buoyancy.
        controller.SetMode(Modes.Stone, 1);
        Assert.Equal(controller.stoneMaterial, player.renderer.material);
        Assert.Equal(controller.StoneFloats, floats.Upforce);
        Engine.Run(1.1f);
        Assert.Equal(Modes.Normal, controller.playerMode);
        Assert.Equal(controller.RubberFloats, floats.Upforce);
        controller.lockStone = true;
        controller.SetMode(Modes.Stone, 1);
        Engine.Run(1.1f);
        Assert.Equal(Modes.Stone, controller.playerMode);
        // A forced unlock zone at the ball's position must clear lockStone and also return the
        // ball to Normal in one step.
        LockPlayerStone unlock = Play.Zone("Unlock", player.transform.position).AddComponent<LockPlayerStone>();
        unlock.force = true;
        Engine.Step();
        Assert.False(controller.lockStone);
        Assert.Equal(Modes.Normal, controller.playerMode);
        // With TriggerTime 0.5, the ball is still Normal after 0.4 s inside the zone and Stone by
        // 0.6 s.
        Play.Zone("Stone", player.transform.position).AddComponent<TurnPlayerStone>().TriggerTime = 0.5f;
        Engine.Run(0.4f);
        Assert.Equal(Modes.Normal, controller.playerMode);
        Engine.Run(0.2f);
        Assert.Equal(Modes.Stone, controller.playerMode);
    }

    [Fact]
    public void CurrentsPushWithoutAngularDragOrBrakeAndWaterFloatsRubberButSinksStone()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(12, 1, 0));
        PlayerController controller = player.GetComponent<PlayerController>();
        Floats floats = player.GetComponent<Floats>();
        // The 10-wide current zone spans x 7 to 17, so moving the ball to x 0 later leaves it and
        // must restore angular drag 0.05 and the brake assist.
        Play.Zone("Current", new Vector3(12, 2, 0)).AddComponent<ReduceDrag>().FlowDirection = new Vector3(5, 0, 0);
        Engine.Run(0.5f);
        Assert.Equal(0, player.rigidbody.angularDrag);
        Assert.False(controller.AutomaticBreakAssist);
        Assert.True(player.rigidbody.velocity.x > 0.4f);
        player.transform.position = new Vector3(0, 1, 0);
        Engine.Step();
        Assert.Equal(0.05f, player.rigidbody.angularDrag);
        Assert.True(controller.AutomaticBreakAssist);
        player.rigidbody.velocity = Vector3.zero;
        controller.SetMode(Modes.Stone);
        Play.Zone("Water", new Vector3(0, 2, 0), "Water");
        Engine.Run(1);
        Assert.True(player.transform.position.y < 1.01f);
        controller.SetMode(Modes.Normal);
        // This zone spans y 7 to 11 above the water, and the rubber ball must still rise past 1.5
        // while below it.
        Play.Zone("Surface", new Vector3(0, 9, 0)).AddComponent<NotUnderwater>();
        Engine.Run(0.3f);
        Assert.True(player.transform.position.y > 1.5f);
        // Steps until the ball is no longer underwater, capped at 100, then checks that buoyancy
        // is zero and drag is back to airDrag.
        for (int i = 0; i < 100 && floats.Underwater; i++) Engine.Step();
        Assert.False(floats.Underwater);
        Assert.Equal(0, floats.Upforce);
        Assert.Equal(floats.airDrag, player.rigidbody.drag);
    }
}
