/*
 * Animates a popup: on Start it fades this object's Image to 0.7 alpha and pops the container from
 * zero scale through 1.1 and 0.9 to 1, then invokes FinishStartAnim. QuitWindowAni fades the mask
 * out and, if the container is active, shrinks it to zero, hides it and runs the callback;
 * otherwise the callback runs at once. Every tween here ignores Time.timeScale.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView {
	/// <summary>
	/// 弹窗动画
	/// </summary>
	public class CNBWindowAnimation : MonoBehaviour {
		[SerializeField]
		private Transform container;

		[HideInInspector]
		public Action FinishStartAnim;

		private void Start()
		{
			GetComponent<Image> ().DOFade(0.7f, 0.5f).SetUpdate(true);

			container.gameObject.SetActive (true);
			DOTween.Sequence ()
				.Append (container.DOScale (0f, 0.1f).SetEase(Ease.InOutQuad).From())
				.Append (container.DOScale (new Vector3(1.1f, 1.1f, 1f), 0.1f).SetEase(Ease.InOutQuad))
				.Append (container.DOScale (new Vector3 (0.9f, 0.9f, 1f), 0.1f).SetEase(Ease.InOutQuad))
				.Append (container.DOScale (Vector3.one, 0.2f).SetEase(Ease.InOutQuad))
				.SetUpdate (true)
				.AppendCallback(()=> {
					if (this.FinishStartAnim != null)
					{
						this.FinishStartAnim();
					}
				});
		}

		public void QuitWindowAni(Action action = null, bool needHideMask = true)
		{
			// HideMask gets null, so the caller's action follows the container animation rather
			// than the fade.
			HideMask (null,needHideMask);
			if (container.gameObject.activeSelf) {
					DOTween.Sequence ()
						.Append (container.DOScale (0.9f, 0.1f).SetEase(Ease.InOutQuad))
						.Append (container.DOScale (1.1f, 0.1f).SetEase(Ease.InOutQuad))
						.Append (container.DOScale (0f, 0.2f).SetEase(Ease.InOutQuad))
						.AppendCallback (() => {
							container.gameObject.SetActive (false);
							if (action != null) {
									action ();
							}
						})
						.SetUpdate (true);
			} else {
				if (action != null) {
						action ();
				}
			}
		}

		public void HideMask(Action action = null, bool needHideMask = true)
		{
			if(needHideMask){
				GetComponent<Image> ().DOFade(0, 0.3f).SetUpdate(true).OnComplete (() => {
					if (action != null) {
						action ();
					}
				});
			}
		}

	}
}
