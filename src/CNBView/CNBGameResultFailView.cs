/*
 * Runs the failure screen shown when a level is lost. Start spends one life, logs the failure,
 * hooks the continue button, starts the entry animation and fills in the level and score. The
 * continue button resets the game. BackToHome then unhooks the button and, behind the scene-change
 * effect, returns to the home view.
 */
using CNBGame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CNBEventLgger;
using System.Collections;
using CNBData;
using CNBUtil;
using GiftUnityAdsHelper;

namespace CNBView{
	public class CNBGameResultFailView : MonoBehaviour {
		[SerializeField] private Image m_Mask;
		[SerializeField] private Image m_HeaderImage;
		[SerializeField] private Image m_LevelImage;
		[SerializeField] private Image m_LifeContainerImage;
		[SerializeField] private Text m_LevelText;
		[SerializeField] private Text m_ScoreText;
		[SerializeField] private Text m_LifeText;
		[SerializeField] private Button m_ContinueButton;

		void Start() {
			//命消耗
			CNBDataHolder.LifeData.LostOneLife();
			Singleton<EventLogger>.Instance.OnFailGameLevel("level_" + MonoSingleton<CNBGameData>.Instance.GameLevel);
			Singleton<EventLogger>.Instance.LogEvent("play_game","action","fail");

			AddButtonActions();
			StartCoroutine(ViewAppearAnimation());
			ConfigUI();
		}
		private IEnumerator ViewAppearAnimation() {
			// Everything is hidden and the header is moved 1500 units above its place before the
			// first frame. After a one-frame wait, the view is made visible and the sequence
			// plays.
			transform.GetComponent<CanvasGroup>().alpha = 0;
			m_Mask.DOFade(0, 0);
			m_LifeContainerImage.GetComponent<CanvasGroup>().DOFade(0,0);
			m_LevelImage.DOFade(0, 0);
			m_LevelText.DOFade(0, 0);
			m_ScoreText.DOFade(0, 0);
			m_LifeContainerImage.DOFade(0, 0);
			m_ContinueButton.transform.DOScale(Vector3.zero, 0);

			float headerTargetY = m_HeaderImage.transform.localPosition.y;
			float headerHeight = 1500;
			m_HeaderImage.transform.DOLocalMoveY(headerTargetY + headerHeight, 0);
			yield return null;

			transform.GetComponent<CanvasGroup>().alpha = 1;
			// The mask fades to 0.7, the header drops in and the life box fades in. The button
			// then grows to 1.08 while the level, score and life group fade in together, and
			// finally it settles at 1: 0.86 s in all.
			Sequence mainSequence = DOTween.Sequence()
				.Append(m_Mask.DOFade(0.7f, 0.2f))
				.Append(m_HeaderImage.transform.DOLocalMoveY(headerTargetY, 0.2f))
				.Append(m_LifeContainerImage.DOFade(1, 0.2f))
				.Append(m_ContinueButton.transform.DOScale(new Vector3(1.08f, 1.08f, 1f), 0.14f))
				.Join(m_LifeContainerImage.GetComponent<CanvasGroup>().DOFade(1, 0.2f))
				.Join(m_LevelImage.DOFade(1, 0.2f))
				.Join(m_LevelText.DOFade(1, 0.2f))
				.Join(m_ScoreText.DOFade(1, 0.2f))
				.Append(m_ContinueButton.transform.DOScale(Vector3.one, 0.06f));
		}
		public void ConfigUI() {
			m_LevelText.text = MonoSingleton<CNBGameData>.Instance.GameLevel.ToString();
			// The {0:0} format rounds the score to a whole number.
			m_ScoreText.text = string.Format("Score: {0:0}", MonoSingleton<CNBGameController>.Instance.CurScore);
		}
		void AddButtonActions() {
			m_ContinueButton.GetComponent<CNBButtonClickEffect>().OnClick = OnClickContinueButton;
		}
		private void OnClickContinueButton() {
			MonoSingleton<CNBGameController>.Instance.ResetGame();
			StartCoroutine(BackToHome());
		}
		IEnumerator BackToHome() {
			// The handler is cleared first, so extra taps do nothing; a one-frame wait follows
			// before the scene effect starts.
			m_ContinueButton.GetComponent<CNBButtonClickEffect>().OnClick = null;
			yield return null;
			// Windows are swapped only when the effect signals the scene change: close back to the
			// status view, open home, then announce the return to the main UI.
			CNBSceneChangeEffect.ShowSceneChangeEffect().SceneWillChange = (() => {
				WindowManagerV2.CloseToView("CNBDoubleStatuView", 10);
				WindowManagerV2.ShowView("HomeView/CNBHomeView", WindowDepth.HiddenTips, false, true, true, 0);
				NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnBackToMainUI);
			});
		}
	}
}
