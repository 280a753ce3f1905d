/*
 * Keeps a TextMeshPro label showing the IconText of the ability selected in a ScriptableObject.
 * The label is read once in Awake and again each time the OnSelectedCannonAbility event fires, and
 * OnDestroy unregisters that handler.
 */
using Opsive.UltimateCharacterController.Events;
using TMPro;
using UnityEngine;
public class HUDBar : MonoBehaviour
{
    [SerializeField] private CannonAbilitiesSO cannonAbilitiesSO;
    [SerializeField] private TextMeshProUGUI iconText;

    private void Awake() {
        UpdateLabel();
        EventHandler.RegisterEvent<CannonAbilitySO>(ScriptableObjectEvents.OnSelectedCannonAbility, OnSelectedCannonAbility);
    }

    private void OnDestroy() {
        EventHandler.UnregisterEvent<CannonAbilitySO>(ScriptableObjectEvents.OnSelectedCannonAbility, OnSelectedCannonAbility);
    }

    private void UpdateLabel() {
        iconText.text = cannonAbilitiesSO.selectedAbility.IconText;
    }

    /// <summary>
    /// The event's ability argument is ignored, because the label is re-read from
    /// cannonAbilitiesSO.selectedAbility.
    /// </summary>
    private void OnSelectedCannonAbility(CannonAbilitySO ability) {
        UpdateLabel();
    }
}
