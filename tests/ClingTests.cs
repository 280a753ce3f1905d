/*
 * Places the hero at fixed spots in the Sandbox scene and scripts input to check clinging to
 * walls, ledges and ceilings, and turning to follow a slope. The coordinates come from the scene:
 * standing on the floor the hero's centre is at y = 0.5, a wall lies right of x = 6, a ledge lies
 * left of x = -6, a ceiling is above x = -5 and a slope is near x = -20. Results are read from the
 * hero's rotation, position and gravity direction, and from which abilities are active. The last
 * two tests call Console.Log and CoreClingHelper directly.
 */
using Renlatia.Character.Abilities.Mobility;
using UnityEngine;
using Xunit;

public class ClingTests
{
    static bool Active<T>() where T : Opsive.UltimateCharacterController.Character.Abilities.Ability => Scene.Hero.IsAbilityTypeActive<T>();

    static Transform Hero => Scene.Hero.transform;

    [Fact]
    public void WalkingIntoTheWallClingsOntoItAndWalksUpIt()
    {
        Scene.Load("Sandbox");
        Hero.position = new Vector3(6, 0.5f, 0);
        Scene.Run("axis Horizontal 1");
        // Steps one frame at a time with a cap, so the test fails instead of hanging if CoreCling
        // never starts. The next loop waits, also capped at 20 frames, for that transition to end.
        for (int i = 0; i < 40 && !Active<CoreCling>(); i++) Scene.Run("frames 1");
        Assert.True(Active<CoreCling>());
        for (int i = 0; i < 20 && Active<CoreCling>(); i++) Scene.Run("frames 1");
        Assert.False(Active<CoreCling>());
        // Once the hero is on the wall, gravity points along +x and the motor throttle pushes
        // upward, so holding right walks it up the wall.
        Scene.Near(Vector3.right, Scene.Hero.GravityDirection);
        Assert.True(Scene.Hero.MotorThrottle.y > 0);
        Scene.Run("frames 10");
        Assert.Equal(90f, Hero.eulerAngles.z, 2);
        Scene.Near(Vector3.left, Hero.up);
        Scene.Near(Vector3.right, Scene.Hero.GravityDirection);
        // At x = 7.5 the hero's centre is half a unit from the wall face, the same 0.5 it sits
        // above the floor.
        Assert.Equal(7.5f, Hero.position.x, 2);
        float y = Hero.position.y;
        Scene.Run("frames 20");
        Assert.True(Hero.position.y > y + 0.5f);
        Assert.Equal(7.5f, Hero.position.x, 2);
    }

    [Fact]
    public void HoldingClingOffTheLedgeCarriesTheHeroAroundTheEdge()
    {
        Scene.Load("Sandbox");
        Hero.position = new Vector3(-6, 0.5f, 0);
        // Walking left for 10 frames before pressing Cling gives Cling the ground movement it
        // needs. The 40 frames that follow let it carry the hero round the ledge onto the side
        // face, ending at x = -8.5 below the top.
        Scene.Run("axis Horizontal -1", "frames 10", "down Cling", "frames 40");
        Assert.True(Active<Cling>());
        Assert.Equal(90f, Hero.eulerAngles.z, 2);
        Assert.Equal(-8.5f, Hero.position.x, 2);
        Assert.True(Hero.position.y < 0);
        Scene.Run("up Cling", "frames 1");
        Assert.False(Active<Cling>());
    }

    [Fact]
    public void JumpDuringAClingTweenStopsItWhereItIsAndJumps()
    {
        Scene.Load("Sandbox");
        Hero.position = new Vector3(-6, 0.5f, 0);
        // At 22 frames the hero is still partway round the edge with CoreCling active. A jump
        // there ends it and leaves the tilt between 1 and 85 degrees instead of finishing the
        // turn.
        Scene.Run("axis Horizontal -1", "frames 10", "down Cling", "frames 22");
        Assert.True(Active<CoreCling>());
        Scene.Run("tap Jump");
        Assert.False(Active<CoreCling>());
        Assert.True(Active<CoreJump>());
        Assert.InRange(Hero.eulerAngles.z, 1, 85);
    }

    [Fact]
    public void ClingNeedsMovementOnTheGroundAndEndsWhenStillOrReleased()
    {
        Scene.Load("Sandbox");
        // Pressing Cling while standing still does nothing. It starts only after moving, and
        // stopping ends it within 40 frames.
        Scene.Run("frames 5", "down Cling", "frames 2");
        Assert.False(Active<Cling>());
        Scene.Run("up Cling", "axis Horizontal 1", "frames 5", "down Cling", "frames 20");
        Assert.True(Active<Cling>());
        Scene.Run("axis Horizontal 0", "frames 40");
        Assert.False(Active<Cling>());
    }

    [Fact]
    public void AChargedJumpUnderTheCeilingFlipsTheHeroOntoIt()
    {
        Scene.Load("Sandbox");
        Hero.position = new Vector3(-5, 0.5f, 0);
        // The 70 still frames and the 40 held frames build a charge, as JumpTests checks. The jump
        // then reaches the ceiling, and the hero lands upside down at 2.8 - 0.5 with gravity
        // pointing up.
        Scene.Run("frames 70", "down ChargeJump", "frames 40", "tap Jump", "frames 30", "up ChargeJump", "frames 30");
        Assert.Equal(180f, Hero.eulerAngles.z, 2);
        Assert.Equal(2.8f - 0.5f, Hero.position.y, 2);
        Scene.Near(Vector3.up, Scene.Hero.GravityDirection);
        Assert.True(Scene.Hero.Grounded);
    }

    [Fact]
    public void APlainJumpUnderTheCeilingDoesNotFlip()
    {
        Scene.Load("Sandbox");
        Hero.position = new Vector3(-5, 0.5f, 0);
        Scene.Run("frames 5", "tap Jump", "frames 60");
        Assert.Equal(0f, Hero.eulerAngles.z, 2);
        Assert.Equal(0.5f, Hero.position.y, 2);
    }

    [Fact]
    public void OnTheSlopeTheHeroTurnsToItsNormalAndBackUprightOnFlatGround()
    {
        Scene.Load("Sandbox");
        Hero.position = new Vector3(-20, -9.5f, 0);
        Scene.Run("frames 5", "axis Horizontal -1", "frames 100");
        Assert.Equal(340f, Hero.eulerAngles.z, 0);
        // On the slope the hero rolls to 340 degrees, and gravity turns with it to straight down
        // rotated by -20 degrees.
        Scene.Near(Quaternion.Euler(0, 0, -20) * Vector3.down, Scene.Hero.GravityDirection);
        Scene.Run("axis Horizontal 1", "frames 80");
        // Taking the smaller of the angle and 360 minus it accepts readings just under 360 as
        // upright.
        Assert.Equal(0f, Mathf.Min(Hero.eulerAngles.z, 360 - Hero.eulerAngles.z), 0);
        Scene.Near(Vector3.down, Scene.Hero.GravityDirection);
    }

    [Fact]
    public void ConsoleLogJoinsItsArgumentsAndLogsANullAsEmpty()
    {
        var output = new System.IO.StringWriter();
        var standard = System.Console.Out;
        System.Console.SetOut(output);
        // Console.Out is swapped for a StringWriter and restored in finally, so a failing call
        // cannot leave later tests writing into it.
        try { global::Console.Log("hp", null, 3); }
        finally { System.Console.SetOut(standard); }
        // The arguments are joined by single spaces and null becomes an empty string, so "hp",
        // null, 3 gives two spaces between hp and 3.
        Assert.Equal("hp  3", output.ToString().TrimEnd());
    }

    [Fact]
    public void TheClingHelperHalvesOnlyForAQuarterOffsetAndChecksTheFit()
    {
        // 1 << 8 is a layer mask with only layer 8 set. An offset of 0.25 gives 0.375, which is
        // half of the 0.75 that 0.3 gives.
        Assert.Equal(0.375f, new CoreClingHelper(0.25f, 1 << 8).distShank);
        Assert.Equal(0.75f, new CoreClingHelper(0.3f, 1 << 8).distShank);

        Scene.Load("Sandbox");
        var helper = new CoreClingHelper(0.5f, 1 << 8);
        // x = 4 is the low-ceiling spot where JumpTests finds no room to jump, so no fit is found
        // there, while x = 0 has room.
        Assert.False(helper.GetHasFit(new RaycastHit { point = new Vector3(4, 0.5f, 0), normal = Vector3.up }));
        Assert.True(helper.GetHasFit(new RaycastHit { point = new Vector3(0, 0.5f, 0), normal = Vector3.up }));
    }
}
