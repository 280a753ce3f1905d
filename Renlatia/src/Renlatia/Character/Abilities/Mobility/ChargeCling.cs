/*
 * Flips a charged, jumping character up onto the surface above it. The ability runs concurrently
 * and is started and stopped only from code. ChargeJump's OnChargeJumpStart event sets isCharged,
 * the OnCoreJumpStart event sets isCoreJumped, and UpdateAbilityStatus starts the ability while
 * both are set and stops it otherwise. Landing clears both flags, and a repeated jump clears the
 * core-jump flag. While the ability is active, the above-box trigger touching a traversable layer
 * starts a tween that moves the body to the surface and turns it 180 degrees. Completion then
 * resets the flags, which stops the ability.
 */
using DG.Tweening;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultStartType(AbilityStartType.Manual)]
    [DefaultState("ChargeCling")]
    [DefaultStopType(AbilityStopType.Manual)]
    [DefaultInputName("ChargeCling")]
    public class ChargeCling : BaseTweenAbility
    {
        /// <summary>
        /// Rotation length in seconds. The position tween uses 90% of it (0.18 s), so the body
        /// arrives just before the turn ends.
        /// </summary>
        private float animationTime = 0.2f;
        /// <summary>
        /// Two-point buffer that each GetTweenPath call reuses and refills.
        /// </summary>
        private Vector3[] tweenPath = new Vector3[2];
        protected BoxCollider aboveCollider;
        private bool isCharged;
        private bool isCoreJumped;

        public override bool IsConcurrent => true;

        public override void Awake()
        {
            base.Awake();
            // Needs a child at Triggers/AboveBoxCollider. Otherwise Transform.Find returns null
            // and the chained .gameObject throws.
            aboveCollider = m_CharacterLocomotion.gameObject.transform.Find("Triggers/AboveBoxCollider").gameObject.GetComponent<BoxCollider>();
            // Global registration: trigger events from any collider arrive, and the handler keeps
            // only those whose source is this character's above collider.
            EventHandler.RegisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerEnter, OnAbilityColliderTriggerEnter);
            EventHandler.RegisterEvent<bool>(m_GameObject, OpsiveEvents.OnCharacterGrounded, OnCharacterGrounded);
            EventHandler.RegisterEvent(m_GameObject, AbilityEvents.OnChargeJumpStart, OnChargeJumpStart);
            EventHandler.RegisterEvent(m_GameObject, AbilityEvents.OnCoreJumpStart, OnCoreJumpStart);
            EventHandler.RegisterEvent(m_GameObject, OpsiveEvents.OnJumpAbilityRepeatedJump, OnJumpAbilityRepeatedJump);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerEnter, OnAbilityColliderTriggerEnter);
            EventHandler.UnregisterEvent<bool>(m_GameObject, OpsiveEvents.OnCharacterGrounded, OnCharacterGrounded);
            EventHandler.UnregisterEvent(m_GameObject, AbilityEvents.OnChargeJumpStart, OnChargeJumpStart);
            EventHandler.UnregisterEvent(m_GameObject, AbilityEvents.OnCoreJumpStart, OnCoreJumpStart);
            EventHandler.UnregisterEvent(m_GameObject, OpsiveEvents.OnJumpAbilityRepeatedJump, OnJumpAbilityRepeatedJump);
        }
        private bool GetIsReady()
        {
            return isCharged && isCoreJumped;
        }
        private Vector3[] GetTweenPath()
        {
            Vector3 startPosition = m_CharacterLocomotion.transform.position;

            // Casts up to 2 units along the character's up. A hit is lifted off the surface by
            // groundToBodyOffset along its normal. A miss makes the end equal the start, so only
            // the rotation plays.
            bool didHit = Physics.Raycast(startPosition, m_CharacterLocomotion.Up, out RaycastHit hit, 2f, GetTraversableMask());
            endPosition = didHit ? hit.point + hit.normal * locomotor.groundToBodyOffset : startPosition;
            if (!didHit){
                Console.Log("Charge Cling issue");
            }

            tweenPath[0] = startPosition;
            tweenPath[1] = endPosition;
            return tweenPath;
        }
        private Vector3 GetTweenRotation()
        {
            // Turns by a half turn from the current z, so 30 becomes -150.
            endRotation = new Vector3(0, 0, m_Transform.localRotation.eulerAngles.z - 180);
            return endRotation;
        }
        private void ResetStartConditions()
        {
            isCharged = false;
            isCoreJumped = false;
        }
        protected override void RefreshMotorThrottle()
        {
            // The velocity captured at the tween's start is restored as it was, without rotating
            // it by the flip.
            m_CharacterLocomotion.MotorThrottle = initialMotorThrottle;
        }
        protected override void StartTween()
        {
            base.StartTween();
            tweenPosition = m_Transform
                .DOPath(GetTweenPath(), animationTime * 0.9f, PathType.Linear, PathMode.Sidescroller2D, 6)
                .SetEase(Ease.OutExpo)
                .Play()
                .OnComplete(OnTweenComplete);

            tweenRotation = m_Transform
                .DORotate(GetTweenRotation(), animationTime, RotateMode.FastBeyond360)
                .SetEase(Ease.OutExpo)
                .Play();
        }
        /// <summary>
        /// Called after every flag change, so this one call site both starts and stops the ability.
        /// StopAbility(true) runs even if the ability is already inactive.
        /// </summary>
        private void UpdateAbilityStatus() {
            if (GetIsReady()) {
                StartAbility();
            } else {
                StopAbility(true);
            }
        }

        private void OnChargeJumpStart() {
            isCharged = true;
            UpdateAbilityStatus();
        }
        private void OnCoreJumpStart() {
            isCoreJumped = true;
            UpdateAbilityStatus();
        }
        protected void OnAbilityColliderTriggerEnter(Collider sourceCollider, Collider targetCollider) {
            // Blocks retriggering mid-tween and ignores contacts before both jump events have
            // fired.
            if (!isTweening && GetIsReady() && m_CharacterLocomotion.isActiveAndEnabled && IsActive) {
                bool isAbove = aboveCollider == sourceCollider;
                bool isGoodLayer = GetIsTraversableLayer(targetCollider.gameObject.layer);
                if (isAbove && isGoodLayer) {
                    StartTween();
                }
            }
        }
        private void OnCharacterGrounded(bool isGrounded) {
            if (isGrounded) {
                ResetStartConditions();
                UpdateAbilityStatus();
            }
        }
        private void OnJumpAbilityRepeatedJump() {
            isCoreJumped = false;
            UpdateAbilityStatus();
        }
        protected void OnTweenCompleteStay() {
            // Clearing both flags makes the UpdateAbilityStatus that follows stop the ability once
            // the flip has landed.
            ResetStartConditions();
            UpdateAbilityStatus();
        }
        protected override void OnTweenComplete() {
            // The base completion gets OnTweenCompleteStay as its finishing step.
            OnTweenComplete(OnTweenCompleteStay);
        }
    }
}
