/*
 * A slot that can hold one spawned character: it is usable only while unlocked and free, and it
 * remembers which transform holds it until Unuse clears both.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ControllableCharacterSlotSO", menuName = "Renlatia/ControllableCharacterSlotSO", order = 0)]
public class ControllableCharacterSlotSO : UnlockableSO
{
    private bool isInUse;
    private Transform transform;

    public bool IsUseable()
    {
        return IsUnlocked && !isInUse;
    }

    public bool IsUsing(Transform target)
    {
        return transform == target;
    }

    public void Use(Transform target)
    {
        transform = target;
        isInUse = true;
    }

    public void Unuse()
    {
        isInUse = false;
        transform = null;
    }
}
