/*
 * Drives the in-game score display: score text, level number, an upgrade progress bar and three
 * stars placed along it. Start hides the star fills, anchors each star at its threshold's share of
 * the level's brick maximum, registers for five game notifications and fills the score and level
 * text once. Progress changes tween the bar and fill any star whose brick threshold has been
 * reached. Game-over and continue notifications open the matching full-screen view. OnDestroy
 * removes the same five registrations.
 */
using CNBData;
using CNBGame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBScoreView : MonoBehaviour
    {
        [SerializeField]
        private Text score;      
        [SerializeField]
        private Slider m_Progress;
        [SerializeField]
        private Text m_LevelText;
        [SerializeField]
        private RectTransform m_Star1;
        [SerializeField]
        private RectTransform m_Star2;
        [SerializeField]
        private RectTransform m_Star3;

        private Transform m_Star1Fill;
        private Transform m_Star2Fill;
        private Transform m_Star3Fill;

        void Start()
        {
            // Order matters: ConfigFillStarsUI finds the Fill children that OnUpgradeProcessChange
            // later uses.
            ConfigFillStarsUI();
            ConfigFillStarsPosition();

            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnGameOver);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnGamingScoreChange);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnUpgradeProcessChange);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnGameContinue);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnCompleteLevel);

            // Called directly so the text is right before the first change notification.
            OnGamingScoreChange();
            OnCompleteLevel();

            // In the dark base theme the score text turns white; otherwise it keeps the prefab
            // colour.
            if (CNBGameTheme.ThemeBaseColor == CNBSkinGameSceneBaseColor.Dark)
            {
                score.color = Color.white;
            }
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnGameOver);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnGamingScoreChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnUpgradeProcessChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnGameContinue);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnCompleteLevel);
        }

        public void OnGameOver(){
            WindowManagerV2.ShowView("CNBGameResultFailView", WindowDepth.HiddenTips);
        }

        public void OnGameContinue(){
            WindowManagerV2.ShowView("CNBNoAdContinueView", WindowDepth.HiddenTips);
        }

        public void OnGamingScoreChange(){
            score.text = System.Convert.ToInt32(CNBGameController.Instance.CurScore).ToString();
        }

        public void OnUpgradeProcessChange(){
            // Tweens the slider to the new value over 0.15 s.
            m_Progress.DOValue(CNBGameController.Instance.CurUpgradeProcess, 0.15f);

            CNBGameModel.CNBLevelBrickCountControllModel levelControlModel = CNBBrickLauncher.Instance.LevelBrickCountControllModel;
            float maxSmallBrickCount = CNBBrickLauncher.Instance.MaxSmallBrickCount;

            // The checks are independent, so one change that passes several thresholds fills
            // several stars at once. The activeSelf test makes each star fill only once, since
            // ConfigFillStarsUI hid all three.
            if(!m_Star1Fill.gameObject.activeSelf && CNBGameController.Instance.CurUpgradeProcessBrickCount >= levelControlModel.Star1SmallBricksCount){
                PlayStarFillAnimation(m_Star1Fill);

            }

            if(!m_Star2Fill.gameObject.activeSelf && CNBGameController.Instance.CurUpgradeProcessBrickCount >= levelControlModel.Star2SmallBricksCount){
                PlayStarFillAnimation(m_Star2Fill);
            }

            if(!m_Star3Fill.gameObject.activeSelf && CNBGameController.Instance.CurUpgradeProcessBrickCount >= levelControlModel.Star3SmallBricksCount){
                PlayStarFillAnimation(m_Star3Fill);
            }

        }

        void PlayStarFillAnimation(Transform star){
            star.gameObject.SetActive(true);
            // Starts from 0, grows to 1.2 in 0.1 s, then settles at 1.04 rather than 1.
            star.localScale = Vector2.zero;
            DOTween.Sequence()
                   .Append(star.DOScale(1.2f,0.1f))
                   .Append(star.DOScale(1.04f,0.1f));
        }

        public void OnCompleteLevel(){
            m_LevelText.text = CNBGameData.Instance.GameLevel.ToString();
        }

        void ConfigFillStarsPosition(){
            CNBGameModel.CNBLevelBrickCountControllModel levelControlModel = CNBBrickLauncher.Instance.LevelBrickCountControllModel;
            float maxSmallBrickCount = CNBBrickLauncher.Instance.MaxSmallBrickCount;

            // maxSmallBrickCount is a float, so this divides as floats: 30 of 120 gives anchor x
            // 0.25. Setting both anchors to the same value pins the star to that point on the bar.
            float star1Per = levelControlModel.Star1SmallBricksCount / maxSmallBrickCount;
            m_Star1.anchorMin = new Vector2(star1Per,0.5f);
            m_Star1.anchorMax = new Vector2(star1Per,0.5f);

            float star2Per = levelControlModel.Star2SmallBricksCount / maxSmallBrickCount;
            m_Star2.anchorMin = new Vector2(star2Per,0.5f);
            m_Star2.anchorMax = new Vector2(star2Per,0.5f);

            float star3Per = levelControlModel.Star3SmallBricksCount / maxSmallBrickCount;
            m_Star3.anchorMin = new Vector2(star3Per,0.5f);
            m_Star3.anchorMax = new Vector2(star3Per,0.5f);
        }

        void ConfigFillStarsUI(){
            // Resets the bar so a new level starts empty.
            m_Progress.value = 0;
                
            m_Star1Fill = m_Star1.Find("Fill").transform;
            m_Star1Fill.gameObject.SetActive(false);

            m_Star2Fill = m_Star2.Find("Fill").transform;
            m_Star2Fill.gameObject.SetActive(false);

            m_Star3Fill = m_Star3.Find("Fill").transform;
            m_Star3Fill.gameObject.SetActive(false);
        }
    }
}
