/*
 * Stores per-player game progress: current level, best score, fail count on the current level, a
 * guide counter and two guide-shown flags. Each value sits under its own key through an IDataSaver
 * built in the constructor. The level and best-score setters save first and then raise their
 * events. CNBDataMananger reads GameLevel for its offline multiplier, and CNBGameLevelData reads
 * PlayedGameLevelCounts for chapter positions, both through the MonoSingleton instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace CNBData
{
    public class CNBGameData : MonoSingleton<CNBGameData>
    {
        /// <summary>
        /// 保存的最高分
        /// </summary>
        private const string UNITY_CNB_BEST_SCORE = "UNITY_CNB_BEST_SCORE";
        /// <summary>
        /// 保存的游戏关卡
        /// </summary>
        private const string UNITY_CNB_GAME_LEVEL = "UNITY_CNB_GAME_LEVEL";
        /// <summary>
        /// 保存的当前关卡玩游戏失败的次数
        /// </summary>
        private const string UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES = "UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES";
        /// <summary>
        /// 保存的当前游戏引导次数
        /// </summary>
        private const string UNITY_CNB_GAME_GUIDE_TIMES = "UNITY_CNB_GAME_GUIDE_TIMES";
        /// <summary>
        /// 存储升级引导的key
        /// </summary>
        private const string UNITY_CNB_HAS_UPGRADE_GUIDE = "UNITY_CNB_HAS_UPGRADE_GUIDE";
        /// <summary>
        /// 存储转盘引导的key
        /// </summary>
        private const string UNITY_CNB_HAS_SPIN_GUIDE = "UNITY_CNB_HAS_SPIN_GUIDE";
        /// <summary>
        /// 读取/存储数据的对象
        /// </summary>
        private IDataSaver mDataSaver;

        /// <summary>
        /// 双倍金币服务类型保存的链表
        /// </summary>
        public List<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType> doubleFunctionTypeList = new List<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType>();

        public CNBGameData()
        {
            // The saver is created in the constructor, so properties work as soon as the object
            // exists, with no wait for any Unity callback.
            mDataSaver = new PlayPrefsSaver();
        }
        #region 游戏关卡公共监听接口
        /// <summary>
        /// The GameLevel setter raises this after every save.
        /// </summary>
        public event Action OnGameLevelChange;
        #endregion

        #region 最高分数的监听接口
        public event Action OnHighScoreChange;
        #endregion

        #region 游戏关卡
        /// <summary>
        /// 游戏关卡
        /// </summary>
        public int GameLevel
        {
            get
            {
                // The level defaults to 1, so PlayedGameLevelCounts starts at 0.
                return GetValue(UNITY_CNB_GAME_LEVEL, 1);
            }
            set
            {
                SaveValue(UNITY_CNB_GAME_LEVEL, value);
                if (OnGameLevelChange != null)
                {
                    OnGameLevelChange();
                }
            }
        }

        public int PlayedGameLevelCounts
        {
            get
            {
                // Level 1 gives 0 levels played and level 51 gives 50; the chapter math in
                // CNBGameLevelData depends on this offset.
                return GameLevel - 1;
            }
        }
        #endregion

        #region 当前玩游戏关卡失败的信息
        /// <summary>
        /// 当前游戏关卡玩游戏失败的次数
        /// </summary>
        public int CurLevelPlayGameFailTimes
        {
            get
            {
                // The fail count defaults to 0, and nothing in this class resets it when the level
                // changes.
                return GetValue(UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES, value);
            }
        }
        #endregion

        #region 游戏引导
        /// <summary>
        /// 当前玩游戏引导的次数0.1.2.3
        /// </summary>
        public int GameGuideTimes
        {
            get
            {
                // The guide counter defaults to 0, and no range is enforced on it here.
                return GetValue(UNITY_CNB_GAME_GUIDE_TIMES, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_GAME_GUIDE_TIMES, value);
            }
        }
        /// <summary>
        /// 是否已经显示过升级引导
        /// </summary>
        public bool HasShowUpGradeGuide
        {
            get
            {
                // This flag defaults to true, so until false is stored the upgrade guide reads as
                // already shown; the spin-guide flag below defaults to false.
                return GetValue(UNITY_CNB_HAS_UPGRADE_GUIDE, true);
            }
            set
            {
                SaveValue(UNITY_CNB_HAS_UPGRADE_GUIDE, value);
            }
        }

        /// <summary>
        /// 是否已经显示过转盘引导
        /// </summary>
        public bool HasShowSpinGuide
        {
            get
            {
                return GetValue(UNITY_CNB_HAS_SPIN_GUIDE, false);
            }
            set
            {
                SaveValue(UNITY_CNB_HAS_SPIN_GUIDE, value);
            }
        }
        #endregion

        #region 最高分数
        /// <summary>
        /// 最高分数
        /// </summary>
        public int BestScore
        {
            get
            {
                return GetValue(UNITY_CNB_BEST_SCORE, 0);
            }
            set
            {
                // The score is not compared with the old one here, so the caller decides what
                // counts as a new best. The event fires on every write.
                SaveValue(UNITY_CNB_BEST_SCORE, value);
                if (OnHighScoreChange != null)
                {
                    OnHighScoreChange();
                }
            }
        }
        #endregion

        #region 调用playPrefs接口公共接口
        /// <summary>
        /// 保存数据的接口 调用playPrefs
        /// </summary>
        private void SaveValue<T>(string key, T value)
        {
            // Every key is written through this helper, which passes true as the saver's last
            // argument.
            mDataSaver.Save(key, value, true);
        }

        /// <summary>
        /// 获取目标数据接口
        /// </summary>
        /// <returns>The value.</returns>
        private T GetValue<T>(string key, T defaultValue)
        {
            // A key that has never been saved yields defaultValue, which is why each property
            // supplies its own default.
            return mDataSaver.GetValue(key, defaultValue, true);
        }
        #endregion
    }
}
