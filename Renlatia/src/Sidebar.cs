/*
 * Keeps a label showing the icon text of the selected cannon ability, set in Awake and refreshed
 * on each OnSelectedCannonAbility event.
 */
using Opsive.UltimateCharacterController.Events;
using TMPro;
using UnityEngine;

public class Sidebar : MonoBehaviour
{
    [SerializeField] private CannonAbilitiesSO cannonAbilitiesSO;
    [SerializeField] private TextMeshProUGUI iconText;

    private void Awake()
    {
        UpdateLabel();
        
        EventHandler.RegisterEvent<CannonAbilitySO>(ScriptableObjectEvents.OnSelectedCannonAbility, OnSelectedCannonAbility);
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent<CannonAbilitySO>(ScriptableObjectEvents.OnSelectedCannonAbility, OnSelectedCannonAbility);
    }

    private void UpdateLabel()
    {
        iconText.text = cannonAbilitiesSO.selectedAbility.IconText;
    }
    
    /// <summary>
    /// The ability argument is ignored; the label is read back from the shared asset, which
    /// SelectionRing updates before it raises the event.
    /// </summary>
    private void OnSelectedCannonAbility(CannonAbilitySO ability)
    {
        UpdateLabel();
    }
}
