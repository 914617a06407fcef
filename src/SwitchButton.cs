/*
 * On/off toggle for UGUI. Awake looks up three child images; the On background is a horizontal
 * fill (full when on, empty when off) and the knob sits at the right or left edge. A click flips
 * the state with a 0.25 s tween and raises StatusUpdateEvent. ConfigUI applies the sprites at once
 * but waits one frame before sizing and placing the knob, which stays hidden at zero scale until
 * then.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using System.Collections;
using System.Diagnostics;

[ExecuteInEditMode]
public class SwitchButton : MonoBehaviour, IPointerClickHandler {
    [SerializeField]
    Sprite m_BackgroundSpriteOn;
    [SerializeField]
    Sprite m_BackgroundSpriteOff;
    [SerializeField]
    Sprite m_ToggleSprite;

    [SerializeField]
    Vector2 m_toggerSize;
    [SerializeField]
    bool m_IsOn;

    RectTransform   m_RectTransform;

    public event SwitchButtonStatusUpdate StatusUpdateEvent;

    Image   m_BackgroundImageOn;
    Image   m_BackgroundImageOff;
    Image   m_ToggleImage;
    RectTransform   m_ToggleRectTransform;

    void Awake()
    {
        m_RectTransform = transform.GetComponent<RectTransform>();

        // Children with exactly these names must exist, otherwise Find returns null and Awake
        // throws.
        m_BackgroundImageOff = transform.Find("_BackgroundImageOff").GetComponent<Image>();
        m_BackgroundImageOn = transform.Find("_BackgroundImageOn").GetComponent<Image>();
        m_ToggleImage = transform.Find("_ToggleImage").GetComponent<Image>();
        m_ToggleRectTransform = m_ToggleImage.GetComponent<RectTransform>();
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(ConfigUI());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG is defined, and it does
    /// nothing in play mode.
    /// </summary>
    [Conditional("DEBUG")]
    void UpdateUIWhenEditMode()
    {
        if (Application.isPlaying) return;

        StartCoroutine(ConfigUI());
    }

    IEnumerator ConfigUI()
    {
        //ConfigUI
        m_BackgroundImageOff.sprite = m_BackgroundSpriteOff;

        m_BackgroundImageOn.sprite      = m_BackgroundSpriteOn;
        m_BackgroundImageOn.type        = Image.Type.Filled;
        m_BackgroundImageOn.fillMethod  = Image.FillMethod.Horizontal;
        m_BackgroundImageOn.fillOrigin  = 0;
        m_BackgroundImageOn.fillAmount  = m_IsOn ? 1 : 0;

        m_ToggleImage.sprite        = m_ToggleSprite;
        m_ToggleRectTransform.localScale = Vector3.zero;

        // The knob stays at zero scale until the next frame, when its size and position are
        // applied.
        yield return null;

        m_ToggleRectTransform.localScale = Vector3.one;
        m_ToggleRectTransform.sizeDelta = m_toggerSize;
        
        // Offset from the centre: a sizeDelta.x of 100 with a knob width of 40 gives +30 when on
        // and -30 when off.
        float offset = m_IsOn ? (m_RectTransform.sizeDelta.x - m_toggerSize.x) * 0.5f : -(m_RectTransform.sizeDelta.x - m_toggerSize.x) * 0.5f;

        m_ToggleRectTransform.localPosition = new Vector2(offset, 0);
    }

    /// <summary>
    /// Sets the state without animating and without raising StatusUpdateEvent. A switch animation
    /// still running is stopped, so it does not end on the old state.
    /// </summary>
    public void ConfigSwitcher(bool isOn)
    {
        m_IsOn = isOn;
        m_ToggleRectTransform.DOKill();
        m_BackgroundImageOn.DOKill();
        StartCoroutine(ConfigUI());
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SwitchStatus(!m_IsOn);
    }

    public void SwitchStatus(bool isOn, bool animated = true)
    {
        // Returns early without raising the event when the state is unchanged.
        if (m_IsOn == isOn) return;

        m_IsOn = isOn;

        // Passing animated = false still goes through tweens, but with zero duration.
        float duration = animated ? 0.25f : 0;

        float offset = m_IsOn ? (m_RectTransform.sizeDelta.x - m_toggerSize.x) * 0.5f : -(m_RectTransform.sizeDelta.x - m_toggerSize.x) * 0.5f;

        float fillAmount = m_IsOn ? 1 : 0;
        m_ToggleRectTransform.DOLocalMoveX(offset, duration);
        m_BackgroundImageOn.DOFillAmount(fillAmount, duration);
        // Raised at once, before the tweens finish.
        if (StatusUpdateEvent != null)
        {
            StatusUpdateEvent(m_IsOn);
        }
    }

}
