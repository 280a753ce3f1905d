/*
 * Assembles a random character from a kit of prefab groups, placing copies at surface slots
 * supplied by a KitBashPointSpawner on the same object. Awake indexes the kit's child groups by
 * name, keeping only active items, and creates a KitBash container under the body. SpawnCharacter
 * clears that container, then picks one random prefab per part type and copies it to every
 * matching slot.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each value must equal the name of a kit group object, because InitKitBash keys groups by
/// GameObject name. A type with no matching group makes the dictionary lookup throw.
/// </summary>
public static class KitBashItemTypes
{
  public static string
    Stompers = "Stompers",
    Hips = "Hips",
    Legs = "Legs",
    Vacuums = "Vacuums",
    Thrusters = "Thrusters",
    DroneBlades = "Drone Blades",
    Eyes = "Eyes";
}

public class KitBasher : MonoBehaviour
{
  [SerializeField] private GameObject kit;
  [SerializeField] private GameObject body;

  private Dictionary<string, List<Transform>> kitItems;

  private GameObject kitBash;

  private KitBashPointSpawner spawnPointGenerator;

  private void Awake()
  {
    InitAttachedComponentRefs();
    InitKitBash();
  }

  private void InitAttachedComponentRefs()
  {
    spawnPointGenerator = GetComponent<KitBashPointSpawner>();
  }

  private void InitKitBash()
  {
    kitBash = new GameObject("KitBash");
    kitBash.transform.parent = body.transform;

    kitItems = new Dictionary<string, List<Transform>>();

    foreach (Transform items in kit.transform)
    {
      var transforms = new List<Transform>();

      foreach (Transform item in items)
      {
        if (item.gameObject.activeSelf)
        {
          transforms.Add(item);
        }
      }

      kitItems.Add(items.gameObject.name, transforms);
    }
  }

  private void ClearKitBashContainer()
  {
    foreach (Transform child in kitBash.transform)
    {
      // Destroy takes effect only at the end of the frame, so deactivating the child first keeps
      // the old parts hidden while new ones spawn in the same frame.
      child.gameObject.SetActive(false);
      Destroy(child.gameObject);
    }
  }

  private GameObject GetRandomKitItem(string type)
  {
    var transforms = kitItems[type];
    // The integer form of Random.Range excludes its upper bound, so any index it returns is valid.
    // A group with no active items yields index 0 on an empty list and throws.
    var index = Random.Range(0, transforms.Count);
    var randomItem = transforms[index].gameObject;

    return randomItem;
  }

  public void SpawnCharacter()
  {
    ClearKitBashContainer();

    SpawnKitItem(spawnPointGenerator.GetStomperHits(), GetRandomKitItem(KitBashItemTypes.Stompers), KitBashItemTypes.Stompers);
    SpawnKitItem(spawnPointGenerator.GetLegHits(), GetRandomKitItem(KitBashItemTypes.Legs), KitBashItemTypes.Legs);
    SpawnKitItem(spawnPointGenerator.GetLegHits(), GetRandomKitItem(KitBashItemTypes.Hips), KitBashItemTypes.Hips);
    SpawnKitItem(spawnPointGenerator.GetVacuumHits(), GetRandomKitItem(KitBashItemTypes.Vacuums), KitBashItemTypes.Vacuums);
    SpawnKitItem(spawnPointGenerator.GetThrusterHits(), GetRandomKitItem(KitBashItemTypes.Thrusters), KitBashItemTypes.Thrusters);
    SpawnKitItem(spawnPointGenerator.GetDroneBladeHits(), GetRandomKitItem(KitBashItemTypes.DroneBlades), KitBashItemTypes.DroneBlades);
    SpawnKitItem(spawnPointGenerator.GetEyeHits(), GetRandomKitItem(KitBashItemTypes.Eyes), KitBashItemTypes.Eyes);
  }

  private void SpawnKitItem(List<RaycastHit> hits, GameObject prefab, string type)
  {
    var container = new GameObject(type);
    container.transform.parent = kitBash.transform;

    foreach (var hit in hits)
    {
      // The copy's forward axis points along the surface normal.
      var obj = Instantiate(prefab, hit.point, Quaternion.LookRotation(hit.normal));

      ParentKitItem(obj, container);
    }
  }

  private void ParentKitItem(GameObject obj, GameObject container)
  {
    obj.transform.parent = container.transform;
    container.transform.parent = kitBash.transform;
  }
}
