/*
 * Fades a panel's CanvasGroup in over 0.2 seconds when activated and out over 0.2 seconds when
 * deactivated, switching the GameObject off only after the fade-out finishes.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;

public class AbstractPanel : MonoBehaviour
{
    protected Player playerInput;
    protected CanvasGroup canvasGroup;
    private Tween transitionOut;
    
    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
    }
    
    public void Activate(Player playerInput)
    {
        this.playerInput = playerInput;
        
        // Activating first lets Awake run on a panel that starts inactive, so canvasGroup is set
        // and alpha is 0 before the fade-in begins.
        gameObject.SetActive(true);
        TransitionIn();
    }

    public void Deactivate()
    {
        TransitionOut();
    }
    
    protected virtual void TransitionIn()
    {
        transitionOut.Kill();
        canvasGroup.DOFade(1, 0.2f).Play();
    }

    /// <summary>
    /// A TransitionIn started before this fade ends kills it, so the OnComplete deactivation does
    /// not run.
    /// </summary>
    protected virtual void TransitionOut()
    {
        transitionOut = canvasGroup.DOFade(0, 0.2f).Play().OnComplete(OnTransitionOutComplete);
    }

    protected virtual void OnTransitionOutComplete()
    {
        gameObject.SetActive(false);
    }
}
