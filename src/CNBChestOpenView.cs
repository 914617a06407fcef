/*
 * Drives the chest-opening popup: Awake hides the panel, the claim button and both reward cards
 * and subscribes to life-data events. Start fills the life, countdown and diamond texts and the
 * chest and card sprites for the model's chest type, then fades the panel in and starts the child
 * CNBChestAnimation. StartChangeChestImage plays the opening: particles, chest frames and the
 * reward-card pop, which also reveals the claim button. Claiming hands the model to
 * CNBChestOpenManager, plays the counter effects and, after 1.5 seconds, closes the view behind a
 * scene-change effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CNBData;

public class CNBChestOpenView : MonoBehaviour
{
    /// <summary>
    /// Chest sprites are numbered 1 to this count; frame 1 is set in Start and the rest are stepped
    /// through by DelayChangeChestImage.
    /// </summary>
    private const int ChestImageCount = 3;

    [SerializeField]
    private Text mLifeText;
    [SerializeField]
    private Text mCountdownText;
    [SerializeField]
    private Text mDiamondText;
    [SerializeField]
    private CNBView.CNBDiamondIconView m_DiamondView;
    [SerializeField]
    private CNBView.CNBCoinView m_CoinView;
    [SerializeField]
    private Image mChestImage;
    [SerializeField]
    private Image mChestFg;
    [SerializeField]
    private Button mClaimButton;
    [SerializeField]
    private Image mRewardCard_1;
    [SerializeField]
    private Text mRewardText_1;
    [SerializeField]
    private Image mRewardCard_2;
    [SerializeField]
    private Text mRewardText_2;
    [SerializeField]
    private GameObject mCoinParticle;
    [SerializeField]
    private GameObject mChestParticle;

    /// <summary>
    /// A model assigned before Awake is kept, otherwise Awake creates a default one; Start reads
    /// its chestType, so a model must be in place before Start runs.
    /// </summary>
    public CNBChestOpenModel mChestModel;

    /// <summary>
    /// Current chest frame, starting at 1; it is never reset, so the frame steps play only once per
    /// view instance.
    /// </summary>
    private int mChestIndex = 1;

    void Awake()
    {
        // Stops the counters from jumping to the new totals on data-change events, so the add
        // effects can count up to them instead.
        m_CoinView.ForceUpdateByAnimation = true;
        m_DiamondView.ForceUpdateByAnimation = true;
        GetComponent<CanvasGroup>().alpha = 0;
        mChestImage.transform.localScale = new Vector3(1f, 1.1f, 0);
        mClaimButton.transform.localScale = Vector3.zero;
        mRewardCard_1.transform.localScale = new Vector3(0, 0, 0);
        mRewardCard_2.transform.localScale = new Vector3(0, 0, 0);
        mClaimButton.GetComponent<CNBButtonClickEffect>().OnClick = OnClickClaim;
        // These subscriptions are removed in OnDestroy so the shared life data does not call back
        // into a destroyed view.
        CNBDataHolder.LifeData.DidUpdateLeftLifeEvent += UpdateLifeUI;
        CNBDataHolder.LifeData.DidUpdateRestoreLifeEvent += UpdateRestoreTimeContent;

        if (mChestModel == null) {
            mChestModel = new CNBChestOpenModel();
        } 
    }

    void OnDestroy()
    {
        CNBDataHolder.LifeData.DidUpdateLeftLifeEvent -= UpdateLifeUI;
        CNBDataHolder.LifeData.DidUpdateRestoreLifeEvent -= UpdateRestoreTimeContent;
    }

	void Start()
	{
        UpdateLifeUI();
        RefreshDiamondUI();

        if (mChestModel.chestType == CNBChestOpenModel.CNBChestOpenType.Level)
            UpdateLevelChest();
        else
            UpdateStarChest();

        GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(() => 
        {
            GetComponentInChildren<CNBChestAnimation>().StartChestAnimation();
        });
	}
		
    void Update()
    {
    }

    public void StartChangeChestImage()
    {
        // Cards start stacked on the chest so the reveal tween appears to throw them out of it.
        mRewardCard_1.transform.position = mChestImage.transform.position;
        mRewardCard_2.transform.position = mChestImage.transform.position;

        StartCoroutine(DelayOpenChest());
    }

    void OnClickClaim()
    {
        // Unhooking the handler first means a second tap cannot claim the same chest twice.
        mClaimButton.GetComponent<CNBButtonClickEffect>().OnClick = null;

        if (mChestModel.chestType == CNBChestOpenModel.CNBChestOpenType.Level)
        {
            CNBChestOpenManager.Instance.OpenLevelChest(mChestModel);
            m_CoinView.PlayCoinAddEffect(mChestModel.coinReward);
            m_DiamondView.PlayDiamondAddEffect(mChestModel.diamondReward);
        }
        else
        {
            // A star chest plays only the diamond effect; its life reward is shown on the second
            // card but has no counter effect here.
            CNBChestOpenManager.Instance.OpenStarChest(mChestModel);
            m_DiamondView.PlayDiamondAddEffect(mChestModel.diamondReward);
        }
            

        StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() => { 
            CNBSceneChangeEffect.ShowSceneChangeEffect().SceneWillChange = () => {
                WindowManagerV2.CloseView(WindowDepth.HiddenTips);
            };
        }, 1.5f));
    }

    #region UI Method

    void UpdateLifeUI()
    {
        UpdateRestoreTimeContent(CNBDataHolder.LifeData.LeftSecondsForRestoreCurrentLife);
        UpdateLeftLifeContent();
    }

    void RefreshDiamondUI()
    {
        mDiamondText.text = string.Format("{0}", CNBDataMananger.Instance.Diamond);
    }

    void UpdateLeftLifeContent()
    {
        mLifeText.text = CNBDataHolder.LifeData.LeftLife.ToString();
    }

    /// <summary>
    /// Shows "FULL" whenever lives are full, whatever the argument; otherwise, for example, 125
    /// seconds gives 2 and 5 and is shown as "02:05".
    /// </summary>
    void UpdateRestoreTimeContent(int leftTimeInSec)
    {
        var isFull = CNBDataHolder.LifeData.IsFull();
        if (isFull)
        {
            mCountdownText.text = "FULL";
        }
        else
        {
            int min = leftTimeInSec / 60;
            int sec = leftTimeInSec % 60;

            mCountdownText.text = string.Format("{0:D2}:{1:D2}", min, sec);
        }
    }

    void UpdateLevelChest()
    {
        mChestImage.sprite = UGUIAtlasSpriteLoader.Instance.Load("cnb_level_chest_1", "TankChest");
        mChestFg.sprite = UGUIAtlasSpriteLoader.Instance.Load("cnb_level_chest_fg", "TankChest");

        mRewardCard_1.sprite = UGUIAtlasSpriteLoader.Instance.Load("cnb_chest_diamondcard", "TankChest");
        mRewardText_1.text = "+" + mChestModel.diamondReward.ToString();

        mRewardCard_2.sprite = UGUIAtlasSpriteLoader.Instance.Load("cnb_chest_coincard", "TankChest");
        mRewardText_2.text = "+" + mChestModel.coinReward.ToString();
    }

    /// <summary>
    /// Same layout as the level chest, but the second card shows the life reward instead of coins.
    /// </summary>
    void UpdateStarChest()
    {
        mChestImage.sprite = UGUIAtlasSpriteLoader.Instance.Load("cnb_star_chest_1", "TankChest");
        mChestFg.sprite = UGUIAtlasSpriteLoader.Instance.Load("cnb_star_chest_fg", "TankChest");

        mRewardCard_1.sprite = UGUIAtlasSpriteLoader.Instance.Load("cnb_chest_diamondcard", "TankChest");
        mRewardText_1.text = "+" + mChestModel.diamondReward.ToString();

        mRewardCard_2.sprite = UGUIAtlasSpriteLoader.Instance.Load("cnb_chest_energycard", "TankChest");
        mRewardText_2.text = "+" + mChestModel.LifeReward.ToString();
    }
    #endregion

    IEnumerator DelayOpenChest()
    {
        yield return new WaitForSeconds(0.15f);
        mChestParticle.SetActive(true);
        mChestFg.gameObject.SetActive(true);
        StartCoroutine(DelayChangeChestImage());
    }

    /// <summary>
    /// Runs every 0.03 seconds: from index 1 it loads frame 2 and starts the card animation, then
    /// loads frame 3, and on the next pass the index check fails and the chain ends.
    /// </summary>
    IEnumerator DelayChangeChestImage()
    {
        yield return new WaitForSeconds(0.03f);

        if (mChestIndex < ChestImageCount)
        {
            mChestIndex++;
            string spritePrefix = mChestModel.chestType == CNBChestOpenModel.CNBChestOpenType.Level ? "cnb_level_chest_" : "cnb_star_chest_";
            mChestImage.sprite = UGUIAtlasSpriteLoader.Instance.Load(spritePrefix + mChestIndex.ToString(), "TankChest");
            if (mChestIndex == 2)
            {
                PlayShowCardAnimation();
            }
            StartCoroutine(DelayChangeChestImage());
        }
    }

    /// <summary>
    /// Cards grow from 0.4 to 1.2 while flying to x -202 and 202, y 214, over 0.16 seconds, then
    /// settle to 1 in 0.04 seconds. After a 0.1 second pause the claim button, which Awake scaled
    /// to zero, pops to 1.2 and settles to 1.
    /// </summary>
    void PlayShowCardAnimation()
    {
        mRewardCard_1.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        mRewardCard_2.transform.localScale = new Vector3(0.4f, 0.4f, 1);

        var seq = DOTween.Sequence();

        seq.Append(mRewardCard_1.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.16f));
        seq.Join(mRewardCard_2.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.16f));
        seq.Join(mRewardCard_1.transform.DOLocalMove(new Vector3(-202, 214, 0), 0.16f, false));
        seq.Join(mRewardCard_2.transform.DOLocalMove(new Vector3(202, 214, 0), 0.16f, false));
        seq.Append(mRewardCard_1.transform.DOScale(Vector3.one, 0.04f));
        seq.Join(mRewardCard_2.transform.DOScale(Vector3.one, 0.04f));
        seq.Append(mClaimButton.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.14f).SetDelay(0.1f));
        seq.Append(mClaimButton.transform.DOScale(Vector3.one, 0.06f));
    }
}
