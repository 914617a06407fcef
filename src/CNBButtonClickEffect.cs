using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

public class CNBButtonClickEffect : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
    /// <summary>
    /// This event is raised when button up
    /// </summary>
    public Action OnClick;

    /// <summary>
    /// Set by a press and cleared when the pointer leaves the button, which cancels the press.
    /// </summary>
    private bool m_IsPressed;

    #region Interface Methods

    /// <summary>
    /// Pressing shrinks to 0.9; leaving or releasing grows back to 1.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        m_IsPressed = true;
        PlayZoomOutAnimation();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_IsPressed = false;
        PlayZoomInAnimation();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release after the pointer has left the button does not click.
        if (!m_IsPressed)
            return;
        // OnClick fires after the grow-back animation ends, not on release itself.
        PlayZoomInAnimation(() =>
        {
            if (OnClick != null)
            {
                OnClick();
            }
        });
    }

    #endregion

    #region Animation

    private void PlayZoomInAnimation(Action completeHandler = null)
    {
        // Already at full scale means no prior press, so a release or exit without a press does
        // nothing and OnClick does not fire.
        if (transform.localScale.x == 1)
            return;

        // Snaps to 0.9 first so the grow always starts from the same scale.
        transform.DOScale(0.9f, 0);
        transform.DOScale(1f, 0.15f).SetUpdate(true)
        .OnComplete(() =>
        {
            if (completeHandler != null)
            {
                completeHandler();
            }
        });
    }

    private void PlayZoomOutAnimation(Action completeHandler = null)
    {
        transform.DOScale(1f, 0);
        transform.DOScale(0.9f, 0.15f).SetUpdate(true)
        .OnComplete(() =>
        {
            if (completeHandler != null)
            {
                completeHandler();
            }
        });
    }

	#endregion
}
