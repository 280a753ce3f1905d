/*
 * Tests of the hero's mobility and arc abilities. Each scenario loads the Sandbox scene fresh and
 * scripts input through Scene.Run commands: a frame count, a button down, up or tap, or an axis
 * value. It then checks which abilities are active, the hero's position, velocity and gravity, and
 * the status text that Run returns. Fall turns a number of frames into a drop distance, so
 * comparing two falls over equal frames compares vertical speed. Several tests reload the scene
 * partway through so a second scenario starts from the same state as the first.
 */
using System;
using EventHandler = Opsive.UltimateCharacterController.Events.EventHandler;
using System.Collections.Generic;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using Renlatia.Character.Abilities.Mobility;
using UnityEngine;
using Xunit;

public class AbilityTests
{
    /// <summary>
    /// True while the hero's locomotion reports an ability of type T as running.
    /// </summary>
    static bool Active<T>() where T : Ability => Scene.Hero.IsAbilityTypeActive<T>();

    /// <summary>
    /// Positive when the hero moved down over the frames and negative when it rose; for example, y
    /// going from 3.0 to 2.4 returns 0.6.
    /// </summary>
    static float Fall(int frames)
    {
        float y = Scene.Hero.transform.position.y;
        Scene.Run("frames " + frames);
        return y - Scene.Hero.transform.position.y;
    }

    [Fact]
    public void GlideSlowsTheFallUntilReleasedAndEndsOnTheGround()
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 1", "down Jump", "frames 18");
        // Baseline drop over 8 frames after the same 19-frame lead-in as the gliding run; the
        // reload makes both runs start from identical state.
        float plain = Fall(8);
        Scene.Load("Sandbox");
        Scene.Run("frames 1", "down Jump", "frames 18", "down Glide", "frames 1");
        Assert.True(Active<Glide>());
        float gliding = Fall(8);
        // The glide must more than halve the drop, so a plain fall of 2.0 needs a gliding fall
        // under 1.0.
        Assert.True(gliding < plain / 2, $"gliding {gliding}, plain {plain}");
        Scene.Run("up Glide", "frames 1");
        Assert.False(Active<Glide>());
        Assert.True(Fall(8) > gliding);

        Scene.Load("Sandbox");
        // Glide is held for all 240 frames, so it must end on landing without the button being
        // released.
        Scene.Run("frames 1", "down Jump", "frames 18", "down Glide", "frames 240");
        Assert.True(Scene.Hero.Grounded);
        Assert.False(Active<Glide>());
    }

    [Fact]
    public void AGlideStartedWhileRisingKeepsNormalGravityUntilTheApex()
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 1", "tap Jump", "frames 2", "down Glide", "frames 1");
        Assert.True(Active<Glide>());
        // A negative fall means the hero is still rising 4 frames after the glide started.
        Assert.True(Fall(4) < 0);
        // While rising, gravity stays below -0.03; after 20 more frames it lies between -0.03 and
        // 0, which is the glide's weaker pull past the apex.
        Assert.True(Scene.Hero.GravityForce < -0.03f);
        Scene.Run("frames 20");
        Assert.InRange(Scene.Hero.GravityForce, -0.03f, 0);
    }

    [Fact]
    public void DroneLiftsWithVerticalInputAndItsReleaseRestoresTheAcceleration()
    {
        Scene.Load("Sandbox");
        // Captured before any input so that releasing Drone can be checked against the scene's
        // starting value.
        var start = Scene.Hero.MotorAirborneAcceleration;
        Scene.Run("frames 1", "down Jump", "frames 15", "down Drone", "axis Vertical 1", "frames 1");
        Assert.True(Active<Drone>());
        Assert.True(Fall(20) < 0);
        Scene.Run("up Drone", "axis Vertical 0", "frames 1");
        Assert.False(Active<Drone>());
        Assert.Equal(start, Scene.Hero.MotorAirborneAcceleration);
        Assert.True(Fall(10) > 0);
    }

    [Fact]
    public void JumpDoesNotStartDuringGlideNorAfterTwoGlideOrDroneStarts()
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 1", "tap Jump", "frames 15", "down Glide", "frames 2", "tap Jump", "frames 1");
        Assert.False(Active<CoreJump>());
        // The first sequence taps Jump while gliding; this second one adds a drone start after the
        // glide, then checks that a tap still starts no jump.
        Scene.Run("up Glide", "frames 1", "down Drone", "frames 2", "up Drone", "frames 1", "tap Jump", "frames 1");
        Assert.False(Active<CoreJump>());
    }

    [Fact]
    public void DashBurstsAlongTheInputAndLastsUntilGrounded()
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 1", "axis Horizontal 1", "frames 5");
        // The walking speed after 5 frames of right input is the base; the dash must beat three
        // times it, so walking at 2 needs more than 6.
        float walking = Scene.Hero.Velocity.x;
        Scene.Run("tap Dash", "frames 1");
        Assert.True(Active<Dash>());
        Assert.True(Scene.Hero.Velocity.x > walking * 3, $"dash {Scene.Hero.Velocity.x}, walk {walking}");
        // The dash is still running 19 frames after the tap and over by 23, which pins its length.
        Scene.Run("frames 18");
        Assert.True(Active<Dash>());
        Scene.Run("frames 4");
        Assert.False(Active<Dash>());

        Scene.Load("Sandbox");
        // The second scenario moves the hero to x = -7.5 and runs left, then taps Dash with no
        // input; the dash must still be active and leftward 30 frames later, and over once
        // grounded.
        Scene.Hero.transform.position = new Vector3(-7.5f, 0.5f, 0);
        Scene.Run("axis Horizontal -1", "frames 15", "axis Horizontal 0", "tap Dash", "frames 30");
        Assert.True(Active<Dash>());
        Assert.True(Scene.Hero.Velocity.x < 0);
        Scene.Run("frames 120");
        Assert.True(Scene.Hero.Grounded);
        Assert.False(Active<Dash>());
    }

    [Fact]
    public void DashWithoutInputGoesTheWayTheHeroLastStartedMoving()
    {
        Scene.Load("Sandbox");
        // Input stops 40 frames before the tap, so only the last started movement, which was
        // leftward, can give the dash its direction.
        Scene.Run("frames 1", "axis Horizontal -1", "frames 10", "axis Horizontal 0", "frames 40", "tap Dash", "frames 2");
        Assert.True(Scene.Hero.Velocity.x < -5);
    }

    [Fact]
    public void BashInsideTheTargetSlowsTheHeroAndReleasePushesAlongTheInput()
    {
        Scene.Load("Sandbox");
        Scene.Hero.transform.position = new Vector3(-2, 0.5f, 0);
        // Starting at x = -2, Bash begins and the status reports a time scale of 0.1.
        Assert.Contains("timescale=0.1", Scene.Run("frames 1", "tap Jump", "frames 8", "down Bash", "frames 2"));
        Assert.True(Active<Bash>());
        Assert.Equal(0f, Scene.Hero.Velocity.x);
        float x = Scene.Hero.transform.position.x;
        Assert.Contains("timescale=1", Scene.Run("axis Horizontal 1", "up Bash", "frames 2"));
        Assert.False(Active<Bash>());
        // Releasing with right input must carry the hero more than 0.3 past its held position
        // within 2 frames.
        Assert.True(Scene.Hero.transform.position.x > x + 0.3f);
    }

    [Fact]
    public void BashEndsByItselfAfterItsTimeAndNeverStartsOutsideTheTarget()
    {
        Scene.Load("Sandbox");
        Scene.Hero.transform.position = new Vector3(-2, 0.5f, 0);
        // Bash is held throughout: it is still active after 74 frames and ends within 2 more with
        // the time scale back at 1.
        Scene.Run("frames 1", "tap Jump", "frames 8", "down Bash", "frames 74");
        Assert.True(Active<Bash>());
        Assert.Contains("timescale=1", Scene.Run("frames 2"));
        Assert.False(Active<Bash>());

        Scene.Load("Sandbox");
        // From the scene's starting position Bash never starts, and the time scale stays at 1.
        Assert.Contains("timescale=1", Scene.Run("frames 1", "tap Jump", "frames 8", "down Bash", "frames 2"));
        Assert.False(Active<Bash>());

        Scene.Load("Sandbox");
        Scene.Hero.transform.position = new Vector3(-2, 0.5f, 0);
        // An extra trigger box sits near the hero for the first 7 jump frames and is then moved
        // far away before Bash; Bash must still start at x = -2.
        var other = new GameObject("Other", typeof(BoxCollider));
        other.GetComponent<BoxCollider>().isTrigger = true;
        other.transform.position = new Vector3(-2, 1.7f, 0);
        Scene.Run("frames 1", "tap Jump", "frames 7");
        other.transform.position = new Vector3(-2, 50, 0);
        Scene.Run("frames 1", "down Bash", "frames 2");
        Assert.True(Active<Bash>());
    }

    [Theory]
    [InlineData("ArcSlash", 1, "OnArcSlashStart", "OnArcSlashStop")]
    [InlineData("ArcBlast", 40, "OnArcBlastStart", "OnArcBlastStop")]
    public void ArcAbilitiesRunUntilTheButtonIsReleased(string button, int hold, string startEvent, string stopEvent)
    {
        Scene.Load("Sandbox");
        var events = new List<(string, GameObject)>();
        // Events are recorded in firing order, so the final assertion requires exactly one start
        // and then one stop, both carrying the hero.
        EventHandler.RegisterEvent<GameObject>(startEvent, o => events.Add((startEvent, o)));
        EventHandler.RegisterEvent<GameObject>(stopEvent, o => events.Add((stopEvent, o)));
        Scene.Run("frames 1", "down " + button, "frames " + hold);
        // The button name appears in the status while its ability runs.
        Assert.Contains(button, Scene.Run("frames 20"));
        Scene.Run("up " + button, "frames 1");
        Assert.DoesNotContain(button, Program.Status());
        Assert.Equal(new[] { (startEvent, Scene.Hero.gameObject), (stopEvent, Scene.Hero.gameObject) }, events);
    }

    [Fact]
    public void ArcBlastNeedsALongPress()
    {
        Scene.Load("Sandbox");
        // Twenty held frames are not enough for ArcBlast, while the theory case holding it for 40
        // frames starts it.
        Scene.Run("frames 1", "down ArcBlast", "frames 20");
        Assert.False(Active<ArcBlast>());
    }
}
