/*
 * Keeps the player's persistent profile behind properties. The profile holds coins, diamonds,
 * current prices, selected skins, the unlocked-skin string, play counts, day count, blast balls,
 * and flags for vibration, first login, guide and ad removal. Every property reads and writes
 * through the one IDataSaver built in the constructor, under its own string key, with a default
 * for a value never stored. Setters for coins, diamonds, play count, game day, blast balls and
 * no-ads status save first and then raise a change event, so handlers read the new stored value.
 * Init copies diamond costs and feature switches from the cached remote config into public fields,
 * keeping the built-in values wherever the config gives nothing usable.
 */
using UnityEngine;
using System;
using GiftClient;
using CNBData;

namespace CNBData
{
    /// <summary>
    /// Other classes in this document reach it as Singleton&lt;CNBDataMananger&gt;.Instance, so
    /// they share its event subscribers and the fields that Init fills.
    /// </summary>
    public class CNBDataMananger : Singleton<CNBDataMananger>
    {
        public CNBDataMananger()
        {
            // The saver must exist before any property is used, because every getter and setter
            // goes through GetValue or SaveValue, and both dereference mDataSaver.
            mDataSaver = new PlayPrefsSaver();
        }

        #region Static Key
        /// <summary>
        /// 地图皮肤保存的key
        /// </summary>
        private const string UNITY_CNB_CURRENT_MAP_SKIN = "UNITY_CNB_CURRENT_MAP_SKIN";
        /// <summary>
        /// 大炮皮肤保存的key
        /// </summary>
        private const string UNITY_CNB_CURRENT_CANNON_SKIN = "UNITY_CNB_CURRENT_CANNON_SKIN";
        /// <summary>
        /// 子弹皮肤保存的key
        /// </summary>
        private const string UNITY_CNB_CURRENT_BULLET_SKIN = "UNITY_CNB_CURRENT_BULLET_SKIN";
        /// <summary>
        /// 解锁皮肤保存的key
        /// </summary>
        private const string UNITY_CNB_UNLOCK_SKIN = "UNITY_CNB_UNLOCK_SKIN";
        /// <summary>
        /// 默认地图皮肤ID
        /// </summary>
        private const int UNITY_CNB_DEFAULT_MAP_SKIN_ID = 101;
        /// <summary>
        /// 默认大炮皮肤ID
        /// </summary>
        private const int UNITY_CNB_DEFAULT_CANNON_SKIN_ID = 202;
        /// <summary>
        /// 默认子弹皮肤ID
        /// </summary>
        private const int UNITY_CNB_DEFAULT_BULLET_SKIN_ID = 301;
        /// <summary>
        /// 用户金币保存的key
        /// </summary>
        private const string UNITY_CNB_USER_COINS = "UNITY_CNB_USER_COINS";
        /// <summary>
        /// 用户钻石保存的key
        /// </summary>
        private const string UNITY_CNB_USER_DIAMONDS = "UNITY_CNB_USER_DIAMONDS";
        /// <summary>
        /// 振动状态保存的key
        /// </summary>
        public const string UNITY_CNB_VIBRATE_STATU = "UNITY_CNB_VIBRATE_STATU";
        /// <summary>
        /// 第一次登陆的key
        /// </summary>
        public const string UNITY_CNB_FIRST_LOGIN = "UNITY_CNB_FIRST_LOGIN";
        /// <summary>
        /// 是否已经展示引导的key
        /// </summary>
        public const string UNITY_CNB_HAS_SHOW_GUIDE = "UNITY_CNB_HAS_SHOW_GUIDE";
        /// <summary>
        /// 玩家玩游戏总局数key
        /// </summary>
        private const string UNITY_CNB_PLAY_GAMES = "UNITY_CNB_PLAY_GAMES";
        /// <summary>
        /// 游戏总局数当前天数的key
        /// </summary>
        public const string UNITY_CNB_CUR_DAY_PLAY_GAMES = "UNITY_CNB_CUR_DAY_PLAY_GAMES";
        /// <summary>
        /// 用户玩游戏天数key
        /// </summary>
        private const string UNITY_CNB_GAME_DAY = "UNITY_CNB_GAME_DAY";
        /// <summary>
        /// 当前爆破球个数
        /// </summary>
        private const string UNITY_CNB_BLAST_BALLS = "UNITY_CNB_BLAST_BALLS";

        /// <summary>
        /// 当前大炮的价格, 对应的Key
        /// </summary>
        private const string UNITY_CNB_CANNON_CURRENT_PRICE = "UNITY_CNB_CANNON_CURRENT_PRICE";

        /// <summary>
        /// 当前子弹的价格, 对应的key
        /// </summary>
        private const string UNITY_CNB_CANNON_BULLET_PRICE = "UNITY_CNB_CANNON_BULLET_PRICE";

        /// <summary>
        /// 用户是否购买去广告服务对应的Key
        /// </summary>
        private const string UNITY_CNB_IS_NO_ADS = "UNITY_CNB_IS_NO_ADS";
        #endregion

        /// <summary>
        /// 读取/存储数据的对象
        /// </summary>
        private IDataSaver mDataSaver;

        /// <summary>
        /// 浮空金币, 离线奖励, 续命消耗多少个钻石.
        /// </summary>
        public int bonusDiamondCost = 3;
        /// <summary>
        /// These costs default to 3 diamonds each, and Init replaces each one only with a positive
        /// value from the remote config.
        /// </summary>
        public int offlineDiamondCost = 3;
        public int continueDiamondCost = 3;
        public bool showVideoIcon = true;

        /// <summary>
        /// The five flags start off, and Init sets each from its matching remote switcher; a null
        /// switcher leaves its flag as it was.
        /// </summary>
        public bool offlineNoAdsSwitcher = false;
        public bool bonusNoAdsSwitcher = false;
        public bool upgradeNoAdsSwitcher = false;
        public bool spinNoAdsSwitcher = false;
        /// <summary>
        /// Init fills this flag from the config's relive switcher.
        /// </summary>
        public bool continueNoAdsSwitcher = false;

        /// <summary>
        /// 按钮无法点击状态下的粉字色值和背景图片
        /// </summary>
        public const string UNITY_CNB_BUTTON_FALSE_COLOR = "#6b6b6bFF";
        public const string UNITY_CNB_BUTTON_FALSE_IMG = "MainView/update_btn_not_enough";

        public const string NoAdIapSku = "cnb_no_ads_2.99";

        /// <summary>
        /// 离线奖励倍数
        /// </summary>
        public int offlineCoinMultiple
        {
            get
            {
                // The multiplier is 2 for levels 1–5 and rises by one every five levels, capped at
                // 10. Level 1 gives 0/5+2=2, level 12 gives 11/5+2=4, level 41 gives 40/5+2=10,
                // and level 46 would give 11, which the cap turns into 10. GameLevel is read on
                // every call, so the result follows level changes without caching.
                int offlineMultiple = (MonoSingleton<CNBGameData>.Instance.GameLevel - 1) / 5 + 2;
                return (offlineMultiple > 10)? 10 : offlineMultiple;
            }
        }

        /// <summary>
        /// The Coin setter raises this after each save, including writes made with += or -=;
        /// reading the property never raises it.
        /// </summary>
        public event Action OnCoinChange;

        #region 金币和钻石部分
        public event Action OnDiamondChange;
        /// <summary>
        /// 存储金币的变量，调用CNBDataMananger.Coin接口获取
        /// </summary>
        public int Coin
        {
            get
            {
                // In debug mode 99999 is only the fallback for a missing value, so a coin amount
                // already stored is still returned.
                if (GameSetup.InDebugMode)
                {
                    return GetValue(UNITY_CNB_USER_COINS, 99999);
                }
                return GetValue(UNITY_CNB_USER_COINS, 0);
            }
            set
            {
                // Save happens before notification, so handlers that read Coin see the new amount.
                // Every assignment raises the event, even when the value is unchanged or negative.
                SaveValue(UNITY_CNB_USER_COINS, value);
                if(OnCoinChange != null)
                {
                    OnCoinChange();
                }
            }
        }
        /// <summary>
        /// 存储钻石的变量，调用CNBDataMananger.Diamond接口获取
        /// </summary>
        public int Diamond
        {
            get
            {
                return GetValue(UNITY_CNB_USER_DIAMONDS, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_USER_DIAMONDS, value);
                if(OnDiamondChange != null)
                {
                    OnDiamondChange();
                }
            }
        }
        /// <summary>
        /// 大炮的价格get/set接口
        /// </summary>
        public int CurrentCannonPrice
        {
            get
            {
                // Both prices read as 100 until first written, and their setters raise no event.
                return GetValue(UNITY_CNB_CANNON_CURRENT_PRICE, 100);
            }
            set
            {
                SaveValue(UNITY_CNB_CANNON_CURRENT_PRICE, value);
            }
        }

        /// <summary>
        /// 子弹的价格get/set接口
        /// </summary>
        public int CurrentBulletPrice
        {
            get
            {
                return GetValue(UNITY_CNB_CANNON_BULLET_PRICE, 100);
            }
            set
            {
                SaveValue(UNITY_CNB_CANNON_BULLET_PRICE, value);
            }
        } 
        #endregion

        /// <summary>
        /// 地图皮肤get/set接口
        /// </summary>
        public int CurrentMapSkinID
        {
            get
            {
                // Each skin getter falls back to its default-ID constant until a skin has been
                // saved.
                return GetValue(UNITY_CNB_CURRENT_MAP_SKIN, UNITY_CNB_DEFAULT_MAP_SKIN_ID);
            }
            set
            {
                SaveValue(UNITY_CNB_CURRENT_MAP_SKIN, value);
            }
        }

        /// <summary>
        /// 大炮皮肤get/set接口
        /// </summary>
        public int CurrentCannonSkinID
        {
            get
            {
                return GetValue(UNITY_CNB_CURRENT_CANNON_SKIN, UNITY_CNB_DEFAULT_CANNON_SKIN_ID);
            }
            set
            {
                SaveValue(UNITY_CNB_CURRENT_CANNON_SKIN, value);
            }
        }

        /// <summary>
        /// 子弹皮肤get/set接口
        /// </summary>
        public int CurrentBulletSkinID
        {
            get
            {
                return GetValue(UNITY_CNB_CURRENT_BULLET_SKIN, UNITY_CNB_DEFAULT_BULLET_SKIN_ID);
            }
            set
            {
                SaveValue(UNITY_CNB_CURRENT_BULLET_SKIN, value);
            }
        }

        /// <summary>
        /// 当天用户的玩游戏局数
        /// </summary>
        public int GamePlayCountsCurDay
        {
            get {
                // The daily count defaults to 0, is stored apart from GamePlayCounts, and raises
                // no event when set.
                return GetValue(UNITY_CNB_CUR_DAY_PLAY_GAMES, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_CUR_DAY_PLAY_GAMES, value);
            }
        }

        #region 用户玩游戏局数接口
        /// <summary>
        /// 玩家进入游戏后改变的回调
        /// </summary>
        public event Action OnGamePlayCountsChange;
        /// <summary>
        /// 玩家玩游戏的局数
        /// </summary>
        public int GamePlayCounts
        {
            get {
                // The total play count defaults to 0, and its setter raises OnGamePlayCountsChange
                // after saving.
                return GetValue(UNITY_CNB_PLAY_GAMES, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_PLAY_GAMES, value);
                if (OnGamePlayCountsChange != null)
                {
                    OnGamePlayCountsChange();
                }
            }
        }
        #endregion

        #region  游戏的天数接口
        public event Action OnGameDayChange;

        /// <summary>
        /// 玩家玩游戏的天数
        /// </summary>
        public int GameDay
        {
            get {
                // The day count defaults to 1, so a new player reads as being on day 1 rather than
                // day 0.
                return GetValue(UNITY_CNB_GAME_DAY, 1);
            }
            set
            {
                SaveValue(UNITY_CNB_GAME_DAY, value);
                if (OnGameDayChange != null)
                {
                    OnGameDayChange();
                }
            }
        }
        #endregion

        #region 当前爆破球个数接口
        public event Action OnBlastBallsChange;
        /// <summary>
        /// 当前爆破球的个数
        /// </summary>
        public int BlastBalls
        {
            get
            {
                return GetValue(UNITY_CNB_BLAST_BALLS, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_BLAST_BALLS, value);
                if (OnBlastBallsChange != null)
                {
                    OnBlastBallsChange();
                }
            }
        }
        #endregion

        #region 解锁的皮肤
        /// <summary>
        /// 当前解锁过的皮肤字符串
        /// </summary>
        public string UnlockedSkin
        {
            get
            {
                // All unlocked skins live in this one string, whose format is left to callers; a
                // missing value reads as an empty string.
                return GetValue(UNITY_CNB_UNLOCK_SKIN, string.Empty);
            }
            set
            {
                SaveValue(UNITY_CNB_UNLOCK_SKIN, value);
            }
        }
        #endregion

        #region 震动状态
        public bool VibrateStatu
        {
            get
            {
                // Vibration reads as on until something stores false.
                return GetValue(UNITY_CNB_VIBRATE_STATU, true);
            }
            set
            {
                SaveValue(UNITY_CNB_VIBRATE_STATU, value);
            }
        }
        #endregion

        #region 第一次登陆状态
        public bool FirstLogin
        {
            get
            {
                // FirstLogin reads true until something stores false.
                return GetValue(UNITY_CNB_FIRST_LOGIN, true);
            }
            set
            {
                SaveValue(UNITY_CNB_FIRST_LOGIN, value);
            }
        } 
        #endregion

        #region 是否已经展示了引导
        public bool HasShowGuide
        {
            get
            {
                // The guide flag reads false until it is set.
                return GetValue(UNITY_CNB_HAS_SHOW_GUIDE, false);
            }
            set
            {
                SaveValue(UNITY_CNB_HAS_SHOW_GUIDE,value);
            }
        }
        #endregion

        #region 是否购买去广告服务
        public event Action OnNoAdStatuChange;

        public bool isNoAds
        {
            get
            {
                // Ad removal reads false by default; its setter raises OnNoAdStatuChange after
                // saving so listeners can react at once.
                return GetValue(UNITY_CNB_IS_NO_ADS, false);
            }
            set
            {
                SaveValue(UNITY_CNB_IS_NO_ADS, value);
                if (OnNoAdStatuChange != null)
                {
                    OnNoAdStatuChange();
                }
            }
        }
        #endregion

        #region  钱数的格式转换 保留小数点几位
        /// <summary>
        /// 将数字转换为带标识的数字  如1000->1K 即61320->61.3k
        /// </summary>
        /// <param name="num">num.</param>
        public string NumberFormat(int num,bool needDecimalpoint = true)
        {
            // Values up to 999, including every negative number, skip both branches and print as
            // plain integers. With needDecimalpoint, "F" gives the culture's default fixed
            // decimals, for example 61320 becomes 61.32 followed by K under common two-digit
            // settings. Without it, the float's default text drops trailing zeros, for example
            // 1000 becomes 1 followed by K. Both paths use the current culture's decimal
            // separator.
            if(needDecimalpoint)
            {
                if(num > 999999)
                {
                    // The threshold here is at least 1,000,000, so 2500000 divides to 2.5 before
                    // the M suffix is added.
                    return ((float)num /1000000f).ToString("F") + 'M';
                }else if(num > 999)
                {
                    return ((float)num / 1000f).ToString("F") + 'K';
                }
            }else{
                if(num > 999999)
                {
                    return ((float)num / 1000000f).ToString() + 'M';
                }else if(num > 999)
                {
                    return ((float)num / 1000f).ToString() + 'K';
                }
            }
            // Reached for 999 or less on either path.
            return num.ToString();
        }

         #endregion

        /// <summary>
        /// Values are copied from the cache at call time, so a config that arrives later has no
        /// effect until Init runs again. A null config leaves every field at its current value.
        /// </summary>
        public void Init()
        {
            GiftRemoteConfig giftConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if(giftConfig != null) 
            {
                GiftMiscConfig.DiamondCostConfig diamondConfig = giftConfig.misc_config.diamond_cost_config;
                if (diamondConfig != null)
                {
                    int offlineCost = diamondConfig.offline_cost;
                    // Each cost is taken only when positive, so 0 or a negative value in the
                    // config keeps the current cost.
                    if(offlineCost > 0)
                    {
                        this.offlineDiamondCost = offlineCost;
                    }

                    int bonusCost = diamondConfig.get_bonus_cost;
                    if(bonusCost > 0)
                    {
                        this.bonusDiamondCost = bonusCost;
                    }

                    int continueCost = diamondConfig.continue_game_cost;
                    if(continueCost > 0)
                    {
                        this.continueDiamondCost = continueCost;
                    }
                }

                // A present switcher copies its enable flag, which can turn a field on or off; a
                // null one leaves the field unchanged.
                GiftSwitcherConfig switcherConfig = giftConfig.switchers_config;
                GiftSingleSwitcher showVideoIconSwitcher = switcherConfig.show_video_icon_switcher;
                if(showVideoIconSwitcher != null)
                {
                    this.showVideoIcon = showVideoIconSwitcher.enable;
                }
                GiftSingleSwitcher offlineVideoSwitcher = switcherConfig.offline_no_ads_switcher;
                if(offlineVideoSwitcher != null)
                {
                    this.offlineNoAdsSwitcher = offlineVideoSwitcher.enable;
                }
                GiftSingleSwitcher bonusVideoSwitcher = switcherConfig.bonus_no_ads_switcher;
                if(bonusVideoSwitcher != null)
                {
                    this.bonusNoAdsSwitcher = bonusVideoSwitcher.enable;
                }
                GiftSingleSwitcher spinVideoSwitcher = switcherConfig.spin_no_ads_switcher;
                if(spinVideoSwitcher != null)
                {
                    this.spinNoAdsSwitcher = spinVideoSwitcher.enable;
                }
                GiftSingleSwitcher upgradeVideoSwitcher = switcherConfig.upgrade_no_ads_switcher;
                if(upgradeVideoSwitcher != null)
                {
                    this.upgradeNoAdsSwitcher = upgradeVideoSwitcher.enable;
                }
                GiftSingleSwitcher continueVideoSwitcher = switcherConfig.relive_no_ads_switcher;
                if(continueVideoSwitcher != null)
                {
                    this.continueNoAdsSwitcher = continueVideoSwitcher.enable;
                }
            }
        }

        #region 调用playPrefs接口公共接口
        /// <summary>
        /// All keys pass through these two helpers, which forward to mDataSaver with the last
        /// argument fixed at true. The generic T lets one path serve int, bool and string values.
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
    }
}
