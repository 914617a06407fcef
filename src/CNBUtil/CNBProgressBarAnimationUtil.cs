/*
 * Resets an Image's fill to zero, tweens it to full over the given time on scaled time, then
 * invokes the optional callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBUtil
{
    public static class CNBProgressBarAnimationUtil
    {
        public static void ProgressAnimation(Image img, float time, Action afterFinish = null)
        {
            img.fillAmount = 0;
            Sequence seq = DOTween.Sequence();
            seq.Append(
                DOTween.To(() => img.fillAmount, x => { img.fillAmount = x; }, 1, time)
            );
            seq.AppendCallback(()=>{
                afterFinish?.Invoke();
            });
        }
    }

}
