/*
 * Shifts the front and back hip targets sideways along the object's right axis using DOTween, so
 * each look call leans the rig toward that side. Awake records each target's starting local
 * position, and the four tweens, built once in InitTweens, are offsets from those positions.
 */
using DG.Tweening;
using UnityEngine;

public class HipsDirector : MonoBehaviour, IAnimationDirector
{
  [SerializeField] private float animationTime = 0.2f;
  [SerializeField] private float offsetHead = 0.3f;
  [SerializeField] private float offsetTail = 0.15f;

  private Transform hipFront;
  private Transform hipBack;

  private Vector3 initialFrontPosition;
  private Vector3 initialBackPosition;

  private Tween tweenLocalRightHead;
  private Tween tweenLocalRightTail;
  private Tween tweenLocalLeftHead;
  private Tween tweenLocalLeftTail;

  private void Awake()
  {
    hipFront = transform.Find("Targets/Hips/Front");
    hipBack = transform.Find("Targets/Hips/Back");

    initialFrontPosition = hipFront.localPosition;
    initialBackPosition = hipBack.localPosition;

    InitTweens();
  }

  public void InitTweens()
  {
    // Looking right moves the front hip offsetHead to the right and the back hip offsetTail to the
    // right. Looking left moves the back hip offsetHead to the left and the front hip offsetTail
    // to the left. With the defaults, looking right puts the front at +0.3 and the back at +0.15.
    // The direction is read only once, here.
    tweenLocalRightHead = hipFront.DOLocalMove(initialFrontPosition + transform.right * offsetHead, animationTime);
    tweenLocalLeftTail = hipBack.DOLocalMove(initialBackPosition + transform.right * offsetTail, animationTime);

    tweenLocalRightTail = hipFront.DOLocalMove(initialFrontPosition - transform.right * offsetTail, animationTime);
    tweenLocalLeftHead = hipBack.DOLocalMove(initialBackPosition - transform.right * offsetHead, animationTime);
  }

  public void LookToLocalRight()
  {
    tweenLocalRightHead.Restart();
    tweenLocalLeftTail.Restart();
  }

  public void LookToLocalLeft()
  {
    tweenLocalLeftHead.Restart();
    tweenLocalRightTail.Restart();
  }

}
