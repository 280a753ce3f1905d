/*
 * Opsive ability that starts on its own while at least one controllable-character slot is taken,
 * and recovers launched characters by touch. A trigger contact between this character's
 * BodyBoxCollider and another BodyBoxCollider on layer 31 does three things. It releases that
 * character's slot, raises OnRecoverBot with the character's transform, and stops the ability once
 * every slot is free. Cannon launches stop the ability and reset a 0.2 s ElapsedTimeFrame. Because
 * that timer ticks only while the ability is inactive, a restart cannot happen within 0.2 s of a
 * stop.
 */
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

[DefaultInputName("RecoverBot")]
[DefaultStartType(Ability.AbilityStartType.Automatic)]
[DefaultUseRootMotionPosition(Ability.AbilityBoolOverride.False)]
[DefaultUseRootMotionRotation(Ability.AbilityBoolOverride.False)]
[DefaultStopType(Ability.AbilityStopType.Manual)]
public class RecoverBot : BaseAbility
{
    [SerializeField] private ControllableCharacterSlotsSO controllableCharacterSlotsSO;

    /// <summary>
    /// Found at "Triggers/BodyBoxCollider" under the character; Awake throws if that child is
    /// missing.
    /// </summary>
    protected BoxCollider bodyBoxCollider;
    private ElapsedTimeFrame elapsedTimeFrame;

    private string TargetColliderName = "BodyBoxCollider";

    /// <summary>
    /// Concurrent, so it can stay active alongside the character's other abilities.
    /// </summary>
    public override bool IsConcurrent
    {
        get
        {
            return true;
        }
    }

    public override void Awake()
    {
        base.Awake();

        bodyBoxCollider = m_CharacterLocomotion
            .gameObject.transform.Find("Triggers/BodyBoxCollider")
            .gameObject.GetComponent<BoxCollider>();

        elapsedTimeFrame = new ElapsedTimeFrame(0.2f);

        // These handlers are registered globally, so trigger and launch events from every object
        // in the scene reach this ability.
        EventHandler.RegisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerEnter, OnAbilityColliderTriggerEnter);
        EventHandler.RegisterEvent<Transform, Vector2, ControllableCharacterSlotSO>(AbilityEvents.OnCannonLaunchBot, OnCannonLaunchBot);
        EventHandler.RegisterEvent<Transform, Vector2, ControllableCharacterSlotSO>(AbilityEvents.OnCannonLaunchDrone, OnCannonLaunchDrone);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventHandler.UnregisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerEnter, OnAbilityColliderTriggerEnter);
        EventHandler.UnregisterEvent<Transform, Vector2, ControllableCharacterSlotSO>(AbilityEvents.OnCannonLaunchBot, OnCannonLaunchBot);
        EventHandler.UnregisterEvent<Transform, Vector2, ControllableCharacterSlotSO>(AbilityEvents.OnCannonLaunchDrone, OnCannonLaunchDrone);
    }

    /// <summary>
    /// Opsive calls InactiveUpdate only while the ability is not running, so the cooldown drains
    /// only then.
    /// </summary>
    public override void InactiveUpdate()
    {
        elapsedTimeFrame.Tick();
    }

    #region Ability logic
    public override bool CanStartAbility()
    {
        // Both the cooldown must have run out and at least one slot must be taken.
        return
            elapsedTimeFrame.IsElapsed() &&
            !controllableCharacterSlotsSO.HasAllSlotsAvailable();
    }

    /// <summary>
    /// After a launch a slot is usually taken, so the ability stops and, once the reset cooldown
    /// drains, the automatic start type brings it back 0.2 s later.
    /// </summary>
    private void CheckRestartAbility()
    {
        if (!controllableCharacterSlotsSO.HasAllSlotsAvailable())
        {
            StopAbility(true);
        }

        elapsedTimeFrame.Reset();
    }

    private void CheckStopAbility(Transform target)
    {
        // The slot is released before the check so the just-recovered character counts as free.
        // With two slots taken, one recovery leaves the ability running; the last recovery stops
        // it.
        controllableCharacterSlotsSO.Release(target);

        if (controllableCharacterSlotsSO.HasAllSlotsAvailable())
        {
            StopAbility(true);
        }

        elapsedTimeFrame.Reset();
    }

    protected void OnAbilityColliderTriggerEnter(Collider sourceCollider, Collider targetCollider)
    {
        // Ignored unless this ability is running on an enabled character.
        if (!m_CharacterLocomotion.isActiveAndEnabled || !IsActive)
        {
            return;
        }

        bool isBodySource = bodyBoxCollider == sourceCollider;
        // The target is matched by name, so any collider named BodyBoxCollider passes this check,
        // and the layer test below narrows it further.
        bool isBodyTarget = targetCollider.name == TargetColliderName;

        if (!isBodySource || !isBodyTarget)
        {
            return;
        }

        int targetLayer = targetCollider.gameObject.layer;
        bool isControllableCharacterLayer = targetLayer == 31;

        if (!isControllableCharacterLayer)
        {
            return;
        }

        // The recovered character is the nearest ancestor holding a Locomotor, and that object's
        // transform is what the slots release and the event carry.
        Transform target = targetCollider.gameObject.GetComponentInParent<Locomotor>().transform;
        CheckStopAbility(target);
        EventHandler.ExecuteEvent(AbilityEvents.OnRecoverBot, target);
    }

    private void OnCannonLaunchBot(Transform transform, Vector2 inputAngle, ControllableCharacterSlotSO controllableCharacterSlotSO)
    {
        CheckRestartAbility();
    }

    private void OnCannonLaunchDrone(Transform transform, Vector2 inputAngle, ControllableCharacterSlotSO controllableCharacterSlotSO)
    {
        CheckRestartAbility();
    }
    #endregion
}
