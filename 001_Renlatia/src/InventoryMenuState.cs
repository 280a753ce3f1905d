/// <summary>
/// Inventory sits between Chips (40, left) and Map (41, right).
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
        if (_machine.currentState == this) ProcessAdvanceableInput();
    }

    public override void end()
    {
        base.end();
    }

    private void ProcessAdvanceableInput()
    {
        var rb = _context.playerInput.GetButtonDown(41);
        var lb = _context.playerInput.GetButtonDown(40);
        
        // When both buttons are pressed in the same frame, right wins.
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
