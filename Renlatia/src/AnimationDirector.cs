/*
 * Turns a character's horizontal direction changes into look-direction updates for three visual
 * parts. Awake caches the antenna, eye and hips directors from the child at "Visuals/Shell" and
 * registers a bool handler for OnLocalHorizontalDirectionChange on the character's own GameObject.
 * OnDestroy removes that handler with the same key and type.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

public class AnimationDirector : MonoBehaviour
{
    private UltimateCharacterLocomotion m_CharacterLocomotion;

    private AntennaDirector antennaDirector;
    private EyeDirector eyeDirector;
    private HipsDirector hipsDirector;

    private void Awake()
    {
        m_CharacterLocomotion = GetComponent<UltimateCharacterLocomotion>();

        // The child path is required; if "Visuals/Shell" is missing, shellTransform is null and
        // Awake throws before the event is registered.
        Transform shellTransform = gameObject.transform.Find("Visuals/Shell");
        antennaDirector = shellTransform.gameObject.GetComponent<AntennaDirector>();
        eyeDirector = shellTransform.gameObject.GetComponent<EyeDirector>();
        hipsDirector = shellTransform.gameObject.GetComponent<HipsDirector>();

        // The handler is registered on this character's GameObject rather than globally, so
        // direction changes from other characters do not reach it.
        EventHandler.RegisterEvent<bool>(
            m_CharacterLocomotion.gameObject,
            AbilityEvents.OnLocalHorizontalDirectionChange,
            OnLocalHorizontalDirectionChange);
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent<bool>(
            m_CharacterLocomotion.gameObject,
            AbilityEvents.OnLocalHorizontalDirectionChange,
            OnLocalHorizontalDirectionChange);
    }

    private void UpdateLeftToRight()
    {
        antennaDirector.LookToLocalRight();
        eyeDirector.LookToLocalRight();
        hipsDirector.LookToLocalRight();
    }

    private void UpdateRightToLeft()
    {
        antennaDirector.LookToLocalLeft();
        eyeDirector.LookToLocalLeft();
        hipsDirector.LookToLocalLeft();
    }

    /// <summary>
    /// Locomotor raises the event only when the direction actually flips, so each call switches all
    /// three parts once and never repeats the same side.
    /// </summary>
    private void OnLocalHorizontalDirectionChange(bool isRight)
    {
        if (isRight)
        {
            UpdateLeftToRight();
        }
        else
        {
            UpdateRightToLeft();
        }
    }
}
