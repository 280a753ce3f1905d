using UnityEngine;

public class StepHipData
{
  private Transform sourceLeft;
  private Transform sourceRight;
  private Transform sourceHip;
  private Transform targetHip;
  private bool isLeft;

  public Transform SourceLeft => sourceLeft;

  public Transform SourceRight => sourceRight;

  public Transform SourceHip => sourceHip;

  public Transform TargetHip => targetHip;

  public StepHipData(Transform sourceLeft, Transform sourceRight, Transform sourceHip, Transform targetHip, bool isLeft = false)
  {
    this.sourceLeft = sourceLeft;
    this.sourceRight = sourceRight;
    this.sourceHip = sourceHip;
    this.targetHip = targetHip;
    this.isLeft = isLeft;
  }

  /// <summary>
  /// The step reaches out along the source's forward by its local z, its offset in the sources
  /// container, wherever the walker stands in the world.
  /// </summary>
  public Vector3 GetNextStepPosition()
  {
    Transform source = GetNextStepSource();
    Vector3 offset = source.transform.forward * source.localPosition.z;

    return targetHip.position + offset;
  }

  public void Step(Vector3 position)
  {
    GetNextStepSource().position = position;
    isLeft = !isLeft;
    // Resetting the hip source restarts the distance check that triggers the next step.
    sourceHip.position = targetHip.position;
  }

  /// <summary>
  /// Feet alternate; the back pair starts on the left, so the two pairs step out of phase.
  /// </summary>
  private Transform GetNextStepSource() => !isLeft ? sourceRight : sourceLeft;
}
