/*
 * Reacts to ability events by spawning, recovering or cycling controllable characters and moving
 * input focus between them. A cannon launch spawns the selected ability's prefab from the bot or
 * drone spawner, marks the passed slot as held by the new instance, then moves focus from the
 * launcher to it. Recovering a bot moves focus back to renlatiaTransform and returns the bot to
 * the pool, and a link launch moves focus to whatever the selector returns for the source.
 */
using Renlatia.Character.Abilities;
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

public class ControllableCharactersManager : MonoBehaviour
{
    [SerializeField] private CannonAbilitiesSO cannonAbilitiesSO;
    [SerializeField] private Transform renlatiaTransform;

    private ControllableCharacterSelector characterSelector;
    private ControllableCharacterSpawner botSpawner;
    private ControllableCharacterSpawner droneSpawner;

    private void Awake()
    {
        EventHandler.RegisterEvent<Transform, Vector2, ControllableCharacterSlotSO>(
            AbilityEvents.OnCannonLaunchBot, OnCannonLaunchBot
        );
        EventHandler.RegisterEvent<Transform, Vector2, ControllableCharacterSlotSO>(
            AbilityEvents.OnCannonLaunchDrone, OnCannonLaunchDrone
        );
        EventHandler.RegisterEvent<Transform>(
            AbilityEvents.OnRecoverBot, OnRecoverBot
        );
        EventHandler.RegisterEvent<Transform>(
            AbilityEvents.OnLinkLaunch, OnLinkLaunch
        );

        characterSelector = GetComponent<ControllableCharacterSelector>();
        // The two spawners are the first and second ControllableCharacterSpawner components on
        // this GameObject, so their component order decides which one spawns bots and which one
        // spawns drones.
        botSpawner = GetComponents<ControllableCharacterSpawner>()[0];
        droneSpawner = GetComponents<ControllableCharacterSpawner>()[1];
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent<Transform, Vector2, ControllableCharacterSlotSO>(
            AbilityEvents.OnCannonLaunchBot, OnCannonLaunchBot
        );
        EventHandler.UnregisterEvent<Transform, Vector2, ControllableCharacterSlotSO>(
            AbilityEvents.OnCannonLaunchDrone, OnCannonLaunchDrone
        );
        EventHandler.UnregisterEvent<Transform>(
            AbilityEvents.OnRecoverBot, OnRecoverBot
        );
        EventHandler.UnregisterEvent<Transform>(
            AbilityEvents.OnLinkLaunch, OnLinkLaunch
        );
    }

    /// <summary>
    /// Raises CharacterFocusAdd for the new target before CharacterFocusRemove for the old one,
    /// both tagged with the switch type, which HUDState reads.
    /// </summary>
    private void Swap(CharacterSwitchTypes type, Transform add, Transform remove)
    {
        EventHandler.ExecuteEvent(
            ControllableCharacterEvents.CharacterFocusAdd, add, type
        );
        EventHandler.ExecuteEvent(
            ControllableCharacterEvents.CharacterFocusRemove, remove, type
        );
    }

    private void OnCannonLaunchBot(Transform transform, Vector2 inputAngle, ControllableCharacterSlotSO controllableCharacterSlotSO)
    {
        // The prefab comes from the current selection, not from the event, so this handler spawns
        // whatever ability is selected.
        var bot = botSpawner.Spawn(transform, inputAngle, cannonAbilitiesSO.selectedAbility.prefab);

        controllableCharacterSlotSO.Use(bot);
        Swap(CharacterSwitchTypes.Bot, bot, transform);
    }

    private void OnCannonLaunchDrone(Transform transform, Vector2 inputAngle, ControllableCharacterSlotSO controllableCharacterSlotSO)
    {
        var drone = droneSpawner.Spawn(transform, inputAngle, cannonAbilitiesSO.selectedAbility.prefab);

        controllableCharacterSlotSO.Use(drone);
        Swap(CharacterSwitchTypes.Drone, drone, transform);
    }

    private void OnRecoverBot(Transform bot)
    {
        Swap(CharacterSwitchTypes.Recover, renlatiaTransform, bot);
        botSpawner.Despawn(bot);
    }

    private void OnLinkLaunch(Transform source)
    {
        var target = characterSelector.SelectNext(source);

        Swap(CharacterSwitchTypes.Swap, target, source);
    }
}
