/*
 * Pushes the character sideways once per activation, toward the current horizontal input or else
 * the last non-zero one. AbilityStarted clears velocity and gravity and adds the force. Update
 * then ticks a timer created with 0.35 and stops the ability once it reports elapsed and AirTime
 * reports zero. Stopping resets the flag and timer so the next press can start again.
 */
using System;
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultInputName("Dash")]
    [DefaultStartType(Ability.AbilityStartType.ButtonDown)]
    [DefaultStopType(Ability.AbilityStopType.Manual)]
    [DefaultUseRootMotionPosition(Ability.AbilityBoolOverride.False)]
    [DefaultUseRootMotionRotation(Ability.AbilityBoolOverride.False)]
    public class Dash : BaseAbility
    {
        [Tooltip("The amount of force that should be applied when the character dashes.")]
        [SerializeField]
        protected float m_Force = 0.25f;

        [Tooltip("The number of frames that the force is applied in.")]
        [SerializeField]
        protected int m_Frames = 1;

        /// <summary>
        /// Limits ApplyDashForce to one force per activation; Update ticks the timer only once this
        /// is set.
        /// </summary>
        private bool m_DashApplied;

        /// <summary>
        /// Starts as right, so a dash before any input goes right; only inputs with non-zero x
        /// replace it.
        /// </summary>
        private Vector2 lastNormalizedInputVector;
        private ElapsedTimeFrame elapsedTimeFrameDash;

        private AirTime airTime;

        public override bool IsConcurrent => true;

        public override void Awake() {
            base.Awake();
            lastNormalizedInputVector = Vector2.right;
            elapsedTimeFrameDash = new ElapsedTimeFrame(0.35f);
            airTime = GetAbility<AirTime>();

            Opsive.UltimateCharacterController.Events.EventHandler.RegisterEvent<bool>(m_GameObject, "OnCharacterMoving", OnMoving);
        }

        /// <summary>
        /// Keeps the last direction while input reverses without the moving state changing.
        /// </summary>
        public override void InactiveUpdate() {
            OnMoving(m_CharacterLocomotion.Moving);
        }

        public override void Update() {
            if (m_DashApplied)
            {
                UpdateElapsedDashTime();

                if (GetHasMetElapsedThresholds()) {
                   StopAbility(true);
                }
            }
        }

        public override void OnDestroy() {
            base.OnDestroy();

            Opsive.UltimateCharacterController.Events.EventHandler.UnregisterEvent<bool>(m_GameObject, "OnCharacterMoving", OnMoving);
        }

        public override bool CanStartAbility() {
            // Start is allowed only while the timer does not report elapsed; ResetAbilityHelpers
            // resets it on every stop.
            return !elapsedTimeFrameDash.IsElapsed();
        }

        public override bool CanStopAbility() {
            return GetHasMetElapsedThresholds();
        }

        protected override void AbilityStarted()
        {
            ApplyDashForce();

            base.AbilityStarted();
        }

        protected override void AbilityStopped(bool force)
        {
            ResetAbilityHelpers();

            base.AbilityStopped(force);
        }

        private Vector3 GetDashDirection() {
            // While AirTime reports air time, world right replaces the character's own right.
            Vector3 right = airTime.ElapsedAirTime > 0f ? Vector3.right : m_Transform.right;
            // Defaults to the sign of the stored input, and current input overrides it: stored
            // (-1, 0) with no current input gives -right.
            Vector3 direction = right * ((lastNormalizedInputVector.x > 0f) ? 1 : -1);

            Vector2 normalizedInputVector = m_CharacterLocomotion.InputVector.normalized;

            if (normalizedInputVector.x > 0f) {
                direction = right;
            } else if (normalizedInputVector.x < 0f) {
                direction = -right;
            }

            return direction;
        }

        private bool GetHasMetElapsedThresholds()
        {
            // Keeps the dash running while airborne even after the timer elapses.
            return elapsedTimeFrameDash.IsElapsed() && airTime.ElapsedAirTime == 0f;
        }

        private void ApplyDash(float force, int frameCount, bool scaleByTime) {
            locomotor.ClearVelocity();
            locomotor.ClearAccumulatedGravity();

            Vector3 direction = GetDashDirection();
            base.AddForce(direction * force, frameCount, false, scaleByTime);
        }

        private void ApplyDashForce() { 
            if (IsActive && !m_DashApplied) {
                m_DashApplied = true;
                ApplyDash(m_Force, m_Frames, true);
            }
        }

        private void ResetAbilityHelpers() {
            m_DashApplied = false;
            elapsedTimeFrameDash.Reset();
        }

        private void UpdateElapsedDashTime() {
            elapsedTimeFrameDash.Tick();
        }

        private void OnMoving(bool moving) {
            // The moving flag is ignored; the input is stored whenever its horizontal part is
            // non-zero.
            if (m_CharacterLocomotion.InputVector.normalized.x != 0f) {
                lastNormalizedInputVector = m_CharacterLocomotion.InputVector.normalized;
            }
        }
    }
}
