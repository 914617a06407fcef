/*
 * Shows the diamond total in a text field, refreshing it from the data manager's Diamond value on
 * Start and on each OnDiamondChange event; OnDestroy removes that handler. PlayDiamondAddEffect
 * pulses this object's scale and counts the text up to the new total, and setting
 * ForceUpdateByAnimation keeps change events from overwriting that count.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView {
	public class CNBDiamondIconView : MonoBehaviour {
		[SerializeField]
		private Text m_DiamondText;

		[SerializeField]
		private Transform m_UI;

		public bool ForceUpdateByAnimation;

		private void Start() {
			DisplayDiamondText(Singleton<CNBData.CNBDataMananger>.Instance.Diamond);
			Singleton<CNBData.CNBDataMananger>.Instance.OnDiamondChange += UpdateDiamondUI;
		}

		private void OnDestroy() {
			Singleton<CNBData.CNBDataMananger>.Instance.OnDiamondChange -= UpdateDiamondUI;
		}

		private void UpdateDiamondUI() {
			if (ForceUpdateByAnimation) {
				return;
			}

			DisplayDiamondText(Singleton<CNBData.CNBDataMananger>.Instance.Diamond);
		}

		public void PlayDiamondAddEffect(int increasedDiamond) {
			if (m_UI == null) {
				DisplayDiamondText(Singleton<CNBData.CNBDataMananger>.Instance.Diamond);
				return;
			}

			// Grows to 1.2 in 0.2 s, holds one second, then returns to 1 in 0.1 s, ignoring
			// Time.timeScale.
			DOTween.Sequence().Append(transform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.Linear))
				.Append(transform.DOScale(Vector3.one, 0.1f).SetDelay(1).SetEase(Ease.Linear)).SetUpdate(true);

			StartCoroutine(ShowDiamondValueIncreaseEffect(increasedDiamond));
		}

		IEnumerator ShowDiamondValueIncreaseEffect(int increasedDiamond) {
			yield return new WaitForSeconds(0.2f);
			float duration = 0.8f;

			float time = 0;
			// Diamond already includes the gain, so the count starts at the total minus it:
			// Diamond 150 with increase 50 counts 100 to 150 over 0.8 s, truncating each step.
			float currentDiamond = Singleton<CNBData.CNBDataMananger>.Instance.Diamond - increasedDiamond;
			float targetDiamond = Singleton<CNBData.CNBDataMananger>.Instance.Diamond;
			while (time < duration) {
				int diamonds = (int)Mathf.Lerp(currentDiamond, targetDiamond, time / duration);
				DisplayDiamondText(diamonds);
				yield return null;
				time += Time.deltaTime;
			}

			DisplayDiamondText(Singleton<CNBData.CNBDataMananger>.Instance.Diamond);
		}

		private void DisplayDiamondText(int curDiamond) {
			m_DiamondText.text = string.Format("{0}", curDiamond);
		}
	}
}
