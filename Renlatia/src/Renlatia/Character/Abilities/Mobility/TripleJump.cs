/*
 * Concurrent ability that starts automatically while airborne during an active CoreJump. Because
 * its stop type is manual, it ends only through a grounded handler. That handler is registered on
 * this game object in Awake and removed in OnDestroy.
 */
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
	/// <summary>
	/// Ability that can start while airborne during a jump and stops when the character lands.
	/// </summary>
	[DefaultInputName("TripleJump")]
    [DefaultState("TripleJump")]
	[DefaultStartType(AbilityStartType.Automatic)]
    [DefaultStopType(AbilityStopType.Manual)]
	public class TripleJump : BaseAbility
    {
        public override bool IsConcurrent { get { return true; } }

        public override void Awake()
        {
            base.Awake();

            EventHandler.RegisterEvent<bool>(m_GameObject, OpsiveEvents.OnCharacterGrounded, OnGrounded);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            EventHandler.UnregisterEvent<bool>(m_GameObject, OpsiveEvents.OnCharacterGrounded, OnGrounded);
        }

        public override bool CanStartAbility()
        {
            // All three must hold: locomotion active and enabled, the character not grounded, and
            // a CoreJump ability running.
            return m_CharacterLocomotion.isActiveAndEnabled && !m_CharacterLocomotion.Grounded && m_CharacterLocomotion.IsAbilityTypeActive<CoreJump>();
        }

        void OnGrounded(bool grounded)
        {
            // The event also fires with false when leaving the ground, so only landing stops the
            // ability, and it stops with force.
            if (grounded)
            {
                StopAbility(true);
            }
        }
    }
}
