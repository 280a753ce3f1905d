/*
 * Automatically carries a moving character around edges and onto nearby surfaces found by a
 * hook-shaped raycast. UpdateHookCast recasts toward the last input direction: from InactiveUpdate
 * while there is horizontal input, and from UpdatePosition while grounded. Each hit is classified
 * as at most one of a shank, bite or gap cling. While the prerequisites hold, UpdatePosition
 * starts a Bezier position tween plus a z rotation by the surface angle; otherwise it stops the
 * ability. On completion, or when Jump cancels the tween, gravity turns into the clung surface and
 * the hit info is cleared. A Jump cancel also tries to start CoreJump.
 */
using DG.Tweening;
using Opsive.UltimateCharacterController.Character.Abilities;
using Prime31;
using UnityEngine;

namespace Renlatia.Character.Abilities.Mobility
{
    [DefaultStartType(AbilityStartType.Automatic)]
    [DefaultStopType(AbilityStopType.Manual)]
    [DefaultInputName("Cling")]
    [DefaultUseRootMotionPosition(AbilityBoolOverride.False)]
    [DefaultUseRootMotionRotation(AbilityBoolOverride.False)]
    public class CoreCling : BaseTweenAbility
    {
        /// <summary>
        /// Base tween length in seconds, before StartTween shortens it for throttle and shank
        /// clings.
        /// </summary>
        private float animationTime = 0.4f;
        private Vector3 direction;
        private Vector3[] hookCastDirections = new Vector3[4];
        /// <summary>
        /// Holds the turn angle set in StartTween, negated for shank clings by GetTweenRotation.
        /// RefreshMotorThrottle rotates the velocity by it.
        /// </summary>
        private float motorThrottleRefreshAngle;
        private PatternRaycaster patternRaycaster;
        /// <summary>
        /// Null until the first UpdateHookCast. Only GetHasValidClingCast checks for null, so it
        /// must run before the other classifiers.
        /// </summary>
        private HookCastHitInfo hookCastHitInfo;
        /// <summary>
        /// DOTween's cubic Bezier mode reads this as the end point followed by two control points.
        /// </summary>
        private Vector3[] tweenPath = new Vector3[3];
        private CoreClingHelper coreClingHelper;

        public override void Awake()
        {
            base.Awake();
            // Traversable layers only, triggers ignored, debug rays drawn for 0.1 s.
            patternRaycaster = new PatternRaycaster(GetTraversableMask(), QueryTriggerInteraction.Ignore, true, debugDrawTime: 0.1f);
            coreClingHelper = new CoreClingHelper(locomotor.groundToBodyOffset, GetTraversableMask());
        }

        public override bool CanStartAbility()
        {
            return GetHasValidClingPrerequisites();
        }
        public override void InactiveUpdate() {
            if (!locomotor.IsCharacterGameplayPaused && locomotor.GetHasHorizontalInput()){
                UpdateHookCast();
            }
        }
        public override void Update() {
            CheckCancelTweenAbility();
        }
        public override void UpdatePosition()
        {
            // While a tween runs, this does nothing; the tween owns the transform until it
            // completes or is cancelled.
            if (!isTweening)
            {
                // Airborne frames keep the last cast instead of recasting.
                if (m_CharacterLocomotion.Grounded)
                {
                    UpdateHookCast();
                }
                if (GetHasValidClingPrerequisites())
                {
                    StartTween();
                }
                else
                {
                    StopAbility(true);
                }
            }
        }

        private float GetAngle()
        {
            Vector3 hitNormal = GetIsShankCling() ? hookCastHitInfo.HitShank.normal : hookCastHitInfo.HitBite.normal;
            if (!GetIsGapCling())
            {
                // Surface tilt relative to the body, rounded to whole degrees; a wall at right
                // angles to the floor under the body gives 90.
                return Mathf.Round(Vector3.Angle(m_Transform.up, hitNormal));
            }
            // A gap cling always turns a half turn.
            return 180;
        }
        private bool GetHasValidAutoClingScenario()
        {
            // Only the stored forward direction is read here. With a y of 0.7 or more the heading
            // is mostly upward, and a bite hit alone is then enough to auto-cling.
            bool isAimingTowardUp = hookCastDirections[0].y >= 0.7f;
            bool isCling = m_CharacterLocomotion.GetAbility<Cling>().IsActive;
            bool isAutoBite = isAimingTowardUp && GetIsBiteCling();
            return GetIsShankCling() || isCling || isAutoBite;
        }
        private bool GetHasValidClingCast()
        {
            if (hookCastHitInfo == null) {
                return false;
            }
            // The three cases exclude each other: bite and gap need no shank or bend hit, and gap
            // also needs no bite hit.
            return GetIsShankCling() || GetIsBiteCling() || GetIsGapCling();
        }
        private bool GetHasNonShankClingPrerequisite()
        {
            return !hookCastHitInfo.IsHitShank && !hookCastHitInfo.IsHitBend;
        }
        private bool GetHasValidClingPrerequisites()
        {
            // The cast check runs first so that a null hit info is rejected before the scenario
            // check dereferences it.
            return locomotor.GetHasHorizontalInput() && GetHasValidClingCast() && GetHasValidAutoClingScenario();
        }
        private bool GetIsShankCling()
        {
            return hookCastHitInfo.IsHitShank;
        }
        private bool GetIsBiteCling()
        {
            // A bite also needs the helper to confirm that the body fits at the hit.
            return GetHasNonShankClingPrerequisite() && hookCastHitInfo.IsHitBite && coreClingHelper.GetHasFit(hookCastHitInfo.HitBite);
        }
        private bool GetIsGapCling()
        {
            return GetHasNonShankClingPrerequisite() && !hookCastHitInfo.IsHitBite && hookCastHitInfo.IsHitGap && coreClingHelper.GetHasFit(hookCastHitInfo.HitGap);
        }
        private Vector3[] GetTweenPath(float angle)
        {
            endPosition = Vector3.zero;
            Vector3 interpolate1 = Vector3.zero;
            Vector3 interpolate2 = Vector3.zero;
            if (GetIsShankCling())
            {
                endPosition = hookCastHitInfo.HitShank.point + hookCastHitInfo.HitShank.normal * locomotor.groundToBodyOffset;
                interpolate1 = endPosition;
                interpolate2 = endPosition;
            }
            else if (GetIsBiteCling())
            {
                endPosition = hookCastHitInfo.HitBite.point + hookCastHitInfo.HitBite.normal * locomotor.groundToBodyOffset;
                // The sign is negative when the last input went left to right. The angle is passed
                // with the 45–180 range and the helper's minimum and maximum bite offsets.
                float angleOffset = (locomotor.IsLastInputLeftToRight ? -1 : 1) * MathHelpers.map(angle, 45, 180, coreClingHelper.offsetBiteClingMin, coreClingHelper.offsetBiteClingMax);
                // Both control points are one point, offset sideways from the line between the
                // body and the end, which bows the path.
                interpolate2 = interpolate1 = VectorUtils.PerpendicularOffsetPoint(m_Transform.position, endPosition, Vector3.forward, angleOffset);
            }
            else if (GetIsGapCling())
            {
                endPosition = hookCastHitInfo.HitGap.point + hookCastHitInfo.HitGap.normal * locomotor.groundToBodyOffset;
                // The control points are the start and the end, each pushed along the cast
                // direction by the helper's gap offset.
                Vector3 endOffset = direction * coreClingHelper.offsetGapCling;
                interpolate1 = m_Transform.localPosition + endOffset;
                interpolate2 = endPosition + endOffset;
            }
            tweenPath[0] = endPosition;
            tweenPath[1] = interpolate1;
            tweenPath[2] = interpolate2;
            return tweenPath;
        }
        private Vector3 GetTweenRotation(float angle)
        {
            // Example: facing left to right, a bite angle of 90 with z at 0 ends at -90, and a
            // shank hit with the same angle ends at +90.
            var angleRotation = angle * (locomotor.IsLastInputLeftToRight ? 1 : -1);
            if (GetIsShankCling())
            {
                // Shank turns go the opposite way to bite and gap turns for the same facing, and
                // so does the velocity.
                angleRotation *= -1;
                // Negating the stored angle too keeps RefreshMotorThrottle turning the velocity
                // the same way as the body. This is why this method must run exactly once per
                // tween, after the angle is stored.
                motorThrottleRefreshAngle *= -1;
            }
            endRotation = new Vector3(0, 0, m_Transform.localRotation.eulerAngles.z - angleRotation);
            return endRotation;
        }
        private void CheckCancelTweenAbility()
        {
            if (playerInput.GetButtonDown("Jump") && isTweening)
            {
                // Cancelling with the stay callback still turns gravity into the surface before
                // CoreJump is tried.
                CancelTween(OnTweenCompleteStay);
                var abilityToStart = m_CharacterLocomotion.GetAbility<CoreJump>();
                m_CharacterLocomotion.TryStartAbility(abilityToStart);
            }
        }
        protected override void StartTween()
        {
            base.StartTween();
            // Faster entry shortens the tween. A throttle of magnitude 0.1 gives 0.3 s, a shank
            // cling cuts that to about 0.1 s, and the path uses 90% of the result.
            float miniumumAnimationTime = animationTime - Mathf.Abs(initialMotorThrottle.magnitude);
            if (GetIsShankCling())
            {
                miniumumAnimationTime = miniumumAnimationTime * 0.33f;
            }
            // Stored before GetTweenRotation runs, because that method may negate it for shank
            // clings.
            var angle = motorThrottleRefreshAngle = GetAngle();
            tweenPosition = m_Transform
                .DOPath(GetTweenPath(angle), miniumumAnimationTime * 0.9f, PathType.CubicBezier, PathMode.Sidescroller2D, 6)
                .SetEase(Ease.OutQuad)
                .Play()
                .OnComplete(OnTweenComplete);

            tweenRotation = m_Transform
                .DORotate(GetTweenRotation(angle), miniumumAnimationTime, RotateMode.FastBeyond360)
                .SetEase(Ease.OutQuad)
                .Play();
        }
        protected override void RefreshMotorThrottle()
        {
            var adjustedAngle = motorThrottleRefreshAngle * (locomotor.IsLastInputLeftToRight ? -1 : 1);
            // Turns the velocity captured at the tween's start about z by the same signed angle
            // the body turned.
            m_CharacterLocomotion.MotorThrottle = Quaternion.Euler(0, 0, adjustedAngle) * initialMotorThrottle;
        }
        private void UpdateHookCast() {
            direction = locomotor.IsLastInputLeftToRight ? m_Transform.right : -m_Transform.right;
            // The cast starts at the body and uses the heading and down directions, with the
            // helper's four distances.
            hookCastHitInfo = patternRaycaster.HookCast(m_Transform.position, direction, -m_Transform.up, coreClingHelper.distShank, coreClingHelper.distBend, coreClingHelper.distBite, coreClingHelper.distGap);
            hookCastDirections[0] = direction;
            hookCastDirections[1] = -m_Transform.up;
            hookCastDirections[2] = -direction;
            hookCastDirections[3] = m_Transform.up;
        }
        private void OnTweenCompleteStay()
        {
            // Gravity now points into the surface clung to, taken from the hit of this cling type.
            m_CharacterLocomotion.GravityDirection = -(GetIsShankCling() ? hookCastHitInfo.HitShank : GetIsGapCling() ? hookCastHitInfo.HitGap : hookCastHitInfo.HitBite).normal;
            // Cleared only after gravity is set, because the classifiers that pick the normal read
            // these flags.
            hookCastHitInfo.Clear();
        }
        protected override void OnTweenComplete()
        {
            OnTweenComplete(OnTweenCompleteStay);
        }
    }
}
