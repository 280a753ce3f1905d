using UnityEngine;

/// <summary>
/// Interface to provide common functionality to the hit info objects.
/// </summary>
internal interface IPatternCastHitInfo
{
    /// <summary>
    /// Reset shared by every hit info type behind this interface.
    /// </summary>
    void Clear();
}
