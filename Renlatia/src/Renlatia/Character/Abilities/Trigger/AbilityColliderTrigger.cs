/*
 * Relays Unity's trigger enter, stay and exit callbacks for this GameObject's collider as global
 * events, passing that collider as the source and the other one as the target. Listeners such as
 * Bash compare the source with their own collider reference to tell which trigger fired.
 */
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

namespace Renlatia.Character.Abilities.Trigger
{
    public class AbilityColliderTrigger : MonoBehaviour
    {
        private Collider sourceCollider;

        public void Awake()
        {
            // Cached once; without a Collider on this GameObject, GetComponent returns null and
            // events carry a null source.
            sourceCollider = gameObject.GetComponent<Collider>();
        }

        private void OnTriggerEnter(Collider targetCollider)
        {
            EventHandler.ExecuteEvent(AbilityEvents.OnColliderTriggerEnter, sourceCollider, targetCollider);
        }

        private void OnTriggerStay(Collider targetCollider)
        {
            EventHandler.ExecuteEvent(AbilityEvents.OnColliderTriggerStay, sourceCollider, targetCollider);
        }

        private void OnTriggerExit(Collider targetCollider)
        {
            EventHandler.ExecuteEvent(AbilityEvents.OnColliderTriggerExit, sourceCollider, targetCollider);
        }
    }
}
