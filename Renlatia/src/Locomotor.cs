/*
 * Wraps the character's UltimateCharacterLocomotion, its handler and PlayerInput with helpers that
 * abilities call. Each frame it reads both axes and tracks the last horizontal direction, raising
 * OnLocalHorizontalDirectionChange on the character whenever that direction flips. It also keeps
 * the last input where both axes were nonzero. Enabling and disabling announce the character to
 * pause listeners. Pause and ResumeGameplayInput set a flag and raise OnEnableGameplayInput on the
 * character. The remaining methods clear velocity or gravity, set the time scale, or switch input
 * off.
 */
using Opsive.UltimateCharacterController.Events;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Input;
using Opsive.UltimateCharacterController.Character.MovingPlatforms;
using UnityEngine;

/// <summary>
/// Provides heavier helper methods on top of the existing UCC scripts.
/// </summary>
public class Locomotor : MonoBehaviour
{
    private UltimateCharacterLocomotion m_CharacterLocomotion;
    private UltimateCharacterLocomotionHandler m_CharacterLocomotionHandler;

    [SerializeField] public float groundToBodyOffset = 0.5f;

    public PlayerInput playerInput;

    private Vector2 lastNonZeroInput;
    /// <summary>
    /// Starts false, meaning left, so the first rightward input raises a change event and the first
    /// leftward input does not.
    /// </summary>
    private bool isLastInputLeftToRight;
    private bool isCharacterGameplayPaused;

    public Vector2 LastNonZeroInput { get => lastNonZeroInput; }
    public bool IsLastInputLeftToRight { get => isLastInputLeftToRight; }
    public bool IsCharacterGameplayPaused { get => isCharacterGameplayPaused; }

    private void Awake()
    {
        m_CharacterLocomotion = GetComponent<UltimateCharacterLocomotion>();
        m_CharacterLocomotionHandler = GetComponent<UltimateCharacterLocomotionHandler>();
        playerInput = m_CharacterLocomotion.GetComponent<PlayerInput>();
    }

    private void OnEnable()
    {
        EventHandler.ExecuteEvent(AppEvents.OnPauseableJoin, m_CharacterLocomotion);
    }

    private void OnDisable()
    {
        EventHandler.ExecuteEvent(AppEvents.OnPauseableDrop, m_CharacterLocomotion);
    }

    private void Update()
    {
        float horizontalInput = playerInput.GetAxis("Horizontal");
        float verticalInput = playerInput.GetAxis("Vertical");

        UpdateLastInputLeftToRight(horizontalInput);
        UpdateLastNonZeroInput(horizontalInput, verticalInput);
    }

    public bool GetHasHorizontalInput()
    {
        return playerInput.GetAxis("Horizontal") != 0;
    }

    public bool GetHasVerticalInput()
    {
        return playerInput.GetAxis("Vertical") != 0;
    }

    public float GetPlayerInputAngle()
    {
        return FloatUtils.InputAngle(
            playerInput.GetAxis("Horizontal"),
            playerInput.GetAxis("Vertical")
        );
    }

    public void ClearVelocity()
    {
        m_CharacterLocomotion.Velocity = new Vector3(0, 0, 0);
    }

    public void ClearAccumulatedGravity()
    {
        m_CharacterLocomotion.GravityForce = 0;
    }

    /// <summary>
    /// Disables the input components themselves rather than raising the gameplay-input event;
    /// nothing in this class re-enables them.
    /// </summary>
    public void ForceDisableInput()
    {
        playerInput.enabled = false;
        m_CharacterLocomotionHandler.enabled = false;
    }

    public void PauseGameplayInput()
    {
        isCharacterGameplayPaused = true;
        // Raised on the character's object only; the flag lets other code ask whether this
        // character's gameplay input is paused.
        EventHandler.ExecuteEvent(m_CharacterLocomotion.gameObject, OpsiveEvents.OnEnableGameplayInput, false);
    }

    public void ResumeGameplayInput()
    {
        isCharacterGameplayPaused = false;
        EventHandler.ExecuteEvent(m_CharacterLocomotion.gameObject, OpsiveEvents.OnEnableGameplayInput, true);
    }

    public void ResetTimeScale()
    {
        // 1 is normal speed; ShiftTimeScale sets any other value directly.
        m_CharacterLocomotion.TimeScale = 1;
    }

    public void ShiftTimeScale(float timeScale)
    {
        m_CharacterLocomotion.TimeScale = timeScale;
    }

    private void UpdateLastInputLeftToRight(float horizontalInput)
    {
        // Only need to preserve values on horizontal
        // 0 can imply both 'stop' and 'up/down'
        if (!GetHasHorizontalInput())
        {
            return;
        }

        // Example: the last direction was right (true) and the input is -0.5, so the new value is
        // false, it differs from the cached one, and the event fires with false.
        bool cachedInput = isLastInputLeftToRight;
        isLastInputLeftToRight = horizontalInput > 0;

        if (cachedInput == isLastInputLeftToRight)
        {
            return;
        }

        EventHandler.ExecuteEvent(m_CharacterLocomotion.gameObject, AbilityEvents.OnLocalHorizontalDirectionChange, isLastInputLeftToRight);
    }

    private void UpdateLastNonZeroInput(float horizontalInput, float verticalInput)
    {
        // Both axes must be nonzero, so (1, 0) or (0, 1) leaves the stored value unchanged while
        // (0.7, 0.7) replaces it.
        if (!GetHasHorizontalInput())
        {
            return;
        }

        if (!GetHasVerticalInput())
        {
            return;
        }

        lastNonZeroInput = new Vector2(horizontalInput, verticalInput);

    }
}
