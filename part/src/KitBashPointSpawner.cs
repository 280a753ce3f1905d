/*
 * Probes a character collider with a fixed pattern of inward rays around a centroid and sorts the
 * hits into placement slots for each kind of kit part. Awake builds thirty probe directions and
 * casts each one once: a base ring of ten, plus copies raised and lowered by one unit. The hit
 * list is therefore fixed after Awake, and the Get methods only filter it. In debug mode every hit
 * normal is drawn each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class KitBashPointSpawner : MonoBehaviour
{
  private float unit = 1;
  private float unitHalf;
  private float unitQuarter;

  [SerializeField] private float normalScaler = 0.1f;
  [SerializeField] private bool isDebug = true;
  [SerializeField] private Transform centroid;

  private Vector3 directionFrontRight = new Vector3(1, 0, 1);
  private Vector3 directionBackRight = new Vector3(-1, 0, 1);
  private Vector3 directionBackLeft = new Vector3(-1, 0, -1);
  private Vector3 directionFrontLeft = new Vector3(1, 0, -1);

  private LayerMask mask;

  private List<Vector3> circumferenceDirections;
  private List<Vector3> upperDirections;
  private List<Vector3> lowerDirections;
  private List<List<Vector3>> directionsSets;

  private List<RaycastHit> hits;

  private void Awake()
  {
    // With unit at 1, unitHalf is 0.5, so the upper and lower bands accept hit heights strictly
    // between 0 and ±0.5.
    unitHalf = unit / 2f;
    unitQuarter = unit / 4f;

    mask = LayerMask.GetMask("Character");

    InitDirectionSets();
    InitHits();
  }

  private void Update()
  {
    if (isDebug)
    {
      foreach (var hit in hits)
      {
        // Normals that are exactly up, right or forward are drawn green, red or blue. Equals needs
        // an exact match, so slanted surfaces stay cyan.
        var color = Color.cyan;

        if (hit.normal.Equals(Vector3.up))
        {
          color = Color.green;
        }
        else if (hit.normal.Equals(Vector3.right))
        {
          color = Color.red;
        }
        else if (hit.normal.Equals(Vector3.forward))
        {
          color = Color.blue;
        }

        Debug.DrawRay(hit.point + centroid.position, hit.normal * normalScaler, color);
      }
    }
  }

  private bool IsZeroX(Vector3 vector) => vector.x == 0;

  private bool IsZeroY(Vector3 vector) => vector.y == 0;

  private bool IsZeroZ(Vector3 vector) => vector.z == 0;

  private bool IsLower(Vector3 vector) => vector.y < 0 && vector.y > -unitHalf;

  private bool IsUpper(Vector3 vector) => vector.y > 0 && vector.y < unitHalf;

  /// <summary>
  /// A missed ray gives a default hit at the origin with a zero normal, and every filter below
  /// rejects it.
  /// </summary>
  public List<RaycastHit> GetStomperHits()
  {
    return hits.FindAll(item =>
    {
      return item.normal.Equals(Vector3.down);
    });
  }

  public List<RaycastHit> GetLegHits()
  {
    return hits.FindAll(item =>
    {
      // Leg slots lie in the lower band and off both the x and z axes, for example a hit at (0.3,
      // -0.2, 0.3).
      return IsLower(item.point) && !IsZeroX(item.point) && !IsZeroZ(item.point);
    });
  }

  public List<RaycastHit> GetVacuumHits()
  {
    return hits.FindAll(item =>
    {
      // Vacuum slots lie on the z axis at zero height, such as (0, 0, 0.5).
      return IsZeroX(item.point) && IsZeroY(item.point) && Mathf.Abs(item.point.z) > 0f;
    });
  }

  public List<RaycastHit> GetThrusterHits()
  {
    return hits.FindAll(item =>
    {
      return Mathf.Abs(item.point.x) > 0f && IsZeroY(item.point) && Mathf.Abs(item.point.z) > 0f;
    });
  }

  public List<RaycastHit> GetDroneBladeHits()
  {
    return hits.FindAll(item =>
    {
      // Applies the leg rule to the upper band.
      return IsUpper(item.point) && !IsZeroX(item.point) && !IsZeroZ(item.point);
    });
  }

  public List<RaycastHit> GetEyeHits()
  {
    return hits.FindAll(item =>
    {
      return item.normal.Equals(Vector3.right);
    });
  }

  private void InitDirectionSets()
  {
    // Ten base probes: up, then eight horizontal points whose diagonals are left unnormalized at a
    // length of about 1.41, then down.
    circumferenceDirections = new List<Vector3>();
    circumferenceDirections.Add(Vector3.up);
    circumferenceDirections.Add(Vector3.forward);
    circumferenceDirections.Add(directionFrontRight);
    circumferenceDirections.Add(Vector3.right);
    circumferenceDirections.Add(directionBackRight);
    circumferenceDirections.Add(Vector3.back);
    circumferenceDirections.Add(directionBackLeft);
    circumferenceDirections.Add(Vector3.left);
    circumferenceDirections.Add(directionFrontLeft);
    circumferenceDirections.Add(Vector3.down);

    upperDirections = GenerateDirectionSet(Vector3.up);
    lowerDirections = GenerateDirectionSet(Vector3.down);

    directionsSets = new List<List<Vector3>>();
    directionsSets.Add(circumferenceDirections);
    directionsSets.Add(upperDirections);
    directionsSets.Add(lowerDirections);
  }

  private void InitHits()
  {
    hits = new List<RaycastHit>();

    foreach (var directions in directionsSets)
    {
      foreach (var vector in directions)
      {
        var normal = vector;
        // Each ray starts at the centroid plus the direction and points back toward the centroid,
        // so a ray from (1, 0, 1) travels along (-1, 0, -1).
        var point = centroid.position + vector;
        var hit = RaycastUtils.CastRay(point, -normal, mask);

        hits.Add(hit);
      }
    }
  }

  /// <summary>
  /// Offsets every base direction, so with Vector3.up the ring rises one unit and the up probe
  /// becomes (0, 2, 0).
  /// </summary>
  private List<Vector3> GenerateDirectionSet(Vector3 offset)
  {
    var directions = new List<Vector3>();

    foreach (Vector3 direction in circumferenceDirections)
    {
      directions.Add(direction + offset);
    }

    return directions;
  }
}
