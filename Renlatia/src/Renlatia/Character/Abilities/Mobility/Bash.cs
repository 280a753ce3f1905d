/*
 * Airborne bash: while the body trigger overlaps an object on layer 15 and the character is off
 * the ground, pressing the button freezes motion and slows time, then launches the character along
 * the last held direction. Trigger enter and exit events from the body box collider keep
 * hasValidBashTrigger current, which gates CanStartAbility. Starting enters the slow-motion phase;
 * Update then records input and ticks a timer, and on button release or once the time threshold
 * passes it restores time, applies the force and stops the ability. Stopping clears the applied
 * flag and the timer so the next bash starts fresh.
 */
using System;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    using Opsive.UltimateCharacterController.Character.Abilities;
    using Opsive.UltimateCharacterController.Events;
    using Opsive.UltimateCharacterController.Input;

    [DefaultInputName("Bash"),
     DefaultStartType(AbilityStartType.ButtonDown),
     DefaultStopType(AbilityStopType.Manual),
     DefaultUseRootMotionPosition(AbilityBoolOverride.False), DefaultUseRootMotionRotation(AbilityBoolOverride.False)]
    public class Bash : BaseAbility
    {
        [Tooltip("The amount of force that should be applied when the character bashes.")]
        [SerializeField] protected float m_Force = 0.3f;
        [Tooltip("The number of frames that the force is applied in.")]
        [SerializeField] protected int m_Frames = 1;

        private bool m_BashApplied;
        private Vector2 lastInputVector;

        /// <summary>
        /// Child 'Triggers/BodyBoxCollider' found in Awake; only trigger events whose source is
        /// this collider change hasValidBashTrigger.
        /// </summary>
        protected BoxCollider bodyBoxCollider;
        private bool hasValidBashTrigger;

        private ElapsedTime elapsedBashTime;

        /// <summary>
        /// Limit on elapsedBashTime.Elapsed for the slow-motion phase; once exceeded, the bash
        /// fires by itself and input is allowed to stop the ability.
        /// </summary>
        private const float elapsedBashSloMoTimeThreshold = 1.25f;

        /// <summary>
        /// Can this ability be started while other abilities are currently active?
        /// </summary>
        public override bool IsConcurrent => true;

        public float Force
        {
            get => m_Force;
            set => m_Force = value;
        }

        public int Frames
        {
            get => m_Frames;
            set => m_Frames = value;
        }

        /// <summary>
        /// Initializes the default values and specified components.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            
            // Default direction until input is held, so a bash with no input launches straight up.
            lastInputVector = Vector2.up;
            elapsedBashTime = new ElapsedTime();
            
            bodyBoxCollider = m_CharacterLocomotion.gameObject.transform.Find("Triggers/BodyBoxCollider").gameObject.GetComponent<BoxCollider>();
            
            // Registered in Awake and unregistered in OnDestroy, so the flag is tracked before the
            // ability first starts.
            EventHandler.RegisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerEnter, OnAbilityColliderTriggerEnter);
            EventHandler.RegisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerExit, OnAbilityColliderTriggerExit);
        }

        
        /// <summary>
        /// Update is called once per frame.
        /// </summary>
        public override void Update()
        {
            if (m_BashApplied)
            {
                var rawInputVector = m_CharacterLocomotion.RawInputVector;
                
                // Zero input is ignored, so letting go of the stick during slow motion keeps the
                // last aimed direction.
                if (rawInputVector != Vector2.zero)
                {
                    lastInputVector = rawInputVector;
                }

                UpdateElapsedBashTime();
                // Runs once per bash: ExitBashSlowMo applies the force, then StopAbility(true)
                // clears m_BashApplied through AbilityStopped, so later frames skip this block.
                if (GetHasElapsedBashTimeThreshold() || playerInput.GetButtonUp("Bash"))
                {
                    ExitBashSlowMo();
                    StopAbility(true);
                }
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            
            EventHandler.UnregisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerEnter, OnAbilityColliderTriggerEnter);
            EventHandler.UnregisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerExit, OnAbilityColliderTriggerExit);
        }

        public override bool CanStartAbility()
        {
            return !m_CharacterLocomotion.Grounded && hasValidBashTrigger;
        }

        public override bool CanInputStopAbility(PlayerInput playerInput)
        {
            // Input may stop the bash only after the slow-motion threshold, and reaching it resets
            // the flag and timer.
            var canStop = GetHasElapsedBashTimeThreshold();
            if (canStop)
            {
                ResetAbilityHelpers();
            }

            return canStop;
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            ApplyBashForce();
        }

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);

            ResetAbilityHelpers();
        }

        private Vector3 GetBashDirection()
        {
            return lastInputVector;
        }

        private bool GetHasElapsedBashTimeThreshold()
        {
            return elapsedBashTime.Elapsed > elapsedBashSloMoTimeThreshold;
        }

        private void ApplyBashForce()
        {
            // Prevents entering slow motion twice for one activation.
            if (!IsActive || m_BashApplied)
            {
                return;
            }

            m_BashApplied = true;

            EnterBashSlowMo();
        }
        
        private void ApplyBash(float force, int frameCount, bool scaleByTime)
        {
            // Velocity and accumulated gravity are cleared first so the launch is not combined
            // with earlier falling speed.
            locomotor.ClearVelocity();
            locomotor.ClearAccumulatedGravity();

            // lastInputVector is a Vector2, so the direction lies in the x-y plane with z = 0;
            // e.g. input (1,0) with m_Force 0.3 adds (0.3,0,0) over m_Frames frames, scaled by
            // time.
            var bashDirection = GetBashDirection();
            AddForce(bashDirection * force, frameCount, false, scaleByTime);
        }

        private void EnterBashSlowMo()
        {
            locomotor.ClearVelocity();
            // Halts the character and shifts the time scale to 0.1 for the aiming window.
            locomotor.ShiftTimeScale(0.1f);
        }

        private void ExitBashSlowMo()
        {
            // Time scale is restored before the force is added, so the launch runs at normal
            // speed.
            locomotor.ResetTimeScale();
            ApplyBash(m_Force, m_Frames, true);
        }

        private void ResetAbilityHelpers()
        {
            m_BashApplied = false;
            elapsedBashTime.Reset();
        }

        private void UpdateElapsedBashTime()
        {
            elapsedBashTime.Tick();
        }

        protected void OnAbilityColliderTriggerEnter(Collider sourceCollider, Collider targetCollider)
        {
            // An enter counts only while the locomotion component is active and enabled, the
            // source is the body collider and the target is on layer 15.
            if (m_CharacterLocomotion.isActiveAndEnabled
                && bodyBoxCollider == sourceCollider
                && targetCollider.gameObject.layer == 15)
            {
                hasValidBashTrigger = true;
            }
        }

        private void OnAbilityColliderTriggerExit(Collider sourceCollider, Collider targetCollider)
        {
            // Only a layer 15 target leaving the body collider clears the flag.
            if (bodyBoxCollider == sourceCollider
                && targetCollider.gameObject.layer == 15)
            {
                hasValidBashTrigger = false;
            }
        }
    }
}
