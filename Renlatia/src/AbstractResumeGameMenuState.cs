/*
 * Shared behaviour for the in-game menus: on entry it switches to UI input and shows the panel for
 * the current state, and each frame it returns to the HUD and raises OnGameResume when a resume or
 * cancel button is pressed.
 */
using Opsive.UltimateCharacterController.Events;
using Prime31.StateKit;

public class AbstractResumeGameMenuState : SKState<UIStateMachineContext>
{
    public override void begin()
    {
        _context.ActivateUIInput();

        _context.Show(_machine.currentState);

        // The background fades in only when the menu opens from the HUD; moving between menus
        // leaves it as it is, and HUDState hides it again.
        if (GetIsShowBackground())
        {
            _context.ShowBackground();
        }
    }

    public override void update(float deltaTime)
    {
        ProcessResumableInput();
    }

    public override void end()
    {
        _context.Hide();
    }

    private bool GetIsShowBackground()
    {
        return _machine.previousState == UIStatesModel.HUDState;
    }
    
    private bool GetIsResumableSelectState()
    {
        var isMapState = _machine.currentState == UIStatesModel.MapMenuState;
        var isChipsState = _machine.currentState == UIStatesModel.ChipsMenuState;
        var isInventoryState = _machine.currentState == UIStatesModel.InventoryMenuState;

        return isMapState || isChipsState || isInventoryState;
    }

    private void ProcessResumableInput()
    {
        var isCircleTap = _context.playerInput.GetButtonDown(RewiredConsts.Action.UIResumeStart);
        var isSelectButtonTap = _context.playerInput.GetButtonDown(RewiredConsts.Action.UIResumeSelect);
        var isResumableSelect = GetIsResumableSelectState();

        // UIResumeStart and UICancel resume from every menu, but UIResumeSelect only resumes from
        // Map, Chips or Inventory.
        var isResumable = isCircleTap || (isSelectButtonTap && isResumableSelect);
        var isCancel = _context.playerInput.GetButtonDown(RewiredConsts.Action.UICancel);
        
        if (isResumable || isCancel)
        {
            _machine.changeState<HUDState>();
            EventHandler.ExecuteEvent(AppEvents.OnGameResume);
        }
    }
}
