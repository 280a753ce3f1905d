using UnityEngine;

/// <summary>
/// Radial cannon menu: the stick moves the focus ring, and button 16 commits the choice.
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
        var horizontal = playerInput.GetAxis(22);
        var vertical = playerInput.GetAxis(23);

        cursorContainer.UpdateAngle(horizontal, vertical);
        selectionRing.UpdateAngle(horizontal, vertical);
    }
    
    private void ProcessButtonInput()
    {
        // Only the selected ability changes here; closing the menu is left to the state's resume
        // input.
        var isResumable = playerInput.GetButtonDown(16);
        
        if (isResumable)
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
