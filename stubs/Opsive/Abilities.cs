// Stand-in for Opsive Ultimate Character Controller's abilities: Ability with its start and stop types taken from
// its Default attributes, AlignToGravity, Fall, and the Default attributes themselves.
using System;
using System.Reflection;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Input;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities
{
    [AttributeUsage(AttributeTargets.Class)] public class DefaultInputName : Attribute { public string InputName; public DefaultInputName(string inputName) { InputName = inputName; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultStartType : Attribute { public Ability.AbilityStartType StartType; public DefaultStartType(Ability.AbilityStartType startType) { StartType = startType; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultStopType : Attribute { public Ability.AbilityStopType StopType; public DefaultStopType(Ability.AbilityStopType stopType) { StopType = stopType; } }
    /// <summary>
    /// DefaultState and the two root-motion attributes discard their argument in this stub, unlike
    /// Opsive's attributes, which keep the value as the ability's default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class DefaultState : Attribute { public DefaultState(string state) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultUseRootMotionPosition : Attribute { public DefaultUseRootMotionPosition(Ability.AbilityBoolOverride value) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultUseRootMotionRotation : Attribute { public DefaultUseRootMotionRotation(Ability.AbilityBoolOverride value) { } }

    [Serializable]
    public abstract class Ability
    {
        public enum AbilityStartType { Automatic, Manual, ButtonDown, ButtonDownContinuous, LongPress, Tap }
        public enum AbilityStopType { Automatic, Manual, ButtonUp }
        public enum AbilityBoolOverride { NoOverride, True, False }

        [SerializeField] protected bool m_Enabled = true;
        [SerializeField] protected float m_LongPressDuration = 0.5f;

        protected UltimateCharacterLocomotion m_CharacterLocomotion;
        protected GameObject m_GameObject;
        protected Transform m_Transform;
        protected CharacterLayerManager m_CharacterLayerManager;

        public bool Enabled { get => m_Enabled; set { m_Enabled = value; if (!value && IsActive) StopAbility(true); } }
        public bool IsActive { get; private set; }
        internal int Index { get; private set; }
        public virtual bool IsConcurrent => false;
        public float LongPressDuration => m_LongPressDuration;
        internal string InputName => GetType().GetCustomAttribute<DefaultInputName>(true)?.InputName;
        internal AbilityStartType StartType => GetType().GetCustomAttribute<DefaultStartType>(true)?.StartType ?? AbilityStartType.Manual;
        internal AbilityStopType StopType => GetType().GetCustomAttribute<DefaultStopType>(true)?.StopType ?? AbilityStopType.Manual;

        internal void Initialize(UltimateCharacterLocomotion locomotion, int index)
        {
            m_CharacterLocomotion = locomotion;
            m_GameObject = locomotion.gameObject;
            m_Transform = locomotion.transform;
            m_CharacterLayerManager = new CharacterLayerManager();
            Index = index;
        }

        public virtual void Awake() { }
        public virtual void Start() { }
        public virtual void Update() { }
        public virtual void InactiveUpdate() { }
        public virtual void UpdateRotation() { }
        public virtual void UpdatePosition() { }
        public virtual void OnDestroy() { }

        public virtual bool CanStartAbility() => true;
        public virtual bool CanStopAbility() => true;
        public virtual bool ShouldStopActiveAbility(Ability activeAbility) => false;

        /// <summary>The input check for the start type; Automatic and Manual abilities never start from input.</summary>
        public virtual bool CanInputStartAbility(PlayerInput playerInput) => StartType switch
        {
            AbilityStartType.ButtonDown => playerInput.GetButtonDown(InputName),
            AbilityStartType.ButtonDownContinuous => playerInput.GetButton(InputName),
            AbilityStartType.LongPress => playerInput.GetLongPress(InputName, LongPressDuration),
            AbilityStartType.Tap => playerInput.GetTap(InputName),
            _ => false,
        };

        public virtual bool CanInputStopAbility(PlayerInput playerInput) =>
            StopType == AbilityStopType.ButtonUp && playerInput.GetButtonUp(InputName);

        public void StartAbility() => m_CharacterLocomotion.TryStartAbility(this);
        public void StopAbility(bool force = false) => m_CharacterLocomotion.TryStopAbility(this, force);

        internal void SetActive(bool active, bool force)
        {
            IsActive = active;
            if (active) AbilityStarted(); else AbilityStopped(force);
        }

        protected virtual void AbilityStarted() { }
        protected virtual void AbilityStopped(bool force) { }

        protected T GetAbility<T>() where T : Ability => m_CharacterLocomotion.GetAbility<T>();
        protected T GetComponent<T>() => m_GameObject.GetComponent<T>();

        protected void AddForce(Vector3 force, int frames, bool scaleByMass, bool scaleByTime) =>
            m_CharacterLocomotion.AddForce(force, frames, scaleByMass, scaleByTime);
    }

    /// <summary>Turns the character toward a surface normal; stopping restores the gravity direction held at stop.</summary>
    [DefaultStartType(AbilityStartType.Automatic)]
    [DefaultStopType(AbilityStopType.Manual)]
    public abstract class AlignToGravity : Ability
    {
        protected float m_RotationSpeed = 10;
        protected bool m_Stopping;
        protected Vector3 m_StopGravityDirection;

        public override bool IsConcurrent => true;

        protected void Rotate(Vector3 targetNormal)
        {
            var rotation = m_Transform.rotation;
            var target = Quaternion.FromToRotation(m_Transform.up, targetNormal.normalized) * rotation;
            m_Transform.rotation = Quaternion.Slerp(rotation, target, m_RotationSpeed * Time.deltaTime * m_CharacterLocomotion.TimeScale);
        }

        protected void ResetAlignToGravity()
        {
            m_CharacterLocomotion.GravityDirection = m_StopGravityDirection.sqrMagnitude > 0 ? m_StopGravityDirection : Vector3.down;
            m_Stopping = false;
        }
    }

    /// <summary>
    /// Fall is empty in this stub and, having no DefaultStartType, starts only manually; Opsive's
    /// Fall starts automatically when the character leaves the ground.
    /// </summary>
    public class Fall : Ability { }
}

namespace Opsive.UltimateCharacterController.Character
{
    /// <summary>The layers that the character collides with.</summary>
    public class CharacterLayerManager
    {
        /// <summary>
        /// The solid layers are fixed in this stub to layers 0, 8 and 27; in Opsive's controller,
        /// CharacterLayerManager is a component on the character whose layers are set on it.
        /// </summary>
        public LayerMask SolidObjectLayers { get; set; } = (1 << 0) | (1 << 8) | (1 << 27);
    }
}
