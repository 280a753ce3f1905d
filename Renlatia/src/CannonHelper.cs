/*
 * Decides whether a cannon use must be refused, based on two scriptable objects. It is refused
 * only when a bot or drone ability is selected and no controllable-character slot is free. For
 * example, bot selected with every slot taken gives true, drone selected with a free slot gives
 * false, and neither selected always gives false.
 */
using UnityEngine;

public class CannonHelper
{
    private CannonAbilitiesSO cannonAbilitiesSO;
    private ControllableCharacterSlotsSO controllableCharacterSlotsSO;

    public CannonHelper(
        CannonAbilitiesSO cannonAbilitiesSO,
        ControllableCharacterSlotsSO controllableCharacterSlotsSO)
    {
        this.cannonAbilitiesSO = cannonAbilitiesSO;
        this.controllableCharacterSlotsSO = controllableCharacterSlotsSO;
    }

    public bool IsInvalidAbilityUse()
    {
        return
            HasInvalidSlotAvailability();
    }

    private bool HasInvalidSlotAvailability()
    {
        bool isBotSelectedCurr = cannonAbilitiesSO.IsBotSelected();
        bool isDroneSelectedCurr = cannonAbilitiesSO.IsDroneSelected();
        bool isInvalidSelectedAbility = isBotSelectedCurr || isDroneSelectedCurr;

        bool hasAvailableSlots = controllableCharacterSlotsSO.HasAvailableSlot();

        return isInvalidSelectedAbility && !hasAvailableSlots;
    }
}
