/*
 * Drives procedural stepping for a walker's IK legs. Each LateUpdate looks for Body/KitBash/Legs
 * until it exists. Once found, every leg's CCDIK target is bound to its nearest step source, the
 * sources are paired with the hips, and the sources container is detached to the scene root. From
 * then on, whenever a hip target drifts too far from its hip source, the pair's next foot is
 * raycast onto the ground.
 */
using System.Collections.Generic;
using RootMotion.FinalIK;
using UnityEngine;

public class StepDirector : MonoBehaviour
{
  [SerializeField] private float stepThreshold = 0.5f;
  [SerializeField] private float directionMultiplier = 0.5f;

  private Transform stepSourceFrontLeft;
  private Transform stepSourceFrontRight;
  private Transform stepSourceBackLeft;
  private Transform stepSourceBackRight;

  private Transform hipSourceFront;
  private Transform hipSourceBack;

  private Transform hipTargetFront;
  private Transform hipTargetBack;

  private Transform stepSourcesContainer;
  private Transform sourcesContainer;

  private List<StepHipData> stepHips;

  private LayerMask mask;

  private bool hasSyncedFootTarget;

  private void Awake()
  {
    mask = LayerMask.GetMask("Traversable", "MovingPlatform");

    sourcesContainer = transform.Find("Sources");
    sourcesContainer.gameObject.name = gameObject.name + " " + sourcesContainer.gameObject.name;

    stepSourcesContainer = sourcesContainer.Find("Steps");

    stepSourceFrontLeft = sourcesContainer.Find("Steps/Front Left");
    stepSourceFrontRight = sourcesContainer.Find("Steps/Front Right");
    stepSourceBackLeft = sourcesContainer.Find("Steps/Back Left");
    stepSourceBackRight = sourcesContainer.Find("Steps/Back Right");

    hipSourceFront = sourcesContainer.Find("Hips/Front");
    hipSourceBack = sourcesContainer.Find("Hips/Back");

    hipTargetFront = transform.Find("Targets/Hips/Front");
    hipTargetBack = transform.Find("Targets/Hips/Back");
  }

  private void LateUpdate()
  {
    if (hasSyncedFootTarget)
    {
      UpdateSteps();
    }
    else
    {
      TrySyncFootTargets();
    }
  }

  private void OnDestroy()
  {
    // Once detached, the sources are no longer children of this object, so without this they would
    // outlive it.
    if (sourcesContainer != null)
    {
      Destroy(sourcesContainer.gameObject);
    }
  }

  private void SyncFootTargets(Transform legSources)
  {
    hasSyncedFootTarget = true;

    foreach (Transform legSource in legSources)
    {
      var ccdIK = legSource.GetComponent<CCDIK>();

      foreach (Transform stepDestination in stepSourcesContainer)
      {
        // A leg without a target takes the first source. After that, a source replaces the current
        // target only if it is strictly closer to the leg root.
        if (ccdIK.solver.target == null)
        {
          ccdIK.solver.target = stepDestination;
        }
        else
        {
          var legSourcePosition = legSource.position;
          var solverDistance = Vector3.Distance(legSourcePosition, ccdIK.solver.target.position);
          var stepDistance = Vector3.Distance(legSourcePosition, stepDestination.position);

          if (stepDistance < solverDistance)
          {
            ccdIK.solver.target = stepDestination;
          }
        }
      }
    }
  }

  private void TrySyncFootTargets()
  {
    var legSources = gameObject.transform.Find("Body/KitBash/Legs");

    if (legSources != null)
    {
      SyncFootTargets(legSources);
      InitStepHipData();
      ReparentSourcesInGlobalSpace();
    }
  }

  private void InitStepHipData()
  {
    stepHips = new List<StepHipData>();
    stepHips.Add(new StepHipData(stepSourceFrontLeft, stepSourceFrontRight, hipSourceFront, hipTargetFront));
    // The back pair starts with isLeft set, so its first step moves the left foot while the front
    // pair's first step moves the right, staggering the gait.
    stepHips.Add(new StepHipData(stepSourceBackLeft, stepSourceBackRight, hipSourceBack, hipTargetBack, true));
  }

  private bool HasHitStepThreshold(StepHipData stepHipData)
  {
    return Vector3.Distance(stepHipData.SourceHip.position, stepHipData.TargetHip.position) > stepThreshold;
  }

  private void UpdateSteps()
  {
    foreach (var stepHipData in stepHips)
    {
      if (HasHitStepThreshold(stepHipData))
      {
        Step(stepHipData);
      }
    }
  }

  private void Step(StepHipData stepHipData)
  {
    var position = stepHipData.GetNextStepPosition();
    var positionDirection = transform.up * directionMultiplier;

    var downDirection = -positionDirection;
    // The ray starts directionMultiplier above the predicted foothold, along the walker's up axis,
    // and casts straight back down.
    var ray = RaycastUtils.CastRay(position + positionDirection, downDirection, mask);

    Debug.DrawRay(ray.point - downDirection, downDirection, Color.yellow, 0.2f);

    var newPosition = ray.point;

    // A miss leaves a default hit at the origin, so a point within 0.01 of the origin counts as no
    // ground, and the foot takes the predicted position instead.
    if (Vector3.Distance(newPosition, Vector3.zero) < 0.01f)
    {
      newPosition = position;
    }

    // Step moves the hip source onto the target, dropping their distance to zero, so the pair
    // steps again only after another stepThreshold of travel.
    stepHipData.Step(newPosition);
  }

  public void ReparentSourcesInLocalSpace()
  {
    sourcesContainer.SetParent(transform);
  }

  public void ReparentSourcesInGlobalSpace()
  {
    sourcesContainer.SetParent(null);
  }
}
