using UnityEngine;

/// <summary>
/// Radial cannon menu: the stick moves the focus ring, and UISelectFocused commits the choice.
/// </summary>
public class CannonMenuPanel : AbstractPanel
{
    [SerializeField] private CursorContainer cursorContainer;
    [SerializeField] private SelectionRing selectionRing;
    
    private void Update()
    {
        // Runs even during the fade-out; playerInput stays null until the panel is first
        // activated, and nothing is read until then.
        if (playerInput == null) return;
        ProcessAxisInput();
        ProcessButtonInput();
    }
    
    private void ProcessAxisInput()
    {
        var horizontal = playerInput.GetAxis(RewiredConsts.Action.UIHorizontal);
        var vertical = playerInput.GetAxis(RewiredConsts.Action.UIVertical);

        cursorContainer.UpdateAngle(horizontal, vertical);
        selectionRing.UpdateAngle(horizontal, vertical);
    }
    
    private void ProcessButtonInput()
    {
        // Only the selected ability changes here; closing the menu is left to the state's resume
        // input.
        var isSelectFocused = playerInput.GetButtonDown(RewiredConsts.Action.UISelectFocused);
        
        if (isSelectFocused)
        {
            selectionRing.UpdateSelectedCannonAbilitySO();
        }
    }

    protected override void TransitionIn()
    {
        base.TransitionIn();
    }
    
    protected override void TransitionOut()
    {
        base.TransitionOut();
    }
}
