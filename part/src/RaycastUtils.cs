/*
 * Casts an unlimited-range masked ray and returns its hit, or the default value on a miss.
 */
using UnityEngine;

public class RaycastUtils : MonoBehaviour
{
  public static RaycastHit CastRay(Vector3 point, Vector3 direction, LayerMask mask)
  {
    RaycastHit hit;

    Physics.Raycast(point, direction, out hit, Mathf.Infinity, mask);

    return hit;
  }
}
