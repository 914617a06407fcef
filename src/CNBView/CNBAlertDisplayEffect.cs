/*
 * Plays pop-up entry and exit animations: a dim mask fades while the container bounces in scale.
 * All tweens use SetUpdate(true), so they run while Time.timeScale is 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CNBView
{
	public class CNBAlertDisplayEffect
	{
		public static void PlayAppearAnimation(Image mask, Transform container, Action completeHandler = null)
		{
			// With a null container, nothing animates and completeHandler is never called.
			if (container == null)
				return;

			if (mask != null)
			{
				// The mask's configured alpha is the fade target, so the mask fades from 0 back up
				// to that alpha in 0.25 s.
				float transparency = mask.color.a;
				mask.color = new Color(mask.color.r, mask.color.g, mask.color.b, 0);
				mask.DOFade(transparency, 0.25f).SetUpdate(true);
			}

			container.gameObject.SetActive(true);

            // The container scales from 0.5 up to 1.2 in about 0.133 s, then settles to 1.0 in
            // about 0.117 s.
            container.localScale = new Vector2(0.5f, 0.5f);

            DOTween.Sequence()
                    .Append(container.DOScale(1.2f, 0.13333334f))
                    .Append(container.DOScale(1.0f, 0.11666667f))
                    .SetUpdate(true)
                    .OnComplete(() =>
            {
                if (completeHandler != null)
                {
                    completeHandler();
                }
            });
		}

		public static void PlayDisappearAnimation(Image mask, Transform container, Action completeHandler = null)
		{

			// An inactive or hidden container returns early without calling completeHandler.
			if (container == null || !container.gameObject.activeSelf || !container.gameObject.activeInHierarchy)
				return;

			if (mask != null)
			{
				mask.DOFade(0, 0.21666667f).SetUpdate(true);
            }

            // The container overshoots to 1.2, then shrinks linearly to 0; it is left active at
            // scale 0, and the handler fires when that scale sequence ends.
            DOTween.Sequence()
                   .Append(container.DOScale(1.2f, 0.13333334f))
                   .Append(container.DOScale(0, 0.083333336f).SetEase(Ease.Linear))
                   .SetUpdate(true)
                   .OnComplete(() =>
           {
               if (completeHandler != null)
               {
                   completeHandler();
               }
           });
		}
    }
}
