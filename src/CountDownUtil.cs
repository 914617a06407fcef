using System;
using UnityEngine;

/// <summary>
/// Counts whole seconds down on unscaled time: OnCountDown each second with the seconds left,
/// then OnCountDownFinish once, when none are left.
/// </summary>
public class CountDownUtil : MonoBehaviour
{
    public event Action<long> OnCountDown;
    public event Action OnCountDownFinish;

    private long m_RemainTime;
    private float m_SecondElapsed;
    private bool m_Running;

    /// <summary>Starts, or starts again, from that many seconds; the finish handler may call it.</summary>
    public void StartCountDown(long seconds)
    {
        m_RemainTime = Math.Max(0, seconds);
        m_SecondElapsed = 0f;
        m_Running = true;
    }

    public void StopCountDown()
    {
        m_Running = false;
    }

    public void SetRemainTime(long seconds)
    {
        m_RemainTime = Math.Max(0, seconds);
    }

    /// <summary>The seconds left; 0 once the count has finished.</summary>
    public long GetRemainTime()
    {
        return m_RemainTime;
    }

    private void Update()
    {
        if (!m_Running)
        {
            return;
        }
        if (m_RemainTime > 0)
        {
            m_SecondElapsed += Time.unscaledDeltaTime;
            if (m_SecondElapsed < 1f)
            {
                return;
            }
            m_SecondElapsed -= 1f;
            m_RemainTime--;
            if (OnCountDown != null)
            {
                OnCountDown(m_RemainTime);
            }
        }
        if (m_RemainTime <= 0 && m_Running)
        {
            m_Running = false;
            if (OnCountDownFinish != null)
            {
                OnCountDownFinish();
            }
        }
    }
}
