/*
 * Shows the background and the debug panel on entry and hides both on exit, without switching
 * input maps or reading input.
 */
using Prime31.StateKit;

public class DebugMenuState : SKState<UIStateMachineContext>
{
    public override void begin()
    {
        _context.ShowBackground();
        _context.Show(_machine.currentState);
    }

    public override void update(float deltaTime)
    {
    }

    public override void end()
    {
        _context.HideBackground();
        _context.Hide();
    }
}
