/// <summary>
/// From Chips, UIPrevMenu moves right to Inventory.
/// </summary>
public class ChipsMenuState : AbstractResumeGameMenuState
{
    public override void begin()
    {
        base.begin();
    }

    public override void update(float deltaTime)
    {
        base.update(deltaTime);
        // This runs after the base check, so a resume pressed in the same frame changes state
        // first, and this check is skipped once this state has ended.
        if (_machine.currentState == this) ProcessAdvanceableInput();
    }

    public override void end()
    {
        base.end();
    }
    
    private void ProcessAdvanceableInput()
    {
        if (_context.playerInput.GetButtonDown(RewiredConsts.Action.UIPrevMenu))
        {
            _machine.changeState<InventoryMenuState>();
        }
    }
}
