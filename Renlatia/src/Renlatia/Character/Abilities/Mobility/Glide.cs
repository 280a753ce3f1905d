/*
 * Slows the fall while a button is held. Once the character moves down, Update overrides the
 * gravity force with a value that starts at zero and grows more negative each frame. The ability
 * starts only when airborne and ends on button release or when the below trigger collider enters
 * something. Start and stop raise OnGlideStart and OnGlideStop; CoreJump counts OnGlideStart.
 */
using System;
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultState("Glide")]
    [DefaultInputName("Glide")]
    [DefaultStartType(Ability.AbilityStartType.ButtonDownContinuous)]
    [DefaultStopType(Ability.AbilityStopType.ButtonUp)]
    public class Glide : BaseAbility
    {
        protected BoxCollider belowCollider;

        [SerializeField]
        private float dampen = 0.02f;


        private bool isInDescent;
        private float lastPosY;
        private float syntheticAccumulatedGravity;

        public override void Awake()
        {
            base.Awake();
            // Requires a child at this path that carries a BoxCollider.
            belowCollider = m_CharacterLocomotion.gameObject.transform.Find("Triggers/BelowBoxCollider").gameObject.GetComponent<BoxCollider>();

            Opsive.UltimateCharacterController.Events.EventHandler.RegisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerEnter, OnAbilityColliderTriggerEnter);
        }

        public override void Update() {
            var posY = m_GameObject.transform.position.y;

            // Descent latches on the first frame the height drops and stays set until the ability
            // stops.
            if (!isInDescent && posY < lastPosY) {
                isInDescent = true;
            }

            lastPosY = posY;

            if (isInDescent) {
                m_CharacterLocomotion.GravityForce = syntheticAccumulatedGravity;
                // With dampen 0.02 and 0.016 s frames the force goes 0, -0.00032, -0.00064, so the
                // fall speeds up slowly.
                syntheticAccumulatedGravity -= Time.deltaTime * dampen;
            }
        }

        public override void OnDestroy() {
            base.OnDestroy();

            Opsive.UltimateCharacterController.Events.EventHandler.UnregisterEvent<Collider, Collider>(AbilityEvents.OnColliderTriggerEnter, OnAbilityColliderTriggerEnter);
        }


        public override bool CanStartAbility()
        {
            return !m_CharacterLocomotion.Grounded;
        }

        protected override void AbilityStarted() {
            base.AbilityStarted();
            // Seeds the height so the first Update compares against the start position.
            lastPosY = m_GameObject.transform.position.y;

            Opsive.UltimateCharacterController.Events.EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnGlideStart);
        }

        protected override void AbilityStopped(bool force) {
            base.AbilityStopped(force);
            isInDescent = false;
            lastPosY = 0;
            syntheticAccumulatedGravity = 0;

            Opsive.UltimateCharacterController.Events.EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnGlideStop);
        }

        protected void OnAbilityColliderTriggerEnter(Collider sourceCollider, Collider targetCollider)  {
            if (m_CharacterLocomotion.isActiveAndEnabled && IsActive)  {
                // Only a trigger entry by the below collider ends the glide.
                if (belowCollider == sourceCollider)  {
                    StopAbility(true);
                }
            }
        }
    }
}
