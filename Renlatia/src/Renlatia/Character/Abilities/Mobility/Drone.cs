/*
 * Turns glide into controllable hover. It reuses Glide's start condition and its start and stop
 * logic, but replaces Update, so the vertical axis sets the gravity force and Glide's descent
 * handling does not run. While active it swaps the airborne motor acceleration, and on stop it
 * restores the value captured in Awake.
 */
using System;
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultState("Drone")]
    [DefaultInputName("Drone")]
    [DefaultStartType(Ability.AbilityStartType.ButtonDownContinuous)]
    [DefaultStopType(Ability.AbilityStopType.ButtonUp)]
    public class Drone : Glide
    {
        private Vector3 droneMotorAirborneAcceleration = new Vector3(0.33f, 0f, 0f);

        public float heightMultiplier = 3f;

        private Vector3 initialMotorAirborneAcceleration;


        public override void Awake()
        {
            base.Awake();

            initialMotorAirborneAcceleration = m_CharacterLocomotion.MotorAirborneAcceleration;
        }

        public override void Update() {
            // Full vertical input, a 0.016 s frame and a multiplier of 3 give 0.048; zero input
            // gives zero.
            m_CharacterLocomotion.GravityForce = Time.deltaTime * playerInput.GetAxis("Vertical") * heightMultiplier;
        }

        protected override void AbilityStarted() {
            // Glide's start raises OnGlideStart before the OnDroneStart below.
            base.AbilityStarted();

            m_CharacterLocomotion.MotorAirborneAcceleration = droneMotorAirborneAcceleration;

            Opsive.UltimateCharacterController.Events.EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnDroneStart);
        }

        protected override void AbilityStopped(bool force) {
            base.AbilityStopped(force);

            m_CharacterLocomotion.MotorAirborneAcceleration = initialMotorAirborneAcceleration;

            Opsive.UltimateCharacterController.Events.EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnDroneStop);
        }
    }
}
