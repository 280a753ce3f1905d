/*
 * Holds the ten cannon abilities, five walkers and five flies, plus the chosen one, which the
 * selection ring writes and the character manager and sidebar read.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CannonAbilitiesSO", menuName = "Renlatia/CannonAbilitiesSO", order = 0)]
public class CannonAbilitiesSO : ScriptableObject
{
    public CannonAbilitySO clawWalker;
    public CannonAbilitySO stompWalker;
    public CannonAbilitySO lightWalker;
    public CannonAbilitySO jamWalker;
    public CannonAbilitySO pickWalker;
    public CannonAbilitySO redFly;
    public CannonAbilitySO greenFly;
    public CannonAbilitySO yellowFly;
    public CannonAbilitySO blueFly;
    public CannonAbilitySO purpleFly;

    public CannonAbilitySO selectedAbility;

    /// <summary>
    /// Compares by reference, so with stompWalker selected this gives true and IsDroneSelected
    /// gives false; a selection matching none of the ten makes both false.
    /// </summary>
    public bool IsBotSelected()
    {
        return selectedAbility == clawWalker ||
               selectedAbility == stompWalker ||
               selectedAbility == lightWalker ||
               selectedAbility == jamWalker ||
               selectedAbility == pickWalker;
    }

    public bool IsDroneSelected()
    {
        return selectedAbility == yellowFly ||
               selectedAbility == blueFly ||
               selectedAbility == purpleFly ||
               selectedAbility == greenFly ||
               selectedAbility == redFly;
    }
}
