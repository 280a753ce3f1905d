/*
 * Icon text and unlock flag shared by cannon abilities and character slots.
 */
using UnityEngine;

public class UnlockableSO : ScriptableObject
{
    public string IconText;
    public bool IsUnlocked;
}
