/*
 * Returns the midpoint of pos1 and pos2 shifted by the cross product of their normalized direction
 * with rhs, times offset. The shift equals offset only when rhs is a unit vector perpendicular to
 * the segment.
 */
using UnityEngine;

public static class VectorUtils
{
    public static Vector3 PerpendicularOffsetPoint(Vector3 pos1, Vector3 pos2, Vector3 rhs, float offset)
    {
        Vector3 relativeUpVector = Vector3.Cross((pos2 - pos1).normalized, rhs);
        Vector3 position = (pos1 + pos2) / 2 + relativeUpVector * offset;
        return position;
    }
}
