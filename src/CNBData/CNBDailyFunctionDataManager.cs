/*
 * Runs the daily gift and daily task features and keeps all their state through mDataSaver. Init
 * loads the item configs and builds the task lookup. SetCurrentTime then sets a timezone-shifted
 * server clock, and InitDailyTasksData compares it with the stored day. On a later day it resets
 * the counters and snapshots cannon stats and upgrade costs, which set task targets and rewards
 * for the whole day. Counter setters test the target and move a task from Ongoing to Complete,
 * showing a tip; claiming marks it Received, and five claims complete the box task. A countdown to
 * the next midnight, and a time resync on resume, roll the day over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CNBView;
using CNBWindow;
using GiftClient;
using GiftUnityNetwork;

namespace CNBData
{
    public class CNBDailyFunctionDataManager : MonoSingleton<CNBDailyFunctionDataManager>
    {
        public const string DailyRewardPrefabPath = "DailyReward/DailyRewardWidget";
        public const string DailyTasksPrefabPath = "DailyTasks/DailyTasksWidget";

        /// <summary>
        /// Both configs start disabled, so IsNewDay and CanShowDailyTasks return false until
        /// InitRemoteConfig replaces them with the remote values.
        /// </summary>
        GiftMiscConfig.DailyQuestsConfig DailyQuestsConfig = new GiftClient.GiftMiscConfig.DailyQuestsConfig()
        {
            enable = false,
            level = 1,
            game_day = 1,
        };
        GiftMiscConfig.DailyGiftConfig DailyGiftConfig = new GiftClient.GiftMiscConfig.DailyGiftConfig()
        {
            enable = false,
            level = 1,
            game_day = 1,
        };

        /// <summary>
        /// Server time shifted by the user's timezone hours. Until SetCurrentTime runs it is
        /// default(DateTime), January 1 of year 1, so an earlier InitDailyTasksData call finds no
        /// later day and resets nothing.
        /// </summary>
        DateTime currentTime;
        /// <summary>
        /// Only CanShowDailyTasks assigns this field, and only to true; until it has returned true
        /// once, the five counter setters drop their writes.
        /// </summary>
        bool canShowDailyTasks;
        /// <summary>
        /// Six '_'-separated slots in the order Score, BlastBalls, UpgradeTimes, PlayTimes,
        /// SpinTimes, Box; each slot holds a DailyTasksStatus name that Enum.Parse reads back.
        /// </summary>
        const string InitialDailyTaskStatus = "Ongoing_Ongoing_Ongoing_Ongoing_Ongoing_Ongoing";
        /// <summary>
        /// SetCountDown creates this component, so Init or OnApplicationPause must run before
        /// SetCurrentTime calls StartCountDown on it.
        /// </summary>
        public CountDownUtil countDown;

        public List<CNBDailyRewardItemModel> DailyRewardList;
        public List<CNBDailyTasksItemModel> DailyTasksList;
        public Dictionary<DailyTasksType, CNBDailyTasksItemModel> DailyTasksDic = new Dictionary<DailyTasksType, CNBDailyTasksItemModel>();
        public System.Action OnGetDailyReward;             //改变天数事件
        public System.Action OnCompleteTask;               //改变完成任务数
        public System.Action OnChangeCurTime;              //改变当前时间事件
        public System.Action OnCountDownFinish;            //倒计时结束事件
        public int DailyTasksBoxRewardCount = 5;

        public CNBDailyFunctionDataManager()
        {
            // The saver is created here so that every property read and write has a store, even
            // before Init runs.
            mDataSaver = new PlayPrefsSaver();
        }

        #region DailyReward
        const string UNITY_CNB_DAILY_REWARD_DAY = "UNITY_CNB_DAILY_REWARD_DAY";
        const string UNITY_CNB_DAILY_REWARD_LAST_DATE_TIME = "UNITY_CNB_DAILY_REWARD_LAST_DATE_TIME";
        public int DailyRewardDay
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_REWARD_DAY, 1);
            }
            set
            {
                // Wraps the 15-day cycle, so 16 is stored as 1. The same write stamps the last
                // reward day from currentTime, which makes IsNewDay false for the rest of that
                // day.
                if (value > 15)
                {
                    value -= 15;
                }
                LastRewardDateDay = TimeUtils.ConvertDateTimeToUTC(currentTime).ToString();
                SaveValue(UNITY_CNB_DAILY_REWARD_DAY, value);
                if (OnGetDailyReward != null)
                {
                    OnGetDailyReward();
                }
            }
        }

        string LastRewardDateDay
        {
            get
            {
                // "0" means no reward has been claimed yet; IsNewDay converts it as seconds like
                // any other stored stamp.
                return GetValue(UNITY_CNB_DAILY_REWARD_LAST_DATE_TIME, "0");
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_REWARD_LAST_DATE_TIME, value);
            }
        }
        #endregion
        
        #region DailyTasks
        const string UNITY_CNB_DAILY_TASKS_LAST_DATE_TIME = "UNITY_CNB_DAILY_TASKS_LAST_DATE_TIME";
        
        const string UNITY_CNB_DAILY_TASKS_SCORE = "UNITY_CNB_DAILY_TASKS_SCORE";
        const string UNITY_CNB_DAILY_TASKS_BLAST_BALLS = "UNITY_CNB_DAILY_TASKS_BLAST_BALLS";
        const string UNITY_CNB_DAILY_TASKS_UPGRADE = "UNITY_CNB_DAILY_TASKS_UPGRADE";
        const string UNITY_CNB_DAILY_TASKS_PLAY_TIMES = "UNITY_CNB_DAILY_TASKS_PLAY_TIMES";
        const string UNITY_CNB_DAILY_TASKS_SPIN_TIMES = "UNITY_CNB_DAILY_TASKS_SPIN_TIMES";

        const string UNITY_CNB_DAILY_TASKS_SPEED = "UNITY_CNB_DAILY_TASKS_SPEED";
        const string UNITY_CNB_DAILY_TASKS_POWER = "UNITY_CNB_DAILY_TASKS_POWER";
        const string UNITY_CNB_DAILY_TASKS_LEVEL = "UNITY_CNB_DAILY_TASKS_LEVEL";
        const string UNITY_CNB_DAILY_TASKS_OFFLINE_COST = "UNITY_CNB_DAILY_TASKS_OFFLINE_COST";
        const string UNITY_CNB_DAILY_TASKS_COIN_COST = "UNITY_CNB_DAILY_TASKS_COIN_COST";
        const string UNITY_CNB_DAILY_TASKS_SPEED_COST = "UNITY_CNB_DAILY_TASKS_SPEED_COST";
        const string UNITY_CNB_DAILY_TASKS_POWER_COST = "UNITY_CNB_DAILY_TASKS_POWER_COST";

        const string UNITY_CNB_DAILY_TASKS_COMPLETE_TIMES = "UNITY_CNB_DAILY_TASKS_COMPLETE_TIMES";
        const string UNITY_CNB_DAILY_TASKS_STATUS = "UNITY_CNB_DAILY_TASKS_STATUS";
        private IDataSaver mDataSaver;

        public int DailyScore
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_SCORE, 0);
            }
            set
            {
                // Writes are dropped until daily tasks have been allowed. Once allowed, the value
                // is saved and then tested against the day's target, which may mark the task
                // Complete and show a tip; the other four counters follow the same pattern.
                if (!canShowDailyTasks) return;
                SaveValue(UNITY_CNB_DAILY_TASKS_SCORE, value);
                CheckTaskStatu(DailyTasksType.Score, value);
            }
        }

        public int DailyBlastBalls
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_BLAST_BALLS, 0);
            }
            set
            {
                if (!canShowDailyTasks) return;
                SaveValue(UNITY_CNB_DAILY_TASKS_BLAST_BALLS, value);
                CheckTaskStatu(DailyTasksType.BlastBalls, value);
            }
        }

        public int DailyUpgradeTimes
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_UPGRADE, 0);
            }
            set
            {
                if (!canShowDailyTasks) return;
                SaveValue(UNITY_CNB_DAILY_TASKS_UPGRADE, value);
                CheckTaskStatu(DailyTasksType.UpgradeTimes, value);
            }
        }

        public int DailyPlayTimes
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_PLAY_TIMES, 0);
            }
            set
            {
                if (!canShowDailyTasks) return;
                SaveValue(UNITY_CNB_DAILY_TASKS_PLAY_TIMES, value);
                CheckTaskStatu(DailyTasksType.PlayTimes, value);
            }
        }

        public int DailySpinTimes
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_SPIN_TIMES, 0);
            }
            set
            {
                if (!canShowDailyTasks) return;
                SaveValue(UNITY_CNB_DAILY_TASKS_SPIN_TIMES, value);
                CheckTaskStatu(DailyTasksType.SpinTimes, value);
            }
        }

        public int DailyTaskCompleteTimes
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_COMPLETE_TIMES, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_COMPLETE_TIMES, value);
                // The fifth claim, so 5 exactly, marks the box task Complete; other counts leave
                // it alone.
                if (value == 5)
                {
                    SetDailyTasksStatu(DailyTasksType.Box, DailyTasksStatus.Complete);
                }
                if (OnCompleteTask != null)
                {
                    OnCompleteTask();
                }
            }
        }

        string LastTasksDateDay
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_LAST_DATE_TIME, "0");
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_LAST_DATE_TIME, value);
            }
        }

        /// <summary>
        /// This property and the five after it are written only by InitDailyTasksData on a new day,
        /// so targets and rewards stay fixed until the next reset.
        /// </summary>
        float DailyTasksSpeed
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_SPEED, 0f);
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_SPEED, value);
            }
        }

        float DailyTasksPower
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_POWER, 0f);
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_POWER, value);
            }
        }

        int DailyTasksLevel
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_LEVEL, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_LEVEL, value);
            }
        }

        int DailyTasksCurOfflineCost
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_OFFLINE_COST, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_OFFLINE_COST, value);
            }
        }

        int DailyTasksCurSpeedCost
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_SPEED_COST, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_SPEED_COST, value);
            }
        }

        int DailyTasksCurPowerCost
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_POWER_COST, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_POWER_COST, value);
            }
        }

        int DailyTasksCurCoinCost
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_COIN_COST, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_COIN_COST, value);
            }
        }

        string DailyTaskStatus
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_STATUS, InitialDailyTaskStatus);
            }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_STATUS, value);
            }
        }
        #endregion

        public void Init()
        {
            // The order matters: counter setters call CheckTaskStatu, which indexes DailyTasksDic,
            // so SetTaskDic must fill it before any counter changes.
            DailyRewardList = CNBDailyRewardItemModel.GetDailyRewardItemConfig();
            DailyTasksList = CNBDailyTasksItemModel.GetDailyTasksItemConfig();
            InitDailyTasksData();
            SetTaskDic(DailyTasksList);
            SetCountDown();
        }

        public void InitRemoteConfig()
        {
            DailyQuestsConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig.misc_config.daily_quests_config;
            DailyGiftConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig.misc_config.daily_gift_config;
        }

        public void SetCurrentTime(long utcTime)
        {
            // utcTime arrives in milliseconds and is divided down to seconds; the timezone offset
            // is added in whole hours.
            currentTime = TimeUtils.ConvertUTCSecondToDateTime(utcTime / 1000).AddHours(Singleton<GiftUserInfoCache>.Instance.CurrentUser.timezone);
            InitDailyTasksData();
            // Seconds left until the next midnight of currentTime's date: at 18:00 this is 86400 −
            // 64800 = 21600.
            var remainTimer = (TimeUtils.ConvertDateTimeToUTC(new DateTime(currentTime.Year, currentTime.Month, currentTime.Day)) + 24 * 60 * 60) - TimeUtils.ConvertDateTimeToUTC(currentTime);
            countDown.StartCountDown(remainTimer);

            if (OnChangeCurTime != null)
            {
                OnChangeCurTime();
            }
        }

        public bool IsNewDay()
        {
            // The gift is offered only when the config exists and is enabled, GameLevel has
            // reached config.level and GameDay has reached config.game_day.
            if (DailyGiftConfig == null || !DailyGiftConfig.enable || DailyGiftConfig.level > MonoSingleton<CNBGameData>.Instance.GameLevel || DailyGiftConfig.game_day > Singleton<CNBDataMananger>.Instance.GameDay)
            {
                return false;
            }
            // The stamp was saved from the timezone-shifted currentTime, so both sides of the
            // comparison below are in the same shifted frame.
            var DailyRewardTime = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(LastRewardDateDay));
            // Comparing the year first makes December 31 to January 1 count as a new day, since
            // DayOfYear alone would go down.
            if (currentTime.Year > DailyRewardTime.Year)
            {
                return true;
            }
            if (currentTime.Year == DailyRewardTime.Year)
            {
                return currentTime.DayOfYear > DailyRewardTime.DayOfYear;
            }
            return false;
        }

        void InitDailyTasksData()
        {
            var DailyTasksTime = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(LastTasksDateDay));
            // The same later-day test as IsNewDay, but with no config gating, so counters roll
            // over even while the features are hidden.
            if (currentTime.Year > DailyTasksTime.Year || (currentTime.Year == DailyTasksTime.Year && currentTime.DayOfYear > DailyTasksTime.DayOfYear))
            {
                //清除数据
                if (LastTasksDateDay != "0")
                {
                    // A later day of play: one more game day, with no games played on it yet.
                    Singleton<CNBDataMananger>.Instance.GameDay++;
                }
                // The per-day play count resets even on the first run, when GameDay is not
                // incremented.
                Singleton<CNBDataMananger>.Instance.GamePlayCountsCurDay = 0;
                LastTasksDateDay = TimeUtils.ConvertDateTimeToUTC(currentTime).ToString();
                // Snapshots today's stats and costs; DailyTasksConditionCount and the reward
                // methods read only these saved values.
                DailyTasksSpeed = CNBDataHolder.StatData.CurSpeedProperty();
                DailyTasksPower = CNBDataHolder.StatData.CurPowerProperty();
                DailyTasksCurOfflineCost = Singleton<CNBUpgradeManager>.Instance.CurOfflineCostForUpgrade();
                DailyTasksCurCoinCost = Singleton<CNBUpgradeManager>.Instance.CurCoinCostForUpgrade();
                DailyTasksCurSpeedCost = Singleton<CNBUpgradeManager>.Instance.CurSpeedCostForUpgrade();
                DailyTasksCurPowerCost = Singleton<CNBUpgradeManager>.Instance.CurPowerCostForUpgrade();
                DailyTasksLevel = MonoSingleton<CNBGameData>.Instance.GameLevel;
                // This goes through the setter, so OnCompleteTask fires; since 0 is not 5, the box
                // slot is untouched until DailyTaskStatus is reset below.
                DailyTaskCompleteTimes = 0;
                // Saved past the counters' setters, whose writes wait for CanShowDailyTasks.
                SaveValue(UNITY_CNB_DAILY_TASKS_SCORE, 0);
                SaveValue(UNITY_CNB_DAILY_TASKS_BLAST_BALLS, 0);
                SaveValue(UNITY_CNB_DAILY_TASKS_UPGRADE, 0);
                SaveValue(UNITY_CNB_DAILY_TASKS_PLAY_TIMES, 0);
                SaveValue(UNITY_CNB_DAILY_TASKS_SPIN_TIMES, 0);
                DailyTaskStatus = InitialDailyTaskStatus;
            }
        }

        public bool CanShowDailyTasks()
        {
            if (DailyQuestsConfig == null || !DailyQuestsConfig.enable || DailyQuestsConfig.level > MonoSingleton<CNBGameData>.Instance.GameLevel || DailyQuestsConfig.game_day > Singleton<CNBDataMananger>.Instance.GameDay)
            {
                return false;
            }
            // This latches the flag that lets the counter setters store values.
            canShowDailyTasks = true;
            return true;
        }

        public void OnGetDailyTaskReward(DailyTasksType type)
        {
            // The count rises first, so on the fifth claim the setter marks Box Complete before
            // this task's slot becomes Received.
            DailyTaskCompleteTimes++;
            SetDailyTasksStatu(type, DailyTasksStatus.Received);
        }

        public void SetDailyTasksStatu(DailyTasksType type, DailyTasksStatus statu)
        {
            // A type outside the switch leaves the array as it was, and the same string is saved
            // back.
            string[] statusArr = DailyTaskStatus.Split('_');
            switch (type)
            {
                case DailyTasksType.Score:
                    statusArr[0] = statu.ToString();
                    break;
                case DailyTasksType.BlastBalls:
                    statusArr[1] = statu.ToString();
                    break;
                case DailyTasksType.UpgradeTimes:
                    statusArr[2] = statu.ToString();
                    break;
                case DailyTasksType.PlayTimes:
                    statusArr[3] = statu.ToString();
                    break;
                case DailyTasksType.SpinTimes:
                    statusArr[4] = statu.ToString();
                    break;
                case DailyTasksType.Box:
                    statusArr[5] = statu.ToString();
                    break;
            }
            DailyTaskStatus = string.Join("_", statusArr);
        }

        public DailyTasksStatus GetDailyTasksStatus(DailyTasksType type)
        {
            string[] statusArr = DailyTaskStatus.Split('_');
            // Ongoing is the fallback for types the switch does not list; a slot that is not an
            // enum name makes Enum.Parse throw.
            string result = DailyTasksStatus.Ongoing.ToString();
            switch (type)
            {
                case DailyTasksType.Score:
                    result = statusArr[0];
                    break;
                case DailyTasksType.BlastBalls:
                    result = statusArr[1];
                    break;
                case DailyTasksType.UpgradeTimes:
                    result = statusArr[2];
                    break;
                case DailyTasksType.PlayTimes:
                    result = statusArr[3];
                    break;
                case DailyTasksType.SpinTimes:
                    result = statusArr[4];
                    break;
                case DailyTasksType.Box:
                    result = statusArr[5];
                    break;
            }
            return (DailyTasksStatus)Enum.Parse(typeof(DailyTasksStatus), result);
        }

        public int DailyTasksConditionCount(DailyTasksType type)
        {
            // Indexing throws KeyNotFoundException if the type was not loaded into DailyTasksDic
            // by Init.
            var count = (int)DailyTasksDic[type].Condition;
            switch (type)
            {
                case DailyTasksType.Score:
                    // Example: speed 2, power 3, base 100 and level 1 (1^0.27 = 1) give 600; a
                    // higher level raises the target slowly through the 0.27 power.
                    count = (int)(DailyTasksSpeed * DailyTasksPower * count * Mathf.Pow(DailyTasksLevel, 0.27f));
                    break;
                case DailyTasksType.BlastBalls:
                    count = (int)(DailyTasksSpeed * DailyTasksPower * count * Mathf.Pow(DailyTasksLevel, 0.27f));
                    break;
            }
            return count;
        }

        public int DailyTasksRewardCount(int reward)
        {
            // Averages the four cost snapshots and rounds up to a multiple of 100: 120 + 80 + 150
            // + 60 = 410, then 102.5, then 200, and a reward of 3 gives 600.
            int count = Ceiling((DailyTasksCurCoinCost + DailyTasksCurOfflineCost + DailyTasksCurSpeedCost + DailyTasksCurPowerCost) / 4.0f, 100);
            count *= reward;
            return count;
        }

        public int DailyRewardCoinCount(float reward)
        {
            int count = DailyTasksCurCoinCost + DailyTasksCurOfflineCost + DailyTasksCurSpeedCost + DailyTasksCurPowerCost;
            // Total cost times the multiplier, truncated: 410 × 1.5 = 615.
            count = (int)(count * reward);
            return count;
        }

        void CheckTaskStatu(DailyTasksType type, int value)
        {
            // Only an Ongoing task moves to Complete, so the tip shows at most once per task per
            // day; later increments past the target do nothing here.
            if (value >= DailyTasksConditionCount(type) && GetDailyTasksStatus(type) == DailyTasksStatus.Ongoing)
            {
                SetDailyTasksStatu(type, DailyTasksStatus.Complete);
                var go = Singleton<CNBTopWindow>.Instance.ShowView("DailyTasks/CNBDailyTasksTip");
                CNBDailyTasksItemModel model = DailyTasksDic[type];
                // The description is formatted with the same scaled target the check used.
                go.GetComponent<CNBDailyTasksTip>().RefreshUI(string.Format(model.Description, DailyTasksConditionCount(model.Type)));
            }
        }

        void SetTaskDic(List<CNBDailyTasksItemModel> list)
        {
            foreach (var model in list)
            {
                // The first model of each type wins, and later duplicates are skipped, so calling
                // Init again adds nothing.
                if (!DailyTasksDic.ContainsKey(model.Type))
                {
                    DailyTasksDic.Add(model.Type, model);
                }
            }
        }

        void SetCountDown()
        {
            if (countDown == null)
            {
                // The component and its handler are added only once, whichever of Init or
                // OnApplicationPause runs first.
                countDown = gameObject.AddComponent<CountDownUtil>();
                countDown.OnCountDownFinish += () => 
                {
                    // Moves currentTime to the next midnight of its date, so InitDailyTasksData
                    // sees a later day and resets the tasks.
                    currentTime = TimeUtils.ConvertUTCSecondToDateTime(TimeUtils.ConvertDateTimeToUTC(new DateTime(currentTime.Year, currentTime.Month, currentTime.Day)) + 24 * 60 * 60);
                    InitDailyTasksData();
                    if (OnCountDownFinish != null)
                    {
                        OnCountDownFinish();
                    }
                };
            }
        }

        int Ceiling(float num, int range)
        {
            // Rounds up to an integer, then up to the next multiple of 100 unless it already is
            // one: 102.5 gives 103, then 200. It is called here only with range 100.
            var i = Mathf.CeilToInt(num);
            if (i % range == 0)
            {
                return i;
            }
            else
            {
                return (i / 100 + 1) * 100;
            }
        }

        /// <summary>
        /// Unity calls this with true when the app pauses and false when it resumes; only a resume
        /// triggers the resync.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            SetCountDown();
            // The remaining time is read before the request, so a failed sync restarts from that
            // value.
            var remainingTime = countDown.GetRemainTime();
            if (!pauseStatus)
            {
                Client.SyncTime((SyncTimeAPIOutput onSuccess) =>
                {
                    // On success SetCurrentTime recomputes the clock, rechecks for a new day and
                    // restarts the countdown to midnight.
                    SetCurrentTime(onSuccess.utc_time);
                }, (NetworkError onFail) =>
                {
                    countDown.StartCountDown(remainingTime);
                });
            }
        }

        private void SaveValue<T>(string key, T value)
        {
            // All persisted daily state passes through here and GetValue; the saver is chosen in
            // the constructor.
            mDataSaver.Save<T>(key, value, true);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return mDataSaver.GetValue<T>(key, defaultValue, true);
        } 
    }
}
