/*
 * Moves a focus marker around the ten-slot cannon ring as the stick turns. On confirm, it writes
 * the focused ability into the shared selection and raises OnSelectedCannonAbility. Focus starts
 * on the slot holding the ability that is already selected.
 */
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

public class SelectionRing : MonoBehaviour
{
    [SerializeField] private CannonAbilitiesSO cannonAbilitiesSO;

    private RectTransform rectTransform;

    private SelectionItemModel[] selectionItems;
    private SelectionItemModel selectionItemModelInFocus;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        InitSelectionItems();
    }
    void InitSelectionItems()
    {
        // Slots sit 36 degrees apart, and their windows together span -180 to 180.
        selectionItems = new SelectionItemModel[]
        {
            new SelectionItemModel(0, 256, -90, cannonAbilitiesSO.clawWalker),
            new SelectionItemModel(155, 204, -54, cannonAbilitiesSO.stompWalker),
            new SelectionItemModel(245, 76, -18, cannonAbilitiesSO.lightWalker),
            new SelectionItemModel(243, -86, 18, cannonAbilitiesSO.jamWalker),
            new SelectionItemModel(148, -211, 54, cannonAbilitiesSO.pickWalker),
            new SelectionItemModel(0, -256, 90, cannonAbilitiesSO.redFly),
            new SelectionItemModel(-148, -211, 126, cannonAbilitiesSO.greenFly),
            new SelectionItemModel(-243, -86, 162, cannonAbilitiesSO.yellowFly),
            new SelectionItemModel(-245, 76, -162, cannonAbilitiesSO.blueFly),
            new SelectionItemModel(-155, 204, -126, cannonAbilitiesSO.purpleFly)
        };

        foreach (SelectionItemModel selectionItemModel in selectionItems)
        {
            if (selectionItemModel.Ability == cannonAbilitiesSO.selectedAbility)
            {
                selectionItemModelInFocus = selectionItemModel;

                break;
            }
        }
    }

    public void UpdateAngle(float x, float y)
    {
        // A centred stick keeps the current focus instead of picking a slot.
        if (x == 0f && y == 0f)
        {
            return;
        }

        UpdateFocusedItem(FloatUtils.InputAngle(x, y));
    }

    private void UpdateFocusedItem(float angle)
    {
        foreach (SelectionItemModel selectionItemModel in selectionItems)
        {
            // The negated angle is tested in array order and the first match wins, so a -angle of
            // 0, the shared edge of lightWalker and jamWalker, focuses lightWalker; with no match
            // the focus is left unchanged.
            if (selectionItemModel.IsInRange(-angle))
            {
                selectionItemModelInFocus = selectionItemModel;

                break;
            }
        }

        rectTransform.localPosition = selectionItemModelInFocus.Position;
    }

    public void UpdateSelectedCannonAbilitySO()
    {
        // The shared asset is updated before the event fires, so Sidebar reads the new value.
        cannonAbilitiesSO.selectedAbility = selectionItemModelInFocus.Ability;
        
        EventHandler.ExecuteEvent(ScriptableObjectEvents.OnSelectedCannonAbility, selectionItemModelInFocus.Ability);
    }
}
