/*
 * Tests for PatternRaycaster's hook, split, step and trajectory casts. Each case loads the Sandbox
 * scene and builds axis-aligned boxes around the point O, high above the level, using Boxes. It
 * then asserts the hit flags, points, distances and normals that the cast returns.
 */
using UnityEngine;
using Xunit;

public class PatternCastTests
{
    /// <summary>
    /// Shared by every test. It only sees layer 8, which is the layer Boxes uses, and it ignores
    /// trigger colliders.
    /// </summary>
    static readonly PatternRaycaster raycaster = new PatternRaycaster(1 << 8, QueryTriggerInteraction.Ignore);

    /// <summary>Casts run far above the Sandbox's level, at O, against these boxes.</summary>
    static readonly Vector3 O = new Vector3(0, 100, 0);

    /// <summary>
    /// Calls Scene.Load first, so each set of boxes goes into a freshly loaded scene; calling it
    /// with no boxes leaves nothing on layer 8.
    /// </summary>
    static void Boxes(params (Vector3 min, Vector3 max)[] boxes)
    {
        Scene.Load("Sandbox");
        foreach (var (min, max) in boxes)
        {
            var go = new GameObject("Box", typeof(BoxCollider)) { layer = 8 };
            // The box is centred between its corners, with size max minus min. For example,
            // (0.5,-2,-1) to (1.5,2,1) gives a centre at O+(1,0,0) and a size of (1,4,2).
            go.transform.position = O + (min + max) / 2;
            go.GetComponent<BoxCollider>().size = max - min;
        }
    }

    static HookCastHitInfo Hook() => raycaster.HookCast(O, Vector3.right, Vector3.down, 1, 1, 1, 1);

    [Fact]
    public void HookCastFindsAWallAheadTheSideOfALedgeOrTheGapUnderAThinPlatform()
    {
        // The wall's near face is at x=0.5, so the forward part hits at distance 0.5 with a normal
        // facing back toward O.
        Boxes((new Vector3(0.5f, -2, -1), new Vector3(1.5f, 2, 1)));
        var hit = Hook();
        Assert.True(hit.IsHitShank);
        Assert.Equal(0.5f, hit.HitShank.distance, 4);
        Assert.Equal(Vector3.left, hit.HitShank.normal);

        // The ledge top is at y=-0.5 and its side at x=0.5, so only the bite hits, on that side
        // face one unit below O.
        Boxes((new Vector3(-5, -5, -1), new Vector3(0.5f, -0.5f, 1)));
        hit = Hook();
        Assert.Equal((false, false, true, false), (hit.IsHitShank, hit.IsHitBend, hit.IsHitBite, hit.IsHitGap));
        Scene.Near(O + new Vector3(0.5f, -1, 0), hit.HitBite.point, 1e-4f);
        Assert.Equal(Vector3.right, hit.HitBite.normal);

        // A platform 0.1 thick, from y=-0.6 to -0.5. Only the gap flag is set, with the hit on its
        // underside directly below O.
        Boxes((new Vector3(-5, -0.6f, -1), new Vector3(0.5f, -0.5f, 1)));
        hit = Hook();
        Assert.Equal((false, false, false, true), (hit.IsHitShank, hit.IsHitBend, hit.IsHitBite, hit.IsHitGap));
        Scene.Near(O + new Vector3(0, -0.6f, 0), hit.HitGap.point, 1e-4f);

        Boxes();
        hit = Hook();
        Assert.Equal((false, false, false, false), (hit.IsHitShank, hit.IsHitBend, hit.IsHitBite, hit.IsHitGap));
    }

    [Fact]
    public void SplitCastReportsTheDirectionAsRightAndTheReverseAsLeft()
    {
        // The box spans x=2 to 3. The direction is five units long, yet the reported distance is
        // still 2.
        Boxes((new Vector3(2, -1, -1), new Vector3(3, 1, 1)));
        var hit = raycaster.SplitCast(O, Vector3.right * 5, 3);
        Assert.True(hit.IsHitRight);
        Assert.False(hit.IsHitLeft);
        Assert.Equal(2f, hit.HitRight.distance, 4);
        // Casting left puts the box behind the direction, so the reverse side reports it.
        hit = raycaster.SplitCast(O, Vector3.left, 3);
        Assert.True(hit.IsHitLeft && !hit.IsHitRight);

        // This trigger sits on layer 8 in the cast direction but must not count as a right-side
        // hit.
        var trigger = new GameObject("Trigger", typeof(BoxCollider)) { layer = 8 };
        trigger.transform.position = O + Vector3.left * 2;
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        Assert.False(raycaster.SplitCast(O, Vector3.left, 3).IsHitRight);
    }

    [Fact]
    public void StepCastKeepsTheLastHitBeforeTheFloorRunsOut()
    {
        Boxes((new Vector3(1, -1, -1), new Vector3(5, 0, 1)));
        // Floor top is at y=0 and ends at x=5. The last valid hit is at x=4 and the cast is marked
        // interrupted.
        var hit = raycaster.StepCast(O + new Vector3(0, 1, 0), Vector3.right, 10, Vector3.down, 2, 5);
        Assert.True(hit.HasHit);
        Assert.True(hit.IsInterrupted);
        Scene.Near(O + new Vector3(4, 0, 0), hit.LastValidHit.point, 1e-4f);

        Boxes((new Vector3(1, -1, -1), new Vector3(20, 0, 1)));
        // With floor out to x=20, the last valid hit is at x=8 and the cast is not interrupted.
        hit = raycaster.StepCast(O + new Vector3(0, 1, 0), Vector3.right, 10, Vector3.down, 2, 5);
        Assert.True(hit.HasHit && !hit.IsInterrupted);
        Scene.Near(O + new Vector3(8, 0, 0), hit.LastValidHit.point, 1e-4f);

        Boxes();
        hit = raycaster.StepCast(O + new Vector3(0, 1, 0), Vector3.right, 10, Vector3.down, 2, 5);
        Assert.False(hit.HasHit || hit.IsInterrupted);
    }

    [Fact]
    public void TrajectCastFindsWhereAThrowLandsOrMisses()
    {
        Boxes((new Vector3(-10, -1, -1), new Vector3(10, 0, 1)));
        // Starting 5 above the floor with gravity 10, y falls 5 when t=1, when x has reached 1.
        var hit = raycaster.TrajectCast(O + new Vector3(0, 5, 0), new Vector3(1, 0, 0), new Vector3(0, -10, 0));
        Assert.True(hit.IsHit);
        Assert.Equal(100f, hit.Hit.point.y, 4);
        Assert.InRange(hit.Hit.point.x, 0.5f, 1.5f);

        // Starting 0.01 above the floor with upward speed 5, 0.01+5t-5t²=0 gives t≈1.002, so the
        // landing is again near x=1.
        hit = raycaster.TrajectCast(O + new Vector3(0, 0.01f, 0), new Vector3(1, 5, 0), new Vector3(0, -10, 0), isFromEdge: true);
        Assert.True(hit.IsHit);
        Assert.InRange(hit.Hit.point.x, 0.5f, 1.5f);

        Boxes();
        Assert.False(raycaster.TrajectCast(O + new Vector3(1000, 5, 0), new Vector3(1, 0, 0), new Vector3(0, -10, 0)).IsHit);
    }
}
