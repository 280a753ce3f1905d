/*
 * Concurrent ability that lets a grounded character launch a link when the Link input is tapped
 * and the character selector allows selection. A launch sets isCharacterFrozenFromLaunch, pauses
 * gameplay input and raises OnLinkLaunch with this transform. From then on, each Update keeps
 * player input forced off and reads no more launch input. The freeze lasts until a
 * CharacterFocusAdd event names this same transform, which clears the flag and resumes input. The
 * handler is registered in Awake and removed in OnDestroy, and starting or stopping the ability
 * raises OnLinkStart or OnLinkStop on this game object.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultInputName("Link")]
    [DefaultStartType(AbilityStartType.Automatic)]
    [DefaultStopType(AbilityStopType.Manual)]
    [DefaultUseRootMotionPosition(AbilityBoolOverride.False)]
    [DefaultUseRootMotionRotation(AbilityBoolOverride.False)]
    public class Link : BaseAbility
    {
        [SerializeField]
        ControllableCharacterSelector characterSelector;

        /// <summary>
        /// Set only by a launch and cleared only by ResumeControl when this character regains
        /// focus, so it outlives the frame of the tap.
        /// </summary>
        bool isCharacterFrozenFromLaunch;

        public override bool IsConcurrent { get { return true; } }

        public override void Awake()
        {
            base.Awake();

            // With no selector assigned in the inspector, it is fetched from a scene object named
            // ControllableCharacterManager, which must exist when Awake runs.
            if (characterSelector == null)
            {
                this.characterSelector = GameObject.Find("ControllableCharacterManager").GetComponent<ControllableCharacterSelector>();
            }

            // Register callback for when a character gains focus.
            EventHandler.RegisterEvent<Transform, CharacterSwitchTypes>(ControllableCharacterEvents.CharacterFocusAdd, OnCharacterFocusAdd);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            EventHandler.UnregisterEvent<Transform, CharacterSwitchTypes>(ControllableCharacterEvents.CharacterFocusAdd, OnCharacterFocusAdd);
        }

        public override void Update()
        {
            // If character is frozen from launch, disable movement.
            if (isCharacterFrozenFromLaunch)
            {
                // The enabled check means ForceDisableInput runs only while input is still on; the
                // early return skips UpdateLaunchInput, so no second launch can start while
                // frozen.
                if (locomotor.playerInput.enabled)
                {
                    locomotor.ForceDisableInput();
                }

                return;
            }

            // Disable player input when game is paused.
            if (locomotor.IsCharacterGameplayPaused)
            {
                // Same guard as the frozen branch: while gameplay is paused, input stays off and
                // no launch input is read.
                if (locomotor.playerInput.enabled)
                {
                    locomotor.ForceDisableInput();
                }

                return;
            }

            UpdateLaunchInput();
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnLinkStart);
        }

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);

            EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnLinkStop);
        }

        void ResumeControl()
        {
            isCharacterFrozenFromLaunch = false;
            locomotor.ResumeGameplayInput();
        }

        void UpdateLaunchInput()
        {
            // Checks run in order, cheapest first: grounded, then a tap of Link, then whether the
            // selector allows selection; any failure leaves the state unchanged.
            if (!m_CharacterLocomotion.Grounded)
                return;

            // Check if button press.
            if (!playerInput.GetTap("Link"))
                return;

            // Cant link if character is not controllable.
            if (!characterSelector.IsSelectable())
                return;

            // The flag is set before pausing, so the next Update takes the frozen branch instead
            // of reading input again.
            isCharacterFrozenFromLaunch = true;
            locomotor.PauseGameplayInput();

            EventHandler.ExecuteEvent(AbilityEvents.OnLinkLaunch, m_Transform);
        }

        void OnCharacterFocusAdd(Transform transform, CharacterSwitchTypes type)
        {
            // The event is raised without a target object, so every Link receives it; this filter
            // resumes only the character that gained focus.
            if (transform != m_Transform)
                return;

            ResumeControl();
        }
    }
}
