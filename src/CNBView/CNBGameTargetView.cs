/*
 * Shows the level-target popup before a round starts. Close plays the shared disappear animation
 * and closes the popup. Play runs a scene-change effect: its SceneWillChange callback closes the
 * popup and tells the home view to EnterGame. Its SceneDidChanged callback tells the game
 * controller the game will start and opens the score view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView {
    public class CNBGameTargetView : MonoBehaviour {
        [SerializeField] private Image m_Mask;
        [SerializeField] private Transform m_Container;
        [SerializeField] private Text m_TitleText;
        [SerializeField] private Button m_CloseButton;
        [SerializeField] private Button m_PlayButton;

        /// <summary>
        /// Set by the first tap on Close or Play, so that a second tap neither closes the layer's
        /// next view nor starts a scene change behind a closing popup.
        /// </summary>
        private bool m_IsClosing;

        private void Start () {
            UpdateUI ();

            AddButtonActions ();

            CNBAlertDisplayEffect.PlayAppearAnimation (m_Mask, m_Container);
        }

        private void UpdateUI () {
            // The title shows the level currently stored in CNBGameData, for example "Lv. 7".
            m_TitleText.text = string.Format ("Lv. {0}", CNBData.CNBGameData.Instance.GameLevel);
        }

        private void AddButtonActions () {
            m_CloseButton.onClick.AddListener (OnClickCloseButton);
            m_PlayButton.GetComponent<CNBButtonClickEffect>().OnClick =  OnClickPlayButton;
        }

        // Private Method
        private void OnClickCloseButton () {
            if (m_IsClosing) return;
            m_IsClosing = true;
            CNBAlertDisplayEffect.PlayDisappearAnimation (m_Mask, m_Container, delegate {
                // The view closes only after the disappear animation finishes.
                WindowManagerV2.CloseView (10);
            });
        }

        private void OnClickPlayButton () {
            if (m_IsClosing) return;
            m_IsClosing = true;
            // Unhooks the custom click handler so the Play effect cannot fire again. m_IsClosing
            // already blocks the handler itself.
            m_PlayButton.GetComponent<CNBButtonClickEffect>().OnClick = null;
            StartCoroutine (PlaySceneChangeAnimation ());
        }

        private IEnumerator PlaySceneChangeAnimation () {
            // A short 0.05s delay runs before the transition effect is created.
            yield return new WaitForSeconds (0.05f);
            CNBSceneChangeEffect effect = CNBSceneChangeEffect.ShowSceneChangeEffect ();
            effect.SceneWillChange = ChangeScene;
            effect.SceneDidChanged = DidChangeToGameScene;
        }

        private void ChangeScene () {
            WindowManagerV2.CloseView (10);
            // The home view is looked up by its hierarchy path, so it must be present under that
            // name when the effect reaches this point.
            GameObject.Find ("HomeView/CNBHomeView").GetComponent<CNBMainView> ().EnterGame ();
        }

        private void DidChangeToGameScene () {
            CNBGame.CNBGameController.Instance.GameWillStart ();
            WindowManagerV2.ShowView ("CNBScoreView");
        }
    }
}
