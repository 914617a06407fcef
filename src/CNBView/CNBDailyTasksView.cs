/*
 * Shows the daily task list and the chest reward that opens once the tasks are done. Awake looks
 * up child objects by name and subscribes to the daily data manager's task-completed and
 * countdown-finished events. Start logs the show, draws the chest and builds one row per task.
 * RefreshChest redraws the chest for its three states, and a claim moves it to Received, where a
 * countdown drives the label until OnCountDownFinish rebuilds the rows. OnDestroy detaches the
 * handlers attached here.
 */
using System.Collections.Generic;
using CNBData;
using CNBUtil;
using CNBWindow;
using CNBRoot;
using DG.Tweening;
using GiftClient;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBDailyTasksView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private const string itemPrefabPath = "DailyTasks/CNBDailyTasksItem";

        List<CNBDailyTasksItemModel> tasksList;

        private Image boxProgress;
        private Transform scrollContent;
        private Transform bigRewardIcon;
        private Button backBtn;

        private Text chestClickText;
        private Text chestReward;
        private GameObject chestClickObj;
        private ParticleSystem boxParticle;

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            tasksList = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksList;
            
            scrollContent=_allObjects["Content"].transform;
            backBtn=_allObjects["BackBtn"].GetComponent<Button>();
            chestClickText = _allObjects["ChestClickDes"].GetComponent<Text>();
            chestReward=_allObjects["ChestReward"].GetComponent<Text>();
            chestClickObj=_allObjects["ChestClickBtn"];
            boxParticle=_allObjects["BoxParticle"].GetComponent<ParticleSystem>();
            bigRewardIcon=_allObjects["BigRewardIcon"].transform;
            boxProgress=_allObjects["BoxProgress"].GetComponent<Image>();
            // Finishing a task can move the chest from Ongoing to Complete, so the chest is
            // redrawn on each completion.
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnCompleteTask+=RefreshChest;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnCountDownFinish += OnCountDownFinish;
        }

        void Start()
        {
            int day = CNBDataMananger.Instance.GameDay;
            // Days past 30 are logged as day_30; for example, day 42 gives "day_30".
            EventLogger.Instance.LogEvent("daily_quest", "day_" + (day > 30 ? 30 : day), "show");
            

            RefreshChest();
            backBtn.onClick.AddListener(() =>
            {
                EventLogger.Instance.LogEvent("daily_quest", "day_" + (day > 30 ? 30 : day), "close");
                // The view is closed by the same prefab path that CNBDailyTasksWidget opens it
                // with.
                WindowManager.CloseView("DailyTasks/CNBDailyTasksView");
            });
           
            CreateItems();
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnCompleteTask-=RefreshChest;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnCountDownFinish -= OnCountDownFinish;
            // Removing a handler that was never attached leaves the event unchanged, so this line
            // also runs when the chest never reached Received.
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.countDown.OnCountDown -= OnCountDown;
        }

        private void CreateItems()
        {
            // The prefab is loaded once and instantiated per task, and each row is filled from the
            // task model at the same index.
            GameObject obj = AssetUtils.GetView(itemPrefabPath);
            
            for (int i = 0; i < tasksList.Count; i++)
            {
                var item = GameObject.Instantiate(obj, scrollContent);
                item.GetComponent<CNBDailyTasksItem>().RefreshUI(tasksList[i]);
            }
        }

        private void OnCountDownFinish()
        {
            // Clears the old rows before CreateItems rebuilds them from the new day's list;
            // otherwise both sets would show.
            for (int i = 0; i < scrollContent.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount and the child
                // indexes stay the same throughout the loop and every old row is reached.
                Destroy(scrollContent.GetChild(i).gameObject);
            }

            // Detached before RefreshChest, which attaches it again if the chest is still
            // Received, so the handler is not doubled.
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.countDown.OnCountDown-=OnCountDown;
            
            RefreshChest();
            CreateItems();
        }
        
        private void RefreshChest()
        {
            var statu = MonoSingleton<CNBDailyFunctionDataManager>.Instance.GetDailyTasksStatus(DailyTasksType.Box);
            Button btn = chestClickObj.GetComponent<Button>();
            // The reward is read before the switch, so the label and the claim handler below both
            // use this value.
            int reward = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksRewardCount(MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksBoxRewardCount);
            chestReward.text = reward.ToString();
            switch (statu)
            {
                case DailyTasksStatus.Received:
                    btn.interactable = false;
                    boxProgress.gameObject.SetActive(false);
                    chestClickObj.GetComponent<Image>().sprite=AssetUtils.GetSprite("DailyTasks/cnb_dailyTask_progressBg");
                    // Shows the time left at once; OnCountDown, attached next, updates the same
                    // label on each tick.
                    chestClickText.text = "Next in " +
                        TimeUtils.GetRemainTimeString(MonoSingleton<CNBDailyFunctionDataManager>
                            .Instance.countDown
                            .GetRemainTime());
                    MonoSingleton<CNBDailyFunctionDataManager>.Instance.countDown.OnCountDown += OnCountDown;
                    boxParticle.Stop();
                    break;
                case DailyTasksStatus.Complete:
                    boxProgress.gameObject.SetActive(false);
                    btn.interactable = true;
                    chestClickObj.GetComponent<Image>().sprite=AssetUtils.GetSprite("DailyTasks/cnb_dailyTask_claim");
                    chestClickText.text = "Claim";
                    // Each pass through Complete replaces the claim listener of an earlier pass,
                    // so one claim pays the box once.
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(() =>
                    {
                        int day = CNBDataMananger.Instance.GameDay;
                        EventLogger.Instance.LogEvent("daily_quest", "day_" + (day > 30 ? 30 : day), "claim_quest_" + 0);
                        // Coins fly from the big reward icon to the package coin icon. One
                        // callback pulses the coin icon and the other adds the reward to the coin
                        // total.
                        CNBCoinAnimationUtil.MoveCoinAni(reward, bigRewardIcon, bigRewardIcon.position,
                            MonoSingleton<CNBUserPackage>.Instance.GetIcon(CNBUserPackage.PackageType.Coin).transform.position,
                            () => { MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation(); },
                            () => { CNBDataMananger.Instance.Coin += reward; },
                            CNBUtil.AnimationType.coin);
                        // Marking the box Received and redrawing switches the chest to its
                        // countdown state and makes the button non-interactable, so it cannot be
                        // claimed again.
                        MonoSingleton<CNBDailyFunctionDataManager>.Instance.SetDailyTasksStatu(DailyTasksType.Box,
                            DailyTasksStatus.Received);
                        RefreshChest();
                    });
                    boxParticle.Play();
                    break;
                case DailyTasksStatus.Ongoing:
                    btn.interactable = false;
                    boxProgress.gameObject.SetActive(true);
                    // The cast makes this a float division: 3 of 5 tasks done fills 0.6 of the
                    // bar, and the label reads 3/5.
                    boxProgress.fillAmount = (float) MonoSingleton<CNBDailyFunctionDataManager>.Instance
                        .DailyTaskCompleteTimes / tasksList.Count;
                    chestClickText.text = MonoSingleton<CNBDailyFunctionDataManager>.Instance
                        .DailyTaskCompleteTimes + "/" + tasksList.Count;
                    chestClickObj.GetComponent<Image>().sprite = AssetUtils.GetSprite("DailyTasks/cnb_dailyTask_progressBg");
                    boxParticle.Play();
                    break;
            }
        }
        
        private void OnCountDown(long time)
        {
            // Receives the remaining time from the countdown and formats it the same way
            // RefreshChest does.
            chestClickText.text = "Next in " + TimeUtils.GetRemainTimeString(time);
        }
    }
}
