// Stand-in for Opsive Ultimate Character Controller's character: a plain motor in UltimateCharacterLocomotion
// (input along the character's right, gravity along GravityDirection, forces spread over frames, TimeScale,
// collisions and grounding by raycast), its handler and PlayerInput reading the Rewired player by action name,
// and the Pseudo3D movement type. No animator, audio or surface effects.
using System;
using EventHandler = Opsive.UltimateCharacterController.Events.EventHandler;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using Opsive.UltimateCharacterController.Input;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.MovementTypes
{
    /// <summary>
    /// MovementType's defaults give a yaw of 0 and pass the input through unchanged, and Pseudo3D
    /// here adds nothing to them, so the character never turns from input. In Opsive each movement
    /// type, Pseudo3D included, supplies its own rotation and input mapping.
    /// </summary>
    [Serializable]
    public abstract class MovementType
    {
        public virtual float GetDeltaYawRotation(float characterHorizontalMovement, float characterForwardMovement, float cameraHorizontalMovement, float cameraVerticalMovement) => 0;
        public virtual Vector2 GetInputVector(Vector2 inputVector) => inputVector;
    }
}

namespace Opsive.UltimateCharacterController.ThirdPersonController.Character.MovementTypes
{
    [Serializable]
    public class Pseudo3D : Opsive.UltimateCharacterController.Character.MovementTypes.MovementType { }
}

namespace Opsive.UltimateCharacterController.Character
{
    using Opsive.UltimateCharacterController.Character.MovementTypes;

    public class UltimateCharacterLocomotion : MonoBehaviour
    {
        [SerializeField] Ability[] m_Abilities = new Ability[0];
        [SerializeField] MovementType m_MovementType;
        /// <summary>The body's reach from its centre to the ground and the walls.</summary>
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] Vector3 m_MotorAcceleration = new Vector3(0.18f, 0, 0.18f);
        [SerializeField] float m_MotorDamping = 0.27f;
        [SerializeField] Vector3 m_MotorAirborneAcceleration = new Vector3(0.18f, 0, 0.18f);
        [SerializeField] float m_MotorAirborneDamping = 0.15f;
        [SerializeField] float m_ExternalForceDamping = 0.1f;
        [SerializeField] float m_GravityMagnitude = 9.81f;

        readonly List<(Vector3 force, int frames)> pendingForces = new List<(Vector3, int)>();
        Vector3 externalForce, velocity, gravityDirection = Vector3.down;
        bool moving;
        UltimateCharacterLocomotionHandler handler;
        readonly CharacterLayerManager layers = new CharacterLayerManager();

        public Vector3 MotorAirborneAcceleration { get => m_MotorAirborneAcceleration; set => m_MotorAirborneAcceleration = value; }
        public bool Grounded { get; private set; }
        public bool Moving { get; private set; }
        /// <summary>Set outside the motor step, the velocity replaces the motor's throttle and external forces.</summary>
        public Vector3 Velocity
        {
            get => velocity;
            set
            {
                velocity = value;
                if (moving) return;
                MotorThrottle = Vector3.zero;
                pendingForces.Clear();
                externalForce = value * Time.fixedDeltaTime;
            }
        }
        public float GravityForce { get; set; }
        public Vector3 GravityDirection { get => gravityDirection; set => gravityDirection = value.normalized; }
        public Vector3 Up => transform.up;
        public bool UseGravity { get; set; } = true;
        public Vector3 MotorThrottle { get; set; }
        public float TimeScale { get; set; } = 1;
        public float TimeScaleSquared => TimeScale * TimeScale;
        public float FramerateDeltaTime => Time.deltaTime * 60;
        public Vector3 LocalExternalForce => transform.InverseTransformDirection(externalForce);
        public Vector3 LocalLocomotionVelocity => transform.InverseTransformDirection(Velocity);
        /// <summary>
        /// SkinWidth and ColliderSpacing are fixed values in this stub, while Opsive exposes both
        /// as settings on the component.
        /// </summary>
        public float SkinWidth => 0.08f;
        public float ColliderSpacing => 0.01f;
        public Vector2 RawInputVector { get; private set; }
        public Vector2 InputVector { get; private set; }
        public bool StickToGround { get; set; } = true;
        public RaycastHit GroundRaycastHit { get; private set; }

        private void Awake()
        {
            handler = GetComponent<UltimateCharacterLocomotionHandler>();
            for (int i = 0; i < m_Abilities.Length; i++) m_Abilities[i].Initialize(this, i);
            foreach (var a in m_Abilities) a.Awake();
        }

        private void Start()
        {
            Grounded = Physics.Raycast(transform.position, gravityDirection, out _, m_Radius + SkinWidth, layers.SolidObjectLayers, QueryTriggerInteraction.Ignore);
            foreach (var a in m_Abilities) a.Start();
        }

        private void OnDestroy()
        {
            foreach (var a in m_Abilities) a.OnDestroy();
        }

        public T GetAbility<T>() where T : Ability => m_Abilities.OfType<T>().FirstOrDefault();
        public bool IsAbilityTypeActive<T>() where T : Ability => m_Abilities.Any(a => a is T && a.IsActive);

        /// <summary>Starts the ability when it may start; a non-concurrent ability stops a lower-priority active one.</summary>
        public bool TryStartAbility(Ability ability)
        {
            if (ability == null || !ability.Enabled || ability.IsActive || !ability.CanStartAbility()) return false;
            if (!ability.IsConcurrent)
            {
                var blocking = m_Abilities.Where(a => a.IsActive && !a.IsConcurrent).ToList();
                if (blocking.Any(a => a.Index < ability.Index && !ability.ShouldStopActiveAbility(a))) return false;
                foreach (var a in blocking) TryStopAbility(a, true);
            }
            ability.SetActive(true, false);
            return true;
        }

        internal bool TryStopAbility(Ability ability, bool force = false)
        {
            if (!ability.IsActive || !force && !ability.CanStopAbility()) return false;
            ability.SetActive(false, force);
            return true;
        }

        /// <summary>
        /// scaleByMass is ignored here, so a force is never divided by a mass, unlike Opsive, which
        /// divides by the character's mass when that flag is set.
        /// </summary>
        public void AddForce(Vector3 force, int frames = 1, bool scaleByMass = true, bool scaleByTime = true)
        {
            if (scaleByTime) force *= TimeScale;
            if (frames <= 1) externalForce += force;
            else pendingForces.Add((force / frames, frames));
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) => transform.SetPositionAndRotation(position, rotation);

        /// <summary>
        /// This does nothing in this stub because there is no animator. In Opsive it passes the
        /// abilities' parameters to the character's animator.
        /// </summary>
        public void UpdateAbilityAnimatorParameters() { }

        /// <summary>Casts the body along direction from its centre plus offset.</summary>
        public bool SingleCast(Vector3 direction, Vector3 offset, int layers, ref RaycastHit result) =>
            Physics.Raycast(transform.position + offset, direction, out result, m_Radius + direction.magnitude, layers, QueryTriggerInteraction.Ignore);

        /// <summary>Reads the input and runs the abilities: input and automatic starts and stops, then Update.</summary>
        private void Update()
        {
            bool hasInput = handler != null && handler.enabled;
            RawInputVector = hasInput ? handler.GetInputVector() : Vector2.zero;
            InputVector = m_MovementType != null ? m_MovementType.GetInputVector(RawInputVector) : RawInputVector;
            if (hasInput) handler.UpdateAbilityInput(m_Abilities);
            foreach (var a in m_Abilities.Where(a => a.Enabled))
            {
                if (!a.IsActive && a.StartType == Ability.AbilityStartType.Automatic) TryStartAbility(a);
                else if (a.IsActive && a.StopType == Ability.AbilityStopType.Automatic && a.CanStopAbility()) TryStopAbility(a);
            }
            foreach (var a in m_Abilities.Where(a => a.Enabled)) { if (a.IsActive) a.Update(); else a.InactiveUpdate(); }
        }

        /// <summary>One motor step: rotation, forces and gravity, the abilities' position changes, then the move.</summary>
        private void FixedUpdate()
        {
            float ts = TimeScale, dt = Time.deltaTime;
            float yaw = m_MovementType?.GetDeltaYawRotation(InputVector.x, InputVector.y, 0, 0) ?? 0;
            if (yaw != 0) transform.rotation = Quaternion.AngleAxis(yaw, Up) * transform.rotation;
            foreach (var a in m_Abilities.Where(a => a.IsActive)) a.UpdateRotation();

            var acceleration = Grounded ? m_MotorAcceleration : m_MotorAirborneAcceleration;
            float damping = Grounded ? m_MotorDamping : m_MotorAirborneDamping;
            // Only the horizontal input, along transform.right, drives the motor here.
            // InputVector.y never adds forward throttle, unlike Opsive's motor, which uses both
            // input axes.
            MotorThrottle = (MotorThrottle + transform.right * (InputVector.x * acceleration.x * 0.1f * ts)) / (1 + damping * ts);
            if (MotorThrottle.sqrMagnitude < 1e-8f) MotorThrottle = Vector3.zero;
            for (int i = pendingForces.Count - 1; i >= 0; i--)
            {
                externalForce += pendingForces[i].force;
                pendingForces[i] = (pendingForces[i].force, pendingForces[i].frames - 1);
                if (pendingForces[i].frames <= 0) pendingForces.RemoveAt(i);
            }
            if (UseGravity && !Grounded) GravityForce -= m_GravityMagnitude * 0.001f * ts;
            var displacement = (MotorThrottle + externalForce - gravityDirection * GravityForce) * ts;
            externalForce /= 1 + m_ExternalForceDamping * ts;
            moving = true;
            velocity = dt > 0 ? displacement / dt : Vector3.zero;
            foreach (var a in m_Abilities.Where(a => a.IsActive)) a.UpdatePosition();
            moving = false;
            Move(velocity * dt);
        }

        void Move(Vector3 displacement)
        {
            var mask = layers.SolidObjectLayers;
            var position = transform.position;
            var remaining = displacement;
            for (int i = 0; i < 3 && remaining.sqrMagnitude > 1e-12f; i++)
            {
                float distance = remaining.magnitude;
                var direction = remaining / distance;
                if (!Physics.Raycast(position, direction, out var hit, distance + m_Radius, mask, QueryTriggerInteraction.Ignore))
                {
                    position += remaining;
                    break;
                }
                float allowed = Math.Max(0, hit.distance - m_Radius);
                position += direction * allowed;
                var left = remaining - direction * allowed;
                remaining = left - hit.normal * Vector3.Dot(left, hit.normal);
                externalForce = Block(externalForce, hit.normal);
                MotorThrottle = Block(MotorThrottle, hit.normal);
                if (Vector3.Dot(hit.normal, gravityDirection) > 0.5f && GravityForce > 0) GravityForce = 0;
            }
            var moved = position - transform.position;
            transform.position = position;

            bool wasGrounded = Grounded;
            if (UseGravity)
            {
                bool rising = Vector3.Dot(moved, -gravityDirection) > 1e-4f;
                bool hitGround = Physics.Raycast(position, gravityDirection, out var ground, m_Radius + SkinWidth, mask, QueryTriggerInteraction.Ignore);
                Grounded = hitGround && !rising;
                if (Grounded)
                {
                    GroundRaycastHit = ground;
                    transform.position = ground.point - gravityDirection * m_Radius;
                    if (GravityForce < 0) GravityForce = 0;
                }
            }
            if (Grounded && !wasGrounded) externalForce = Vector3.ProjectOnPlane(externalForce, gravityDirection);
            bool isMoving = Vector3.ProjectOnPlane(moved, gravityDirection).magnitude > 1e-3f;
            if (Grounded != wasGrounded) EventHandler.ExecuteEvent(gameObject, "OnCharacterGrounded", Grounded);
            if (isMoving != Moving) { Moving = isMoving; EventHandler.ExecuteEvent(gameObject, "OnCharacterMoving", isMoving); }
        }

        static Vector3 Block(Vector3 force, Vector3 normal)
        {
            float into = Vector3.Dot(force, normal);
            return into < 0 ? force - normal * into : force;
        }
    }

    /// <summary>Passes the player's input to the character and its abilities; OnEnableGameplayInput turns it on and off.</summary>
    public class UltimateCharacterLocomotionHandler : MonoBehaviour
    {
        PlayerInput playerInput;

        private void Awake()
        {
            playerInput = GetComponent<PlayerInput>();
            EventHandler.RegisterEvent<bool>(gameObject, "OnEnableGameplayInput", OnEnableGameplayInput);
        }

        private void OnDestroy() => EventHandler.UnregisterEvent<bool>(gameObject, "OnEnableGameplayInput", OnEnableGameplayInput);

        void OnEnableGameplayInput(bool enable) => enabled = enable;

        internal Vector2 GetInputVector() => new Vector2(playerInput.GetAxis("Horizontal"), playerInput.GetAxis("Vertical"));

        internal void UpdateAbilityInput(Ability[] abilities)
        {
            var locomotion = GetComponent<UltimateCharacterLocomotion>();
            foreach (var a in abilities.Where(a => a.Enabled))
            {
                if (!a.IsActive) { if (a.CanInputStartAbility(playerInput)) locomotion.TryStartAbility(a); }
                else if (a.CanInputStopAbility(playerInput)) locomotion.TryStopAbility(a);
            }
        }

        public void UnregisterInputEvent(ActiveInputEvent inputEvent) { }
    }
}

namespace Opsive.UltimateCharacterController.Input
{
    public class ActiveInputEvent { }

    /// <summary>Reads the Rewired player of this character by action name; a tap is a press in this frame.</summary>
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] string m_PlayerName = "Player";
        Rewired.Player player;

        private void Awake()
        {
            player = Rewired.ReInput.players.GetPlayer(m_PlayerName);
            EventHandler.RegisterEvent<bool>(gameObject, "OnEnableGameplayInput", OnEnableGameplayInput);
        }

        private void OnDestroy() => EventHandler.UnregisterEvent<bool>(gameObject, "OnEnableGameplayInput", OnEnableGameplayInput);

        void OnEnableGameplayInput(bool enable) => enabled = enable;

        public bool GetButton(string name) => player.GetButton(name);
        public bool GetButtonDown(string name) => player.GetButtonDown(name);
        public bool GetButtonUp(string name) => player.GetButtonUp(name);
        public bool GetTap(string name) => player.GetButtonDown(name);
        public bool GetLongPress(string name, float duration) => player.GetButtonTimedPress(Rewired.ReInput.Find(name)?.id ?? -1, duration);
        public float GetAxis(string name) => player.GetAxis(name);
    }
}
