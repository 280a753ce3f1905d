/// <summary>
/// The cannon menu state; each step only calls the shared resume-menu behaviour.
/// </summary>
public class CannonMenuState : AbstractResumeGameMenuState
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
