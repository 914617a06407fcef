/*
 * Shows the level-cleared popup. GamePassed logs the result, sets the level, score and which
 * filled stars are active, then starts ViewAppearAnimation. That coroutine resets every element to
 * its hidden starting pose, waits a frame and plays one DOTween sequence whose star section
 * depends on the star count. The Continue button resets the game, unhooks itself and runs a
 * scene-change effect. Its SceneWillChange callback reopens the home view and posts
 * OnBackToMainUI, which CNBGameView uses to restore its main-menu layout.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBGameResultSuccessView : MonoBehaviour {
        [SerializeField] private Image m_Mask;
        [SerializeField] private Image m_HeaderImage;
        [SerializeField] private Image m_LevelImage;
        [SerializeField] private Image m_LeftStar;
        [SerializeField] private Image m_CenterStar;
        [SerializeField] private Image m_RightStar;
        [SerializeField] private Image m_FilledStarLeft;
        [SerializeField] private Image m_FilledStarCenter;
        [SerializeField] private Image m_FilledStarRight;
        [SerializeField] private Text m_LevelText;
        [SerializeField] private Text m_ScoreText;
        [SerializeField] private Button m_ContinueButton;

        private void Start () {
            // The CanvasGroup stays transparent until ViewAppearAnimation has set up the hidden
            // starting pose, so the popup never flashes in its final layout.
            transform.GetComponent<CanvasGroup>().alpha = 0f;

            AddButtonActions ();
        }

        private IEnumerator ViewAppearAnimation (int starCount) {
            m_Mask.DOFade (0f, 0f);
            m_LevelImage.DOFade (0f, 0f);
            m_LevelText.DOFade (0f, 0f);
            m_ScoreText.DOFade (0f, 0f);
            // Captured before the header is moved up, so the slide-in lands on the layout
            // position. The header starts 1500 units above it.
            float headerTargetY = m_HeaderImage.transform.localPosition.y;
            float headerHeight = 1500f;
            m_HeaderImage.transform.DOLocalMoveY (headerTargetY + headerHeight, 0f);
            m_LeftStar.DOFade (0f, 0f);
            m_CenterStar.DOFade (0f, 0f);
            m_RightStar.DOFade (0f, 0f);
            m_FilledStarLeft.transform.DOScale (Vector3.zero, 0f);
            m_FilledStarCenter.transform.DOScale (Vector3.zero, 0f);
            m_FilledStarRight.transform.DOScale (Vector3.zero, 0f);
            m_ContinueButton.transform.DOScale (Vector3.zero, 0f);
            // The zero-duration tweens above get one frame to apply before the CanvasGroup becomes
            // visible.
            yield return null;
            transform.GetComponent<CanvasGroup>().alpha = 1f;
            var mainSequence = DOTween.Sequence ()
                .Append (m_Mask.DOFade (0.7f, 0.2f))
                .Append (m_HeaderImage.transform.DOLocalMoveY (headerTargetY, 0.2f));
            var starSequence = DOTween.Sequence ();
            // Zero or negative counts also take this branch. The left filled star is inactive
            // then, so only the two empty outlines visibly fade in.
            if (starCount <= 1) {
                // Each star pops to 1.5x over 0.16s and settles to 1x over 0.04s. Joined fades
                // start together with the tween they are joined to.
                starSequence.Append (m_FilledStarLeft.transform.DOScale (new Vector3 (1.5f, 1.5f, 1f), 0.16f))
                    .Append (m_FilledStarLeft.transform.DOScale (Vector3.one, 0.04f))
                    .Join (m_CenterStar.DOFade (1f, 0.2f))
                    .Join (m_RightStar.DOFade (1f, 0.2f));
            }
            else if (starCount <= 2) {
                starSequence.Append (m_FilledStarLeft.transform.DOScale (new Vector3 (1.5f, 1.5f, 1f), 0.16f))
                    .Append (m_FilledStarLeft.transform.DOScale (Vector3.one, 0.04f))
                    .Append (m_FilledStarCenter.transform.DOScale (new Vector3 (1.5f, 1.5f, 1f), 0.16f))
                    .Append (m_FilledStarCenter.transform.DOScale (Vector3.one, 0.04f))
                    .Join (m_RightStar.DOFade (1f, 0.2f));
            }
            else {
                starSequence.Append (m_FilledStarLeft.transform.DOScale (new Vector3 (1.5f, 1.5f, 1f), 0.16f))
                    .Append (m_FilledStarLeft.transform.DOScale (Vector3.one, 0.04f))
                    .Append (m_FilledStarCenter.transform.DOScale (new Vector3 (1.5f, 1.5f, 1f), 0.16f))
                    .Append (m_FilledStarCenter.transform.DOScale (Vector3.one, 0.04f))
                    .Append (m_FilledStarRight.transform.DOScale (new Vector3 (1.5f, 1.5f, 1f), 0.16f))
                    .Append (m_FilledStarRight.transform.DOScale (Vector3.one, 0.04f));
                
            }
            // Trace for three stars: mask 0.2s, header 0.2s, stars 3 × 0.2 = 0.6s, then the button
            // grow with the 0.2s fades joined to it (0.2s), then the 0.06s settle. That is 1.26s
            // in total.
            mainSequence.Append (starSequence)
                .Append (m_ContinueButton.transform.DOScale (new Vector3 (1.2f, 1.2f, 1f), 0.14f))
                .Join (m_LevelImage.DOFade (1f, 0.2f))
                .Join (m_LevelText.DOFade (1f, 0.2f))
                .Join (m_ScoreText.DOFade (1f, 0.2f))
                .Append (m_ContinueButton.transform.DOScale (Vector3.one, 0.06f));
        }

        public void GamePassed (int passedLevel, int starCount, int scores) {
            Singleton<EventLogger>.Instance.OnFinishGameLevel ("level_" + passedLevel);
            Singleton<EventLogger>.Instance.LogEvent ("user_path", "level", string.Format ("level_{0}_success", passedLevel));
            Singleton<EventLogger>.Instance.LogEvent ("play_game", "action", "success");

            // The coroutine runs synchronously up to its first yield, so the hidden pose is
            // applied before the texts below are set.
            StartCoroutine (ViewAppearAnimation (starCount));
            m_LevelText.text = passedLevel.ToString ();
            // For example, starCount 2 activates the left and center filled stars and leaves the
            // right one hidden.
            m_FilledStarLeft.gameObject.SetActive (starCount >= 1);
            m_FilledStarCenter.gameObject.SetActive (starCount >= 2);
            m_FilledStarRight.gameObject.SetActive (starCount >= 3);
            m_ScoreText.text = string.Format("Score: {0:0}", scores);
        }

        
        private void AddButtonActions () {
            // This assignment replaces any earlier handler rather than adding to it. BackToHome
            // relies on that to disable the button by setting it to null.
            m_ContinueButton.GetComponent<CNBButtonClickEffect>().OnClick =  OnClickContinueButton;
        }

        // Private Method

        private void OnClickContinueButton () {
            CNBGame.CNBGameController.Instance.ResetGame ();
            StartCoroutine (BackToHome ());
        }

        private IEnumerator BackToHome () {
            // Clearing the handler makes repeated taps do nothing while the transition runs.
            m_ContinueButton.GetComponent<CNBButtonClickEffect>().OnClick = null;
            yield return null;
            CNBSceneChangeEffect.ShowSceneChangeEffect ().SceneWillChange = delegate {
                WindowManagerV2.CloseToView ("CNBDoubleStatuView", 10);
                GameObject mainObj = WindowManagerV2.ShowView ("HomeView/CNBHomeView");
                int currentLevel = CNBData.CNBGameData.Instance.GameLevel;
                // Animates the home view from the level just before the stored GameLevel up to it.
                mainObj.GetComponent<CNBView.CNBMainView>().ShowLevelChangeAnimation(currentLevel- 1, currentLevel);
                // CNBGameView observes this notification to switch back to its main-menu layout.
                NotificationCenter.DefaultCenter.PostNotification (this, CNBGame.CNBGameNotificationConst.OnBackToMainUI);
            };
        }
    }
}
