/*
 * Gameplay HUD state. On entry it turns on gameplay input, shows the HUD panel and hides the menu
 * background. Each frame it opens the cannon, map or pause menu and raises OnGamePause. It listens
 * for focus changes only while current, so it can block the cannon long press after a bot or drone
 * launch.
 */
using Renlatia.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using Prime31.StateKit;
using UnityEngine;

public class HUDState : SKState<UIStateMachineContext>
{
    /// <summary>
    /// Reset on each begin; a Bot or Drone focus switch sets it to true, and any other switch type
    /// sets it to false.
    /// </summary>
    private bool isIgnoreSpawnPause;

    public override void begin()
    {
        isIgnoreSpawnPause = false;
        
        _context.ActivateGameplayInput();
        _context.Show(_machine.currentState);
        _context.HideBackground();

        EventHandler.RegisterEvent<Transform, CharacterSwitchTypes>(
            ControllableCharacterEvents.CharacterFocusAdd, OnCharacterFocusAdd
        );
    }

    public override void update(float deltaTime)
    {
        ProcessInput();
    }

    public override void end()
    {
        _context.Hide();
        
        EventHandler.UnregisterEvent<Transform, CharacterSwitchTypes>(
            ControllableCharacterEvents.CharacterFocusAdd, OnCharacterFocusAdd
        );
    }
    
    private void ProcessInput()
    {
        // Needs a long press rather than a tap, and the press is ignored while isIgnoreSpawnPause
        // is set.
        var cannonButton = _context.playerInput.GetButtonLongPress(RewiredConsts.Action.PauseCannon) && !isIgnoreSpawnPause;
        var mapButton = _context.playerInput.GetButtonDown(RewiredConsts.Action.PauseSelect);
        var pauseButton = _context.playerInput.GetButtonDown(RewiredConsts.Action.PauseStart);

        if (cannonButton)
        {
            _machine.changeState<CannonMenuState>();
        }
        else if (mapButton)
        {
            _machine.changeState<MapMenuState>();
        }
        else if (pauseButton)
        {
            _machine.changeState<PauseMenuState>();
        }

        // One pause event however many buttons were pressed; the if/else order makes cannon win
        // over map, and map over pause.
        if (cannonButton || mapButton || pauseButton)
        {
            EventHandler.ExecuteEvent(AppEvents.OnGamePause);
        }
    }
    
    private void OnCharacterFocusAdd(Transform transform, CharacterSwitchTypes type)
    {
        isIgnoreSpawnPause = type is CharacterSwitchTypes.Bot or CharacterSwitchTypes.Drone;
    }
}
