/*
 * Runs a jump whose direction follows the character's up vector, with hold-to-extend force and
 * optional repeated mid-air jumps. A button press starts the ability, AbilityStarted schedules
 * ApplyInitialJump on the fixed step, and UpdatePosition then damps the external force and adds
 * hold force every update. While airborne, Update turns further presses into OnRepeatedJump calls
 * and a release into OnReleaseHold. jumpCount and activatedGlideOrDroneCount are shared across
 * these paths and reset by OnGrounded on landing; m_JumpTime is not reset there.
 */
using Opsive.UltimateCharacterController.Audio;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using Opsive.UltimateCharacterController.Game;
using Opsive.UltimateCharacterController.Input;
using Opsive.UltimateCharacterController.SurfaceSystem;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultInputName("Jump")]
    [DefaultStartType(Ability.AbilityStartType.ButtonDown)]
    [DefaultStopType(Ability.AbilityStopType.Manual)]
    [DefaultUseRootMotionPosition(Ability.AbilityBoolOverride.False)]
    [DefaultUseRootMotionRotation(Ability.AbilityBoolOverride.False)]
    public class CoreJump : BaseAbility
    {
        /// <summary>
        /// Upward ceiling check length used in CanStartAbility before skin width and collider
        /// spacing are added; exactly -1 skips the check.
        /// </summary>
        [Tooltip("Prevents the jump ability from starting if there is an object above the character within the specified distance. Set to -1 to disable.")]
        [SerializeField]
        protected float m_MinCeilingJumpHeight = 0.05f;


        [Tooltip("The amount of force that should be applied when the character jumps.")]
        [SerializeField]
        protected float m_Force = 0.3f;


        /// <summary>
        /// Added to the initial force in ApplyInitialJump while ChargeJump is active, after
        /// sideways scaling: full sideways input gives 0.24 + 0.35 = 0.59.
        /// </summary>
        [Tooltip("A multiplier applied to the force when Charge Jump unlocked.")]
        [SerializeField]
        protected float additiveChargeJumpForce = 0.35f;


        /// <summary>
        /// Blended in by how much horizontal input exceeds vertical input: input (1, 0) gives 0.3 ×
        /// 0.8 = 0.24, while (0.5, 0.5) or pure vertical input keeps the full 0.3 because Lerp
        /// clamps its factor to 0..1.
        /// </summary>
        [Tooltip("A multiplier applied to the force while moving sideways.")]
        [SerializeField]
        protected float m_SidewaysForceMultiplier = 0.8f;


        /// <summary>
        /// Frame count for the initial jump only; repeated jumps use m_RepeatedJumpFrames and
        /// UpdatePosition uses one frame.
        /// </summary>
        [Tooltip("The number of frames that the force is applied in.")]
        [SerializeField]
        protected int m_Frames = 1;

        [Tooltip("Determines how quickly the jump force wears off.")]
        [SerializeField]
        protected float m_ForceDamping = 0.08f;

        [Tooltip("The Surface Impact triggered when the character jumps.")]
        [SerializeField]
        protected SurfaceImpact m_JumpSurfaceImpact;

        [Tooltip("Specifies if the ability should wait for the OnAnimatorJump animation event or wait for the specified duration before applying the jump force.")]
        [SerializeField]
        protected AnimationEventTrigger m_JumpEvent = new AnimationEventTrigger(useAnimationEvent: false, 0f);

        /// <summary>
        /// Added to m_HoldForce each UpdatePosition while the button stays down and Bash is not
        /// active; zero or less disables hold force.
        /// </summary>
        [Tooltip("The amount of force to add per frame if the jump button is being held down continuously. This is a common feature for providing increased jump control in platform games.")]
        [SerializeField]
        protected float m_ForceHold = 0.005f;

        [Tooltip("Determines how quickly the jump hold force wears off.")]
        [SerializeField]
        protected float m_ForceDampingHold = 0.5f;

        [Tooltip("The amount of force that applied when the character performs a repeated jump.")]
        [SerializeField]
        protected float m_RepeatedJumpForce = 0.2f;

        [Tooltip("The number of frames that the repeated jump force is applied in.")]
        [SerializeField]
        protected int m_RepeatedJumpFrames = 1;

        [Tooltip("Contains an array of AudioClips that can be played when a repeated jump occurs.")]
        [SerializeField]
        protected AudioClipSet m_RepeatedJumpAudioClipSet = new AudioClipSet();

        /// <summary>
        /// Compared with the local vertical velocity in CanStopAbility; the default just below zero
        /// allows stopping once the character starts moving downward.
        /// </summary>
        [Tooltip("A vertical velocity value below the specified amount will stop the ability.")]
        [SerializeField]
        protected float m_VerticalVelocityStopThreshold = -0.001f;

        /// <summary>
        /// After a jump at time 1.00, OnRepeatedJump accepts the next jump from 1.03 on.
        /// </summary>
        [Tooltip("The number of seconds that the jump ability has to wait after it can start again (includes repeated jumps).")]
        [SerializeField]
        protected float m_RecurrenceDelay = 0.03f;

        private UltimateCharacterLocomotionHandler m_Handler;

        /// <summary>
        /// Time of the latest initial or repeated jump; -1 before the first jump, and
        /// OnRepeatedJump refuses to fire while it is -1.
        /// </summary>
        private float m_JumpTime = -1f;
        private ActiveInputEvent m_RepeatedJumpInput;
        private RaycastHit m_RaycastResult;

        /// <summary>
        /// Cleared by OnReleaseHold and set again only when a new jump starts, so hold force cannot
        /// resume during the same airtime.
        /// </summary>
        private bool m_ApplyHoldForce;
        private float m_HoldForce;

        /// <summary>
        /// 0 while grounded, 1 after the initial jump, plus one per repeated jump; with DoubleJump
        /// enabled this allows two jumps per airtime, with TripleJump three.
        /// </summary>
        private int jumpCount;
        /// <summary>
        /// Starting Drone raises both OnGlideStart and OnDroneStart, because Drone.AbilityStarted
        /// calls Glide's, so one Drone start makes this 2 and blocks jumping until landing, while
        /// one Glide start leaves it at 1.
        /// </summary>
        private int activatedGlideOrDroneCount;

        private Bash bash;

        public float MinCeilingJumpHeight
        {
            get
            {
                return m_MinCeilingJumpHeight;
            }
            set
            {
                m_MinCeilingJumpHeight = value;
            }
        }

        public float Force
        {
            get
            {
                return m_Force;
            }
            set
            {
                m_Force = value;
            }
        }

        public float SidewaysForceMultiplier
        {
            get
            {
                return m_SidewaysForceMultiplier;
            }
            set
            {
                m_SidewaysForceMultiplier = value;
            }
        }

        public int Frames
        {
            get
            {
                return m_Frames;
            }
            set
            {
                m_Frames = value;
            }
        }

        public float ForceDamping
        {
            get
            {
                return m_ForceDamping;
            }
            set
            {
                m_ForceDamping = value;
            }
        }

        public AnimationEventTrigger JumpEvent
        {
            get
            {
                return m_JumpEvent;
            }
            set
            {
                m_JumpEvent = value;
            }
        }

        public SurfaceImpact JumpSurfaceImpact
        {
            get
            {
                return m_JumpSurfaceImpact;
            }
            set
            {
                m_JumpSurfaceImpact = value;
            }
        }

        public float ForceHold
        {
            get
            {
                return m_ForceHold;
            }
            set
            {
                m_ForceHold = value;
            }
        }

        public float ForceDampingHold
        {
            get
            {
                return m_ForceDampingHold;
            }
            set
            {
                m_ForceDampingHold = value;
            }
        }

        [Snapshot]
        protected float HoldForce
        {
            get
            {
                return m_HoldForce;
            }
            set
            {
                m_HoldForce = value;
            }
        }

        public float RepeatedJumpForce
        {
            get
            {
                return m_RepeatedJumpForce;
            }
            set
            {
                m_RepeatedJumpForce = value;
            }
        }

        public int RepeatedJumpFrames
        {
            get
            {
                return m_RepeatedJumpFrames;
            }
            set
            {
                m_RepeatedJumpFrames = value;
            }
        }

        public AudioClipSet RepeatedJumpAudioClipSet
        {
            get
            {
                return m_RepeatedJumpAudioClipSet;
            }
            set
            {
                m_RepeatedJumpAudioClipSet = value;
            }
        }

        public float VerticalVelocityStopThreshold
        {
            get
            {
                return m_VerticalVelocityStopThreshold;
            }
            set
            {
                m_VerticalVelocityStopThreshold = value;
            }
        }

        public float RecurrenceDelay
        {
            get
            {
                return m_RecurrenceDelay;
            }
            set
            {
                m_RecurrenceDelay = value;
            }
        }

        public override void Awake()
        {
            base.Awake();

            m_Handler = m_GameObject.GetCachedComponent<UltimateCharacterLocomotionHandler>();
            bash = GetAbility<Bash>();
            EventHandler.RegisterEvent<bool>(m_GameObject, OpsiveEvents.OnCharacterGrounded, OnGrounded);
            EventHandler.RegisterEvent(m_GameObject, AbilityEvents.OnGlideStart, OnGlideStart);
            EventHandler.RegisterEvent(m_GameObject, AbilityEvents.OnDroneStart, OnDroneStart);
        }

        /// <summary>
        /// A press counts as a repeated jump only after at least one jump and while the count is
        /// within the unlocked maximum. Because of the else-if, a release in the same frame as a
        /// press is ignored.
        /// </summary>
        public override void Update()
        {
            if (!m_CharacterLocomotion.Grounded)
            {
                if (playerInput.GetButtonDown("Jump"))
                {
                    if (jumpCount > 0 && jumpCount <= GetMaxRepeatJumpCount())
                    {
                        OnRepeatedJump();
                    }
                } else if (playerInput.GetButtonUp("Jump")) {
                    OnReleaseHold();
                }
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            EventHandler.UnregisterEvent<bool>(m_GameObject, OpsiveEvents.OnCharacterGrounded, OnGrounded);
            EventHandler.UnregisterEvent(m_GameObject, AbilityEvents.OnGlideStart, OnGlideStart);
            EventHandler.UnregisterEvent(m_GameObject, AbilityEvents.OnDroneStart, OnDroneStart);
        }

        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }

            // Casts the collider upward against solid layers; any hit means there is no room to
            // jump.
            if (m_MinCeilingJumpHeight != -1f && m_CharacterLocomotion.SingleCast(m_CharacterLocomotion.Up * (m_MinCeilingJumpHeight + m_CharacterLocomotion.SkinWidth + m_CharacterLocomotion.ColliderSpacing), Vector3.zero, m_CharacterLayerManager.SolidObjectLayers, ref m_RaycastResult))
            {
                return false;
            }

            if (m_CharacterLocomotion.IsAbilityTypeActive<Glide>() || m_CharacterLocomotion.IsAbilityTypeActive<Drone>())
            {
                return false;
            }

            // A single Glide start leaves this at 1, so jumping stays possible; a Drone start
            // makes it 2.
            if (activatedGlideOrDroneCount > 1)
            {
                return false;
            }

            return true;
        }

        public override bool CanStopAbility()
        {
            // While the character is still rising, this returns false.
            if (m_CharacterLocomotion.LocalLocomotionVelocity.y <= m_VerticalVelocityStopThreshold)
            {
                return true;
            }

            return false;
        }

        public override bool ShouldStopActiveAbility(Ability activeAbility)
        {
            if (activeAbility is Fall)
            {
                return true;
            }

            return base.ShouldStopActiveAbility(activeAbility);
        }

        protected override void AbilityStarted()
        {
            // A start after the first jump returns early: hold force is not reset and no second
            // initial jump is scheduled, so mid-air jumps come only from OnRepeatedJump.
            if (jumpCount > 0)
            {
                return;
            }

            m_ApplyHoldForce = true;
            m_HoldForce = 0f;
            Scheduler.ScheduleFixed(0f, ApplyInitialJump);
            base.AbilityStarted();
        }

        public override void UpdatePosition()
        {
            // verticalForce is the per-frame vertical change: damping of the existing external
            // force plus any hold force.
            float verticalForce = 0f;
            // Combines the controller's time scale squared, the global time scale and the
            // framerate delta; the examples here assume a product of 1.
            float scaledDeltaTime = m_CharacterLocomotion.TimeScaleSquared * Time.timeScale * m_CharacterLocomotion.FramerateDeltaTime;
            if (m_ForceDamping > 0f)
            {
                Vector3 localExternalForce = m_CharacterLocomotion.LocalExternalForce;
                // Divides the current vertical external force by (1 + damping * time scale); with
                // y = 0.3, damping 0.08 and scale 1 the new value is about 0.278, so verticalForce is
                // about -0.022.
                verticalForce = localExternalForce.y / (1f + m_ForceDamping * scaledDeltaTime) - localExternalForce.y;
            }

            // With defaults the hold force goes 0.0033, 0.0056 and approaches 0.01, where adding
            // 0.005 and dividing by 1.5 leaves it unchanged.
            if (m_ForceHold > 0f && m_ApplyHoldForce && !bash.IsActive)
            {
                m_HoldForce += m_ForceHold;
                m_HoldForce /= 1f + m_ForceDampingHold * scaledDeltaTime;
                verticalForce += m_HoldForce;
            }

            // The combined change is applied along GetJumpDirection over one frame without time
            // scaling, so damping and hold force follow the current jump direction.
            ApplyJump(verticalForce, 1, false);
        }

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
        }

        private Vector3 GetJumpDirection() {
            // Upright gives 180 and falls through to world up; upside down gives 0 and picks world
            // down scaled to 0.35; an up such as (1, 0, 0) gives 90 and takes the tilted branch.
            float angle = Mathf.Floor(180f - Vector3.Angle(m_CharacterLocomotion.Up, Vector3.up));
            bool isEnoughFlatAngle = angle <= 45f;
            bool isPlaneAngle = angle > 45f && angle <= 135f;

            Vector3 direction = Vector3.up;

            if (isEnoughFlatAngle) {
                direction = Vector3.down * 0.35f;
            } else if (isPlaneAngle) {
                float direction_x = m_CharacterLocomotion.Up.normalized.x;
                float direction_x_mutiplier = 0.5f;
                float direction_x_final = direction_x_mutiplier * direction_x;
                // Below 70, up points more than 110 degrees away from world up, and the upward
                // part drops to 0.4. For up (1, 0, 0): (0.5, 0.8, 0) normalized ≈ (0.53, 0.85, 0).
                float direction_y = angle < 70f ? 0.4f : 0.8f;
                Vector3 initialDirection = new Vector3(direction_x_final, direction_y, 0f).normalized;

                var isPathBlocked = Physics.Raycast(m_CharacterLocomotion.transform.position, initialDirection, out _, 4f, GetTraversableMask());

                // A hit within 4 units falls back to up × 0.4; non-unit lengths such as this and
                // 0.35 also scale the force.
                direction = isPathBlocked ? m_CharacterLocomotion.Up * 0.4f : initialDirection;
            }

            return direction;
        }

        /// <summary>
        /// TripleJump takes precedence over DoubleJump, and both are read by Enabled rather than by
        /// being active.
        /// </summary>
        private int GetMaxRepeatJumpCount() {
            int maxRepeatedJumpCount = 0;

            if (m_CharacterLocomotion.GetAbility<TripleJump>().Enabled) {
               maxRepeatedJumpCount = 2;
            } else if (m_CharacterLocomotion.GetAbility<DoubleJump>().Enabled) {
                maxRepeatedJumpCount = 1;
            }

            return maxRepeatedJumpCount;
        }

        private void ApplyJump(float force, int frameCount, bool scaleByTime) {
            Vector3 direction = GetJumpDirection();
            base.AddForce(direction * force, frameCount, false, scaleByTime);
        }

        private void ApplyInitialJump()
        {
            if (m_JumpSurfaceImpact != null)
            {
                SurfaceManager.SpawnEffect(m_CharacterLocomotion.GroundRaycastHit, m_JumpSurfaceImpact, m_CharacterLocomotion.GravityDirection, m_CharacterLocomotion.TimeScale, m_GameObject);
            }

            m_JumpTime = Time.time;
            float force = m_Force;

            force *= Mathf.Lerp(1f, m_SidewaysForceMultiplier, Mathf.Abs(m_CharacterLocomotion.InputVector.x) - Mathf.Abs(m_CharacterLocomotion.InputVector.y));

            if (m_CharacterLocomotion.IsAbilityTypeActive<ChargeJump>())
            {
                force += additiveChargeJumpForce;
            }

            // Turned off before the force is applied so the character is not held to the ground;
            // OnGrounded turns it back on.
            m_CharacterLocomotion.StickToGround = false;
            ApplyJump(force, m_Frames, true);

            jumpCount++;

            EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnCoreJumpStart);

            // Just over one fixed step later, a character that is still grounded has its jump
            // forced to stop.
            Scheduler.ScheduleFixed(Time.fixedDeltaTime + 0.001f, EnsureAirborne);
        }

        private void EnsureAirborne()
        {
            if (!m_CharacterLocomotion.Grounded)
            {
                return;
            }

            StopAbility(true);
        }

        private void OnGlideStart() {
            activatedGlideOrDroneCount++;
        }

        private void OnDroneStart() {
            activatedGlideOrDroneCount++;
        }

        private void OnGrounded(bool grounded)
        {
            // Only landing does anything, and OnCoreJumpStop is raised on every landing whether or
            // not a jump was active.
            if (grounded)
            {
                if (IsActive)
                {
                    StopAbility(true);
                }

                m_CharacterLocomotion.StickToGround = true;
                jumpCount = 0;

                // The field is cleared after returning the event to the pool so a later landing
                // cannot return it twice.
                if (m_RepeatedJumpInput != null)
                {
                    m_Handler.UnregisterInputEvent(m_RepeatedJumpInput);
                    ObjectPool.Return(m_RepeatedJumpInput);
                    m_RepeatedJumpInput = null;
                }

                activatedGlideOrDroneCount = 0;

                EventHandler.ExecuteEvent(m_GameObject, AbilityEvents.OnCoreJumpStop);
            }
        }

        private void OnReleaseHold()
        {
            // m_HoldForce keeps its value, but UpdatePosition skips the whole hold block from now
            // on.
            m_ApplyHoldForce = false;
        }

        private void OnRepeatedJump()
        {
            if (GetMaxRepeatJumpCount() == 0) {
                return;
            }

            if (jumpCount > GetMaxRepeatJumpCount()) {
                return;
            }

            if (m_JumpTime == -1 || m_JumpTime + m_RecurrenceDelay > Time.time)
            {
                return;
            }

            // Clears gravity built up before the repeated jump so it does not cancel the new
            // force.
            locomotor.ClearAccumulatedGravity();

            ApplyJump(m_RepeatedJumpForce, m_RepeatedJumpFrames, true);

            jumpCount++;

            m_JumpTime = Time.time;

            m_RepeatedJumpAudioClipSet.PlayAudioClip(m_GameObject);
            m_CharacterLocomotion.UpdateAbilityAnimatorParameters();
        }
    }
}
