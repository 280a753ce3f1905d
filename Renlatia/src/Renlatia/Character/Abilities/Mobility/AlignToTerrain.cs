/*
 * Tilts the character to match the ground beneath it by casting short rays downward from points
 * around its body, then pointing gravity into the chosen surface and rotating toward its normal.
 * UpdateRotation casts two ground rays, front and back, picked by the sign of forward input, and
 * two ledge rays close to the centre. The ledge rays set a candidate normal, and the ground rays
 * decide whether the character counts as airborne and can replace that normal. The result is
 * written back as the locomotion's gravity direction, so the next call casts along the new down.
 */
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    using Opsive.UltimateCharacterController.Character.Abilities;
    using Opsive.UltimateCharacterController.Game;

    /**
     * This is more to show what you can do with AlignToGravity, but far more terrible.
     * This assumes that gravity is indipendant to the object.
     */
    public class AlignToTerrain : AlignToGravity
    {
        /// <summary>
        /// Length of the front and back ground rays; a surface farther below than this counts as no
        /// hit.
        /// </summary>
        [Tooltip("The distance from the ground that the character should align itself to.")]
        [SerializeField] protected float offsetDistance = 0.7f;
        /// <summary>
        /// Length of both ledge rays, shorter than the ground rays so they only find surface close
        /// under the body.
        /// </summary>
        [Tooltip("The distance from the ground that the character should account for ledges")]
        [SerializeField] protected float offsetLedgeDistance = 0.55f;
        [Tooltip("The depth offset when checking the ground normal.")]
        [SerializeField] protected float offsetX = 0.4f;
        [Tooltip("The depth offset when checking the ledge escape condition.")]
        [SerializeField] protected float ledgeOffsetX = 0.05f;
        [Tooltip("The depth offset when checking the ground normal.")]
        [SerializeField] protected float offsetY = 0.0f;
        
        /// <summary>
        /// Values for m_RotationSpeed used by the base Rotate: the faster one while either ground
        /// ray hits, the slower one while airborne.
        /// </summary>
        private float rotationSpeedGrounded = 16.0f;
        private float rotationSpeedAirborne = 6.0f;

        public override void UpdateRotation()
        {
            var align = m_Stopping;
            // While stopping, aim along the stored stop gravity direction when one is recorded
            // (non-zero), else along current gravity; otherwise start from the character's current
            // up, which stays if no ray below replaces it.
            var normal = m_Stopping ? m_StopGravityDirection.sqrMagnitude > 0 ? -m_StopGravityDirection : -m_CharacterLocomotion.GravityDirection : m_CharacterLocomotion.Up;
            if (!m_Stopping)
            {
                
                // Mathf.Sign returns 1 for zero, so with no vertical input the front ray sits at
                // +offsetX and the back ray at -offsetX; negative input swaps them.
                var position = m_Transform.TransformPoint(offsetX * Mathf.Sign(m_CharacterLocomotion.InputVector.y), offsetY, 0);
                var backPosition = m_Transform.TransformPoint(offsetX * -Mathf.Sign(m_CharacterLocomotion.InputVector.y), offsetY, 0);
                var hasFrontHit = Physics.Raycast(position, -m_CharacterLocomotion.Up, out var frontHit, offsetDistance, m_CharacterLayerManager.SolidObjectLayers, QueryTriggerInteraction.Ignore);
                if (hasFrontHit) Debug.DrawRay(position, -m_CharacterLocomotion.Up.normalized * offsetDistance, Color.yellow, 0.05f, false);
                var hasBackHit = Physics.Raycast(backPosition, -m_CharacterLocomotion.Up, out var backHit, offsetDistance, m_CharacterLayerManager.SolidObjectLayers, QueryTriggerInteraction.Ignore);
                if (hasBackHit) Debug.DrawRay(backPosition, -m_CharacterLocomotion.Up.normalized * offsetDistance, Color.cyan, 0.05f, false);
                
                var ledgePosition = m_Transform.TransformPoint(ledgeOffsetX, offsetY, 0);
                var hasLedge = Physics.Raycast(ledgePosition, -m_CharacterLocomotion.Up, out var ledge, offsetLedgeDistance, m_CharacterLayerManager.SolidObjectLayers, QueryTriggerInteraction.Ignore);
                // A ledge hit at +ledgeOffsetX replaces the starting normal with that surface's
                // normal.
                if (hasLedge)
                {
                    normal = ledge.normal;
                    Debug.DrawRay(ledgePosition, -m_CharacterLocomotion.Up.normalized * offsetLedgeDistance, Color.gray, 0.05f, false);
                }

                var occludeLedgePosition = m_Transform.TransformPoint(-ledgeOffsetX, offsetY, 0);
                var hasOccludeLedge = Physics.Raycast(occludeLedgePosition, -m_CharacterLocomotion.Up, out var otherLedge, offsetLedgeDistance, m_CharacterLayerManager.SolidObjectLayers, QueryTriggerInteraction.Ignore);
                if (hasOccludeLedge)
                {
                    // Blends with whatever normal is current, e.g. ledge normal (0,1,0) and
                    // other-ledge normal (1,0,0) give (0.707,0.707,0); without a first ledge hit
                    // it blends with the character's up.
                    normal = (normal + otherLedge.normal).normalized;
                    Debug.DrawRay(occludeLedgePosition, -m_CharacterLocomotion.Up.normalized * offsetLedgeDistance, Color.gray, 0.05f, false);
                }
			
                // With neither ground ray hitting, the character is treated as airborne: world up
                // overrides any ledge result and rotation uses the slower speed.
                if (!hasFrontHit && !hasBackHit)
                {
                    m_RotationSpeed = rotationSpeedAirborne;
                    normal = Vector3.up;
                }
                else
                {
                    m_RotationSpeed = rotationSpeedGrounded;
                    // When only one ground ray hits, that surface's normal is used; when both hit,
                    // the ledge-derived normal, or the current up, is kept.
                    if (!hasFrontHit)
                    {
                        normal = backHit.normal;
                    }
                    else if (!hasBackHit)
                    {
                        normal = frontHit.normal;
                    }
                }

                // Gravity is pointed into the chosen surface, so next frame's rays along -Up
                // follow the new orientation.
                m_CharacterLocomotion.GravityDirection = -normal;
                align = true;
            }

            if (align)
            {
                Rotate(normal);
            }
        }
        

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);

            // UpdateRotation kept rewriting GravityDirection while active, so the base reset runs
            // after stopping.
            ResetAlignToGravity();
        }
    }
}
