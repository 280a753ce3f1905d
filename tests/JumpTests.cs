/*
 * Checks the hero's jump abilities in the Sandbox scene by scripting Jump and ChargeJump input and
 * sampling height frame by frame. Apex and Lift run frames themselves before returning a height,
 * so each call advances the scene and the order of calls is part of what a test checks. Some tests
 * disable abilities or overwrite a field before the input runs, which shows which component grants
 * each extra jump or delay.
 */
using System;
using Opsive.UltimateCharacterController.Character;
using Renlatia.Character.Abilities.Mobility;
using UnityEngine;
using Xunit;

public class JumpTests
{
    /// <summary>
    /// Runs the given number of frames and returns the highest y seen. Starting at float.MinValue
    /// lets any sampled height replace it, even a negative one.
    /// </summary>
    static float Apex(int frames)
    {
        float top = float.MinValue;
        for (int i = 0; i < frames; i++)
        {
            Scene.Run("frames 1");
            top = Math.Max(top, Scene.Hero.transform.position.y);
        }
        return top;
    }

    /// <summary>How far a tap of Jump lifts the hero over the next six frames.</summary>
    static float Lift()
    {
        float y = Scene.Hero.transform.position.y;
        Scene.Run("tap Jump", "frames 6");
        // A negative result means the tap added no lift and the hero kept falling, which is how
        // the tests detect a refused jump.
        return Scene.Hero.transform.position.y - y;
    }

    static bool Active<T>() where T : Opsive.UltimateCharacterController.Character.Abilities.Ability => Scene.Hero.IsAbilityTypeActive<T>();

    [Fact]
    public void ATappedJumpRisesAndLandsAndAHeldJumpRisesHigher()
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 1", "tap Jump", "frames 10");
        Assert.True(Active<CoreJump>());
        Assert.True(Scene.Hero.transform.position.y > 1);
        // Taking the larger of the current height and the later apex covers a jump whose peak
        // already passed during the first 10 frames.
        float tapped = Math.Max(Scene.Hero.transform.position.y, Apex(80));
        Assert.True(Scene.Hero.Grounded);
        Assert.False(Active<CoreJump>());
        // 0.5 is the hero's resting height on the Sandbox floor.
        Assert.Equal(0.5f, Scene.Hero.transform.position.y, 3);

        // Holding Jump for 30 frames must beat the tapped apex by more than 0.1. The final 90
        // frames let the hero land before the test ends.
        Scene.Run("down Jump");
        float held = Apex(30);
        Scene.Run("up Jump", "frames 90");
        Assert.True(held > tapped + 0.1f, $"held {held}, tapped {tapped}");
    }

    [Fact]
    public void TripleJumpAllowsTwoRepeatedJumpsInTheAir()
    {
        Scene.Load("Sandbox");
        // The lifts start 12 frames into the first jump. Two more taps rise and the third falls,
        // so TripleJump grants two airborne jumps.
        Scene.Run("frames 1", "tap Jump", "frames 12");
        Assert.True(Lift() > 0.2f);
        Assert.True(Lift() > 0.2f);
        Assert.True(Lift() < 0);
    }

    [Fact]
    public void DoubleJumpAloneAllowsOneRepeatAndNeitherAllowsNone()
    {
        Scene.Load("Sandbox");
        Scene.Hero.GetAbility<TripleJump>().Enabled = false;
        Scene.Run("frames 1", "tap Jump", "frames 12");
        Assert.True(Lift() > 0.2f);
        Assert.True(Lift() < 0);

        // The 120 frames let the hero land, so DoubleJump's single use is available again before
        // it too is disabled.
        Scene.Run("frames 120");
        Scene.Hero.GetAbility<DoubleJump>().Enabled = false;
        Scene.Run("tap Jump", "frames 12");
        Assert.True(Lift() < 0);
    }

    [Fact]
    public void RepeatedJumpsWaitForTheRecurrenceDelay()
    {
        Scene.Load("Sandbox");
        // A recurrence delay of 1 second is longer than the 12 frames before the next tap, so that
        // repeat is refused.
        Engine.SetField(Scene.Hero.GetAbility<CoreJump>(), "m_RecurrenceDelay", 1f);
        Scene.Run("frames 1", "tap Jump", "frames 12");
        Assert.True(Lift() < 0);
    }

    [Fact]
    public void AChargedJumpAfterStandingStillRisesHigher()
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 1", "tap Jump");
        float plain = Apex(90);
        // After 60 still frames on landing, holding for 20 frames does not yet activate
        // ChargeJump, but holding for 40 does.
        Scene.Run("frames 60", "down ChargeJump", "frames 20");
        Assert.False(Active<ChargeJump>());
        Scene.Run("frames 20");
        Assert.True(Active<ChargeJump>());
        Scene.Run("tap Jump");
        float charged = Apex(40);
        Scene.Run("up ChargeJump");
        Assert.True(charged > plain + 0.5f, $"charged {charged}, plain {plain}");
    }

    [Fact]
    public void MovingOrLeavingTheGroundResetsTheChargeTimers()
    {
        Scene.Load("Sandbox");
        // Two frames of movement restart the stillness wait. 20 still frames plus 40 held frames
        // are not enough, while 60 plus 40 are.
        Scene.Run("frames 70", "axis Horizontal 1", "frames 2", "axis Horizontal 0", "frames 20", "down ChargeJump", "frames 40");
        Assert.False(Active<ChargeJump>());
        Scene.Run("up ChargeJump", "frames 60", "down ChargeJump", "frames 40");
        Assert.True(Active<ChargeJump>());
        Scene.Run("up ChargeJump", "frames 1");
        Assert.False(Active<ChargeJump>());
        // Leaving the ground with a jump also restarts the wait, so a 40-frame hold 30 frames
        // later does not charge.
        Scene.Run("tap Jump", "frames 30", "down ChargeJump", "frames 40");
        Assert.False(Active<ChargeJump>());
    }

    [Fact]
    public void UnderTheLowCeilingJumpDoesNotStart()
    {
        Scene.Load("Sandbox");
        // At x = 4 the ceiling is low enough that the jump never starts and the height stays at
        // 0.5.
        Scene.Hero.transform.position = new Vector3(4, 0.5f, 0);
        Scene.Run("frames 5", "tap Jump", "frames 5");
        Assert.False(Active<CoreJump>());
        Assert.Equal(0.5f, Scene.Hero.transform.position.y, 3);
    }

    [Fact]
    public void OffTheLedgeAirTimeRunsUntilLandingAndTheFallIsHeldToTen()
    {
        Scene.Load("Sandbox");
        Scene.Hero.transform.position = new Vector3(-7.5f, 0.5f, 0);
        Scene.Run("axis Horizontal -1", "frames 20", "axis Horizontal 0");
        Assert.True(Active<AirTime>());
        float fastest = 0;
        // Records the fastest downward speed until landing. The 120-frame cap ends the loop even
        // if the hero never lands.
        for (int i = 0; i < 120 && !Scene.Hero.Grounded; i++)
        {
            Scene.Run("frames 1");
            fastest = Math.Max(fastest, -Scene.Hero.Velocity.y);
        }
        // The fall speed must reach about 10 and may exceed it by at most 0.001.
        Assert.InRange(fastest, 9.9f, 10.001f);
        Assert.True(Scene.Hero.Grounded);
        // AirTime is still active on the landing frame and ends one frame later.
        Scene.Run("frames 1");
        Assert.False(Active<AirTime>());
    }

    [Fact]
    public void BashOrDashDampsTheAirborneAcceleration()
    {
        Scene.Load("Sandbox");
        var start = Scene.Hero.MotorAirborneAcceleration;
        Scene.Run("frames 1", "tap Jump", "frames 5", "tap Dash", "frames 1");
        Assert.True(Active<Dash>());
        // Dash scales airborne acceleration by 0.8. After Dash ends and a new jump starts, the
        // acceleration must be back at its starting value.
        Scene.Near(start * 0.8f, Scene.Hero.MotorAirborneAcceleration, 1e-4f);
        Scene.Run("frames 120");
        Assert.False(Active<Dash>());
        Scene.Run("tap Jump", "frames 5");
        Scene.Near(start, Scene.Hero.MotorAirborneAcceleration, 1e-4f);
    }
}
