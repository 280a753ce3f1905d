/*
 * An unlockable cannon ability carrying the prefab its launch spawns.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CannonAbilitySO", menuName = "Renlatia/CannonAbilitySO", order = 0)]
public class CannonAbilitySO : UnlockableSO
{
    public GameObject prefab;
}
