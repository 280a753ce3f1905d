/*
 * Base for abilities that move the character with DOTween tweens. StartTween pauses gameplay input
 * through Locomotor, turns gravity off and saves the motor throttle. On finish or cancel,
 * OnTweenComplete stops the ability and places the character, then runs the caller's delegate.
 * After that it restores gravity and calls the subclass's RefreshMotorThrottle.
 */
using DG.Tweening;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.MovingPlatforms;
using UnityEngine;

public abstract class BaseTweenAbility : BaseAbility
{
    protected bool isTweening;
    protected Vector3 endPosition;
    protected Vector3 endRotation;
    protected Vector3 initialMotorThrottle;

    protected Tween tweenPosition;
    protected Tween tweenRotation;

    protected delegate void OnTweenCompleteStay();

    public override void Awake()
    {
        base.Awake();
    }

    #region Ability helpers
    private void ActivateTweenAbilityHelpers()
    {
        isTweening = true;
        locomotor.PauseGameplayInput();
    }

    private void DeactivateTweenAbilityHelpers()
    {
        isTweening = false;
        locomotor.ResumeGameplayInput();
    }
    #endregion

    #region Ability logic
    private void PrepareTween()
    {
        ActivateTweenAbilityHelpers();
        UpdateGravityUse(false);

        // Saved before the tween so subclasses can read the throttle the character had when it
        // started.
        initialMotorThrottle = m_CharacterLocomotion.MotorThrottle;
    }

    protected virtual void StartTween()
    {
        PrepareTween();
    }

    private void UpdateGravityUse(bool val)
    {
        m_CharacterLocomotion.UseGravity = val;
    }

    protected void CancelTween(OnTweenCompleteStay del)
    {
        // Kill(false) stops both tweens without jumping them to their end values.
        tweenPosition.Kill(false);
        tweenRotation.Kill(false);

        // isCancelled makes the character keep its current local position and rotation instead of
        // snapping to endPosition and endRotation.
        OnTweenComplete(del, true);
    }

    /// <summary>
    /// The steps must stay in this order: input resumes, the ability stops and the pose is set
    /// before the delegate runs, and gravity and throttle return only after it.
    /// </summary>
    protected void OnTweenComplete(OnTweenCompleteStay del, bool isCancelled = false)
    {
        OnTweenCompleteEnter(isCancelled);

        del();

        OnTweenCompleteExit();
    }

    private void OnTweenCompleteEnter(bool isCancelled = false)
    {
        DeactivateTweenAbilityHelpers();

        StopAbility(true);

        m_CharacterLocomotion.SetPositionAndRotation(
            isCancelled ? m_Transform.localPosition : endPosition,
            isCancelled ? m_Transform.localRotation : Quaternion.Euler(endRotation)
        );
    }

    private void OnTweenCompleteExit()
    {
        UpdateGravityUse(true);
        RefreshMotorThrottle();
    }

    protected abstract void RefreshMotorThrottle();
    protected abstract void OnTweenComplete();
    #endregion
}
