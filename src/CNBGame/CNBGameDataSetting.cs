/*
 * Holds the game's fixed tuning values and the per-level configuration tables, and turns them into
 * per-event decisions: brick scores, whether a brick may launch, coin and gem drops, and
 * end-of-round reward multiples. Init must run first, because it converts the screen size to
 * design units and loads every table into the static fields the other methods read.
 * PreLoadDataStartLevel then runs at the start of each round. It narrows the drop types and the
 * reward row to the current GameLevel, and it overwrites the launch delays and difficulty from the
 * row matching the fail count. The score and drop lookups read GameLevel from the shared
 * CNBGameData singleton each time they are called.
 */
using System.Collections.Generic;
using UnityEngine;
using CNBGameModel;
using CNBData;
using CNBUtil;

namespace CNBGame {
	public class CNBGameDataSetting {
		/// <summary>
		/// Screen width in design units, with the height fixed to the design height; set by Init.
		/// Example: a 2160x3840 screen against a design height of 1920 gives scale 2 and a width of
		/// 1080.
		/// </summary>
		public static Vector2 ScreenBorderSize;

        /** 炮弹配置数据 **/
        public static readonly float BulletMoveUpSpeed = 80.0f;
        public static readonly float BaseBulletFireSpeed = 1.0f;
        public static readonly float BaseBulletFirePower = 1.0f;
        /* 子弹线形发射子弹的发射速度 */
        public static readonly float BulletLaunchSplitLinesFireSpeed = 19.0f;
        /* 子弹按固定帧计算的数据, 表示 60fps下每一帧的时间 */
        public static readonly float BulletLaunchFixedFrameBaseTime = 0.0173f;

        /** 积分块配置数据 **/
        public static readonly Vector2 BrickInitialLaunchSpeed = new Vector2(8.0f, 0.0f);
        /// <summary>
        /// BrickSplitInitialAngle and BrickSplitInitialSpeed both hold three entries.
        /// </summary>
        public static readonly List<float> BrickSplitInitialAngle = new List<float>(){60.0f, 70.0f, 72.0f};
        public static readonly float BrickAllLifeAngleVelocity = 28.0f;
        public static readonly List<float> BrickSplitInitialSpeed = new List<float>(){16.877178f, 20.376781f, 21.67023f};
        /// <summary>
        /// Four entries, as in BrickFallDownGravityScale, BrickInitialTranslationTime and
        /// BrickSizeList; the horizontal speed is the same in each, and the vertical speed rises by
        /// 3 per entry.
        /// </summary>
        public static readonly List<Vector2> BrickBouncingSpeed = new List<Vector2>() {
            new Vector2(8.15f, 21.0f),
            new Vector2(8.15f, 24.0f),
            new Vector2(8.15f, 27.0f),
            new Vector2(8.15f, 30.0f)
        };
        public static readonly List<float> BrickFallDownGravityScale = new List<float>(){4.913611f, 5.3039484f, 5.640625f, 5.933596f};
        public static readonly List<float> BrickInitialTranslationTime = new List<float>(){0.42f, 0.9f, 1.32f, 1.8f};
        public static readonly float HitBrickChangeSizeTime = 0.03f;
        public static readonly float HitBrickChangeSize = 1.05f;
        public static readonly List<float> BrickLaunchHeightList = new List<float> () {
            0.6f,
            0.8f,
        };
        public static readonly List<float> BrickSizeList = new List<float>() {
            130.0f,200.0f,300.0f,400.0f
        };
        /// <summary>
        /// Not readonly: PreLoadDataStartLevel overwrites this field, the next one and
        /// CurLevelDegreeOfDifficulty from the fail-count row matching the round, so the values
        /// carry over from the previous round when no row matches.
        /// </summary>
        public static float BrickLaunchWaitForSecondsForLast = 3.0f;
        public static float BrickLaunchWaitForSecondsForLastBrickCrash = 2.0f;


        /** 金币炮弹配置数据 **/
        public static readonly Vector2 CoinCollectionInitialLaunchSpeed = new Vector2(13.0f,  40.0f / Mathf.Tan(Mathf.PI / 3.0f));
        // 限制为固定反弹角度 和 反弹左右的最大速度
        public static readonly List<Vector2> CoinCollectionBouncingSpeed = new List<Vector2>() {
            new Vector2(20.0f, 30.0f),
            new Vector2(10.0f, 20.0f),
        };
        /// <summary>
        /// Both percent lists hold five entries, the same as CoinCollectionMaxBouncingTimes.
        /// </summary>
        public static readonly List<float> CoinCollectionBouncingSpeedPercentX = new List<float>() {0.9f,0.8f,0.7f, 0.6f, 0.5f};
        public static readonly List<float> CoinCollectionBouncingSpeedPercentY = new List<float>() {0.4f, 0.5f, 0.5f, 0.2f, 0.2f};
        public static readonly int CoinCollectionMaxBouncingTimes = 5;
        // 发射出屏幕后等待消失时间
        public static readonly float CoinCollectionExitTime = 5.0f;
        public static readonly float CoinCollectionFallDownGravityScale = 8.0f;


        /** 积分块和金币的投放数据 **/
        public static float CurLevelDegreeOfDifficulty = 1.0f;

        /** 金币转换宝石的概率 **/
        private static readonly float DropGemsAddstionProbability = 0.0001f;
        /* 玩法指导次数控制 */
        public static readonly int GuideLimitTimes = 2;
        public static readonly float GuideBrickGunCarriageTriggerDistance = 150.0f;

        /* 复活配置 */
        public static readonly int MaxGameRevivalTimes = 1;
        public static readonly float AfterGameRevivalGunCarriageInvincibleTime = 4.0f;
        public static readonly float AfterBrickHitGunCarriageColorTwinkleTime = 1.8f;
        public static readonly Color AfterBrickHitGunCarriageNormalColor = Color.white;
        public static readonly Color AfterBrickHitGunCarriageChangeColor = ColorUtil.HexToColor("#D73C41E1");

        /** 游戏结算额外奖励触发条件 **/
        public static readonly float ResultBonusTriggerPercent = 0.2f;


		/// <summary>
		/// Filled by Init from the named table; public, unlike the other tables, which the language
		/// limits to this class.
		/// </summary>
		public static Dictionary<int, CNBLevelBrickCountControllModel> LevelBrickCountControllDic;
        private static List<CNBBrickScoreConfigModel> m_BrickScoreConfigModelList;
        private static List<CNBSingleBrickScoreStageCountModel> SingleBrickScoreStageCountConfig;
        private static Dictionary<int, CNBSingleBrickScoreLevelParameterModel> SingleBrickScoreStageLevelParameterCountConfig;
        /// <summary>
        /// The current level's row of the level-parameter table, picked in PreLoadDataStartLevel.
        /// </summary>
        private static CNBSingleBrickScoreLevelParameterModel CurLevelSingleBrickScoreStageLevelParameterCountConfig;
        private static List<CNBBrickLaunchOpportunityStageCountModel> BrickLaunchOpportunityStageCountConfig;
        private static Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> BrickLaunchOpportunityAfterCrashBrickAppearDensityConfig;
        private static Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig;

        private static List<CNBBrickSplitDropCoinStageDensityModel> DropCoinStageDensityConfig;
        private static List<CNBBrickSplitDropGemStageProbabilityModel> DropGemStageProbabilityConfig;
        /// <summary>
        /// Source for the coin and gem filters below, which PreLoadDataStartLevel rebuilds each
        /// round.
        /// </summary>
        private static Dictionary<int, CNBBrickSplitDropCoinTypeModel> DropCoinTypeConfig;
        /* 类型为金币的所有满足要求的模型 */
        private static Dictionary<int,CNBBrickSplitDropCoinTypeModel> MeetRequirementsDropCoinTypeModels;
        /* 类型为宝石所有满足要求的模型 */
        private static Dictionary<int,CNBBrickSplitDropCoinTypeModel> MeetRequirementsDropGemTypeModels;

        private static List<CNBCurFailTimesLevelDifficultyDynamicChangeModel> CurFailTimesLevelDifficultyDynamicChangeConfig;

        private static List<CNBGameResultRewardMultipleTypeModel> GameResultRewardMultipleTypeConfig;
        /// <summary>
        /// The last reward-multiple row whose level range holds the current level; while null,
        /// GetGameResultRewardMultipleByPercent falls back to its defaults.
        /// </summary>
        private static CNBGameResultRewardMultipleTypeModel MeetRequirementsGameResultRewardMultipleType;


		// 初始化配置数据
		public static void Init() {
			// Screen.height divided by the design height gives pixels per design unit, which then
			// converts the width.
			float scale = Screen.height / WindowManagerV2.GetDesignResolution().y;
			ScreenBorderSize = new Vector2 (Screen.width / scale, WindowManagerV2.GetDesignResolution().y);

			LevelBrickCountControllDic = CNBLevelBrickCountControllModel.GetLevelBrickCountControllModels ("CNBLevelBricksCountConfig");

            // Unlike the other loaders, this one takes no table name.
            m_BrickScoreConfigModelList = CNBBrickScoreConfigModel.GetScoreConfigList ();
            SingleBrickScoreStageCountConfig = CNBSingleBrickScoreStageCountModel.GetSingleBrickScoreStageCountConfig("CNBSingleBrickScoreStageCountConfig");
            SingleBrickScoreStageLevelParameterCountConfig = CNBSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig("CNBSingleBrickScoreLevelParameterConfig");
            DropCoinStageDensityConfig = CNBBrickSplitDropCoinStageDensityModel.GetBrickSplitDropCoinStageDensityConfig("CNBBrickSplitDropCoinStageDensityConfig");
            DropGemStageProbabilityConfig = CNBBrickSplitDropGemStageProbabilityModel.GetBrickSplitDropGemStageProbabilityConfig("CNBBrickSplitDropGemStageProbabilityConfig");
            DropCoinTypeConfig = CNBBrickSplitDropCoinTypeModel.GetBrickSplitDropCoinTypeConfig("CNBBrickSplitDropCoinTypeConfig");
            BrickLaunchOpportunityAfterCrashBrickAppearDensityConfig = BrickLaunchOpportunityAfterCrashBrickAppearDensityModel.GetBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig("CNBBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig");
            BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig = BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel.GetBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig("CNBBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig");
            BrickLaunchOpportunityStageCountConfig = CNBBrickLaunchOpportunityStageCountModel.GetBrickLaunchOpportunityStageCountConfig("CNBBrickLaunchOpportunityStageCountConfig");
            CurFailTimesLevelDifficultyDynamicChangeConfig = CNBCurFailTimesLevelDifficultyDynamicChangeModel.GetCurFailTimesLevelDifficultyDynamicChangeConfig("CNBCurFailTimesLevelDifficultyDynamicChangeConfig");
            GameResultRewardMultipleTypeConfig = CNBGameResultRewardMultipleTypeModel.GetGameResultRewardMultipleTypeConfig("CNBGameResultRewardMultipleTypeConfig");
        }


        // 单局开始时预加载配置信息
        // 包括筛选彩块配置及投币配置
        // 包括单局模式下单个彩块分数配置表数据
        public static void PreLoadDataStartLevel() {
            // These filters run per round rather than in Init because both depend on GameLevel,
            // which can change between rounds.
            FilterRequirementDropType (ref MeetRequirementsDropCoinTypeModels, CNBGameCoinCollectionLauncher.DropType.Coin);
            FilterRequirementDropType (ref MeetRequirementsDropGemTypeModels,CNBGameCoinCollectionLauncher.DropType.Gem);
            FilterRequirementGameResultMultiple ();
            // Reloads only when Init has not filled the table.
            if (SingleBrickScoreStageLevelParameterCountConfig == null) {
                SingleBrickScoreStageLevelParameterCountConfig = CNBSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig("CNBSingleBrickScoreLevelParameterConfig");
            }
            // Dictionary indexer: the current GameLevel must be a key of the table, or this throws
            // KeyNotFoundException.
            CurLevelSingleBrickScoreStageLevelParameterCountConfig = SingleBrickScoreStageLevelParameterCountConfig[MonoSingleton<CNBGameData>.Instance.GameLevel];
            // Every row is checked, and each match overwrites the three values. With overlapping
            // fail-count ranges the last matching row wins, and with no match the previous values
            // stay.
            CurFailTimesLevelDifficultyDynamicChangeConfig.ForEach((difficultyModel) => {
                int curFailTimes = MonoSingleton<CNBGameData>.Instance.CurLevelPlayGameFailTimes;
                if (curFailTimes >= difficultyModel.MinFailTimes && curFailTimes <= difficultyModel.MaxFailTimes) {
                    BrickLaunchWaitForSecondsForLast = difficultyModel.BrickLaunchWaitForSecondsForLast;
                    BrickLaunchWaitForSecondsForLastBrickCrash = difficultyModel.BrickLaunchWaitForSecondsForLastBrickCrash;
                    CurLevelDegreeOfDifficulty = difficultyModel.DegreeOfDifficulty;
                }
            });
            Debug.Log("[GameDataSetting] BrickLaunchWaitForSecondsForLast : " 
                + BrickLaunchWaitForSecondsForLast 
                + ", BrickLaunchWaitForSecondsForLastBrickCrash : " 
                + BrickLaunchWaitForSecondsForLastBrickCrash
                + ", CurLevelDegreeOfDifficulty : "
                + CurLevelDegreeOfDifficulty
            );
        }

        /// <summary>
        /// Same last-match-wins rule as the fail-count loop; when no row covers the level, the
        /// field keeps its previous value rather than being reset.
        /// </summary>
        private static void FilterRequirementGameResultMultiple() {
            GameResultRewardMultipleTypeConfig.ForEach((model) =>
            {
				int curLevel = MonoSingleton<CNBGameData>.Instance.GameLevel;
                if(curLevel >= model.LevelMin && curLevel <= model.LevelMax) {
                    MeetRequirementsGameResultRewardMultipleType = model;
                }
            });
        }

        // 根据类型以及主角两个经验参数进行一次过滤，留下匹配的配置数据
        private static void FilterRequirementDropType(ref Dictionary<int ,CNBBrickSplitDropCoinTypeModel> requirementModels ,CNBGameCoinCollectionLauncher.DropType type) {
            // Taken by ref so the first call can create the dictionary; later calls clear and
            // refill the same instance.
            if (requirementModels == null) {
                requirementModels = new Dictionary<int , CNBBrickSplitDropCoinTypeModel> ();
            } else {
                requirementModels.Clear ();
            }
            foreach(KeyValuePair<int, CNBBrickSplitDropCoinTypeModel> model in DropCoinTypeConfig) {
                CNBBrickSplitDropCoinTypeModel cModel = model.Value;
				// Keeps models of the requested type whose EffectiveCondition is at or below the
				// level. For example, at level 5 a model with condition 5 is kept and one with 6
				// is dropped. Add throws if two kept models share an ID.
				if (cModel.DropType == type && cModel.EffectiveCondition <= MonoSingleton<CNBGameData>.Instance.GameLevel) {
					requirementModels.Add (cModel.ID, cModel);
				}
            }
        }


		// 单个彩块分数计算
		// 根据生成的百分比得到相应的区间
		public static float GetSingleBrickScoreByPercent(float percent, int BrickType) {
            // The brick type picks a base score, the percent picks a stage, and the stage picks a
            // low and high factor for the current level's row. The score is a random float between
            // base times low and base times high. Example: base 10 with factors 0.8 and 1.2 gives
            // 8 to 12.
            float brickBaseScore = GetSingleBrickBaseScore(BrickType);
            int curStage = GetScoreStageByPercent(percent);
            Vector2 parameter = GetScoreStageParameters(curStage);
            float score = Random.Range(brickBaseScore * parameter.x, brickBaseScore * parameter.y);
			// Floors the score at the level number, so at level 15 that example returns 15.
			return Mathf.Max(MonoSingleton<CNBGameData>.Instance.GameLevel, score);
		}


        /// <summary>
        /// Returns the stage of the first config whose inclusive [StartPercent, EndPercent] holds
        /// percent, so a shared boundary goes to the earlier entry; no match gives stage 1.
        /// </summary>
        private static int GetScoreStageByPercent(float percent) {
            int stage = 1;
            for(int i = 0; i < CNBBrickScoreStageConfigModel.GetScoreStageConfigList().Count; i++) {
                CNBBrickScoreStageConfigModel model = CNBBrickScoreStageConfigModel.GetScoreStageConfigList()[i];
                if(model.StartPercent <= percent && percent <= model.EndPercent) {
                    stage = model.Stage;
                    break;
                }
            }
            return stage;
        }



        private static Vector2 GetScoreStageParameters(int stage) {
            // Level 1 maps to row 0, and any level past the table reuses the last row, so the
            // table needs no row per level; GameLevel must be at least 1.
            int levelIndex = Mathf.Min(MonoSingleton<CNBGameData>.Instance.GameLevel - 1, m_BrickScoreConfigModelList.Count - 1);
            CNBBrickScoreConfigModel model = m_BrickScoreConfigModelList[levelIndex];
            switch (stage) {
                case 1:
                    return new Vector2(model.S1_P1, model.S1_P2);
                case 2:
                    return new Vector2(model.S2_P1, model.S2_P2);
                case 3:
                    return new Vector2(model.S3_P1, model.S3_P2);
                case 4:
                    return new Vector2(model.S4_P1, model.S4_P2);
            }
            // Stages other than 1 to 4 fall back to the stage-1 factors.
            return new Vector2(model.S1_P1, model.S1_P2);
        }

        private static float GetSingleBrickBaseScore(int BrickType) {
            int levelIndex = Mathf.Min(MonoSingleton<CNBGameData>.Instance.GameLevel - 1, m_BrickScoreConfigModelList.Count - 1);
            CNBBrickScoreConfigModel model = m_BrickScoreConfigModelList[levelIndex];
            // Type 0 or below uses ScoreS, 1 uses ScoreM, 2 uses ScoreL, and 3 or more uses
            // ScoreXL; the level row is clamped the same way as in GetScoreStageParameters.
            if (BrickType >= 3) {
                return model.ScoreXL;
            } else if(BrickType >= 2) {
                return model.ScoreL;
            } else if(BrickType >= 1) {
                return model.ScoreM;
            } else {
                return model.ScoreS;
            }
        }

        // 计算当前等级单个彩块分数区间
        public static Vector2 GetMinAndMaxSingleBrickScoreAtCurLevel() {
            // Pairs every stage config with all four brick types 0 to 3, reaching each stage
            // through its StartPercent with the same lookup the scorer uses, so the result spans
            // every size and stage the scorer can produce.
            List<CNBBrickScoreStageConfigModel> models = CNBBrickScoreStageConfigModel.GetScoreStageConfigList();
            List<Vector2> tmpMinMaxRanges = new List<Vector2>();
            for(int i = 0; i < models.Count; i++) {
                CNBBrickScoreStageConfigModel model = models[i];
                for(int j = 0; j < 4; j++) {
                    Vector2 range = GetMinMaxScoreRange(model.StartPercent, j);
                    tmpMinMaxRanges.Add(range);
                }
            }
            // Every range is already floored at the level, so the lowest of them is the true lowest
            // score and the highest never falls below the level.
            float globalMin = float.MaxValue;
            float globalMax = MonoSingleton<CNBGameData>.Instance.GameLevel;
            for(int i = 0; i < tmpMinMaxRanges.Count; i++) {
                Vector2 value = tmpMinMaxRanges[i];
                if (value.x < globalMin) {
                    globalMin = value.x;
                }
                if (value.y > globalMax) {
                    globalMax = value.y;
                }
            }
            // With no stage configs, the minimum stays float.MaxValue.
            return new Vector2(globalMin, globalMax);
        }

		/// <summary>
		/// Fixed bounds of GetSingleBrickScoreByPercent: same base score, stage and factors, but
		/// both ends are floored at the level instead of drawing between them.
		/// </summary>
		private static Vector2 GetMinMaxScoreRange(float percent, int BrickType) {
            float brickBaseScore = GetSingleBrickBaseScore(BrickType);
            int curStage = GetScoreStageByPercent(percent);
            Vector2 parameter = GetScoreStageParameters(curStage);
            float min = Mathf.Max(MonoSingleton<CNBGameData>.Instance.GameLevel, brickBaseScore * parameter.x);
            float max = Mathf.Max(MonoSingleton<CNBGameData>.Instance.GameLevel, brickBaseScore * parameter.y);
            return new Vector2(min, max);
		}


        // 计算是否产出积分块
        public static bool CanLaunchBrickAfterBrickSmallBrick(int smallBrickCount, float percent) {
            bool canLaunch = false;
            // When no small bricks are left, a launch is always allowed.
            if(smallBrickCount > 0 ) {
                BrickLaunchOpportunityStageCountConfig.ForEach((stageCountModel) => {
					// Unlike the inclusive score stages, these ranges exclude StartPercent. Each
					// matching stage makes its own draw and the last one decides; with no match
					// the result stays false. smallBrickCount must be a key of the density table,
					// but it is looked up only when a stage matches. Example: density 0.3 allows a
					// launch on about 30% of calls.
					if (percent > stageCountModel.StartPercent && percent <= stageCountModel.EndPercent) {
						float density = GetBrickLaunchOpportunityAfterCrashBrickAppearCurStageDensity(stageCountModel.ID, BrickLaunchOpportunityAfterCrashBrickAppearDensityConfig[smallBrickCount]);
						canLaunch  = Random.Range(0f, 1f) <= density;
					}
                });
            } else {
                canLaunch = true;
            }
            return canLaunch;
        }
            
        // 计算超时生成积分块
        public static bool CanLaunchBrickNotCrashBrickInTime(int smallBrickCount) {
            bool canLaunch = false;
            if(smallBrickCount > 0) {
                // No stages here: there is one density per small-brick count, and the count must
                // be a key of the table.
                float density = BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig[smallBrickCount].Density;
                canLaunch = Random.Range(0f,1f) <= density;
            } else {
                canLaunch = true;
            }
            return canLaunch;
        }


        public static Vector2 GetGameResultRewardMultipleByPercent(bool hasLevelUp) {
            // Defaults used when no reward row matched the level.
            float videoMultiple = 2.0f;
            float diamondMultiple = 4.0f;
            CNBGameResultRewardMultipleTypeModel filterModel = MeetRequirementsGameResultRewardMultipleType;
            if (filterModel != null) {
                if (hasLevelUp) {
                    videoMultiple = filterModel.LevelUpVideoMultiple;
                    diamondMultiple = filterModel.LevelUpDiamondMultiple;
                }
                else {
                    // Each weight is keyed by its index as a string, so the picked key parses back
                    // to an index into both fail multiple lists, which must be at least as long as
                    // Weight.
                    Dictionary<string, float> weights = new Dictionary<string, float>();
                    string weightsText = string.Empty;
                    for (int i = 0; i < filterModel.Weight.Count; i++) {
                        float value = filterModel.Weight[i];
                        weights.Add(i.ToString(), value);
                        weightsText = weightsText + value.ToString() + "-";
                    }
                    Debug.Log("[GameDataSetting] GameResultRewardMultiple : weight -> " + weightsText);
                    string ret = CNBHitTarggetByWeightUtil.Grab(weights, "0");
                    Debug.Log("[GameDataSetting] GameResultRewardMultiple : grab -> " + ret.ToString());
                    int index = int.Parse(ret);
                    videoMultiple = filterModel.FailLevelUpVideoMultiple[index];
                    diamondMultiple = filterModel.FailLevelUpDiamondMultiple[index];
                }
            }
            // x carries the video multiple and y the diamond multiple.
            Vector2 multiple = new Vector2(videoMultiple, diamondMultiple);
            Debug.Log("[GameDataSetting] GameResultRewardMultiple : multiple value  -> " + multiple);
            return multiple;
        }


        // 计算积分块爆炸后是否出现相应彩块 是否出现投币操作
        private static float GetBrickLaunchOpportunityAfterCrashBrickAppearCurStageDensity(int id , BrickLaunchOpportunityAfterCrashBrickAppearDensityModel model) {
            float density = 0f;
            // Stage IDs 1 to 4 pick S1 to S4; any other ID gives 0.
            if (id == 1) {
                density = model.S1_Density;
            }
            else if (id == 2) {
                density = model.S2_Density;
            }
            else if (id == 3) {
                density = model.S3_Density;
            }
            else if (id == 4) {
                density = model.S4_Density;
            }
            return density;
        }

        public static int GetDropCoinTotalValues() {
            // Same clamp as the score lookups, written as min(level, count) minus 1: level 1 reads
            // row 0, and levels past the table reuse the last row.
            int maxLevelIndex = Mathf.Min(MonoSingleton<CNBGameData>.Instance.GameLevel, CNBCoinDropConfigModel.GetCoinDropConfigs().Count) - 1;
            CNBCoinDropConfigModel model = CNBCoinDropConfigModel.GetCoinDropConfigs()[maxLevelIndex];
            int allWeightValue = 0;
            for(int i = 0; i < model.WeightValueList.Length; i++) {
                allWeightValue += model.WeightValueList[i];
            }
            // Integer Random.Range excludes its maximum, so grabValue lies in [0, total). The walk
            // subtracts each weight until one exceeds what is left. Example: with weights 5, 3, 2
            // and grab 6, 6 is not below 5, leaving 1, which is below 3, so index 1 is picked.
            // Zero weights never match, so an all-zero list returns 0.
            int grabValue = Random.Range(0, allWeightValue);
            for(int i = 0; i < model.WeightValueList.Length; i++) {
                int weightValue = model.WeightValueList[i];
                if(grabValue < weightValue) {
                    // Scales the base value by CurCoinProperty(), and the int cast truncates the
                    // product toward zero.
                    return (int)(model.BaseValueListForWeight[i] * CNBDataHolder.StatData.CurCoinProperty());
                } else {
                    grabValue -= weightValue;
                }
            }
            return 0;
        }

        public static List<float> GetDropGemList() {
            int maxLevelIndex = Mathf.Min(MonoSingleton<CNBGameData>.Instance.GameLevel, CNBGemDropConfigModel.GetGemDropConfigs().Count) - 1;
            CNBGemDropConfigModel model = CNBGemDropConfigModel.GetGemDropConfigs()[maxLevelIndex];
            List<float> gems = new List<float>();
            // Each entry gets its own independent roll, so the list may be empty or hold several
            // values; BaseValueListForProbability must be as long as ProbabilityValueList.
            for (int i = 0; i < model.ProbabilityValueList.Length; i++) {
                float probabilityValue = model.ProbabilityValueList[i];
                bool ret = CNBHitTarggetByWeightUtil.Grab(probabilityValue);
                if (ret) {
                    gems.Add(model.BaseValueListForProbability[i]);
                }
            }
            return gems;
        }
	}
}
