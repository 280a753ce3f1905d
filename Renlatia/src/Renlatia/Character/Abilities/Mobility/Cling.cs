/*
 * Holds a cling state while the character moves along the ground with Cling held; CoreCling reads
 * its IsActive as one cling trigger.
 */
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Input;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultStartType(AbilityStartType.ButtonDown)]
    [DefaultStopType(AbilityStopType.ButtonUp)]
    [DefaultState("Cling")]
    [DefaultInputName("Cling")]
    [DefaultUseRootMotionPosition(AbilityBoolOverride.False)]
    [DefaultUseRootMotionRotation(AbilityBoolOverride.False)]
    public class Cling : BaseAbility
    {
        public override bool IsConcurrent => true;
        public override bool CanInputStartAbility(PlayerInput playerInput)
        {
            return m_CharacterLocomotion.isActiveAndEnabled
                && m_CharacterLocomotion.Grounded
                && m_CharacterLocomotion.Moving
                && playerInput.GetButton("Cling");
        }
        public override bool CanInputStopAbility(PlayerInput playerInput)
        {
            // Standing still on the ground or being airborne ends the cling, as does releasing the
            // button.
            bool isStandingStill = m_CharacterLocomotion.Grounded && !m_CharacterLocomotion.Moving;
            bool isAirborne = !m_CharacterLocomotion.Grounded;
            // Operator precedence groups this as (enabled and (still or airborne)) or released, so
            // releasing stops the cling even while locomotion is disabled.
            return m_CharacterLocomotion.isActiveAndEnabled && (isStandingStill || isAirborne) || !playerInput.GetButton("Cling");
        }
    }
}
