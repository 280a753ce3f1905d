/// <summary>
/// Opened by PauseStart from the HUD; all behaviour comes from the base class.
/// </summary>
public class PauseMenuState : AbstractResumeGameMenuState
{
    public override void begin()
    {
        base.begin();
    }

    public override void update(float deltaTime)
    {
        base.update(deltaTime);
    }

    public override void end()
    {
        base.end();
    }
}
