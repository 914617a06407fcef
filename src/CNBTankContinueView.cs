/*
 * Shows a timed offer to continue a lost tank game by spending diamonds. Start sets the cost text
 * and the tank sprite, then plays the appear animation. That animation's callback shows the
 * currency icons and starts a countdown that Update runs once per frame. Close, the extra-life
 * button and the end of the countdown all go through ContinueEnd, which stops the countdown, plays
 * the disappear animation, closes the window and only then runs the chosen game-over or continue
 * action. The diamond check and spend happen inside that deferred action.
 */
using CNBGame;
using CNBUtil;
using CNBView;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CNBTankContinueView : MonoBehaviour
{
    /// <summary>
    /// Length of the countdown in Update calls, so its real duration depends on the frame rate.
    /// </summary>
    private const int sContinueCount = 300;

    [SerializeField]
    private Image mBg;
    [SerializeField]
    private RectTransform mContainer;
    [SerializeField]
    private GameObject m_DiamondIconView;
    [SerializeField]
    private GameObject m_CoinIconView;
    [SerializeField]
    private Button mCloseButton;
    [SerializeField]
    private Image mTankImage;
    [SerializeField]
    private Image mProgressImage;
    [SerializeField]
    private Button mExtraLifeButton;
    [SerializeField]
    private Text mDiamondText;

    /// <summary>
    /// -1 keeps Update idle until StartProgress runs after the appear animation.
    /// </summary>
    private int mProgressCount = -1;

    /// <summary>
    /// Set by the first ending, so that a second tap during the disappear animation ends nothing.
    /// </summary>
    private bool mIsEnding;

    void Start()
    {
        Singleton<EventLogger>.Instance.LogEvent("show_save_me_times", string.Empty, string.Empty);
        // Posts isShow true so the currency display shows while the offer is open; only the paid
        // path posts false.
        ChangeDiamondStatus(true);
        CNBSkinTankModel tankSkin = CNBData.CNBGameTheme.TankSkin;
        string tankImageName = string.Format("cnb_tank_chapter_skin{0}", tankSkin.SkinID);
        mTankImage.sprite = Singleton<UGUIAtlasSpriteLoader>.Instance.Load(tankImageName, "TankSkinTank");

        mDiamondText.text = Singleton<CNBData.CNBDataMananger>.Instance.continueDiamondCost.ToString();
        mCloseButton.onClick.AddListener(OnClickClose);
        mExtraLifeButton.GetComponent<CNBButtonClickEffect>().OnClick = OnClickExtraLife;
        m_DiamondIconView.SetActive(false);
        m_CoinIconView.SetActive(false);
        CNBView.CNBAlertDisplayEffect.PlayAppearAnimation(mBg, mContainer, () => 
        {
            m_DiamondIconView.SetActive(true);
            m_CoinIconView.SetActive(true);
            StartProgress();
        });
    }

    void Update()
    {
        // The fill falls from 300/300 toward 0; at a count of 150 it is 0.5. The frame at 0 still
        // draws an empty bar, calls CountDownEnd and then drops to -1, so the countdown spans 301
        // frames and fires once.
        if(mProgressCount >= 0)
        {
            mProgressImage.fillAmount = (float)mProgressCount / sContinueCount;
            if(mProgressCount == 0)
            {
                CountDownEnd();
            }
            mProgressCount--;
        }
    }

    void OnClickClose()
    {
        Singleton<EventLogger>.Instance.LogEvent("click_save_me_page", "action", "close");
        ContinueEnd(() => { CNBGameController.Instance.GameOver(false); });
    }
    void OnClickExtraLife()
    {
        Singleton<EventLogger>.Instance.LogEvent("click_save_me_page", "action", "diamonds");
        ContinueEnd(() => 
        {
            // The balance is checked only now, after the window has closed; with too few diamonds
            // the game ends instead of continuing.
            if(Singleton<CNBData.CNBDataMananger>.Instance.Diamond >= Singleton<CNBData.CNBDataMananger>.Instance.continueDiamondCost)
            {
                Singleton<CNBData.CNBDataMananger>.Instance.Diamond -= Singleton<CNBData.CNBDataMananger>.Instance.continueDiamondCost;
                CNBGameController.Instance.GameContinue();
                ChangeDiamondStatus(false);
                Singleton<EventLogger>.Instance.OnGameUse("tb_save_me", 1, Singleton<CNBData.CNBDataMananger>.Instance.continueDiamondCost);
                Singleton<EventLogger>.Instance.LogEvent("save_me_times", "result", "diamonds_" + Singleton<CNBData.CNBDataMananger>.Instance.continueDiamondCost);
            }
            else
            {
                CNBGameController.Instance.GameOver();
            }
        });
    }

    void StartProgress()
    {
        mProgressCount = sContinueCount;
    }
    void CountDownEnd()
    {
        ContinueEnd(() => { CNBGameController.Instance.GameOver(false); });
    }

    /// <summary>
    /// Runs once: stops the countdown first, and ignores any later ending, so that no second ending
    /// can start during the disappear animation. The action runs after the window closes.
    /// </summary>
    void ContinueEnd(System.Action action = null)
    {
        if(mIsEnding)
        {
            return;
        }
        mIsEnding = true;
        // Stops Update from reaching 0 and calling CountDownEnd while the window animates out.
        mProgressCount = -1;
        CNBView.CNBAlertDisplayEffect.PlayDisappearAnimation(mBg, mContainer, () => 
        {
            // The HiddenTips layer is closed before the action runs, so whatever the action does
            // happens with this view already gone.
            WindowManagerV2.CloseView(WindowDepth.HiddenTips);
            if(action != null)
            {
                action();
            }
        });
    }

    void ChangeDiamondStatus(bool diamondStatus)
    {
        // Listeners of OnUserPackageShowStateChange read the show flag under the "isShow" key.
        Hashtable hash = new Hashtable();
        hash.Add("isShow", diamondStatus);
        NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, hash);
    }
}
