using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    using Opsive.UltimateCharacterController.Character.Abilities;

    /// <summary>
    /// Starts on its own whenever the character leaves the ground and stops on landing. It times
    /// the spell in the air and eases airborne acceleration while Bash or Dash runs.
    /// </summary>
    [DefaultInputName("AirTime"), DefaultStartType(AbilityStartType.Automatic), DefaultStopType(AbilityStopType.Automatic),
     DefaultUseRootMotionPosition(AbilityBoolOverride.False), DefaultUseRootMotionRotation(AbilityBoolOverride.False)]
    public class AirTime : BaseAbility
    {
        private Vector3 initialMotorAirborneAcceleration;
        private Vector3 dampenedMotorAirborneAcceleration;
        private ElapsedTime elapsedAirTime;

        /* Helper ability caches. */
        private Bash bash;
        private Dash dash;
        /* End of helper ability caches. */

        /// <summary>
        /// Can this ability be started while other abilities are currently active?
        /// </summary>
        public override bool IsConcurrent => true;

        public float ElapsedAirTime => elapsedAirTime.Elapsed;

        /// <summary>
        /// Initializes the default values and specified components.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            initialMotorAirborneAcceleration = m_CharacterLocomotion.MotorAirborneAcceleration;
            // Bash and Dash get 80 percent of the starting value, e.g. (10, 0, 0) becomes (8, 0,
            // 0).
            dampenedMotorAirborneAcceleration = initialMotorAirborneAcceleration * 0.8f;
            
            elapsedAirTime = new ElapsedTime();
        }

        /// <summary>
        /// Initializes the ability helper caches.
        /// </summary>
        public override void Start()
        {
            base.Start();

            // GetHasAirborneAccelerationConflict reads both without a null check, so the character
            // needs Bash and Dash abilities.
            bash = GetAbility<Bash>();
            dash = GetAbility<Dash>();
        }

        /// <summary>
        /// Update is called once per frame.
        /// </summary>
        public override void Update()
        {
            UpdateElapsedAirTime();
            // Writes one of the two cached values every call, so any other change to
            // MotorAirborneAcceleration is overwritten.
            UpdateAirborneAcceleration();
        }

        /// <summary>
        /// Can the ability be started?
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility()
        {
            return !m_CharacterLocomotion.Grounded;
        }

        /// <summary>
        /// Use the CanStopAbility method to determine if an ability can be stopped automatically when the stop type stops on input release.
        /// </summary>
        /// <returns>True if the ability can be stopped automatically when the stop type stops on input release.</returns>
        public override bool CanStopAbility()
        {
            var shouldStopAbility = m_CharacterLocomotion.Grounded;
            if (shouldStopAbility)
            {
                // The timer is reset only here, on the check that finds the character grounded.
                ResetElapsedAirTime();
            }
            return shouldStopAbility;
        }

        /// <summary>
        /// Return true if NOT counted as airborne.
        /// </summary>
        /// <returns></returns>
        private bool GetHasAirborneAccelerationConflict()
        {
            // While either runs, the dampened acceleration is used.
            return bash.IsActive
                || dash.IsActive;
        }

        private void ResetElapsedAirTime()
        {
            elapsedAirTime.Reset();
        }

        private void UpdateElapsedAirTime()
        {
            elapsedAirTime.Tick();
        }
        
        private void UpdateAirborneAcceleration()
        {
            var motorAirborneAcceleration = GetHasAirborneAccelerationConflict()
                ? dampenedMotorAirborneAcceleration
                : initialMotorAirborneAcceleration;

            m_CharacterLocomotion.MotorAirborneAcceleration = motorAirborneAcceleration;
        }
    }
}
