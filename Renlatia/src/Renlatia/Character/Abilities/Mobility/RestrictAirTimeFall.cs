/*
 * Concurrent ability that runs for exactly as long as the AirTime ability is active, and caps how
 * fast the character may fall. Each position update while airborne, a downward speed past
 * limitFallSpeed is clamped, and the whole velocity is then limited to that speed's magnitude.
 * Gravity force more negative than limitExternalGravity is raised to it.
 */
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
	/// <summary>
	/// Restrict vertical velocity while player is falling in air time.
	/// </summary>
	[DefaultInputName("RestrictAirTimeFall")]
    [DefaultStartType(AbilityStartType.Automatic)]
    [DefaultStopType(AbilityStopType.Automatic)]
    [DefaultUseRootMotionPosition(AbilityBoolOverride.False)]
    [DefaultUseRootMotionRotation(AbilityBoolOverride.False)]
	public class RestrictAirTimeFall : BaseAbility
	{
		[SerializeField]
		float limitFallSpeed = -10;

        [SerializeField]
		float limitExternalGravity = -.2f;

        AirTime airTime;

		public override bool IsConcurrent { get { return true; } }

        public override void Awake()
        {
            base.Awake();
            // Cached so that CanStartAbility and CanStopAbility simply mirror whether AirTime is
            // active.
            airTime = GetAbility<AirTime>();
        }

        public override bool CanStartAbility()
        {
            return airTime.IsActive;
        }

        public override bool CanStopAbility()
        {
            return !airTime.IsActive;
        }

        public override void UpdatePosition()
        {
            base.UpdatePosition();

            if (m_CharacterLocomotion.Grounded)
                return;

            var velocity = m_CharacterLocomotion.Velocity;
            // Falling speeds are negative, so only a y lower than the limit, such as -12 against
            // -10, goes on to be clamped.
            if (velocity.y >= limitFallSpeed)
                return;

            // With the default -10 and a velocity of (6, -15, 0), y becomes -10, and the vector
            // (6, -10, 0), length about 11.66, is scaled to length 10, giving about (5.14, -8.57,
            // 0). The horizontal speed shrinks too.
            m_CharacterLocomotion.Velocity = Vector3.ClampMagnitude( new Vector3(velocity.x, Mathf.Max(velocity.y, limitFallSpeed), velocity.z), Mathf.Abs(limitFallSpeed));
            // Gravity force, such as -1 against the default -0.2, is lifted to the limit; values
            // already above it are kept.
            if (m_CharacterLocomotion.GravityForce < limitExternalGravity)
            {
                m_CharacterLocomotion.GravityForce = limitExternalGravity;
            }
        }
    }
}
