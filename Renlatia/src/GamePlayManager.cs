/*
 * Pauses and resumes every registered character locomotion by setting its TimeScale to 0 or 1 on
 * the pause and resume events. The list starts from the inspector and grows or shrinks as
 * characters join or drop at runtime.
 */
using System.Collections.Generic;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Events;
using UnityEngine;

public class GamePlayManager : MonoBehaviour
{
    [SerializeField] private List<UltimateCharacterLocomotion> uccCharacterLocomotions;

    private void Awake()
    {
        EventHandler.RegisterEvent(AppEvents.OnGamePause, OnGamePause);
        EventHandler.RegisterEvent(AppEvents.OnGameResume, OnGameResume);
        EventHandler.RegisterEvent<UltimateCharacterLocomotion>(AppEvents.OnPauseableJoin, OnPauseableJoin);
        EventHandler.RegisterEvent<UltimateCharacterLocomotion>(AppEvents.OnPauseableDrop, OnPauseableDrop);
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent(AppEvents.OnGamePause, OnGamePause);
        EventHandler.UnregisterEvent(AppEvents.OnGameResume, OnGameResume);
        EventHandler.UnregisterEvent<UltimateCharacterLocomotion>(AppEvents.OnPauseableJoin, OnPauseableJoin);
        EventHandler.UnregisterEvent<UltimateCharacterLocomotion>(AppEvents.OnPauseableDrop, OnPauseableDrop);
    }
    
    private void OnGamePause()
    {
        foreach (var ucclocomotion in uccCharacterLocomotions)
        {
            ucclocomotion.TimeScale = 0f;
        }
    }

    private void OnGameResume()
    {
        foreach (var ucclocomotion in uccCharacterLocomotions)
        {
            ucclocomotion.TimeScale = 1f;
        }
    }
    
    private void OnPauseableJoin(UltimateCharacterLocomotion locomotion)
    {
        // A locomotion that joins while the game is paused is not set to 0; it keeps its own
        // TimeScale until the next pause or resume event.
        uccCharacterLocomotions.Add(locomotion);
    }

    private void OnPauseableDrop(UltimateCharacterLocomotion locomotion)
    {
        // List.Remove drops only the first occurrence, so a locomotion that joined twice stays in
        // the list once.
        uccCharacterLocomotions.Remove(locomotion);
    }
}
