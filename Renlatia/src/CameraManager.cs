/*
 * Keeps ProCamera2D's target list in step with character focus events. A newly focused character
 * is added once as a camera target, and a character losing focus is removed. Recover and Swap
 * switches use a 2-unit vertical offset; other switch types use 0.2.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using Renlatia.Character.Abilities;
using Opsive.UltimateCharacterController.Events;

public class CameraManager : MonoBehaviour
{
    [SerializeField] ProCamera2D proCamera2D;

    private Vector2 targetOffsetRenlatia = new Vector2(0, 2);
    private Vector2 targetOffsetControllableCharacter = new Vector2(0, 0.2f);

    private void Awake()
    {
        EventHandler.RegisterEvent<Transform, CharacterSwitchTypes>(
            ControllableCharacterEvents.CharacterFocusAdd,
            OnCharacterFocusAdd
        );

        EventHandler.RegisterEvent<Transform, CharacterSwitchTypes>(
            ControllableCharacterEvents.CharacterFocusRemove,
            OnCharacterFocusRemove
        );
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent<Transform, CharacterSwitchTypes>(
            ControllableCharacterEvents.CharacterFocusAdd,
            OnCharacterFocusAdd
        );

        EventHandler.UnregisterEvent<Transform, CharacterSwitchTypes>(
            ControllableCharacterEvents.CharacterFocusRemove,
            OnCharacterFocusRemove
        );
    }

    private void OnCharacterFocusAdd(Transform transform, CharacterSwitchTypes type)
    {
        // The null check stops a transform that is already tracked from being added a second time.
        if (proCamera2D.GetCameraTarget(transform) == null)
        {
            bool isRenlatia = type == CharacterSwitchTypes.Recover || type == CharacterSwitchTypes.Swap;
            Vector2 offset = isRenlatia ? targetOffsetRenlatia : targetOffsetControllableCharacter;

            // Full horizontal and vertical influence, a duration of 0, and the offset chosen
            // above.
            proCamera2D.AddCameraTarget(transform, 1, 1, 0, offset);
        }
    }

    private void OnCharacterFocusRemove(Transform transform, CharacterSwitchTypes type)
    {
        // Removes the target for any switch type, unlike the selector, which drops characters only
        // on Recover.
        proCamera2D.RemoveCameraTarget(transform, 0);
    }
}
