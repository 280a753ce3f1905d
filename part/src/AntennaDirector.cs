/*
 * Slides an antenna between two fixed local positions using DOTween, in response to the look-left
 * and look-right calls. Awake finds the antenna by its hierarchy path and builds both tweens once,
 * so it must run before either look call. Each later call replays the matching tween.
 */
using DG.Tweening;
using UnityEngine;

public class AntennaDirector : MonoBehaviour, IAnimationDirector
{
  [SerializeField] private float animationTime = 0.2f;

  private Transform antenna;

  private Vector3 initialFrontPosition = new Vector3(0.275f, 0.06f, 0);
  private Vector3 initialBackPosition = new Vector3(-0.275f, 0.06f, 0);

  private Tween tweenLocalLeftToRight;
  private Tween tweenLocalRightToLeft;

  private void Awake()
  {
    antenna = transform.Find("Body/KitBash/Antennas/Antenna");

    InitTweens();
  }

  public void InitTweens()
  {
    tweenLocalLeftToRight = antenna.DOLocalMove(initialFrontPosition, animationTime);
    tweenLocalRightToLeft = antenna.DOLocalMove(initialBackPosition, animationTime);
  }

  public void LookToLocalRight()
  {
    if (antenna.localPosition == initialFrontPosition) return;

    tweenLocalLeftToRight.Restart();
  }

  public void LookToLocalLeft()
  {
    if (antenna.localPosition == initialBackPosition) return;

    tweenLocalRightToLeft.Restart();
  }

}
