using UnityEngine;
using UnityEngine.UI;
using CNBData;
using CNBView;

/// <summary>
/// Dialog for raising an upgrade's maximum level; mUpgradeModel must be set before Start runs.
/// </summary>
public class CNBMaxLevelUpgradeView : MonoBehaviour
{
    [SerializeField]
    private Transform mContainer;

    [SerializeField]
    private Text mTitleText;

    [SerializeField]
    private Button mCloseButton;

    [SerializeField]
    private Text mOldMaxLevel;

    [SerializeField]
    private Text mNewMaxLevel;

    [SerializeField]
    private Button mUpgradeButton;

    [SerializeField]
    private Text mUpgradeCostDiamondText;

    public CNBMaxLevelUpgradeModel mUpgradeModel;

    /// <summary>
    /// Set by the first tap on either button, so that a second tap during the disappear animation
    /// neither closes the view again nor upgrades again.
    /// </summary>
    private bool mIsClosing;

    // Use this for initialization
    void Start()
    {
        mOldMaxLevel.text = "LV." + mUpgradeModel.oldMaxLevel.ToString();
        mNewMaxLevel.text = "LV." + mUpgradeModel.newMaxLevel.ToString();
        mUpgradeCostDiamondText.text = mUpgradeModel.diamondCost.ToString();

        mCloseButton.onClick.AddListener(OnClickClose);
        mUpgradeButton.onClick.AddListener(OnClickPrestige);
        
        CNBAlertDisplayEffect.PlayAppearAnimation(GetComponent<Image>(), mContainer, null);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnClickClose()
    {
        if (mIsClosing)
            return;
        mIsClosing = true;
        CNBAlertDisplayEffect.PlayDisappearAnimation(GetComponent<Image>(), mContainer,()=>
        {
            WindowManagerV2.CloseView(WindowDepth.HiddenTips);
        });
    }

    /// <summary>
    /// The upgrade is applied only after the close animation finishes and the layer-10 window is
    /// closed.
    /// </summary>
    private void OnClickPrestige()
    {
        if (mIsClosing)
            return;
        mIsClosing = true;
        CNBAlertDisplayEffect.PlayDisappearAnimation(GetComponent<Image>(), mContainer, () =>
        {
            WindowManagerV2.CloseView(WindowDepth.HiddenTips);
            CNBUpgradeManager.Instance.AdvanceStat(mUpgradeModel.upgradeType);
        });
    }
}
