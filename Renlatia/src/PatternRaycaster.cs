/*
 * Runs fixed patterns of physics raycasts that share one layer mask and trigger setting: a
 * four-segment hook, two opposite rays, a row of parallel rays stepped along a line, and a
 * simulated ballistic arc. Each cast method packs its raw hits into a result object of its own
 * kind. The raycaster creates that object on first use and reuses it afterwards, so the next call
 * of the same kind overwrites an object that an earlier caller may still hold.
 */
using UnityEngine;


public class PatternRaycaster
{
    //	フィールド
    //-------------------------------------------------------------
    private readonly int layerMask;
    private readonly QueryTriggerInteraction queryTriggerInteraction;
    //	デバッグ用
    private readonly bool isDebug;
    private float debugDrawTime;
    /// <summary>
    /// One cached result per cast kind, filled by that kind's Update and returned as the same
    /// reference on every call.
    /// </summary>
    private HookCastHitInfo hookCastHitInfo;
    private SplitCastHitInfo splitCastHitInfo;
    private StepCastHitInfo stepCastHitInfo;
    private TrajectCastHitInfo trajectCastHitInfo;

    //	コンストラクタ
    //-------------------------------------------------------------
    public PatternRaycaster(
        int layerMask,
        QueryTriggerInteraction queryTriggerInteraction,
        bool isDebug = false, float debugDrawTime = 3
    )
    {
        this.layerMask = layerMask;
        this.queryTriggerInteraction = queryTriggerInteraction;
        this.isDebug = isDebug;
        this.debugDrawTime = debugDrawTime;
    }

    /// <summary>
    /// Traces a hook shape: a shank ray along direction, a bend ray along bendDirection from the
    /// shank's end, a bite ray back against direction, and a gap ray back against bendDirection.
    /// </summary>
    public HookCastHitInfo HookCast(
        Vector3 origin,
        Vector3 direction,
        Vector3 bendDirection,
        float maxDistanceShank,
        float maxDistanceBend,
        float maxDistanceBite,
        float maxDistanceGap
    )
    {
        //	Cast Start Position
        //-------------------------------------------------------------
        Vector3 lineStart = origin + direction.normalized * maxDistanceShank;
        // Example: origin (0,0,0), direction forward, bendDirection up, and shank, bend, bite
        // lengths 2, 1, 1 give lineStart (0,0,2), lineMiddle (0,1,2) and lineEnd (0,1,1).
        Vector3 lineMiddle = lineStart + bendDirection.normalized * maxDistanceBend;
        Vector3 lineEnd = lineMiddle - direction.normalized * maxDistanceBite;

        //	Cast
        //-------------------------------------------------------------
        bool isHitShank = Physics.Raycast(
            origin, direction.normalized, out RaycastHit hitShank,
            maxDistanceShank, layerMask, queryTriggerInteraction
        );
        // Each ray starts at a precomputed point rather than at an earlier hit, so all four rays
        // are cast on every call, even when the shank is blocked.
        bool isHitBend = Physics.Raycast(
            lineStart, bendDirection.normalized, out RaycastHit hitBend,
            maxDistanceBend, layerMask, queryTriggerInteraction
        );
        bool isHitBite = Physics.Raycast(
            lineMiddle, -direction.normalized, out RaycastHit hitBite,
            maxDistanceBite, layerMask, queryTriggerInteraction
        );
        bool isHitGap = Physics.Raycast(lineEnd, -bendDirection.normalized, out RaycastHit hitGap,
            maxDistanceGap, layerMask, queryTriggerInteraction);

        //	Collision Detection
        //-------------------------------------------------------------
        if (hookCastHitInfo == null) hookCastHitInfo = new HookCastHitInfo();

        // Hit structs from rays that missed are stored as Physics.Raycast left them, so read a hit
        // only when its matching IsHit flag is true.
        return hookCastHitInfo.Update(
            isHitShank, isHitBend, isHitBite, isHitGap,
            hitShank, hitBend, hitBite, hitGap
        );
    }

    public SplitCastHitInfo SplitCast(
        Vector3 origin,
        Vector3 direction,
        float maxDistance
    )
    {
        //	Cast Start Position
        //-------------------------------------------------------------
        Vector3 direction1 = direction.normalized;

        //	Cast
        //-------------------------------------------------------------
        bool isHit1 = Physics.Raycast(origin, direction1, out RaycastHit hit1, maxDistance, layerMask, queryTriggerInteraction);
        bool isHit2 = Physics.Raycast(origin, -direction1, out RaycastHit hit2, maxDistance, layerMask, queryTriggerInteraction);

        //	Collision Detection
        //-------------------------------------------------------------
        if (splitCastHitInfo == null) splitCastHitInfo = new SplitCastHitInfo();

        // The ray along direction is stored as the Right hit and the opposite ray as the Left hit.
        return splitCastHitInfo.Update(isHit1, isHit2, hit1, hit2);
    }

    public StepCastHitInfo StepCast(
        Vector3 origin,
        Vector3 direction,
        float maxDistance,
        Vector3 stepDirection,
        float maxStepDistance,
        int stepCount
    )
    {
        //	Cast Start Position
        //-------------------------------------------------------------
        Vector3 direction1 = direction.normalized;

        //	Cast
        //-------------------------------------------------------------
        bool isHit = false;
        RaycastHit initialHit = default;
        RaycastHit lastValidHit = default;
        RaycastHit bucketHit = default;
        // Example: maxDistance 10 and stepCount 5 give an interval of 2, so rays start at 2, 4, 6
        // and 8 along direction, and none starts at 10. With stepCount 0 the interval is infinite
        // and no ray is cast.
        Vector3 stepVector = direction1 * maxDistance / stepCount;
        Vector3 stepLine = origin;
        float intervalDistance = maxDistance / stepCount;

        for (float i = intervalDistance; i < maxDistance; i += intervalDistance)
        {
            stepLine += stepVector;
            if (Physics.Raycast(stepLine, stepDirection, out initialHit, maxStepDistance, layerMask, queryTriggerInteraction))
            {
                isHit = true;
                lastValidHit = initialHit;
            }
            else if (bucketHit.collider == null)
            {
                // Captured only at the first miss that follows a hit. For hits at steps 1 and 2, a
                // miss at 3 and a hit at 4, the result is step 2's hit. A miss before any hit
                // copies the empty default, so a later miss can still capture.
                bucketHit = lastValidHit;
            }
        }

        //	Collision Detection
        //-------------------------------------------------------------
        if (stepCastHitInfo == null) stepCastHitInfo = new StepCastHitInfo();

        bool haveHit = bucketHit.collider != null;
        // When no hit is followed by a miss, initialHit holds the out value of the last ray cast,
        // which may be a miss, or the default when no ray ran.
        RaycastHit resultHit = haveHit ? bucketHit : initialHit;

        return stepCastHitInfo.Update(isHit, haveHit, resultHit);
    }

    /// <summary>
    /// Flight time: from an edge, 2·vy/-gy; otherwise the time to fall to y = 0, e.g. vy 0, gy -10,
    /// origin.y 5 gives 1 s.
    /// </summary>
    public TrajectCastHitInfo TrajectCast(
        Vector3 origin,
        Vector3 velocity,
        Vector3 gravity,
        int stepCount = 5,
        bool isFromEdge = false
    )
    {
        //	Cast Start Position
        //-------------------------------------------------------------
        float flightDurationSeconds = isFromEdge
            ? (2.0f * velocity.y / -gravity.y)
            : Mathf.Abs((velocity.y + Mathf.Sqrt(velocity.y * velocity.y + 2.0f * -gravity.y * origin.y)) /
                        gravity.y);
        // The simulation step depends on this frame's deltaTime and the solver setting; for
        // example, 0.02 s and 2 iterations give 0.01 s, so a 1 s flight samples 101 points.
        float deltaSeconds = Time.deltaTime / Physics.defaultSolverVelocityIterations;
        // From an edge with velocity.y of 0, the duration is 0 and only one step runs; with a
        // negative velocity.y, no step runs.
        float simulationStepCount = flightDurationSeconds / deltaSeconds;
        // stepVelocity is a per-step displacement, so gravity is scaled by dt squared to add the
        // per-step change in that displacement.
        Vector3 stepGravity = gravity * deltaSeconds * deltaSeconds;
        Vector3 stepVelocity = velocity * deltaSeconds;
        Vector3 previousPosition = origin;
        Vector3 castDirection = previousPosition;

        //	Cast
        //-------------------------------------------------------------
        RaycastHit initialHit = default;
        bool isHit = false;
        bool isHitBuckets = false;

        for (int i = 0; i <= simulationStepCount; i++)
        {
            // Velocity is updated before the position moves, so the first segment already bends
            // under gravity.
            stepVelocity += stepGravity;
            castDirection = stepVelocity;

            // Each ray points along the step displacement but has a fixed length of 1, not the
            // step length.
            isHit = Physics.Raycast(previousPosition, castDirection, out RaycastHit raycastHit, 1f, layerMask, queryTriggerInteraction);

            previousPosition += stepVelocity;

            // Only the first hit along the arc is kept, and the loop still runs through every
            // remaining step.
            if (!isHit || isHitBuckets) continue;

            isHitBuckets = isHit;
            initialHit = raycastHit;
        }

        //	Collision Detection
        //-------------------------------------------------------------
        if (trajectCastHitInfo == null) trajectCastHitInfo = new TrajectCastHitInfo();

        return trajectCastHitInfo.Update(isHitBuckets, initialHit);
    }
}

/// <summary>
/// Base class for the cast results; emptyRaycastHit is the default hit that each Clear writes back.
/// </summary>
public abstract class AbstractPatternCastHitInfo : IPatternCastHitInfo
{
    protected RaycastHit emptyRaycastHit = default;
    public abstract void Clear();
}


/// <summary>
/// Holds the result of HookCast: one flag and one hit for each segment, in casting order.
/// </summary>
public class HookCastHitInfo : AbstractPatternCastHitInfo
{
    public bool IsHitShank { get; private set; }
    public bool IsHitBend { get; private set; }
    public bool IsHitBite { get; private set; }
    public bool IsHitGap { get; private set; }
    public RaycastHit HitShank { get; private set; }
    public RaycastHit HitBend { get; private set; }
    public RaycastHit HitBite { get; private set; }
    public RaycastHit HitGap { get; private set; }

    /// <summary>
    /// Overwrites every field and returns this same object, so PatternRaycaster can return it
    /// directly.
    /// </summary>
    public HookCastHitInfo Update(
        bool isHitShank, bool isHitBend, bool isHitBite, bool isHitGap,
        RaycastHit hitShank, RaycastHit hitBend, RaycastHit hitBite, RaycastHit hitGap
    )
    {
        IsHitShank = isHitShank;
        IsHitBend = isHitBend;
        IsHitBite = isHitBite;
        IsHitGap = isHitGap;
        HitShank = hitShank;
        HitBend = hitBend;
        HitBite = hitBite;
        HitGap = hitGap;

        return this;
    }

    /// <summary>
    /// PatternRaycaster never calls Clear, because Update alone replaces the values.
    /// </summary>
    public override void Clear()
    {
        IsHitShank = IsHitBend = IsHitBite = IsHitGap = false;
        HitShank = HitBend = HitBite = HitGap = emptyRaycastHit;
    }
}


public class SplitCastHitInfo : AbstractPatternCastHitInfo
{
    public bool IsHitRight { get; private set; }
    public bool IsHitLeft { get; private set; }
    public RaycastHit HitRight { get; private set; }
    public RaycastHit HitLeft { get; private set; }

    public SplitCastHitInfo Update(bool isHitRight, bool isHitLeft, RaycastHit hitRight, RaycastHit hitLeft)
    {
        IsHitRight = isHitRight;
        IsHitLeft = isHitLeft;
        HitRight = hitRight;
        HitLeft = hitLeft;

        return this;
    }

    public override void Clear()
    {
        IsHitRight = IsHitLeft = false;
        HitRight = HitLeft = emptyRaycastHit;
    }
}

/// <summary>
/// HasHit is true when any step ray hit. IsInterrupted is true when a miss followed a hit.
/// LastValidHit holds the hit before that miss, or else the final ray's result.
/// </summary>
public class StepCastHitInfo : AbstractPatternCastHitInfo
{
    public bool HasHit { get; private set; }
    public bool IsInterrupted { get; private set; }
    public RaycastHit LastValidHit { get; private set; }

    public StepCastHitInfo Update(bool hasHit, bool isInterrupted, RaycastHit lastValidHit)
    {
        HasHit = hasHit;
        IsInterrupted = isInterrupted;
        LastValidHit = lastValidHit;

        return this;
    }

    public override void Clear()
    {
        HasHit = IsInterrupted = false;
        LastValidHit = emptyRaycastHit;
    }
}

/// <summary>
/// Holds the first hit along the simulated arc.
/// </summary>
public class TrajectCastHitInfo : AbstractPatternCastHitInfo
{
    public bool IsHit { get; private set; }
    public RaycastHit Hit { get; private set; }

    public TrajectCastHitInfo Update(bool isHit, RaycastHit hit)
    {
        IsHit = isHit;
        Hit = hit;

        return this;
    }

    public override void Clear()
    {
        IsHit = false;
        Hit = emptyRaycastHit;
    }
}
