/*
 * Holds the distances used for clinging and tests whether the body fits at a surface hit. The
 * constructor halves every distance and the body diameter only when groundToBodyOffset is exactly
 * 0.25; any other value keeps the defaults.
 */
using UnityEngine;

public class CoreClingHelper
{
    private int mask;

    public float distShank = 0.75f;
    public float distBend = 1f;
    public float distBite = 0.75f;
    public float distGap = 0.5f;

    public float offsetBiteClingMin = 0.25f;
    public float offsetBiteClingMax = 1.5f;
    public float offsetGapCling = 1.6f;

    private float bodyDiameter = 0.7f;

    public CoreClingHelper(float groundToBodyOffset, int mask)
    {
        this.mask = mask;

        if(groundToBodyOffset != 0.25f)
        {
            return;
        }

        // Player is 50% size
        distShank *= 0.5f;
        distBend *= 0.5f;
        distBite *= 0.5f;
        distGap *= 0.5f;

        offsetBiteClingMin *= 0.5f;
        offsetBiteClingMax *= 0.5f;
        offsetGapCling *= 0.5f;

        bodyDiameter *= 0.5f;
    }

    public bool GetHasFit(RaycastHit hit)
    {
        // Casts from the hit point along the surface normal for one body diameter on the mask; any
        // hit means there is no room, so it returns false.
        return !Physics.Raycast(hit.point, hit.normal, out _, bodyDiameter, mask);
    }
}
