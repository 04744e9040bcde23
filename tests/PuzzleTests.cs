/*
 * Checks the puzzle parts: a slab that breaks, eased platforms, lifts with trigger padding, timed
 * slides, and a button that drives a see-saw. Each scene is rebuilt by Play.Fresh, and parts are
 * placed as boxes with the tested component attached. The player ball is moved by setting its
 * position and then running frames, so each trigger sees it enter or leave. Heights are checked
 * after fixed Engine.Run spans, so they depend on each part's timing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
    /// <summary>
    /// Creates a box of the given size and attaches T to it, so collider and shape come from
    /// Scenes.Box.
    /// </summary>
    static T Add<T>(string name, Vector3 at, Vector3 size) where T : Component => Scenes.Box(name, at, size).AddComponent<T>();

    [Fact]
    public void SlabBreaksUnderAFastStoneOnly()
    {
        Play.Fresh();
        // The ball starts just above the slab, so in Stone mode it only settles on it and makes no
        // fast impact.
        GameObject player = Play.Ball(new Vector3(0, 6.75f, 0));
        GameObject piece = new GameObject("Piece");
        piece.transform.localScale = new Vector3(1, 1, 2);
        GameObject slab = Scenes.Box("Slab", new Vector3(0, 6, 0), new Vector3(4, 0.5f, 4));
        slab.AddComponent<StoneBreaks>().piece = piece;
        player.GetComponent<PlayerController>().SetMode(PlayerController.PlayerModes.Stone);
        Engine.Run(0.5f);
        Assert.True(slab);
        player.GetComponent<PlayerController>().SetMode(PlayerController.PlayerModes.Normal);
        // Dropping from y 9 gives speed; a rubber ball with that speed must not break the slab,
        // but a stone must.
        player.transform.position = new Vector3(0, 9, 0);
        Engine.Run(1);
        Assert.True(slab);
        player.GetComponent<PlayerController>().SetMode(PlayerController.PlayerModes.Stone);
        player.transform.position = new Vector3(0, 9, 0);
        Engine.Run(1);
        Assert.False(slab);
        // Expects exactly two new Piece objects, at z -1 and 1; the template itself is excluded by
        // reference.
        Assert.Equal(new[] { -1f, 1f }, Engine.Objects.Where(o => o.name == "Piece" && o != piece).Select(o => o.transform.position.z).OrderBy(z => z));
    }

    [Fact]
    public void PlatformEasesPausesReturnsAndCountsTopContactsAlsoThroughAChild()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        PlatformController platform = Add<PlatformController>("Platform", new Vector3(10, 3, 0), new Vector3(4, 1, 4));
        platform.TopOnly = true;
        Engine.Step();
        // Moves from y 3 to 6; pausing with Active false partway must freeze the height strictly
        // between the ends.
        platform.MoveTo(new Vector3(10, 6, 0));
        Engine.Run(0.5f);
        platform.Active = false;
        float paused = platform.transform.position.y;
        Engine.Run(0.5f);
        Assert.InRange(paused, 3.1f, 5.9f);
        Assert.Equal(paused, platform.transform.position.y);
        platform.Active = true;
        Engine.Run(6);
        Assert.True(platform.Idle);
        Assert.Equal(new Vector3(10, 6, 0), platform.transform.position);
        // Return goes back to the position from before the first MoveTo, here y 3.
        platform.Return();
        Engine.Run(6);
        Assert.Equal(new Vector3(10, 3, 0), platform.transform.position);
        // MoveTo to the current position must finish at once and be idle after one step.
        platform.MoveTo(platform.transform.position);
        Engine.Step();
        Assert.True(platform.Idle);
        // Gravity is off so that each placed position holds while the top-only contact is tested.
        player.rigidbody.useGravity = false;
        // The platform's top is at y 3.5, so y 4 rests on it, while x 7.5 touches its side and y 2
        // touches its underside; neither may trigger with TopOnly.
        player.transform.position = new Vector3(10, 4, 0);
        Engine.Run(0.1f);
        Assert.True(platform.Triggered && platform.IsPresent("Player"));
        player.transform.position = new Vector3(0, 1, 0);
        Engine.Run(0.1f);
        Assert.False(platform.Triggered);
        foreach (Vector3 side in new[] { new Vector3(7.5f, 3, 0), new Vector3(10, 2, 0) })
        {
            player.transform.position = side;
            Engine.Run(0.1f);
            Assert.False(platform.Triggered);
            player.transform.position = new Vector3(0, 1, 0);
            Engine.Step();
        }
        // A child with TriggerParentPlatform must report contacts to the parent platform, even
        // away from the parent's own box.
        GameObject step = Scenes.Box("Step", new Vector3(20, 3, 0), new Vector3(2, 1, 2));
        step.transform.parent = platform.transform;
        step.AddComponent<TriggerParentPlatform>();
        Engine.Step();
        player.transform.position = new Vector3(20, 4, 0);
        Engine.Run(0.1f);
        Assert.True(platform.IsPresent("Player"));
    }

    /// <summary>
    /// A lift is a 4 by 1 by 4 PlatformController at y 0 with MoveUpAndDown added; the type picks
    /// how it behaves while nobody rides it.
    /// </summary>
    static MoveUpAndDown Lift(float x, MoveUpAndDown.MovementTypes type)
    {
        MoveUpAndDown lift = Add<PlatformController>("Lift", new Vector3(x, 0, 0), new Vector3(4, 1, 4)).gameObject.AddComponent<MoveUpAndDown>();
        lift.movementType = type;
        return lift;
    }

    [Fact]
    public void LiftRisesWhileThePlayerRidesItAndSinksBackAfterThePadding()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(10, 1, 0));
        MoveUpAndDown lift = Lift(10, MoveUpAndDown.MovementTypes.DownWhenInactive);
        // Riding for 5 s must raise the lift to about 4.
        Engine.Run(5);
        Assert.Equal(4, lift.transform.position.y, 1);
        player.transform.position = new Vector3(0, 1, 0);
        // After the player leaves, the lift must stay at 4 for 2.5 s because of the trigger
        // padding, then be back at 0 after 6 s more.
        Engine.Run(2.5f);
        Assert.Equal(4, lift.transform.position.y, 1);
        Engine.Run(6);
        Assert.Equal(0, lift.transform.position.y, 1);
    }

    [Fact]
    public void PausingLiftShuttlesOnlyWhileTriggeredAndUpAndStayRisesOnlyThenUnlessStayTriggered()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        MoveUpAndDown pausing = Lift(-10, MoveUpAndDown.MovementTypes.PauseWhileInactive);
        MoveUpAndDown upAndStay = Lift(10, MoveUpAndDown.MovementTypes.UpAndStay);
        // Short padding makes both lifts react to leaving within a frame or two.
        pausing.TriggerPadding = upAndStay.TriggerPadding = 0.1f;
        upAndStay.StayTriggered = true;
        Engine.Run(1);
        // Neither lift may move before the player steps on.
        Assert.Equal(0, pausing.transform.position.y + upAndStay.transform.position.y);
        player.transform.position = new Vector3(-10, 1, 0);
        Engine.Run(4);
        // While ridden, the pausing lift must shuttle: above 3.5 after 4 s, then below 1 after 5 s
        // more.
        Assert.True(pausing.transform.position.y > 3.5f);
        Engine.Run(5);
        Assert.True(pausing.transform.position.y < 1);
        player.transform.position = new Vector3(10, 1, 0);
        // Once the player leaves, the pausing lift must stop within 0.3 s and hold that height.
        Engine.Run(0.3f);
        float stopped = pausing.transform.position.y;
        Engine.Run(1);
        Assert.Equal(stopped, pausing.transform.position.y);
        // The player rode the up-and-stay lift for only 1.3 s; StayTriggered must keep it rising
        // to 4 after the player leaves.
        player.transform.position = new Vector3(0, 1, 0);
        Engine.Run(5);
        Assert.Equal(4, upAndStay.transform.position.y, 1);
    }

    [Fact]
    public void SlideSinksWaitsAndRisesWhileItsSensorSeesThePlayerAndAllCanBeDestroyed()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        SlideUpAndDown free = Add<SlideUpAndDown>("Free", new Vector3(10, 10, 0), new Vector3(2, 1, 2));
        SlideUpAndDown watched = Add<SlideUpAndDown>("Watched", new Vector3(-10, 10, 0), new Vector3(2, 1, 2));
        // With MinTime and MaxTime both 2, the free slide sinks from 10 to 5, waits, and is back
        // at 10 by 4 s.
        free.MinTime = free.MaxTime = 2;
        DetectPlayer sensor = Play.Zone("Sensor", new Vector3(0, 1, 10)).AddComponent<DetectPlayer>();
        watched.sensor = sensor;
        Engine.Run(1.5f);
        Assert.Equal(5, free.transform.position.y, 0);
        // A slide with a sensor must stay at 10 until the sensor sees the player.
        Assert.Equal(10, watched.transform.position.y);
        Engine.Run(1);
        Assert.Equal(5, free.transform.position.y, 0);
        Engine.Run(1.5f);
        Assert.Equal(10, free.transform.position.y, 0);
        player.transform.position = sensor.transform.position;
        Engine.Run(1.5f);
        Assert.Equal(5, watched.transform.position.y, 0);
        // Destruction takes effect after a frame, so one step is needed before the Unity null
        // checks pass.
        SlideUpAndDown.DestroyAll();
        Engine.Step();
        Assert.True(free == null && watched == null);
    }

    [Fact]
    public void PushedButtonSlidesInDimsAndSwingsTheSeeSawWithItsTongue()
    {
        Play.Fresh();
        GameObject player = Play.Ball(new Vector3(0, 1, 0));
        PushButton button = Add<PushButton>("Button", new Vector3(10, 1, 0), new Vector3(1, 1, 1));
        button.gameObject.AddComponent<Renderer>();
        SeeSaw seeSaw = new GameObject("SeeSaw").AddComponent<SeeSaw>();
        // The see-saw starts at 90 degrees and must stay there for 1 s while the button is not
        // pressed.
        seeSaw.transform.rotation = Quaternion.Euler(0, 0, 90);
        seeSaw.button = button.gameObject;
        seeSaw.tiltSpeed = 20;
        seeSaw.waggleTongue = new GameObject("Tongue");
        Engine.Run(1);
        Assert.Equal(90, seeSaw.transform.eulerAngles.z, 1);
        player.transform.position = new Vector3(9, 1, 0);
        Engine.Run(1);
        // Touching the button must slide it 0.15 along z and dim its red channel to 0.2.
        Assert.True(Vector3.Distance(new Vector3(10, 1, 0.15f), button.transform.position) < 0.01f);
        Assert.Equal(0.2f, button.renderer.material.color.r, 3);
        float low = 360, high = 0;
        // Records the lowest and highest angle over 150 steps; the swing is expected to span 81 to
        // 99.
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            low = System.Math.Min(low, seeSaw.transform.eulerAngles.z);
            high = Mathf.Max(high, seeSaw.transform.eulerAngles.z);
        }
        Assert.Equal(81, low, 0);
        Assert.Equal(99, high, 0);
        // The tongue's x maps angles 79 to 101 onto 4 down to -4; for example 90 gives 4 - 8 * 11
        // / 22 = 0.
        Assert.Equal(4 - 8 * (seeSaw.transform.eulerAngles.z - 79) / 22, seeSaw.waggleTongue.transform.position.x, 2);
    }
}
