/*
 * Plain data classes describing the remote game configuration, with GiftRemoteConfig as the root.
 * Public field names are the JSON keys, and LitJson's JsonMapper in GiftConfigCache fills them by
 * name when a set_config message arrives. The root allocates each top-level section up front, so a
 * fresh config has empty sections rather than nulls. Fields inside those sections start as null
 * objects, false, zero or null lists until real config is loaded, so readers should null-check
 * nested objects such as switches, spin settings and SDK entries.
 */
using UnityEngine;
using System.Collections.Generic;
using GiftClient.Utils;

namespace GiftClient
{
    /// <summary>
    /// Interstitial SDK entry holding credential strings plus three bool flags, which read false
    /// whenever the JSON leaves them out.
    /// </summary>
    public class GiftInterstitialSingleSDKConfig
    {
        public string app_id;
        public string client_secret;
        public bool ironSourceSDKDidStart;
        public bool adMobSDKDidStart;
        public bool tpjIsAlreadyConnected;
    }

    /// <summary>
    /// Two string lists under the keys global and fb_so; either one is null if the config omits it.
    /// </summary>
    public class GiftInterstitialPlacementConfig
    {
        public List<string> global;
        public List<string> fb_so;
    }

    /// <summary>
    /// Miscellaneous gameplay tuning, where the nested classes give the JSON its nesting, e.g.
    /// spin_config.video_spin.cool_down_hours.
    /// </summary>
    public class GiftMiscConfig
    {
        public class SpinConfig
        {
            public EffectRequirementConfig effect_requirement;

            public class VideoSpinConfig
            {
                public double cool_down_hours;  // 冷却时间,单位小时
                public int max_storage_times;	// 最大存储次数
            }
            public VideoSpinConfig video_spin;

            public class DiamondSpinConfig
            {
                public int cost;
            }
            public DiamondSpinConfig diamond_spin;
        }
        public SpinConfig spin_config;

        /// <summary>
        /// DailyQuestsConfig and DailyGiftConfig have the same three fields but are separate types,
        /// so changing one does not change the other's JSON shape.
        /// </summary>
        public class DailyQuestsConfig
        {
            public bool enable;
            public int level;
            public int game_day;
        }
        public DailyQuestsConfig daily_quests_config;

        public class DailyGiftConfig
        {
            public bool enable;
            public int level;
            public int game_day;
        }
        public DailyGiftConfig daily_gift_config;

        public class DiamondCostConfig
        {
            public int get_bonus_cost;
            public int offline_cost;
            public int continue_game_cost;
        }
        public DiamondCostConfig diamond_cost_config;

        /// <summary>
        /// Settings for one source of free upgrades; FreeUpgradeFunctionItemConfig holds two of
        /// these, under nature and after_upgrade_use_coins_several_times.
        /// SpinConfig.effect_requirement does not use the EffectRequirementConfig nested here,
        /// because C# name lookup from SpinConfig cannot reach a type nested in this class.
        /// </summary>
        public class SingleFreeUpgradeFunctionItemConfig
        {
            public class EffectRequirementConfig
            {
                public int level;
                public int cur_day_play_games;
            }
            public EffectRequirementConfig effect_requirement;

            public class AppearConfig
            {
                public int max_times;
                public int intervalMinutes;
            }
            public AppearConfig appear_config;

            /// <summary>
            /// Four float weights read from keys named exactly as written, fire_spped included, so
            /// renaming a field would stop it matching its JSON key.
            /// </summary>
            public class AppearWeightConfig
            {
                public float fire_spped;
                public float fire_power;
                public float coins;
                public float offline_earnings;
            };
            public AppearWeightConfig appear_weight;
        };

        public class FreeUpgradeFunctionItemConfig
        {
            public SingleFreeUpgradeFunctionItemConfig nature;
            public SingleFreeUpgradeFunctionItemConfig after_upgrade_use_coins_several_times;
        };
        public FreeUpgradeFunctionItemConfig free_upgrade_function_item_config;

        public int new_user_life ;

        public int one_life_restore_time ;

        public int new_user_free_diamonds;

        /// <summary>
        /// A new GiftMiscConfig starts with 2 here, while every other number in this class starts
        /// at 0.
        /// </summary>
        public int save_life_times = 2;

        public int refill_life_price;
        public int free_stars;

        public int event_open_level;

        public string feedback_email;
    }

    /// <summary>
    /// Native-ad settings keyed by network; each entry is null when the JSON lacks it.
    /// </summary>
    public class GiftNativeAdConfig
    {
        public GiftNativeAdPlatformConfig fb;
        public GiftNativeAdPlatformConfig mv;
        public GiftNativeAdPlatformConfig weinis;
        public GiftNativeAdPlatformConfig mopub;
		public GiftNativeAdPlatformConfig admob;
        public GiftNativeAdPlatformConfig yeahmobi;
        public GiftNativeAdPlatformConfig lightmobi;
        public GiftNativeAdPlatformConfig baidu;
    }

    /// <summary>
    /// Per-network native ad entry holding an enable flag, an integer priority, SDK credentials and
    /// placement strings.
    /// </summary>
    public class GiftNativeAdPlatformConfig
    {
        public bool enable;
        public int priority;
        public GiftNativeAdPlatformSDKConfig config;
        public GiftNativeAdPlatformPlacementConfig placement;
    }

    public class GiftNativeAdPlatformSDKConfig
    {
        public string app_id;
        public string token;
    }

    /// <summary>
    /// One string per screen or moment where a native ad can appear; any left unset stay null.
    /// </summary>
    public class GiftNativeAdPlatformPlacementConfig
    {
		public string launch;
        public string big_win;
		public string get_coins;
		public string negative;
        public string home_top_banner;
        public string main_game_banner;
        public string game_pause;
    }

    /// <summary>
    /// Declares no fields, so the ow_config section carries no values into the client.
    /// </summary>
    public class GiftOwConfig
    {
    }

    public class GiftRemoteConfig
    {
        public GiftAdDisplayConfig ads_display_config = new GiftAdDisplayConfig();

        public GiftNativeAdConfig native_ads_config = new GiftNativeAdConfig();

        public GiftVideoAdsConfig video_config = new GiftVideoAdsConfig();

        public GiftInterstitialAdsConfig interstitial_ads_config = new GiftInterstitialAdsConfig();

        public GiftOwConfig ow_config = new GiftOwConfig();

		public GiftSwitcherConfig switchers_config = new GiftSwitcherConfig();
       
        public GiftIAPConfig iap_config = new GiftIAPConfig();

        public GiftMiscConfig misc_config = new GiftMiscConfig();

        public GiftUIParamsConfig ui_params_config = new GiftUIParamsConfig();

        public GiftBonusConfig bonus_config = new GiftBonusConfig();



    }

	

    /// <summary>
    /// Feature switches with one object per feature, so the JSON shape is e.g. "bgm": {"enable":
    /// true}. None of them is pre-allocated, so a switch missing from the config is null, and
    /// reading its enable throws without a null check.
    /// </summary>
    public class GiftSwitcherConfig
    {
		public GiftSingleSwitcher special_home ;
        public GiftSingleSwitcher harmless_style ;
        public GiftSingleSwitcher redeem ;
        public GiftSingleSwitcher rank ;
        public GiftSingleSwitcher restore ;
        public GiftSingleSwitcher feedback ;
        public GiftSingleSwitcher reward_reminder ;
        public GiftSingleSwitcher bgm ;
        public GiftSingleSwitcher bomb_click ;
        public GiftSingleSwitcher bomb_click_android_fakeios ;
        public GiftSingleSwitcher show_video_icon_switcher ;
        public GiftSingleSwitcher offline_no_ads_switcher ;
        public GiftSingleSwitcher bonus_no_ads_switcher ;
        public GiftSingleSwitcher spin_no_ads_switcher ;
        public GiftSingleSwitcher upgrade_no_ads_switcher;
        public GiftSingleSwitcher relive_no_ads_switcher;

	}

    public class GiftSingleSwitcher
    {
        public bool enable ;
	}
    
    public class GiftUIParamsConfig
    {
        public List< string> store_iap_list;
	}

    public class GiftVideoAdsConfig
    {
        public GiftVideoPlatformSDKConfig sdk_config;
        public GiftVideoPlacementConfig placement_config;
        public GiftVideoManagementConfigModel management_config;
    }

    public class GiftVideoPlatformSDKConfig
    {
        public GiftVideoSingleSDKConfig vungle;
        public GiftVideoSingleSDKConfig unity;
        public GiftVideoSingleSDKConfig adcolony;
        public GiftVideoSingleSDKConfig yeahmobi;
        public GiftVideoSingleSDKConfig apponboard;
        public GiftVideoSingleSDKConfig mopub;
        public GiftVideoSingleSDKConfig mobvista;
        public GiftVideoSingleSDKConfig ironsource;
        public GiftVideoSingleSDKConfig applovin;
        public GiftVideoSingleSDKConfig appnext;
        public GiftVideoSingleSDKConfig facebook;
        public GiftVideoSingleSDKConfig admob;
        public GiftVideoSingleSDKConfig chartboost;
    }

    /// <summary>
    /// Per-SDK video entry; the retry interval and failure count sit alongside the credentials and
    /// are 0 when absent.
    /// </summary>
    public class GiftVideoSingleSDKConfig
    {
        public string app_id;
        public string api_key;
        public bool mvSDKDidStartByNativeAd;
        public bool yeahmobiUseRewardVideo;

        public double placement_id_failure_retry_interval;
        public int placement_id_max_failure_count;
    }

    public class GiftVideoPlacementConfig
    {
        public List<string> global;
        public List<string> negative;

    }

    /// <summary>
    /// Serializable lets Unity's own serializer handle this class and the next, the only ones in
    /// this file marked so.
    /// </summary>
    [System.Serializable]
    public class GiftVideoManagementCacheConfigModel
    {
        public int global;
    }

    [System.Serializable]
    public class GiftVideoManagementConfigModel
    {
        public GiftVideoManagementCacheConfigModel placement_cache_count;

        public int request_window_slide;
    }
}
