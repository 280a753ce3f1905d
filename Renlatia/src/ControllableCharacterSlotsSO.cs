/*
 * Groups the alpha, beta and prod slots and reports whether any or all unlocked ones are free. It
 * hands out the first free one in that order, unlocks slots one at a time and frees the one held
 * by a given transform. Disabling the asset frees every slot.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ControllableCharacterSlotsSO", menuName = "Renlatia/ControllableCharacterSlotsSO", order = 0)]
public class ControllableCharacterSlotsSO : ScriptableObject
{
    public ControllableCharacterSlotSO alpha;
    public ControllableCharacterSlotSO beta;
    public ControllableCharacterSlotSO prod;

    List<ControllableCharacterSlotSO> slots;

    private void OnEnable()
    {
        slots = new List<ControllableCharacterSlotSO>
        {
            alpha,
            beta,
            prod
        };
    }

    private void OnDisable()
    {
        ResetAvailability();
    }

    public bool HasAvailableSlot()
    {
        return alpha.IsUseable() || beta.IsUseable() || prod.IsUseable();
    }

    public bool HasAllSlotsAvailable()
    {
        int numUnlocked = slots.FindAll(controllableCharacterSlotSO => controllableCharacterSlotSO.IsUnlocked).Count;
        int numAvailable = slots.FindAll(controllableCharacterSlotSO => controllableCharacterSlotSO.IsUseable()).Count;

        // A usable slot is always unlocked, so equal counts mean no unlocked slot is in use: two
        // unlocked with one in use gives 2 against 1, false, and none unlocked gives 0 against 0,
        // true.
        return numUnlocked == numAvailable;
    }

    public ControllableCharacterSlotSO GetAvailableSlot()
    {
        return slots.Find(controllableCharacterSlotSO => controllableCharacterSlotSO.IsUseable());
    }

    public void Unlock()
    {
        var slot = slots.Find(slot => slot.IsUnlocked == false);

        slot.IsUnlocked = true;
    }

    public void Release(Transform target)
    {
        var slot = slots.Find(slot => slot.IsUsing(target));

        slot.Unuse();
    }

    private void ResetAvailability()
    {
        if (slots != null)
        {
            slots.ForEach(controllableCharacterSlotSO => { controllableCharacterSlotSO.Unuse(); });
        }
    }
}
