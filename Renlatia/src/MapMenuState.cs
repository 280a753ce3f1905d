/// <summary>
/// From Map, UINextMenu moves left to Inventory.
/// </summary>
public class MapMenuState : AbstractResumeGameMenuState
{
    public override void begin()
    {
        base.begin();
    }

    public override void update(float deltaTime)
    {
        base.update(deltaTime);
        // Runs after the base resume check in the same frame, unless that check left this state.
        if (_machine.currentState == this) ProcessAdvanceableInput();
    }

    public override void end()
    {
        base.end();
    }

    private void ProcessAdvanceableInput()
    {
        if (_context.playerInput.GetButtonDown(RewiredConsts.Action.UINextMenu))
        {
            _machine.changeState<InventoryMenuState>();
        }
    }
}
