/*
 * Hosts the playfield and the launcher (gunCarriage) and switches them between a zoomed main-menu
 * layout and the in-game layout. Start builds the skin scene, applies the main layout and
 * subscribes to skin unlocks and to four game notifications, which are handled by the like-named
 * private methods. OnDestroy undoes each subscription. OnGameWillStart shows the drag tutorial.
 * The first qualifying drag moves the launcher and starts the game, and OnGameStart then hides the
 * tutorial.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace CNBView {
    public class CNBGameView : MonoBehaviour {
        [SerializeField] private GameObject m_GameSceneContainer;
        [SerializeField] private Transform gunCarriage;
        [SerializeField] private GameObject m_CoinView;
        [SerializeField] private GameObject guide;
        [SerializeField] private UnityEngine.UI.Text tip;
        [SerializeField] private Transform hand;

        private Sequence seq; 
        private Sequence textAni;
        
        /// <summary>
        /// The launcher's layout Y, used as the baseline for both layouts.
        /// </summary>
        private float m_GunCarriageOriginY;
        private bool isGuide;
        /// <summary>
        /// The hand swings between roughly moveHandX and -moveHandX, shifted right by offset.
        /// </summary>
        private float moveHandX = 90;
        private float offset = 5;

        private void Start () {
            HideGameGuideView();
            
            m_CoinView.SetActive (false);
            // Must be read before ConfigLayoutInMainView shifts the launcher, or the main-menu
            // offset would be baked into the baseline.
            m_GunCarriageOriginY = gunCarriage.transform.localPosition.y;
            CNBGame.CNBGameController.Instance.RegisterEvent ();
            OnMapSkinChange ();
            ConfigLayoutInMainView ();

            // The DragRecognizer sends its gesture messages to this GameObject, which is how
            // OnDrag gets called.
            gameObject.AddComponent<DragRecognizer>().EventMessageTarget = gameObject;

            CNBData.CNBGameTheme.SkinDataController.NewGameSceneSkinDidUnlock += OnMapSkinChange;
            NotificationCenter.DefaultCenter.AddObserver (this, CNBGame.CNBGameNotificationConst.OnMapSkinChange);
            NotificationCenter.DefaultCenter.AddObserver (this, CNBGame.CNBGameNotificationConst.OnGameWillStart);
            NotificationCenter.DefaultCenter.AddObserver (this, CNBGame.CNBGameNotificationConst.OnGameStart);
            NotificationCenter.DefaultCenter.AddObserver (this, CNBGame.CNBGameNotificationConst.OnBackToMainUI);
        }

        private void OnDestroy () {
            CNBData.CNBGameTheme.SkinDataController.NewGameSceneSkinDidUnlock -= OnMapSkinChange;
            CNBGame.CNBGameController.Instance.RemoveEvent ();
            NotificationCenter.DefaultCenter.RemoveObserver (this, CNBGame.CNBGameNotificationConst.OnMapSkinChange);
            NotificationCenter.DefaultCenter.RemoveObserver (this, CNBGame.CNBGameNotificationConst.OnGameWillStart);
            NotificationCenter.DefaultCenter.RemoveObserver (this, CNBGame.CNBGameNotificationConst.OnGameStart);
            NotificationCenter.DefaultCenter.RemoveObserver (this, CNBGame.CNBGameNotificationConst.OnBackToMainUI);
        }

        public void OnDrag (DragGesture gesture) {
            // Drags are ignored while the home view is the top view.
            if(WindowManagerV2.GetTopView(WindowDepth.HiddenTips).Name == "HomeView/CNBHomeView")
                return;
            // Only the first drag in Idle state, before a round, with the tutorial showing counts. It
            // moves the launcher to the finger's X and starts the game, and OnGameStart then clears isGuide.
            if (CNBGame.CNBGameController.Instance.CurGameStatus == CNBGame.CNBGameStatus.Idle && isGuide) {
                Vector2 pos = gesture.Position;
                CNBGame.CNBGunCarriage.Instance.MoveGunCarriage (pos.x, true, false, false);
                CNBGame.CNBGameController.Instance.GameStart ();
            }
        }

        private void ShowGameGuideView() 
        {
            // Arms OnDrag so the next drag in Idle state starts the game.
            isGuide = true;
            guide.SetActive(true);
            
            //hand
            hand.DOLocalMoveX(moveHandX + offset, 0f);
            // The hand starts at 95 and loops forever: to -85 over 1.5s, then back to 95 over
            // 1.5s, a 3s cycle.
            seq = DOTween.Sequence();
            seq.Append(hand.DOLocalMoveX(-moveHandX + offset, 1.5f).SetEase(Ease.InOutCubic))
                .Append(hand.DOLocalMoveX(moveHandX + offset, 1.5f).SetEase(Ease.InOutCubic))
                .SetLoops(-1);
                
            //text
            tip.transform.rotation = Quaternion.identity;
            textAni = DOTween.Sequence();
            // Each loop waits 1.5s, then wobbles -6°, 6°, -6°, 6°, 0° over 0.1 + 3 × 0.18 + 0.1 =
            // 0.74s, a 2.24s cycle.
            textAni.AppendInterval(1.5f)
                .Append(tip.transform.DOLocalRotate(Vector3.forward * -6, 0.1f))
                .Append(tip.transform.DOLocalRotate(Vector3.forward * 6, 0.18f))
                .Append(tip.transform.DOLocalRotate(Vector3.forward * -6, 0.18f))
                .Append(tip.transform.DOLocalRotate(Vector3.forward * 6, 0.18f))
                .Append(tip.transform.DOLocalRotate(Vector3.zero, 0.1f))
                .SetEase(Ease.Linear)
                .SetLoops(-1);
        }

        private void HideGameGuideView()
        {
            isGuide = false;
            guide.SetActive(false);
            // Null checks are needed because Start calls this before any sequence exists.
            if(seq != null) seq.Kill();
            if(textAni != null) textAni.Kill();
        }

        private void OnMapSkinChange () {
            if (m_GameSceneContainer.transform.childCount > 0) {
                // Destroy is deferred to the end of the frame, so childCount and the indices stay
                // stable while this loop runs.
                for (int i = 0; i < m_GameSceneContainer.transform.childCount; i++) {
                    Transform child = m_GameSceneContainer.transform.GetChild (i);
                    Destroy(child.gameObject);
                }
            }
            
            GameObject scenePrefab = CNBData.CNBGameTheme.GetGameScenePrefab ();
            GameObject scene = Instantiate (scenePrefab, m_GameSceneContainer.transform);
            // Renaming removes the "(Clone)" suffix that Instantiate adds.
            scene.name = scenePrefab.name;
            scene.transform.localPosition = Vector3.zero;
            scene.transform.localScale = Vector3.one;
        }

        private void OnGameWillStart () {
            ConfigLayoutInGameView();
            m_CoinView.SetActive(true);
            ShowGameGuideView();
        }

        private void OnGameStart()
        {
            HideGameGuideView();
        }

        private void OnBackToMainUI () {
            ConfigLayoutInMainView ();
            m_CoinView.SetActive (false);
            CNBGame.CNBGameCoinCollectionLauncher.Instance.Init ();
        }

        private void ConfigLayoutInGameView () {
            float duration = 0f;
            // Zero duration makes the layout switch instant. The playfield sits at Y 10 at 1x
            // scale, and the launcher returns to its baseline.
            m_GameSceneContainer.transform.DOLocalMoveY (10f, duration);
            gunCarriage.DOLocalMoveY (m_GunCarriageOriginY, duration);
            m_GameSceneContainer.transform.DOScale (1, duration);
            gunCarriage.DOScale (1, duration);
        }

        /// <summary>
        /// The main-menu layout zooms both to 1.5x, puts the playfield at Y 690 and lifts the
        /// launcher 366 above its baseline. For example, a baseline of -800 gives -434.
        /// </summary>
        private void ConfigLayoutInMainView (float duration = 0f) {
            m_GameSceneContainer.transform.DOScale (1.5f, duration);
            m_GameSceneContainer.transform.DOLocalMoveY (690f, duration);
            gunCarriage.DOScale (1.5f, duration);
            gunCarriage.DOLocalMoveY (m_GunCarriageOriginY + 366f, duration);
        }
    }
}
