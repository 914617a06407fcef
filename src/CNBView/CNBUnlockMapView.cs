/*
 * Announces a newly unlocked map skin. initData logs the gain, shows progress toward the unlock
 * condition and marks the skin unlocked at once. It wires both buttons to set AfterCloseAnim and
 * then call Close. The OK follow-up refreshes the UI and opens the next queued main view; Use
 * first makes the skin current and posts the map change.
 */
using CNBEventLgger;
using CNBGame;
using UnityEngine;
using UnityEngine.UI;
namespace CNBView
{
    public class CNBUnlockMapView : CNBWindowBase
    {
        [SerializeField]
        Image mapIcon;
        [SerializeField]
        Button ok;
        [SerializeField]
        Button use;
        [SerializeField]
        Text tip;
        [SerializeField]
        Text num;

        void Awake()
        {
            // Forwards Unity's calls to the window base class.
            base.OnAwake();
        }
        void Start()
        {
            base.OnStart();
        }
        public void initData(CNBGame.CNBSkinConditionModel model)
        {
            Singleton<EventLogger>.Instance.OnGameBonus(0, 1, 1, "bg_" + model.ID);
            // Stays 1 for Festival or any type not listed below.
            int curNum = 1;
            switch (model.Type)
            {
                case (int)SkinUnlockType.PlayTimes:
                    curNum = Singleton<CNBData.CNBDataMananger>.Instance.GamePlayCounts;
                    break;
                case (int)SkinUnlockType.BestScore:
                    curNum = MonoSingleton<CNBData.CNBGameData>.Instance.BestScore;
                    break;
                case (int)SkinUnlockType.FireSpeed:
                    curNum = System.Convert.ToInt32(CNBData.CNBDataHolder.StatData.CurSpeedProperty());
                    break;
                case (int)SkinUnlockType.BlastBall:
                    curNum = Singleton<CNBData.CNBDataMananger>.Instance.BlastBalls;
                    break;
                case (int)SkinUnlockType.GameDay:
                    curNum = Singleton<CNBData.CNBDataMananger>.Instance.GameDay;
                    break;
                case (int)SkinUnlockType.GameLevel:
                    curNum = MonoSingleton<CNBData.CNBGameData>.Instance.GameLevel;
                    break;
                case (int)SkinUnlockType.UnlockCannon:
                    curNum = Singleton<CNBSkinManager>.Instance.CannonUnlockCount;
                    break;
                case (int)SkinUnlockType.Festival:
                    // Changes the passed model, so Festival skins always read "1/1".
                    model.UnlockNumber = 1;
                    break;
            }
            // The description is a format string that takes UnlockNumber as {0}.
            tip.text = string.Format(model.Description, model.UnlockNumber);
            num.text = string.Format("{0}/{1}", curNum, model.UnlockNumber);
            mapIcon.sprite = AssetUtils.GetSprite("StoreView/" + model.Name);
            CNBEventLgger.CNBXiCustionTrackHelper.Instance.TrackGainItem(CNBEventLgger.CNBGameType.normal, new CNBPropItemModel() { item_type = CNBPropItemType.background, item_name = model.ID.ToString() });
            // The skin is recorded as unlocked here, before any button is pressed.
            Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Remove(model.ID);
            Singleton<CNBSkinManager>.Instance.AddUnlockedSkinId(model.ID);
            ok.onClick.AddListener(() =>
            {
                AfterCloseAnim = () =>
                {
                    NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.RefreshUIAfterNewMap);
                    MonoSingleton<CNBMainViewWindowQueue>.Instance.OpenViewInQueue();
                };
                Close();
            });
            use.onClick.AddListener(() =>
            {
                AfterCloseAnim = () =>
                {
                    // The current skin is set before posting, so listeners see the new id.
                    CNBData.CNBDataMananger.Instance.CurrentMapSkinID = model.ID;
                    NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnMapSkinChange);
                    NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.RefreshUIAfterNewMap);
                    MonoSingleton<CNBMainViewWindowQueue>.Instance.OpenViewInQueue();
                };
                Close();
            });
        }
    }
}
