/*
 * Keeps the cannon's four upgrade levels (speed, power, coin, offline) and its advance stage as
 * saved ints, and maps each level to a config row giving an upgrade cost and a property value. The
 * constructor loads the stage table from a CSV resource and the four upgrade tables from the
 * property model manager, so every lookup afterwards is a dictionary read keyed by the saved
 * level. The max levels for speed, power and coin are the smaller of the table's last level and
 * the current stage's cap. Those max-level methods read the stage and stage table from
 * CNBDataHolder.StatData, not from this instance. Offline is capped only by its own table.
 */
using CNBGame;
using CNBGameModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace  CNBData
{
    public class CNBCannonStatData
    {
        /// <summary>
        /// Saver keys for each saved value; reading any of them before it is first saved yields the
        /// default of 1.
        /// </summary>
        const string UNITY_CNB_SPEED_LEVEL = "UNITY_CNB_SPEED_LEVEL";
        const string UNITY_CNB_POWER_LEVEL = "UNITY_CNB_POWER_LEVEL";        
        const string UNITY_CNB_COIN_LEVEL = "UNITY_CNB_COIN_LEVEL";
        const string UNITY_CNB_OFFLINE_LEVEL = "UNITY_CNB_OFFLINE_LEVEL";
        const string UNITY_CNB_STAT_ADVANCE_STAGE = "UNITY_CNB_STAT_ADVANCE_STAGE";

        const int UNITY_CNB_DEFAULT_LEVEL = 1;
        const int UNITY_CNB_DEFAULT_ADVANCE_COUNT = 0;

        /// <summary>
        /// Created in the constructor and read on every property access; no level or stage is
        /// cached in a field.
        /// </summary>
        IDataSaver mDataSaver;

        /// <summary>
        /// Keyed by level; the max-level methods treat Last().Key as the top level, which is the
        /// highest level only if the table's levels are enumerated in ascending order.
        /// </summary>
        Dictionary<int, CNBUpgradePropertyModel> _speedConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
        Dictionary<int, CNBUpgradePropertyModel> _powerConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
        Dictionary<int, CNBUpgradePropertyModel> _coinConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
        Dictionary<int, CNBUpgradePropertyModel> _offlineConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
        /// <summary>
        /// Keyed by TankStage as read from the CSV; methods that treat a stage equal to Count as
        /// the last stage assume stages run 1..Count.
        /// </summary>
        Dictionary<int, CNBStatAdvanceConfigModel> m_StatAdvanceConfigModelDic = new Dictionary<int, CNBStatAdvanceConfigModel>();

        public CNBCannonStatData()
        {            
            mDataSaver = new PlayPrefsSaver();

            InitStatAdvanceConfigData();
            InitCoinConfig();
            InitOfflineConfig();
            InitPowerConfig();
            InitSpeedConfig();
        }

        /// <summary>
        /// Raised only by the CurSpeedLevel setter; the other level setters raise nothing.
        /// </summary>
        public event System.Action OnFireSpeedChange;

        public float CurFireSpeed
        {
            get
            {
                // Returned as the raw config property, unlike fire power, which is scaled by a
                // base value.
                return CurSpeedProperty();
            }
        }

        public float CurFirePower
        {
            get
            {
                // Example: power property 1.5 with BaseBulletFirePower 10 gives 15.
                return CurPowerProperty() * CNBGameDataSetting.BaseBulletFirePower;
            }
        }

        public int CurSpeedLevel
        {
            get 
            {
                // With nothing saved this yields 1, so level 1 must exist in every upgrade table
                // or the lookups below throw.
                return GetValue<int>(UNITY_CNB_SPEED_LEVEL, UNITY_CNB_DEFAULT_LEVEL); 
            }

            set 
            {
                // Saved before the event fires, so handlers that read CurFireSpeed see the new
                // level. No range check is made; a level missing from the table makes later
                // lookups throw KeyNotFoundException.
                SaveValue<int>(UNITY_CNB_SPEED_LEVEL, value); 

                if(OnFireSpeedChange != null)
                {
                    OnFireSpeedChange();
                }
            }
        }

        public int CurPowerLevel
        {
            get 
            {
                return GetValue<int>(UNITY_CNB_POWER_LEVEL, UNITY_CNB_DEFAULT_LEVEL); 
            }

            set 
            {
                SaveValue<int>(UNITY_CNB_POWER_LEVEL, value); 
            }
        }

        public int CurCoinLevel
        {
            get 
            {
                return GetValue<int>(UNITY_CNB_COIN_LEVEL, UNITY_CNB_DEFAULT_LEVEL); 
            }

            set 
            {
                SaveValue<int>(UNITY_CNB_COIN_LEVEL, value); 
            }
        }

        public int CurOfflineLevel
        {
            get 
            {
                return GetValue<int>(UNITY_CNB_OFFLINE_LEVEL, UNITY_CNB_DEFAULT_LEVEL); 
            }

            set 
            {
                SaveValue<int>(UNITY_CNB_OFFLINE_LEVEL, value); 
            }
        }

        public int CurSpeedCostForUpgrade()
        {
            // The cost is read from the current level's row, not the next one's.
            return _speedConfigDic[CurSpeedLevel].Cost;
        }

        public int CurPowerCostForUpgrade()
        {
            return _powerConfigDic[CurPowerLevel].Cost;
        }

        public int CurCoinCostForUpgrade()
        {
            return _coinConfigDic[CurCoinLevel].Cost;
        }

        public int CurOfflineCostForUpgrade()
        {
            return _offlineConfigDic[CurOfflineLevel].Cost;
        }

        public float CurSpeedProperty()
        {
            return _speedConfigDic[CurSpeedLevel].Property;
        }

        public float GetWillUpgradeSpeedProperty()
        {
            // At or past the stage-limited cap there is no gain to show, so 0 is returned.
            // Example: with a cap of 20, level 20 gives 0, while level 5 gives property[6] minus
            // property[5].
            if (CurSpeedLevel >= GetSpeedMaxLevel())
            {
                return 0;
            }
            
            // The level + 1 row is present whenever the cap is no higher than the table's last key
            // and the levels have no gaps.
            return _speedConfigDic[CurSpeedLevel + 1].Property - _speedConfigDic[CurSpeedLevel].Property;
        }

        public float CurPowerProperty()
        {
            return _powerConfigDic[CurPowerLevel].Property;
        }

        public float GetWillUpgradePowerProperty()
        {
            if (CurPowerLevel >= GetPowerMaxLevel())
            {
                return 0;
            }
            
            // Same cap rule and difference as the speed preview, using the power table and cap.
            return _powerConfigDic[CurPowerLevel + 1].Property - _powerConfigDic[CurPowerLevel].Property;
        }

        public float CurCoinProperty()
        {
            return _coinConfigDic[CurCoinLevel].Property;
        }

        public float GetWillUpgradeCoinProperty()
        {
            if (CurCoinLevel >= GetEarnCoinMaxLevel())
            {
                return 0;
            }
            
            // Same cap rule and difference as the speed preview, using the coin table and the
            // earning cap.
            return _coinConfigDic[CurCoinLevel + 1].Property - _coinConfigDic[CurCoinLevel].Property;
        }

        public float CurOfflineProperty()
        {
            return _offlineConfigDic[CurOfflineLevel].Property;
        }

        public int GetSpeedMaxLevel()
        {
            // Throws KeyNotFoundException if the saved stage has no row in the stage table.
            CNBStatAdvanceConfigModel curStatAdvanceConfigModel = CNBDataHolder.StatData.StatAdvanceConfigModelDic()[CNBDataHolder.StatData.CurrentStatAdvanceStage];
            // Example: a speed table ending at level 100 with a stage cap of 30 gives 30; a cap of
            // 150 gives 100.
            return Mathf.Min(_speedConfigDic.Last().Key, curStatAdvanceConfigModel.FireSpeedUpperLimitLevel);
        }

        public int GetNextSpeedMaxLevel()
        {
            // The last stage has no next stage, so -1 is returned. This check assumes stage keys
            // run consecutively from 1 with no gaps, so a stage equal to the count is the last
            // one.
            if (CNBDataHolder.StatData.CurrentStatAdvanceStage == CNBDataHolder.StatData.StatAdvanceConfigModelDic().Count)
            {
                // -1 is the sentinel for no further stage.
                return -1;
            }
            CNBStatAdvanceConfigModel nextStatAdvanceConfigModel = CNBDataHolder.StatData.StatAdvanceConfigModelDic()[CNBDataHolder.StatData.CurrentStatAdvanceStage + 1];
            return Mathf.Min(_speedConfigDic.Last().Key, nextStatAdvanceConfigModel.FireSpeedUpperLimitLevel);
        }

        public int GetPowerMaxLevel()
        {
            CNBStatAdvanceConfigModel curStatAdvanceConfigModel = CNBDataHolder.StatData.StatAdvanceConfigModelDic()[CNBDataHolder.StatData.CurrentStatAdvanceStage];
            return Mathf.Min(_powerConfigDic.Last().Key, curStatAdvanceConfigModel.FirePowerUpperLimitLevel);
        }

        public int GetNextPowerMaxLevel()
        {
            if (CNBDataHolder.StatData.CurrentStatAdvanceStage == CNBDataHolder.StatData.StatAdvanceConfigModelDic().Count)
            {
                return -1;
            }
            CNBStatAdvanceConfigModel nextStatAdvanceConfigModel = CNBDataHolder.StatData.StatAdvanceConfigModelDic()[CNBDataHolder.StatData.CurrentStatAdvanceStage + 1];
            return Mathf.Min(_powerConfigDic.Last().Key, nextStatAdvanceConfigModel.FirePowerUpperLimitLevel);
        }

        public int GetEarnCoinMaxLevel()
        {
            CNBStatAdvanceConfigModel curStatAdvanceConfigModel = CNBDataHolder.StatData.StatAdvanceConfigModelDic()[CNBDataHolder.StatData.CurrentStatAdvanceStage];
            return Mathf.Min(_coinConfigDic.Last().Key, curStatAdvanceConfigModel.EarningUpperLimitLevel);
        }

        public int GetNextEarnCoinMaxLevel()
        {
            if (CNBDataHolder.StatData.CurrentStatAdvanceStage == CNBDataHolder.StatData.StatAdvanceConfigModelDic().Count)
            {
                return -1;
            }
            CNBStatAdvanceConfigModel nextStatAdvanceConfigModel = CNBDataHolder.StatData.StatAdvanceConfigModelDic()[CNBDataHolder.StatData.CurrentStatAdvanceStage + 1];
            return Mathf.Min(_coinConfigDic.Last().Key, nextStatAdvanceConfigModel.EarningUpperLimitLevel);
        }

        public int GetOfflineMaxLevel()
        {
            // Offline upgrades have no stage cap, so only the table's last level limits them.
            return _offlineConfigDic.Last().Key;
        }

        public Dictionary<int, CNBStatAdvanceConfigModel> StatAdvanceConfigModelDic()
        {
            return m_StatAdvanceConfigModelDic;
        }

        public int CurrentStatAdvanceStage
        {
            get
            {
                // Shares the level default, so a fresh save starts at stage 1.
                return GetValue<int>(UNITY_CNB_STAT_ADVANCE_STAGE, UNITY_CNB_DEFAULT_LEVEL);
            }

            set
            {
                SaveValue<int>(UNITY_CNB_STAT_ADVANCE_STAGE, value);
            }
        }

        public int DiamondCostForAdvance()
        {
            // Out-of-range stages return 0 instead of throwing. Example: with 5 stages, stage 5
            // returns its own row's cost and stage 6 returns 0.
            if (CurrentStatAdvanceStage <= 0 || CurrentStatAdvanceStage > m_StatAdvanceConfigModelDic.Keys.Count)
            {
                return 0;
            }

            CNBStatAdvanceConfigModel curStatAdvanceConfigModel = m_StatAdvanceConfigModelDic[CurrentStatAdvanceStage];
            return curStatAdvanceConfigModel.DiamondCostForAdvanceNextStage;
        }

        void InitSpeedConfig()
        {
            var propertyModels = Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels("CNBUpgradeSpeedConfig");
            // When two rows share a level, the later row overwrites the earlier one instead of
            // throwing on Add, so the last row wins.
            foreach (var model in propertyModels)
            {
                if(_speedConfigDic.ContainsKey(model.Level))
                {
                    _speedConfigDic[model.Level] = model;
                }
                else
                {
                    _speedConfigDic.Add(model.Level, model);    
                }
            }
        }

        void InitPowerConfig()
        {
            var propertyModels = Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels("CNBUpgradePowerConfig");
            // Same overwrite-on-duplicate rule as the speed table.
            foreach (var model in propertyModels)
            {
                if(_powerConfigDic.ContainsKey(model.Level))
                {
                    _powerConfigDic[model.Level] = model;
                }
                else
                {
                    _powerConfigDic.Add(model.Level, model);    
                }
            }
        }

        void InitCoinConfig()
        {
            var propertyModels = Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels("CNBUpgradeCoinConfig");
            // Same overwrite-on-duplicate rule as the speed table.
            foreach (var model in propertyModels)
            {
                if(_coinConfigDic.ContainsKey(model.Level))
                {
                    _coinConfigDic[model.Level] = model;
                }
                else
                {
                    _coinConfigDic.Add(model.Level, model);    
                }
            }
        }

        void InitOfflineConfig()
        {
            var propertyModels = Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels("CNBUpgradeOfflineConfig");
            // Same overwrite-on-duplicate rule as the speed table.
            foreach (var model in propertyModels)
            {
                if(_offlineConfigDic.ContainsKey(model.Level))
                {
                    _offlineConfigDic[model.Level] = model;
                }
                else
                {
                    _offlineConfigDic.Add(model.Level, model);    
                }
            }
        }

        void InitStatAdvanceConfigData()
        {
            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/CNBStatAdvanceConfig");
            foreach (CSVRecord record in csvTable.Records)
            {
                CNBStatAdvanceConfigModel newStatAdvanceConfigModel = new CNBStatAdvanceConfigModel();
                // Columns are matched by exact header text, and unrecognised columns are skipped.
                // A missing column leaves that field at 0, so a row without tank_stage is keyed as
                // stage 0.
                foreach(string field in csvTable.Headers)
                {
                    if(string.Equals(field, "tank_stage"))
                    {
                        // A value that Convert.ToInt32 cannot turn into an int throws here and
                        // aborts the constructor.
                        newStatAdvanceConfigModel.TankStage = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if(string.Equals(field, "firespeed_max_level"))
                    {
                        newStatAdvanceConfigModel.FireSpeedUpperLimitLevel = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if(string.Equals(field, "firepower_max_level"))
                    {
                        newStatAdvanceConfigModel.FirePowerUpperLimitLevel = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if(string.Equals(field, "earning_max_level"))
                    {
                        newStatAdvanceConfigModel.EarningUpperLimitLevel = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if(string.Equals(field, "advanced_cost"))
                    {
                        newStatAdvanceConfigModel.DiamondCostForAdvanceNextStage = System.Convert.ToInt32(record.GetField(field));
                    }
                }
                // Add throws on a repeated stage number, unlike the upgrade tables, which
                // overwrite duplicates.
                m_StatAdvanceConfigModelDic.Add(newStatAdvanceConfigModel.TankStage, newStatAdvanceConfigModel);
            }
        }

        void SaveValue<T>(string key, T value)
        {
            mDataSaver.Save<T>(key, value, true);
        }
        /// <summary>
        /// Reads go straight to the saver with the caller's default, so each getter above reflects
        /// the saved value at the moment of the call.
        /// </summary>
        T GetValue<T>( string key, T defaultValue )
        {
            return mDataSaver.GetValue<T>(key, defaultValue, true);
        }
    }
}
