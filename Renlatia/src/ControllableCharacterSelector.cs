/*
 * Keeps the ordered list of characters the player can cycle through, with Renlatia's transform
 * always first. Focus-add events append a character once. Focus-remove events drop it only on a
 * Recover switch and never drop Renlatia. SelectNext walks the list in insertion order and wraps
 * to the start.
 */
using Renlatia.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using System.Collections.Generic;
using UnityEngine;

public class ControllableCharacterSelector : MonoBehaviour
{
    [SerializeField] Transform renlatiaTransform;

    private List<Transform> targets;

    private void Awake()
    {
        targets = new List<Transform> { renlatiaTransform };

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

    /// <summary>
    /// True only when some character besides the first one is in the list.
    /// </summary>
    public bool IsSelectable()
    {
        return targets.Count > 1;
    }

    public Transform SelectNext(Transform current)
    {
        // Example with [R, A, B]: current B gives index 3, which equals Count, so it wraps to R. A
        // current that is not listed gives IndexOf -1, so index 0 returns R.
        int index = targets.IndexOf(current) + 1;
        if (index == targets.Count)
        {
            index = 0;
        }

        return targets[index];
    }

    private void OnCharacterFocusAdd(Transform transform, CharacterSwitchTypes type)
    {
        if (!targets.Contains(transform))
        {
            targets.Add(transform);
        }
    }

    private void OnCharacterFocusRemove(Transform transform, CharacterSwitchTypes type)
    {
        // Removals from Swap or any other switch type keep the character in the rotation.
        if (targets.Contains(transform) && transform != renlatiaTransform && type == CharacterSwitchTypes.Recover)
        {
            targets.Remove(transform);
        }
    }
}
