/*
 * Builds the UI state machine with the context on this GameObject, starting in HUDState and
 * registering the seven menu states, then advances it every frame.
 */
using Prime31.StateKit;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    private SKStateMachine<UIStateMachineContext> machine;

    /// <summary>
    /// This is done in Start so that the context's Awake has already fetched playerInput.
    /// </summary>
    private void Start()
    {
        var context = GetComponent<UIStateMachineContext>();
        machine = new SKStateMachine<UIStateMachineContext>(context, UIStatesModel.HUDState);

        machine.addState(UIStatesModel.MainMenuState);
        machine.addState(UIStatesModel.CannonMenuState);
        machine.addState(UIStatesModel.PauseMenuState);
        machine.addState(UIStatesModel.MapMenuState);
        machine.addState(UIStatesModel.ChipsMenuState);
        machine.addState(UIStatesModel.InventoryMenuState);
        machine.addState(UIStatesModel.DebugMenuState);
    }
    
    private void Update()
    {
        machine.update(Time.deltaTime);
    }
}
