/*
 * Lets a grounded character, once a short re-enable delay has passed, enter a cannon mode that
 * pauses its gameplay input and then launches a bot or drone. The Cannon button starts the
 * ability, and AbilityStarted pauses input. Update then keeps input off until one of two things
 * happens: a cancel button stops the ability, or a release of Cannon followed by a tap raises a
 * launch event with an available slot. After a launch the character stays frozen until a Recover
 * or Swap focus event names this character. ResumeControl then resets the delay and stops the
 * ability.
 */
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultStartType(AbilityStartType.ButtonDown)]
    [DefaultStopType(AbilityStopType.Manual)]
    [DefaultInputName("Cannon")]
    [DefaultUseRootMotionPosition(AbilityBoolOverride.False)]
    [DefaultUseRootMotionRotation(AbilityBoolOverride.False)]
    public class Cannon : BaseAbility
    {
        [SerializeField] CannonAbilitiesSO cannonAbilitiesSO = default;
        [SerializeField] ControllableCharacterSlotsSO controllableCharacterSlotsSO = default;
        /// <summary>
        /// Set on the launch tap and cleared only in AbilityStopped. While it is set, Update skips
        /// cancel and launch handling and only keeps input off.
        /// </summary>
        private bool isCharacterFrozenFromCannonLaunch;
        /// <summary>
        /// Gate for CanStartAbility. It ticks only from InactiveUpdate and is reset in
        /// ResumeControl, so each new start waits on it again.
        /// </summary>
        private ElapsedTimeFrame reenableDelay;
        /// <summary>
        /// Latched by the first Cannon release after the start, so the press that started the
        /// ability cannot also count as the launch tap.
        /// </summary>
        private bool hasPreparedLaunchInput;

        private CannonHelper cannonHelper;

        public override void Awake()
        {
            base.Awake();
            // This is registered without a target object, so focus changes for any character
            // arrive here, and OnCharacterFocusAdd filters them by transform.
            EventHandler.RegisterEvent<Transform, CharacterSwitchTypes>(ControllableCharacterEvents.CharacterFocusAdd, OnCharacterFocusAdd);
            cannonHelper = new CannonHelper(cannonAbilitiesSO, controllableCharacterSlotsSO);
            reenableDelay = new ElapsedTimeFrame(0.5f);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            EventHandler.UnregisterEvent<Transform, CharacterSwitchTypes>(ControllableCharacterEvents.CharacterFocusAdd, OnCharacterFocusAdd);
        }

        public override void Update()
        {
            // The branches are exclusive and ordered: a frozen character ignores cancel buttons,
            // and cancel input wins over both the input shutoff and the launch check.
            if (isCharacterFrozenFromCannonLaunch)
            {
                if (locomotor.playerInput.enabled)
                {
                    locomotor.ForceDisableInput();
                }
            }
            else if (locomotor.IsCharacterGameplayPaused)
            {
                if (GetHasCancelableInput())
                {
                    StopAbility(true);
                }
                else if (locomotor.playerInput.enabled)
                {
                    locomotor.ForceDisableInput();
                }
                else if (GetHasPreparedLaunchInput())
                {
                    UpdateLaunchInput();
                }
            }
        }
        public override void InactiveUpdate() {
            reenableDelay.Tick();
        }
        public override bool CanStartAbility()
        {
            return reenableDelay.IsElapsed() && m_CharacterLocomotion.Grounded;
        }
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            locomotor.PauseGameplayInput();
            hasPreparedLaunchInput = false;

            EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnCannonStart);
        }
        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            isCharacterFrozenFromCannonLaunch = false;
            locomotor.ResumeGameplayInput();

            EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnCannonStop);
        }
        private bool GetHasPreparedLaunchInput()
        {
            if (playerInput.GetButtonUp("Cannon"))
            {
                hasPreparedLaunchInput = true;
            }
            return hasPreparedLaunchInput;
        }
        private bool GetHasCancelableInput()
        {
            return playerInput.GetButton("ArcSlash") || playerInput.GetButton("Jump") || playerInput.GetButton("Link");
        }
        private void ResumeControl()
        {
            reenableDelay.Reset();
            StopAbility(true);
        }
        private void UpdateLaunchInput()
        {
            if (playerInput.GetTap("Cannon"))
            {
                isCharacterFrozenFromCannonLaunch = true;

                // Frozen is set before this check, so an invalid use still passes through
                // ResumeControl, whose StopAbility leads to AbilityStopped clearing the flag.
                if (cannonHelper.IsInvalidAbilityUse())
                {
                    ResumeControl();
                }
                else
                {
                    ControllableCharacterSlotSO slot = controllableCharacterSlotsSO.GetAvailableSlot();
                    // The abilities asset picks bot or drone. Listeners receive this transform,
                    // the last non-zero movement input and the slot.
                    EventHandler.ExecuteEvent(cannonAbilitiesSO.IsBotSelected() ? AbilityEvents.OnCannonLaunchBot : AbilityEvents.OnCannonLaunchDrone, m_Transform, locomotor.LastNonZeroInput, slot);
                }
            }
        }

        private void OnCharacterFocusAdd(Transform transform, CharacterSwitchTypes type)
        {
            bool isTypeRecover = type == CharacterSwitchTypes.Recover;
            bool isTypeSwap = type == CharacterSwitchTypes.Swap;
            bool isTypeRecoverOrSwap = isTypeRecover || isTypeSwap;
            bool isMe = transform == m_Transform;
            // Only a Recover or Swap focus on this same character, after a launch, ends the
            // freeze; other cases leave input forced off.
            if (isTypeRecoverOrSwap && isMe && isCharacterFrozenFromCannonLaunch)
            {
                ResumeControl();
            }
        }
    }
}
