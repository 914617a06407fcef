using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays its sprite frames on the object's Image at FPS frames a second. Each frame shown raises
/// frameAnimationIsPlayingEvent with true and the frame's number; a play that does not loop
/// raises it once more with false when it ends.
/// </summary>
public class UGUISpriteAnimation : MonoBehaviour
{
    public List<Sprite> SpriteFrames = new List<Sprite>();
    public float FPS = 30f;
    public bool Loop;

    public event Action<bool, int> frameAnimationIsPlayingEvent;

    private int m_Frame;
    private float m_FrameTime;
    private bool m_Playing;

    /// <summary>Plays again from the first frame.</summary>
    public void Rewind()
    {
        m_Frame = 0;
        m_FrameTime = 0f;
        m_Playing = true;
        ShowFrame();
    }

    private void Update()
    {
        if (!m_Playing)
        {
            return;
        }
        m_FrameTime += Time.deltaTime;
        while (m_Playing && m_FrameTime >= 1f / FPS)
        {
            m_FrameTime -= 1f / FPS;
            m_Frame++;
            if (m_Frame >= SpriteFrames.Count && Loop)
            {
                m_Frame = 0;
            }
            if (m_Frame >= SpriteFrames.Count)
            {
                m_Playing = false;
                if (frameAnimationIsPlayingEvent != null)
                {
                    frameAnimationIsPlayingEvent(false, m_Frame - 1);
                }
                return;
            }
            ShowFrame();
        }
    }

    private void ShowFrame()
    {
        Image image = GetComponent<Image>();
        if (image != null && m_Frame < SpriteFrames.Count)
        {
            image.sprite = SpriteFrames[m_Frame];
        }
        if (frameAnimationIsPlayingEvent != null)
        {
            frameAnimationIsPlayingEvent(true, m_Frame);
        }
    }
}
