/// <summary>
/// String keys for Opsive's EventHandler, grouped into static classes by the area that raises or
/// listens to them, with each value spelled the same as its field name. A listener and a raiser
/// meet only when they pass the same key, the same generic argument types and the same scope (one
/// GameObject, or global). For example, Locomotor raises OnLocalHorizontalDirectionChange on the
/// character's GameObject with a bool, and AnimationDirector registers a bool handler on that same
/// object.
/// </summary>
public static class AbilityEvents
{
    public static string OnColliderTriggerEnter = "OnColliderTriggerEnter";
    public static string OnColliderTriggerStay = "OnColliderTriggerStay";
    public static string OnColliderTriggerExit = "OnColliderTriggerExit";

    public static string OnChargeJumpStart = "OnChargeJumpStart";
    public static string OnChargeJumpStop = "OnChargeJumpStop";

    public static string OnCoreJumpStart = "OnCoreJumpStart";
    public static string OnCoreJumpStop = "OnCoreJumpStop";

    /// <summary>
    /// Raised only when the horizontal direction flips; true means the newest horizontal input
    /// points right.
    /// </summary>
    public static string OnLocalHorizontalDirectionChange = "OnLocalHorizontalDirectionChange";

    public static string OnDroneStart = "OnDroneStart";
    public static string OnDroneStop = "OnDroneStop";

    public static string OnGlideStart = "OnGlideStart";
    public static string OnGlideStop = "OnGlideStop";

    public static string OnCannonStart = "OnCannonStart";
    /// <summary>
    /// Both launch events are registered by RecoverBot globally with a Transform, a Vector2 and a
    /// ControllableCharacterSlotSO, so raisers must pass those three arguments in that order.
    /// </summary>
    public static string OnCannonLaunchBot = "OnCannonLaunchBot";
    public static string OnCannonLaunchDrone = "OnCannonLaunchDrone";

    public static string OnCannonStop = "OnCannonStop";

    public static string OnLinkStart = "OnLinkStart";
    public static string OnLinkLaunch = "OnLinkLaunch";
    public static string OnLinkStop = "OnLinkStop";

    public static string OnArcSlashStart = "OnArcSlashStart";
    public static string OnArcSlashStop = "OnArcSlashStop";
    public static string OnArcBlastStart = "OnArcBlastStart";
    public static string OnArcBlastStop = "OnArcBlastStop";

    public static string OnRecoverBot = "OnRecoverBot";
}

public static class AppEvents
{
    public static string OnGamePause = "OnGamePause";
    public static string OnGameResume = "OnGameResume";

    /// <summary>
    /// Locomotor raises these globally with its UltimateCharacterLocomotion, join on enable and
    /// drop on disable.
    /// </summary>
    public static string OnPauseableJoin = "OnPauseableJoin";
    public static string OnPauseableDrop = "OnPauseableDrop";
}

public static class ControllableCharacterEvents
{
    /// <summary>
    /// Focus events carry the character's Transform and a CharacterSwitchTypes; the camera, the
    /// selector and the orb all listen globally.
    /// </summary>
    public static string CharacterFocusAdd = "CharacterFocusAdd";
    public static string CharacterFocusRemove = "CharacterFocusRemove";
}

public static class OpsiveEvents
{
    public static string OnAnimatorJump = "OnAnimatorJump";
    public static string OnCharacterGrounded = "OnCharacterGrounded";

    /// <summary>
    /// Locomotor raises this on the character's GameObject with false to pause gameplay input and
    /// true to resume it.
    /// </summary>
    public static string OnEnableGameplayInput = "OnEnableGameplayInput";

    public static string OnJumpAbilityReleaseHold = "OnJumpAbilityReleaseHold";
    public static string OnJumpAbilityRepeatedJump = "OnJumpAbilityRepeatedJump";
}

public static class ScriptableObjectEvents
{
    public static string OnSelectedCannonAbility = "OnSelectedCannonAbility";
}
