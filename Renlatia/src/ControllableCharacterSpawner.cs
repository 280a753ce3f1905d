/*
 * Takes a character prefab from the object pool at a launching transform, pushes it along the
 * input direction, and returns it to the pool on despawn.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Game;
using UnityEngine;

public class ControllableCharacterSpawner : MonoBehaviour
{
    [SerializeField] private Transform container;
    
    public Transform Spawn(Transform source, Vector2 inputAngle, GameObject prefab)
    {
        var instance = ObjectPool.Instantiate(
            prefab,
            source.position + source.up * 0.25f,
            source.rotation,
            container
        );

        instance.GetComponentInChildren<StepDirector>().ReparentSourcesInGlobalSpace();
        // The 2D input becomes a force scaled by 0.33, so an input of (1, 0) pushes with (0.33, 0,
        // 0).
        instance.GetComponent<UltimateCharacterLocomotion>().AddForce(inputAngle * 0.33f, 1, false, true);

        return instance.transform;
    }

    public void Despawn(Transform source)
    {
        source.GetComponentInChildren<StepDirector>().ReparentSourcesInLocalSpace();
        ObjectPool.Destroy(source.gameObject);
    }
}
