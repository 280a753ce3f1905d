/// <summary>
/// A single shared instance of each UI state, registered by UIManager and compared by reference
/// against the machine's current and previous states.
/// </summary>
public static class UIStatesModel
{
    public static HUDState HUDState = new HUDState();
    public static MainMenuState MainMenuState = new MainMenuState();
    public static CannonMenuState CannonMenuState = new CannonMenuState();
    public static PauseMenuState PauseMenuState = new PauseMenuState();
    public static MapMenuState MapMenuState = new MapMenuState();
    public static ChipsMenuState ChipsMenuState = new ChipsMenuState();
    public static InventoryMenuState InventoryMenuState = new InventoryMenuState();
    public static DebugMenuState DebugMenuState = new DebugMenuState();
}
