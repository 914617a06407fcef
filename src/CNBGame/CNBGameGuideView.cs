/*
 * Shows the swipe tutorial overlay: a copy of the incoming brick, the tank in its current skin, a
 * message and a looping hand animation. RefreshUI must be called after creation and before the
 * first frame, because Start reads the swipe direction and guide count it stores. The first finger
 * down while the controller is in Guide status slows time and moves the tank, and drags keep
 * moving it. After the delay, ResumeGame restores normal speed, sets Gaming, starts firing and
 * closes the view.
 */
using CNBData;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CNBGame
{
    public class CNBGameGuideView : MonoBehaviour
    {
        private Dictionary<string,GameObject> _allObjects;

        private GameObject _guideHand;
        private GameObject _guideMessage;
        private GameObject _content;
        private bool _swipeLeft;
        private Image _bg;

        private int _showGuideTimes;
        /// <summary>
        /// Set by the finger down that dismisses the overlay, so drags steer the tank only after
        /// that touch.
        /// </summary>
        private bool _canDrag = false;
        private Sequence _handAnima;

        // Use this for initialization
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            _guideHand = _allObjects["GuideHand"];
            _guideMessage = _allObjects["GuideMessage"];
            _content = _allObjects["Content"];

            _content.SetActive(false);
            _bg = GetComponent<Image>();
        }


        public void RefreshUI(Vector3 gunCarriagePosition, GameObject brick, bool swipeLeft, int showGuideTimes)
        {

            _showGuideTimes = showGuideTimes;
            _swipeLeft = swipeLeft;

            GameObject.Instantiate(brick, _content.transform, false);
            _guideMessage.GetComponent<Text>().text = "Swipe " + (swipeLeft?"left":"right") + " to survive.";

            GameObject gunCarriage = _allObjects["GunCarriage"];
            string skinResourceFullPath = string.Format("cnb_tank_chapter_skin{0}", CNBGameTheme.TankSkin.SkinID);
            gunCarriage.GetComponent<Image>().sprite = Singleton<UGUIAtlasSpriteLoader>.Instance.Load(skinResourceFullPath, "TankSkinTank");
            ((RectTransform)gunCarriage.transform).anchoredPosition = gunCarriagePosition;
        }


        void Start()
        {
            Singleton<EventLogger>.Instance.OnStartGameLevel("swipe_to_survive_" + _showGuideTimes);


            // SetUpdate(true) runs the fades on unscaled time, so they keep playing while
            // Time.timeScale is lowered. Alpha is first snapped to 0 so the background fades in
            // from clear.
            _bg.DOFade(0f, 0f).SetUpdate(true);
            _bg.DOFade(0.8f, 0.2f).SetUpdate(true).OnComplete(()=>{
                _content.SetActive(true);
            });


            MonoSingleton<CNBGameData>.Instance.GameGuideTimes++;

            // These components report touches to this object, which handles them in OnFingerDown
            // and OnDrag.
            gameObject.AddComponent<FingerDownDetector>().MessageTarget = gameObject;

            gameObject.AddComponent<DragRecognizer>().EventMessageTarget = gameObject;

            _handAnima = DOTween.Sequence()
                                .Append(_guideHand.transform.DOLocalMoveX(_swipeLeft ? -200 : 219, 1.5f, false).SetEase(Ease.InCubic))
                                .Append(_guideHand.GetComponent<Image>().DOFade(0f, 0.1f))
                                .AppendInterval(0.3f)
                                .SetLoops(-1).SetUpdate(true).Play();
        }

        void OnDestroy()
        {
            // The hand's loop never ends on its own, so it goes with the view.
            _handAnima.Kill();
        }


        public void OnFingerDown(FingerDownEvent downEvent) 
        {
            if (MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Guide) {
                _canDrag = true;
                Vector2 fingerDownPosition = downEvent.Finger.Position;
                _bg.DOFade(0f, 0.2f).SetUpdate(true);
                _content.SetActive(false);
                // Slow motion for the half-second delay lets the tank be steered before play
                // resumes at full speed.
                Time.timeScale = 0.11f;
                MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(fingerDownPosition.x, true, false, false);
                

                StartCoroutine(
                    CNBUtil.CNBCoroutineUtil.DelayAction(0.5f, () => {
                        ResumeGame();
                }));
            }

        }

        public void OnDrag(DragGesture gesture) {
            if (_canDrag && MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Guide) {

                Vector2 dragPosition = gesture.Position;

                MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(dragPosition.x, true, false, false);
            }
        }


        void ResumeGame() {
            Singleton<EventLogger>.Instance.OnFinishGameLevel("swipe_to_survive_" + _showGuideTimes);

            MonoSingleton<CNBGameController>.Instance.CurGameStatus = CNBGameStatus.Gaming;
            Time.timeScale = 1.0f;
            MonoSingleton<CNBGunCarriage>.Instance.StartFire(false);
            WindowManagerV2.CloseView(UIViewID.CNBGameGuide);
        }
    }

}
