/*
 * Tap ability that runs alongside others and only announces its lifetime: starting raises
 * OnArcSlashStart and stopping raises OnArcSlashStop on the character's GameObject, so any effect
 * comes from listeners to those events. Releasing the button ends it, which raises the stop event.
 */
using Opsive.UltimateCharacterController.Events;
using UnityEngine;
namespace Renlatia.Character.Abilities.Mobility
{
    using Opsive.UltimateCharacterController.Character.Abilities;

    [DefaultInputName("ArcSlash"),
     DefaultStartType(AbilityStartType.Tap),
     DefaultStopType(AbilityStopType.ButtonUp),
     DefaultUseRootMotionPosition(AbilityBoolOverride.False), DefaultUseRootMotionRotation(AbilityBoolOverride.False)]
    public class ArcSlash : BaseAbility
    {
        public override bool IsConcurrent => true;

        public override void Awake()
        {
            base.Awake();
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            EventHandler.ExecuteEvent(AbilityEvents.OnArcSlashStart, m_GameObject);
        }

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            EventHandler.ExecuteEvent(AbilityEvents.OnArcSlashStop, m_GameObject);
        }
    }
}
