/*
 * Shared context for the UI states. It owns the player's Rewired input and switches between the
 * gameplay and UI input map categories after a delay. It fades the menu background and shows or
 * hides the one panel whose GameObject name matches the current state. Show and Hide both act on
 * activePanel, so a state's Hide must run before the next Show replaces it.
 */
using System.Collections.Generic;
using DG.Tweening;
using Prime31.StateKit;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class UIStateMachineContext : MonoBehaviour
{
    [SerializeField] private Image menuBackground;
    [SerializeField] private AbstractPanel activePanel;
    [SerializeField] private List<AbstractPanel> panels;

    public Player playerInput;

    /// <summary>
    /// The same 0.2 seconds that each panel's fade uses.
    /// </summary>
    private float transitionTime = 0.2f;
    private Tween inputSwitch;

    private void Awake()
    {
        playerInput = ReInput.players.GetPlayer("Player");
    }

    public void ActivateUIInput()
    {
        // The old map category is turned off at once and the new one only after the transition, so
        // a press made during a fade reaches neither map. A newer switch kills the pending one.
        playerInput.controllers.maps.SetMapsEnabled(false, RewiredConsts.Category.Default);
        inputSwitch.Kill();
        inputSwitch = DOVirtual.DelayedCall(transitionTime, () =>
        {
            playerInput.controllers.maps.SetMapsEnabled(true, RewiredConsts.Category.UI);
        }).Play();
    }

    public void ActivateGameplayInput()
    {
        playerInput.controllers.maps.SetMapsEnabled(false, RewiredConsts.Category.UI);
        inputSwitch.Kill();
        inputSwitch = DOVirtual.DelayedCall(transitionTime, () =>
        {
            playerInput.controllers.maps.SetMapsEnabled(true, RewiredConsts.Category.Default);
        }).Play();
    }

    public void HideBackground()
    {
        // From(1) makes the fade start fully opaque, and the image is switched off only once the
        // fade completes.
        menuBackground.DOFade(0, transitionTime).From(1).Play()
            .OnComplete(OnHideBackgroundComplete);
    }

    private void HideActivePanel()
    {
        activePanel.Deactivate();
    }

    public void ShowBackground()
    {
        // Activated before the fade so that a background switched off by HideBackground becomes
        // visible again.
        menuBackground.gameObject.SetActive(true);
        menuBackground.DOFade(1, transitionTime).From(0).Play();
    }

    private void ShowActivePanel()
    {
        activePanel.Activate(playerInput);
    }

    public void Hide()
    {
        HideActivePanel();
    }

    public void Show(SKState<UIStateMachineContext> currentState)
    {
        UpdateActivePanel(currentState);
        ShowActivePanel();
    }

    private void UpdateActivePanel(SKState<UIStateMachineContext> currentState)
    {
        var panel = panels.Find(panel => panel.gameObject.transform.name.Equals(currentState.ToString()));

        // When no panel is named after the state, the previous panel stays active and Show
        // activates it again.
        if (panel != null)
        {
            activePanel = panel;
        }
    }

    private void OnHideBackgroundComplete()
    {
        menuBackground.gameObject.SetActive(false);
    }
}
