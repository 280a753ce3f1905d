/*
 * Makes an orb trail whichever character last gained focus, hovering offsetHelperV above the
 * target along the target's up axis. Each Update first moves the orb at most speed * deltaTime
 * toward that point, then adjusts speed from the distance that remains. Arriving drops the speed
 * to atTargetSpeed; falling farther behind than lostTargetThreshold ramps it back toward
 * defaultSpeed in random steps. A CharacterFocusAdd event swaps the followed Transform and leaves
 * speed as it is.
 */
using Renlatia.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

public class ArcOrb : MonoBehaviour
{
    [SerializeField] Transform companionTarget;

    [SerializeField] public float defaultSpeed = 10;
    [SerializeField] public float defaultSpeedRecoveryInterval = 0.3f;
    [SerializeField] public float offsetHelperV = 0.4f;
    [SerializeField] private float lostTargetThreshold = 1.5f;
    [SerializeField] private float atTargetSpeed = 4;
    /// <summary>
    /// A distance under 0.001 units counts as arrived.
    /// </summary>
    private float atTargetThreshold = 0.001f;

    /// <summary>
    /// speed is only clamped inside the lost branch, so the clamp to [atTargetSpeed, defaultSpeed]
    /// applies only while the target is far.
    /// </summary>
    private float speed;
    private float speedRecoveryInterval;

    private void Awake()
    {
        speed = defaultSpeed;
        speedRecoveryInterval = defaultSpeedRecoveryInterval;

        EventHandler.RegisterEvent<Transform, CharacterSwitchTypes>(
            ControllableCharacterEvents.CharacterFocusAdd,
            OnCharacterFocusAdd
        );
        EventHandler.RegisterEvent<GameObject>(
            AbilityEvents.OnArcSlashStart,
            OnArcSlashStart
        );
        EventHandler.RegisterEvent<GameObject>(
            AbilityEvents.OnArcBlastStart,
            OnArcBlastStart
        );
    }

    private void Update()
    {
        Vector3 targetPosition = MoveTowardsTarget();
        ModifySpeedBasedOnTargetDistance(targetPosition);
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent<Transform, CharacterSwitchTypes>(
            ControllableCharacterEvents.CharacterFocusAdd,
            OnCharacterFocusAdd
        );
        EventHandler.UnregisterEvent<GameObject>(
            AbilityEvents.OnArcSlashStart,
            OnArcSlashStart
        );
        EventHandler.UnregisterEvent<GameObject>(
            AbilityEvents.OnArcBlastStart,
            OnArcBlastStart
        );
    }

    /// <summary>
    /// Returns the target point so the speed check measures distance to the same point the orb just
    /// moved toward.
    /// </summary>
    private Vector3 MoveTowardsTarget()
    {
        float step = speed * Time.deltaTime;
        Vector3 targetPosition = companionTarget.position + (companionTarget.up * offsetHelperV);
        transform.position = Vector3.MoveTowards(
            transform.position,
            targetPosition,
            step
        );

        return targetPosition;
    }

    /// <summary>
    /// Example with the defaults 10, 4, 0.3 and 1.5: arriving sets speed to 4; once the target is
    /// more than 1.5 away, each frame adds a random value between 0.3 and 0.9, so speed reaches the
    /// cap of 10 after roughly 7 to 20 frames. Between the two thresholds speed stays unchanged.
    /// </summary>
    private void ModifySpeedBasedOnTargetDistance(Vector3 targetPosition)
    {
        if (
            Vector3.Distance(transform.position, targetPosition) < atTargetThreshold
        )
        {
            speed = atTargetSpeed;
        }

        if (
            Vector3.Distance(transform.position, targetPosition) > lostTargetThreshold
        )
        {
            speedRecoveryInterval = Random.Range(
                defaultSpeedRecoveryInterval,
                defaultSpeedRecoveryInterval * 3
            );
            speed += speedRecoveryInterval;
            speed = Mathf.Clamp(speed, atTargetSpeed, defaultSpeed);
        }
    }

    /// <summary>
    /// The parameter shadows the component's own transform; only the followed target changes, not
    /// the orb's position.
    /// </summary>
    private void ResetPositioningHelpers(Transform transform)
    {
        companionTarget = transform;
    }

    /// <summary>
    /// The switch type is ignored, so any focus change retargets the orb.
    /// </summary>
    private void OnCharacterFocusAdd(Transform transform, CharacterSwitchTypes type)
    {
        ResetPositioningHelpers(transform);
    }

    private void OnArcSlashStart(GameObject source)
    {
    }

    private void OnArcBlastStart(GameObject source)
    {
    }
}
