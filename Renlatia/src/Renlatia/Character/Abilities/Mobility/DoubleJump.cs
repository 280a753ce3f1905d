/*
 * Marks a second mid-air jump as available: it starts on its own while the character is airborne
 * and CoreJump is active, and stops on landing. CoreJump reads its Enabled flag to allow one
 * repeated jump, unless TripleJump is enabled.
 */
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Events;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultState("DoubleJump")]
    [DefaultInputName("DoubleJump")]
    [DefaultStartType(Ability.AbilityStartType.Automatic)]
    [DefaultStopType(Ability.AbilityStopType.Manual)]
    public class DoubleJump : BaseAbility
    {
        public override bool IsConcurrent => true;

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
            // All three conditions must hold, so it never starts while grounded.
            return m_CharacterLocomotion.isActiveAndEnabled && !m_CharacterLocomotion.Grounded && m_CharacterLocomotion.IsAbilityTypeActive<CoreJump>();
        }

        private void OnGrounded(bool grounded)
        {
            if (grounded)
            {
                StopAbility(true);
            }
        }
    }
}
