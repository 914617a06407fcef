/*
 * Base popup built from a mask Image on this object and a scaled container. A subclass calls
 * OnAwake to cache the Image, then OnStart to fade it in and pop the container open. Close shrinks
 * the container and fades the mask, destroying the object when the fade ends; Dismiss plays the
 * same animations but only hides. Each finished animation invokes its optional callback field.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
	/// <summary>
	/// 弹窗基类
	/// </summary>
	public class CNBWindowBase : MonoBehaviour
	{
		[SerializeField]
		private Transform container;

		/// <summary>
		/// 显示动画结束回调
		/// </summary>
		[HideInInspector]
		public Action AfterShowAnim;
		[HideInInspector]
		public Action AfterDismissAnim;
		[HideInInspector]
		public Action AfterMaskHideAnim;
		[HideInInspector]
		public Action AfterCloseAnim;

		private Image mask;

		/// <summary>
		/// Until this runs mask is null and every mask fade, including the destroy in CloseMask, is
		/// skipped.
		/// </summary>
		protected void OnAwake()
		{
			mask = GetComponent<Image> ();
		}

		protected void OnStart()
		{
			ShowMask ();
			ShowContainer ();
		}

		public void ShowMask()
		{
			if (mask != null) {
				mask.DOFade(0.7f, 0.4f).SetUpdate(true);
			}
		}

		public void ShowContainer()
		{
			container.gameObject.SetActive (true);
			// From() makes the first step grow from zero scale to the container's current scale.
			DOTween.Sequence ()
				.Append (container.DOScale (0f, 0.1f).SetEase(Ease.InOutQuad).From())
				.Append (container.DOScale (1.1f, 0.08f).SetEase(Ease.InOutQuad))
				.Append (container.DOScale (0.9f, 0.08f).SetEase(Ease.InOutQuad))
				.Append (container.DOScale (Vector3.one, 0.08f).SetEase(Ease.InOutQuad))
				.SetUpdate (true)
				.AppendCallback(()=> {
					if (this.AfterShowAnim != null)
					{
						this.AfterShowAnim();
					}
				});
		}

		public void CloseContainer(bool destroy = true)
		{
			if (container.gameObject.activeSelf) {
				DOTween.Sequence ()
					.Append (container.DOScale (0.9f, 0.08f).SetEase(Ease.InOutQuad))
					.Append (container.DOScale (1.1f, 0.08f).SetEase(Ease.InOutQuad))
					.Append (container.DOScale (1f, 0.08f).SetEase(Ease.InOutQuad))
					.Append (container.DOScale (0f, 0.1f).SetEase(Ease.InOutQuad))
					.AppendCallback (() => {

						if (this.AfterDismissAnim != null)
						{
							this.AfterDismissAnim();
						}

						container.gameObject.SetActive (false);

						// With no mask, CloseMask never destroys the object, so the container
						// animation does it here when destroy is true.
						if (mask == null && destroy) {
							Destroy (this.gameObject);
						}
					})
					.SetUpdate (true);
			}
		}

		public void HideMask()
		{
			if (mask != null) {
				mask.DOFade (0f, 0.34f).SetUpdate(true).OnComplete (() => {
					if (this.AfterMaskHideAnim != null)
					{
						this.AfterMaskHideAnim();
					}
				});
			}
		}

		public void CloseMask()
		{
			if (mask != null) {
				mask.DOFade (0f, 0.34f).SetUpdate(true).OnComplete (() => {
					if (this.AfterCloseAnim != null)
					{
						this.AfterCloseAnim();
					}
					Destroy (this.gameObject);
				});
			}
		}

		public void Close()
		{
			CloseContainer ();
			CloseMask ();
		}

		public void Dismiss()
		{
			CloseContainer (false);
			HideMask ();
		}
	}
}
