/*
 * Turns the eye container between two local rotations using DOTween: none for facing right, and
 * 180 degrees about z for facing left. The look calls trigger the turns. Awake finds the container
 * by its hierarchy path and builds both tweens once, so it must run before either look call. Each
 * call is skipped when the container's Euler angles already equal that target.
 */
using DG.Tweening;
using UnityEngine;

public class EyeDirector : MonoBehaviour, IAnimationDirector
{
  [SerializeField] private float animationTime = 0.2f;

  private Vector3 rotationLocalRight = Vector3.zero;
  private Vector3 rotationLocalLeft = new Vector3(0, 0, 180f);

  private Transform eyeContainer;

  private Tween tweenRotationLocalRight;
  private Tween tweenRotationLocalLeft;

  private void Awake()
  {
    eyeContainer = transform.Find("Body/KitBash/Eyes");

    InitTweens();
  }

  public void InitTweens()
  {
    tweenRotationLocalRight = eyeContainer.DOLocalRotate(rotationLocalRight, animationTime, RotateMode.Fast);
    tweenRotationLocalLeft = eyeContainer.DOLocalRotate(rotationLocalLeft, animationTime, RotateMode.Fast);
  }

  public void LookToLocalRight()
  {
    if (eyeContainer.localRotation.eulerAngles == rotationLocalRight) return;

    tweenRotationLocalRight.Restart();
  }

  public void LookToLocalLeft()
  {
    if (eyeContainer.localRotation.eulerAngles == rotationLocalLeft) return;

    tweenRotationLocalLeft.Restart();
  }

}
