/*
 * Switches to UI input and shows the background and main menu panel on entry, reads no input
 * itself, and hides both on exit.
 */
using Prime31.StateKit;

public class MainMenuState : SKState<UIStateMachineContext>
{
    public override void begin()
    {
        _context.ActivateUIInput();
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
