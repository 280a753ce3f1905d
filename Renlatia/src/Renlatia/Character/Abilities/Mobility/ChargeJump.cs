/*
 * Charges a jump while the character stands still on level-enough ground and holds the ChargeJump
 * button long enough. Two timers built with 1 track time spent grounded and time spent grounded
 * without moving. They tick from Update while the ability is active and from InactiveUpdate when
 * gameplay is not paused. Leaving the ground resets both, and moving resets the motionless one.
 * Starting needs a long press, both timers elapsed and an upright pose; releasing, moving or
 * leaving the ground stops it. The start raises OnChargeJumpStart, which ChargeCling treats as its
 * charged condition.
 */
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using Opsive.UltimateCharacterController.Input;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultStartType(AbilityStartType.LongPress)]
    [DefaultStopType(AbilityStopType.Manual)]
    [DefaultState("ChargeJump")]
    [DefaultInputName("ChargeJump")]
    public class ChargeJump : BaseAbility
    {
        private ElapsedTimeFrame elapsedTimeFrameGrounded;
        private ElapsedTimeFrame elapsedTimeFrameMotionless;

        public override bool IsConcurrent => true;

        public override void Awake()
        {
            base.Awake();
            EventHandler.RegisterEvent<bool>(m_GameObject, OpsiveEvents.OnCharacterGrounded, OnCharacterGrounded);
            elapsedTimeFrameGrounded = new ElapsedTimeFrame(1);
            elapsedTimeFrameMotionless = new ElapsedTimeFrame(1);
        }
        public override void Update()
        {
            UpdateElapsedGroundedTime();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<bool>(m_GameObject, OpsiveEvents.OnCharacterGrounded, OnCharacterGrounded);
        }

        public override bool CanInputStartAbility(PlayerInput playerInput)
        {
            bool isPlayerInputEnabled = playerInput.enabled;
            bool isButtonLongPress = playerInput.GetLongPress("ChargeJump", LongPressDuration);
            bool hasElapsedGround = elapsedTimeFrameGrounded.IsElapsed();
            bool hasElapsedMotionless = elapsedTimeFrameMotionless.IsElapsed();
            return isPlayerInputEnabled
                && isButtonLongPress
                && hasElapsedGround
                && hasElapsedMotionless
                && m_CharacterLocomotion.Grounded
                && !m_CharacterLocomotion.Moving
                && GetHasValidAngle();
        }
        public override bool CanInputStopAbility(PlayerInput playerInput)
        {
            // A disabled input never counts as a release, so paused input alone does not end the
            // charge.
            bool buttonReleased = playerInput.enabled && !playerInput.GetButton("ChargeJump");
            bool notElapsedGround = !elapsedTimeFrameGrounded.IsElapsed();
            bool notElapsedMotionless = !elapsedTimeFrameMotionless.IsElapsed();
            bool shouldStopAbility = 
                buttonReleased ||
                notElapsedGround ||
                notElapsedMotionless ||
                !m_CharacterLocomotion.Grounded ||
                m_CharacterLocomotion.Moving;
            // The reset happens inside the stop check, so every stop cause, including release,
            // makes the player wait out both timers again before restarting.
            if (shouldStopAbility)
            {
                ResetHelpers();
            }
            return shouldStopAbility;
        }
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnChargeJumpStart);
        }
        public override void InactiveUpdate()
        {
            if (!locomotor.IsCharacterGameplayPaused)
            {
                UpdateElapsedGroundedTime();
            }
        }
        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnChargeJumpStop);
        }

        private bool GetHasValidAngle()
        {
            // Tilt from world up must stay under 30 degrees: a body rotated 20 degrees passes, one
            // tilted 45 degrees fails.
            return Vector3.Angle(m_Transform.up, Vector3.up) < 30;
        }
        private void ResetHelpers()
        {
            elapsedTimeFrameGrounded.Reset();
            elapsedTimeFrameMotionless.Reset();
        }
        private void UpdateElapsedGroundedTime()
        {
            if (m_CharacterLocomotion.Grounded)
            {
                elapsedTimeFrameGrounded.Tick();
                // Moving while grounded restarts only the motionless timer; the grounded timer
                // keeps ticking.
                if (m_CharacterLocomotion.Moving)
                {
                    elapsedTimeFrameMotionless.Reset();
                }
                else
                {
                    elapsedTimeFrameMotionless.Tick();
                }
            }
        }
        private void OnCharacterGrounded(bool isGrounded)
        {
            // Only leaving the ground resets the timers; after landing they simply resume ticking
            // through UpdateElapsedGroundedTime.
            if (!isGrounded)
            {
                ResetHelpers();
            }
        }
    }
}
