/*
 * Checks how the hero moves in the Sandbox scene and how its visual shell follows. Walking stays
 * on x at y = 0.5 and z = 0, turning flips the antenna, eyes and hip targets, and vertical input
 * alone does nothing. The turn event and Locomotor's LastNonZeroInput are read under scripted
 * input, and the RenlatiaPsuedo3D movement type is called directly.
 */
using Opsive.UltimateCharacterController.Events;
using Renlatia.Character.MovementTypes;
using UnityEngine;
using Xunit;

public class MovementTests
{
    const string Shell = "Renlatia/Visuals/Shell";

    static Transform Part(string path) => Scene.Find(Shell + "/" + path).transform;

    [Fact]
    public void TheHeroWalksAlongXAndItsShellTurnsWithIt()
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 1");
        // The hip target positions before any movement are the baseline the later shifts are
        // measured from.
        var front = Part("Targets/Hips/Front").localPosition;
        var back = Part("Targets/Hips/Back").localPosition;

        Scene.Run("axis Horizontal 1", "frames 30");
        var hero = Scene.Hero.transform;
        Assert.True(hero.position.x > 1);
        Assert.Equal(0.5f, hero.position.y, 3);
        Assert.Equal(0f, hero.position.z);
        Assert.Equal(Quaternion.identity, hero.rotation);
        Assert.Equal(new Vector3(0.275f, 0.06f, 0), Part("Body/KitBash/Antennas/Antenna").localPosition);
        Assert.Equal(0f, Part("Body/KitBash/Eyes").localEulerAngles.z, 3);
        // Facing right, the front hip target shifts 0.3 forward and the back one 0.15. Facing
        // left, both shift toward -x, the back by 0.3 and the front by 0.15.
        Assert.Equal(front + Vector3.right * 0.3f, Part("Targets/Hips/Front").localPosition);
        Assert.Equal(back + Vector3.right * 0.15f, Part("Targets/Hips/Back").localPosition);

        float x = hero.position.x;
        Scene.Run("axis Horizontal -1", "frames 30");
        Assert.True(hero.position.x < x);
        Assert.Equal(new Vector3(-0.275f, 0.06f, 0), Part("Body/KitBash/Antennas/Antenna").localPosition);
        Assert.Equal(180f, Part("Body/KitBash/Eyes").localEulerAngles.z, 3);
        Assert.Equal(front - Vector3.right * 0.15f, Part("Targets/Hips/Front").localPosition);
        Assert.Equal(back - Vector3.right * 0.3f, Part("Targets/Hips/Back").localPosition);

        Scene.Run("axis Horizontal 0", "frames 40");
        var stopped = hero.position;
        Scene.Run("axis Vertical 1", "frames 30");
        // Vertical input alone leaves the hero where it stopped, within 0.001.
        Scene.Near(stopped, hero.position, 0.001f);
    }

    [Fact]
    public void TheTurnEventFiresOnlyOnARealFlipAndHoldingReplaysNoTween()
    {
        Scene.Load("Sandbox");
        int flips = 0;
        // The handler counts every firing of the horizontal direction change event on the hero.
        EventHandler.RegisterEvent<bool>(Scene.Hero.gameObject, AbilityEvents.OnLocalHorizontalDirectionChange, _ => flips++);
        Scene.Run("axis Horizontal 1", "frames 20");
        Assert.Equal(1, flips);
        var antenna = Part("Body/KitBash/Antennas/Antenna");
        // Releasing and then pressing the same direction fires no event, and the antenna is
        // already at its end position after one frame.
        Scene.Run("axis Horizontal 0", "frames 5", "axis Horizontal 1", "frames 1");
        Assert.Equal(1, flips);
        Assert.Equal(new Vector3(0.275f, 0.06f, 0), antenna.localPosition);
        // Pressing left and then right, one frame each, counts as two real flips, bringing the
        // total to three.
        Scene.Run("axis Horizontal -1", "frames 1", "axis Horizontal 1", "frames 1");
        Assert.Equal(3, flips);
    }

    [Fact]
    public void OnlyDiagonalInputIsKeptAsTheLastNonZeroInput()
    {
        Scene.Load("Sandbox");
        var locomotor = Scene.Hero.GetComponent<Locomotor>();
        // Pure horizontal input followed by pure vertical input leaves LastNonZeroInput at zero.
        // The diagonal (-0.5, 1) is kept after x returns to 0.
        Scene.Run("axis Horizontal 1", "frames 1", "axis Horizontal 0", "axis Vertical 1", "frames 1");
        Assert.Equal(Vector2.zero, locomotor.LastNonZeroInput);
        Scene.Run("axis Horizontal -0.5", "frames 1", "axis Horizontal 0", "frames 1");
        Assert.Equal(new Vector2(-0.5f, 1), locomotor.LastNonZeroInput);
    }

    [Fact]
    public void ThePseudo3DInputKeepsOnlyX()
    {
        var type = new RenlatiaPsuedo3D();
        // Only x passes through, and the yaw delta is 0 whatever the arguments.
        Assert.Equal(new Vector2(0.6f, 0), type.GetInputVector(new Vector2(0.6f, 0.9f)));
        Assert.Equal(Vector2.zero, type.GetInputVector(new Vector2(0, -1)));
        Assert.Equal(0f, type.GetDeltaYawRotation(1, 1, 1, 1));
    }
}
