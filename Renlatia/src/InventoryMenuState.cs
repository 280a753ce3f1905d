/// <summary>
/// Inventory sits between Chips (UINextMenu, left) and Map (UIPrevMenu, right).
/// </summary>
public class InventoryMenuState : AbstractResumeGameMenuState
{
    public override void begin()
    {
        base.begin();
    }

    public override void update(float deltaTime)
    {
        base.update(deltaTime);
        // Runs after the base resume check and only if that check left this state current, so a
        // resume wins over a menu move in the same frame.
        if (_machine.currentState == this) ProcessAdvanceableInput();
    }

    public override void end()
    {
        base.end();
    }

    private void ProcessAdvanceableInput()
    {
        var rb = _context.playerInput.GetButtonDown(RewiredConsts.Action.UIPrevMenu);
        var lb = _context.playerInput.GetButtonDown(RewiredConsts.Action.UINextMenu);
        
        // If both buttons are pressed in one frame, UIPrevMenu wins and Map opens.
        if (rb)
        {
            _machine.changeState<MapMenuState>();
        }
        else if (lb)
        {
            _machine.changeState<ChipsMenuState>();
        }
    }
}
