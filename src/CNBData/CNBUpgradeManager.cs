/*
 * Handles stat upgrades and advance stages held in CNBDataHolder.StatData, and decides when to
 * offer a free upgrade. Costs come straight from StatData, and advancing spends diamonds from
 * CNBDataMananger. GetVideoGameUpgradeType picks a stat by weight for the "nature" offer, gated by
 * remote config requirements, a daily maximum and a minimum interval.
 * CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes records the current stat once coin upgrades
 * in a row exceed three, and the nature pick then avoids that stat. Per-type state is persisted
 * under key prefixes suffixed with an UpgradeConsumeType name, and the daily count and last-appear
 * time are written through the public setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GiftClient;
using UnityEngine;

namespace CNBData
{
    public class CNBUpgradeManager : Singleton<CNBUpgradeManager>
    {
        /// <summary>
        /// The consume type name is appended to each prefix, so every consume type keeps its own
        /// value, e.g. this prefix plus "nature" is the nature offer's daily count.
        /// </summary>
        private const string UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES            =
            "UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES";

        private const string UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME         = "UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME";
        private const string UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE         = "UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE";

        /// <summary>
        /// Backs GetValue and SaveValue; the last-appear time bypasses it and goes directly to
        /// PlayerPrefs.
        /// </summary>
        private IDataSaver mDataSaver;

        public CNBUpgradeManager()
        {
            mDataSaver = new PlayPrefsSaver();
        }

        #region 获得装备消耗

        public int CurSpeedCostForUpgrade()
        {
            return CNBDataHolder.StatData.CurSpeedCostForUpgrade();
        }

        public int CurPowerCostForUpgrade()
        {
            return CNBDataHolder.StatData.CurPowerCostForUpgrade();
        }

        public int CurCoinCostForUpgrade()
        {
            return CNBDataHolder.StatData.CurCoinCostForUpgrade();
        }

        public int CurOfflineCostForUpgrade()
        {
            return CNBDataHolder.StatData.CurOfflineCostForUpgrade();
        }

        #endregion

        #region  免费升级道具相关

        public int GetCurDayFreeUpgradeTimes(string type)
        {
            return GetValue(UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES + type, 0);
        }

        public void SetCurDayFreeUpgradeTimes(string type, int value)
        {
            SaveValue(UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES + type, value);
        }

        public void SetFreeUpgradeAppearLastTime(string type, long value)
        {
            // PlayerPrefs has no long setter, so the seconds value is stored as a string and
            // flushed to disk immediately with Save.
            PlayerPrefs.SetString(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME + type, value.ToString());
            PlayerPrefs.Save();
        }

        public long GetFreeUpgradeAppearLastTime(string type)
        {
            // The "0" default makes a never-shown type look as if it last appeared at second zero,
            // so the elapsed-minutes interval check passes the first time.
            return long.Parse(PlayerPrefs.GetString(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME + type, "0"));
        }

        public void SetFreeUpgradeAppearLastType(string type, string value)
        {
            SaveValue(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE + type, value);
        }

        public string GetFreeUpgradeAppearLastType(string type)
        {
            // An empty result is read by callers as GameUpgradeType.none via string.IsNullOrEmpty.
            return GetValue(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE + type, string.Empty);
        }

        #endregion

        #region 升阶

        public bool IsMaxAdvanceStage()
        {
            // The last key in the dictionary's enumeration order is treated as the top stage; Linq
            // Last throws InvalidOperationException if the dictionary is empty.
            return CNBDataHolder.StatData.CurrentStatAdvanceStage >=
                   CNBDataHolder.StatData.StatAdvanceConfigModelDic().Keys.Last();
        }

        public int DiamondCostForAdvance()
        {
            return CNBDataHolder.StatData.DiamondCostForAdvance();
        }

        public bool IsDiamondEnoughForAdvance()
        {
            return Singleton<CNBDataMananger>.Instance.Diamond >= DiamondCostForAdvance();
        }

        public bool IsStatLevelEnoughForAdvance(GameUpgradeType upgradeType)
        {
            // Returning early keeps the dictionary indexer below from running for stage zero or
            // below and for the top stage, where it would need a key that may not exist.
            if (IsMaxAdvanceStage() || CNBDataHolder.StatData.CurrentStatAdvanceStage <= 0)
            {
                return false;
            }

            var statAdvance = CNBDataHolder.StatData.StatAdvanceConfigModelDic()
                [CNBDataHolder.StatData.CurrentStatAdvanceStage];
            switch (upgradeType)
            {
                case GameUpgradeType.fire_speed:
                    return CNBDataHolder.StatData.CurSpeedLevel >= statAdvance.FireSpeedUpperLimitLevel;
                case GameUpgradeType.fire_power:
                    return CNBDataHolder.StatData.CurPowerLevel >= statAdvance.FirePowerUpperLimitLevel;
                case GameUpgradeType.coins:
                    return CNBDataHolder.StatData.CurCoinLevel >= statAdvance.EarningUpperLimitLevel;
                case GameUpgradeType.offline_earnings:
                    // Offline earnings never makes an advance possible, whatever its level.
                    return false;
                default:
                {
                    return false;
                }
            }
        }

        public void AdvanceStat(GameUpgradeType upgradeType)
        {
            // Both checks must pass; otherwise the call returns without changing diamonds or the
            // stage.
            if (!IsDiamondEnoughForAdvance() || !IsStatLevelEnoughForAdvance(upgradeType))
            {
                return;
            }

            // The cost is read before the stage is incremented, so the charge is the price of the
            // current stage, not the next one.
            Singleton<CNBDataMananger>.Instance.Diamond -= DiamondCostForAdvance();
            CNBDataHolder.StatData.CurrentStatAdvanceStage++;
        }

        #endregion

        #region 升级

        /// <summary>
        /// Raises one level by one and charges nothing itself; GameUpgradeType.none matches no case
        /// and changes nothing.
        /// </summary>
        public void UpgradeStat(GameUpgradeType upgradeType)
        {
            switch (upgradeType)
            {
                case GameUpgradeType.fire_speed:
                    CNBDataHolder.StatData.CurSpeedLevel++;
                    // The event carries the level after the increment, e.g. going from 4 to 5 logs
                    // "speed_5".
                    Singleton<EventLogger>.Instance.LogEvent("fire_speed_level", "level",
                                                             "speed_" + CNBDataHolder.StatData.CurSpeedLevel);
                    break;
                case GameUpgradeType.fire_power:
                    CNBDataHolder.StatData.CurPowerLevel++;
                    Singleton<EventLogger>.Instance.LogEvent("fire_power_level", "level",
                                                             "power_" + CNBDataHolder.StatData.CurPowerLevel);
                    break;
                case GameUpgradeType.coins:
                    CNBDataHolder.StatData.CurCoinLevel++;
                    Singleton<EventLogger>.Instance.LogEvent("coins_level", "level",
                                                             "coins_" + CNBDataHolder.StatData.CurCoinLevel);
                    break;
                case GameUpgradeType.offline_earnings:
                    // Offline earnings is the one upgrade raised here without an analytics event.
                    CNBDataHolder.StatData.CurOfflineLevel++;
                    break;
            }
        }

        #endregion

        #region 免费获得升级功能处理

        /// <summary>
        /// Returns none whenever the remote config or its free-upgrade section is missing, the
        /// requirements are not met, the daily maximum is used up or the interval has not passed.
        /// </summary>
        public GameUpgradeType GetVideoGameUpgradeType()
        {
            var result = GameUpgradeType.none;
            var remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;

            if (remoteConfig != null)
            {
                var freeUpgradeFunctionItemConfig =
                    remoteConfig.misc_config.free_upgrade_function_item_config;
                if (freeUpgradeFunctionItemConfig != null)
                {
                    var effectRequirementConfig       = freeUpgradeFunctionItemConfig.nature.effect_requirement;
                    var appearConfig                  = freeUpgradeFunctionItemConfig.nature.appear_config;
                    var appearWeightConfig            = freeUpgradeFunctionItemConfig.nature.appear_weight;
                    var gamePlayCountsCurDay          = Singleton<CNBDataMananger>.Instance.GamePlayCountsCurDay;
                    Debug.Log("[CNBUpgradeManager] : cur_day_play_times " + gamePlayCountsCurDay);
                    // Because && binds tighter than ||, this reads as: requirements exist and both
                    // level and today's play count meet them, or no requirements exist. E.g. game
                    // level 3 against a required 5 fails unless the requirement block is null.
                    if (effectRequirementConfig != null &&
                        MonoSingleton<CNBGameData>.Instance.GameLevel >=
                        effectRequirementConfig.level &&
                        gamePlayCountsCurDay >= effectRequirementConfig.cur_day_play_games
                        || effectRequirementConfig == null
                        )
                    {
                        var lastAppearTime       = GetFreeUpgradeAppearLastTime(UpgradeConsumeType.nature.ToString());
                        var lastType             = GetFreeUpgradeAppearLastType(UpgradeConsumeType.nature.ToString());
                        // Current seconds minus the stored seconds, divided by 60, e.g. 900
                        // seconds since the last offer gives 15 minutes.
                        var elapsedMinutes       = (TimeUtils.GetCurrentUTSeconds() - lastAppearTime) / 60.0f;
                        Debug.Log("[CNBUpgradeManager] : Last show free upgrade has gun --> " + elapsedMinutes +" minutes");
                        Debug.Log("[CNBUpgradeManager] : Last show free upgrade type " + lastType);
                        var curDayFreeUpgradeTimes =
                            GetCurDayFreeUpgradeTimes(UpgradeConsumeType.nature.ToString());
                        Debug.Log("[CNBUpgradeManager] : curDayFreeUpgradeTimes " + curDayFreeUpgradeTimes);
                        var afterUpgradeUseCoinsSeveralTimesLastType =
                            GetFreeUpgradeAppearLastType(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString());
                        GameUpgradeType afterUpgradeUseCoinsSeveralTimesLastTypeTmp =
                            GameUpgradeType.none;
                        // An empty stored name means none; otherwise Enum.Parse turns it back into
                        // the enum and throws ArgumentException for a name that is not a member.
                        if (string.IsNullOrEmpty(afterUpgradeUseCoinsSeveralTimesLastType))
                        {
                            afterUpgradeUseCoinsSeveralTimesLastTypeTmp = GameUpgradeType.none;
                        }
                        else
                        {
                            afterUpgradeUseCoinsSeveralTimesLastTypeTmp =
                                (GameUpgradeType) Enum.Parse(typeof(GameUpgradeType),
                                                            afterUpgradeUseCoinsSeveralTimesLastType);
                        }
                        GameUpgradeType lastTypeTmp = GameUpgradeType.none;
                        if (string.IsNullOrEmpty(lastType))
                        {
                            lastTypeTmp = GameUpgradeType.none;
                        }
                        else
                        {
                            lastTypeTmp =
                                (GameUpgradeType) Enum.Parse(typeof(GameUpgradeType),
                                                            lastType);
                        }
                        // Both gates must pass, e.g. with max_times 3 and three offers already
                        // counted today, the result stays none.
                        if (curDayFreeUpgradeTimes < appearConfig.max_times &&
                            elapsedMinutes >= appearConfig.intervalMinutes)
                        {
                            // fire_speed is always a candidate; each later stat is added only when
                            // the stat before it is above level 1, e.g. speed 2, power 1, coins 1
                            // gives only fire_speed and fire_power.
                            Dictionary<string, float> weightDict = new Dictionary<string, float>();
                            weightDict.Add(GameUpgradeType.fire_speed.ToString(),
                                           appearWeightConfig.fire_spped);

                            if (CNBDataHolder.StatData.CurSpeedLevel > 1)
                            {
                                weightDict.Add(GameUpgradeType.fire_power.ToString(),
                                               appearWeightConfig.fire_power);
                            }

                            if (CNBDataHolder.StatData.CurPowerLevel > 1)
                            {
                                weightDict.Add(GameUpgradeType.coins.ToString(),
                                               appearWeightConfig.coins);
                            }

                            if (CNBDataHolder.StatData.CurCoinLevel > 1)
                            {
                                weightDict.Add(GameUpgradeType.offline_earnings.ToString(),
                                               appearWeightConfig.offline_earnings);
                            }

                            // With neither type stored, the pick is a plain weighted grab over
                            // every candidate, with fire_speed passed as Grab's second argument.
                            if (lastTypeTmp == GameUpgradeType.none && afterUpgradeUseCoinsSeveralTimesLastTypeTmp == GameUpgradeType.none)
                            {
                                result = (GameUpgradeType) Enum.Parse(typeof(GameUpgradeType),
                                                                      CNBUtil.CNBHitTarggetByWeightUtil.Grab(weightDict, GameUpgradeType.fire_speed.ToString()));
                            }
                            else if(lastTypeTmp == GameUpgradeType.none && afterUpgradeUseCoinsSeveralTimesLastTypeTmp != GameUpgradeType.none
                                    || lastTypeTmp != GameUpgradeType.none && afterUpgradeUseCoinsSeveralTimesLastTypeTmp == GameUpgradeType.none
                                    && lastTypeTmp != GameUpgradeType.none && afterUpgradeUseCoinsSeveralTimesLastTypeTmp != GameUpgradeType.none
                                    && lastTypeTmp == afterUpgradeUseCoinsSeveralTimesLastTypeTmp)
                            {
                                // Given && binding tighter than ||, this branch is reached only
                                // when no nature type is stored and an after-coins type is.
                                var gameUpgradeType = lastTypeTmp;
                                if (afterUpgradeUseCoinsSeveralTimesLastTypeTmp != GameUpgradeType.none)
                                {
                                    gameUpgradeType = afterUpgradeUseCoinsSeveralTimesLastTypeTmp;
                                }

                                // Removing the previous type avoids offering the same stat twice
                                // running; if it was the only entry, none is offered.
                                weightDict.Remove(gameUpgradeType.ToString());
                                // A random remaining key is passed as Grab's second argument;
                                // Random.Range with ints excludes the upper bound, and an empty
                                // dictionary makes ElementAtOrDefault return null, so the "none"
                                // name is passed instead.
                                result = (GameUpgradeType) Enum.Parse(typeof(GameUpgradeType),
                                                                      CNBUtil.CNBHitTarggetByWeightUtil.Grab(weightDict, weightDict.Keys.ElementAtOrDefault(UnityEngine.Random.Range(0, weightDict.Count)) ?? GameUpgradeType.none.ToString()));
                            }
                            else
                            {
                                // Both stored types are removed from the candidates; a "none" name
                                // matches no key, so Dictionary.Remove just returns false for it.
                                weightDict.Remove(lastTypeTmp.ToString());
                                weightDict.Remove(afterUpgradeUseCoinsSeveralTimesLastTypeTmp.ToString());
                                result = (GameUpgradeType) Enum.Parse(typeof(GameUpgradeType),
                                                                      CNBUtil.CNBHitTarggetByWeightUtil.Grab(weightDict, weightDict.Keys.ElementAtOrDefault(UnityEngine.Random.Range(0, weightDict.Count)) ?? GameUpgradeType.none.ToString()));
                            }
                        }
                    }
                }
            }

            // Only a chosen type is returned here; nothing is persisted, so callers record the
            // count, time and type through the setters.
            Debug.Log("[CNBUpgradeManager] : upgrade type -> " + result);
            return result;
        }

        /// <summary>
        /// A previously stored after-coins type is returned straight away without rechecking the
        /// count, interval or config, so every call keeps returning it until that stored value is
        /// set back to empty or "none".
        /// </summary>
        public GameUpgradeType CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(int continuousUpgradeCurItemByCoinsTimes, GameUpgradeType curUpgradeType)
        {
            GameUpgradeType result = GameUpgradeType.none;

            var lastTypeString = GetFreeUpgradeAppearLastType(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString());
            if (!string.IsNullOrEmpty(lastTypeString))
            {
                var lastType = (GameUpgradeType) Enum.Parse(typeof(GameUpgradeType), lastTypeString);
                if (lastType != GameUpgradeType.none)
                {
                    Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes : lastType -> " + lastType);
                    return lastType;
                }
            }
            Debug.Log("[CNBUpgradeManager] : continuousUpgradeCurItemByCoinsTimes " + continuousUpgradeCurItemByCoinsTimes);
            // Requires more than three coin upgrades in a row, e.g. 3 returns none and 4 goes on
            // to the config checks.
            if (continuousUpgradeCurItemByCoinsTimes <= 3)
            {
                return GameUpgradeType.none;
            }

            var remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;

            if (remoteConfig != null)
            {
                var freeUpgradeFunctionItemConfig =
                    remoteConfig.misc_config.free_upgrade_function_item_config;
                if (freeUpgradeFunctionItemConfig != null)
                {
                    var effectRequirementConfig = freeUpgradeFunctionItemConfig.after_upgrade_use_coins_several_times.effect_requirement;
                    var appearConfig            = freeUpgradeFunctionItemConfig.after_upgrade_use_coins_several_times.appear_config;
                    var gamePlayCountsCurDay    = Singleton<CNBDataMananger>.Instance.GamePlayCountsCurDay;
                    Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes cur_day_play_times " + gamePlayCountsCurDay);
                    // Same precedence as the nature check: met requirements, or no requirement
                    // block at all.
                    if (effectRequirementConfig != null &&
                        MonoSingleton<CNBGameData>.Instance.GameLevel >=
                        effectRequirementConfig.level &&
                        gamePlayCountsCurDay >= effectRequirementConfig.cur_day_play_games
                        || effectRequirementConfig == null
                    )
                    {
                        var lastAppearTime    = GetFreeUpgradeAppearLastTime(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString());
                        var elapsedMinutes    = (TimeUtils.GetCurrentUTSeconds() - lastAppearTime) / 60.0f;
                        Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes Last show free upgrade has gun --> " + elapsedMinutes + " minutes");
                        var curDayFreeUpgradeTimes =
                            GetCurDayFreeUpgradeTimes(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString());
                        Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes curDayFreeUpgradeTimes " + curDayFreeUpgradeTimes);
                        if (curDayFreeUpgradeTimes < appearConfig.max_times &&
                            elapsedMinutes >= appearConfig.intervalMinutes)
                        {
                            // Storing the current type makes later calls return it early and makes
                            // GetVideoGameUpgradeType remove it from its candidates; the daily
                            // count and appear time are not updated here.
                            result = curUpgradeType;
                            SetFreeUpgradeAppearLastType(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), result.ToString());
                        }
                    }
                }
            }

            Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes ：upgrade type -> " + result);
            return result;
        }

        #endregion

        #region 数据存储

        /// <summary>
        /// Generic wrappers let int counts and string type names share one path through mDataSaver.
        /// </summary>
        private void SaveValue<T>(string key, T value)
        {
            mDataSaver.Save(key, value, true);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return mDataSaver.GetValue(key, defaultValue, true);
        }

        #endregion

        #region 未来升级功能

        /// <summary>
        /// Values are persisted as their ToString names and read back with Enum.Parse, so renaming
        /// a member makes older stored names fail to parse; none stands for "no offer".
        /// </summary>
        public enum GameUpgradeType
        {
            none,
            fire_speed,
            fire_power,
            coins,
            offline_earnings
        }

        /// <summary>
        /// These names are used as key suffixes for the stored counts, times and types, so renaming
        /// one starts its stored state over.
        /// </summary>
        public enum UpgradeConsumeType
        {
            Coin,
            nature,
            after_upgrade_use_coins_several_times
        }

        #endregion
    }
}
