/*
 * Sets its label to its ability's icon text once, in Awake.
 */
using TMPro;
using UnityEngine;

public class SelectionItem : MonoBehaviour
{
    [SerializeField] private CannonAbilitySO cannonAbilitySO;
    [SerializeField] private TextMeshProUGUI textIconLabel;
    
    private void Awake()
    {
        textIconLabel.text = cannonAbilitySO.IconText;
    }
}
