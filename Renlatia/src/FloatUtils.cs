/*
 * Converts an x/y pair into its angle in degrees; for example, (0, 1) gives 90.
 */
using UnityEngine;

public static class FloatUtils 
{
    public static float InputAngle(float x, float y) => Mathf.Atan2(y, x) * Mathf.Rad2Deg;

}
