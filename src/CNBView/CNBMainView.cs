/*
 * Coordinates the main menu screen. Start snaps the bottom, top and title panels to their home
 * positions, checks the spin entrance, scales the play button in and offers any chapter unlock.
 * EnterGame hides the menu overlays and announces that a game is about to start. Button and level
 * animations are passed on to the middle container.
 */
using UnityEngine;
using CNBGame;
using DG.Tweening;
using CNBUtil;
using UnityEngine.Events;
using System.Collections;
using GiftClient;

namespace CNBView {
    public class CNBMainView : MonoBehaviour {

        [SerializeField]
        private Transform bottomObj;
        [SerializeField]
        private Transform titleObj;
        [SerializeField]
        private Transform topObj;
        [SerializeField]
        private Transform midObj;

        /// <summary>
        /// On the first game while HasShowGuide is false, this logs the swipe_to_shoot level as
        /// finished and sets the flag. Start checks the same flag to log the level's start, so each
        /// of the pair is logged once.
        /// </summary>
        public void EnterGame() {
            Hashtable h = new Hashtable();
            h.Add("isShow", false);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, h);
            Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "start_area");
            if (!CNBData.CNBDataMananger.Instance.HasShowGuide){
                Singleton<EventLogger>.Instance.OnFinishGameLevel("swipe_to_shoot");
                CNBData.CNBDataMananger.Instance.HasShowGuide = true;
            }
            WindowManagerV2.CloseView(WindowDepth.HiddenTips);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGameWillStart);
            midObj.GetComponent<CNBMainMidContainer>().PlayDisappearAnimation();
        }

        public void ShowLevelChangeAnimation(int from ,int to)
        {
            midObj.GetComponent<CNBMainMidContainer>().ShowLevelChange(from, to);
        }

        protected void Awake()
        {
        }

        protected void Start() {

            if (!CNBData.CNBDataMananger.Instance.HasShowGuide)
            {
                Singleton<EventLogger>.Instance.OnStartGameLevel("swipe_to_shoot");
            }

            // Every tween here has zero duration, so the sequence acts as an immediate reset;
            // SetUpdate(true) makes it run independently of Time.timeScale.
            DOTween.Sequence().Append(
                bottomObj.DOLocalMoveY(0, 0).SetEase(Ease.OutCirc)).Join(
                topObj.DOLocalMoveY(0, 0).SetEase(Ease.OutCirc)).
                Insert(0, titleObj.DOLocalMoveX(0, 0).SetEase(Ease.OutCirc)).SetUpdate(true);
            midObj.gameObject.GetComponent<CNBMainMidContainer>().CheckSpinShow(false);
            midObj.GetComponent<CNBMainMidContainer>().PlayAppearAnimation();
            CheckChapterUnlock();
        }

        void OnDestroy() {
        }

        void Update()
        {

        }

        private void CheckSkinCondition()
        {
        }

        /// <summary>
        /// This runs again each time the unlock view closes, so several unlockable chapters are
        /// shown one after another until CanUnlockNextChapter returns false.
        /// </summary>
        private void CheckChapterUnlock()
        {
           
            if (!CNBData.CNBChapterDataSource.Instance.CanUnlockNextChapter())
            {
                return;

            }
            var chapterUnlockGo = WindowManagerV2.ShowView("Chapter/CNBChapterUnlockView");
            chapterUnlockGo.GetComponent<CNBChapterUnlockView>().ChapterUnlockViewDidClose = () => CheckChapterUnlock();
            
        }
    }
}
