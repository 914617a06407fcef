/*
 * Tracks which skins the player has unlocked and which one is equipped, for three categories: game
 * scenes, tanks and bullets. InitSkinData must run before anything else is read. It loads game
 * scenes, then tanks, then bullets. For each category it reads the configured skin list from a
 * ScriptableObject in Resources and matches it against IDs stored in PlayerPrefs. When nothing is
 * saved yet, it unlocks the Install-type skins and equips the first of them. Later unlocks add the
 * skin to the unlocked list and equip it. Tanks and bullets unlock by coins, game scenes by level
 * or chapter quests. Each unlock writes the ID list as JSON and the current ID back to
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using LitJson;

namespace CNBData
{
	/// <summary>
	/// All loaded state lives on the instance; only the PlayerPrefs key strings are static, so each
	/// instance re-reads the config assets and PlayerPrefs in InitSkinData.
	/// </summary>
	public class CNBSkinDataController
	{
		// Save
		private static string s_CNBUnlockedBulletSkinListKey = "s_CNBUnlockedBulletSkinListKey";
		private static string s_CNBCurrentBulletSkinKey = "s_CNBCurrentBulletSkinKey";

		private static string s_CNBUnlockedGameSceneSkinListKey = "s_CNBUnlockedGameSceneSkinListKey";
		private static string s_CNBCurrentGameSceneSkinKey = "s_CNBCurrentGameSceneSkinKey";

		private static string s_CNBUnlockedTankSkinListKey = "s_CNBUnlockedTankSkinListKey";
		private static string s_CNBCurrentTankSkinKey = "s_CNBCurrentTankSkinKey";
		
		#region Public

		public void InitSkinData()
		{
			// Every category loader needs its config asset in Resources and at least one
			// Install-type skin, because the current skin falls back to index 0 of that Install
			// list.
			LoadSkinConfigData();
			AddObservers();
		}

		#endregion

		#region Methods

		private void LoadSkinConfigData()
		{
			LoadGameSceneData();
			LoadTankData();
			LoadBulletData();
		}

		private void AddObservers()
		{

		}

		private void RemoveObservers()
		{

		}

		#endregion

		#region Filter Skins By ID & UnlockType

		/// <summary>
		/// Returns a new list in config order; it is empty when no skin has the given unlock type.
		/// </summary>
		private List<T> GetFilterSkinsByType<T>(List<T> skinList, CNBSkinUnlockType type) where T : CNBSkinBaseModel
		{
			List<T> filterSkins = new List<T>();

			for (int i = 0; i < skinList.Count; i++)
			{
				T skin = skinList[i];

				if (skin.UnlockType == type)
				{
					filterSkins.Add(skin);
				}
			}

			return filterSkins;
		}

		/// <summary>
		/// The result follows the order of originSkinList, not of ids. Saved IDs missing from the
		/// config are dropped, and a repeated ID adds the skin only once. For example, config IDs
		/// 1,2,3 with saved [3,9,1] give skins 1 and 3.
		/// </summary>
		private List<T> GetFilterSkinsByIDs<T>(List<T> originSkinList, List<int> ids) where T : CNBSkinBaseModel
		{
			List<T> filterSkins = new List<T>();

			for (int i = 0; i < originSkinList.Count; i++)
			{
				T skin = originSkinList[i];

				if (ids.Contains(skin.SkinID))
				{
					filterSkins.Add(skin);
				}
			}

			return filterSkins;
		}

		#endregion

		#region Build SkinIDs With SkinList

		/// <summary>
		/// The reverse of GetFilterSkinsByIDs, used for saving: skins with IDs 1 and 3 become
		/// [1,3], which LitJson writes as the string "[1,3]".
		/// </summary>
		private List<int> BuildSkinIDs<T>(List<T> skinList) where T : CNBSkinBaseModel
		{
			List<int> ids = new List<int>();

			for (int i = 0; i < skinList.Count; i++)
			{
				T skin = skinList[i];
                ids.Add(skin.SkinID);
			}

			return ids;
		}

		#endregion

		#region UnlockType - Quest

		/// <summary>
		/// Narrows quest skins to one QuestSubType and returns a new list in config order.
		/// </summary>
		private List<T> GetSpecificQuestSkinsByType<T>(List<T> questSkins, CNBSkinUnlockTypeQuestSubType subType) where T : CNBSkinBaseModel
		{
			List<T> filterSubTypeSkins = new List<T>();

			for (int i = 0; i < questSkins.Count; i++)
			{
				T skin = questSkins[i];

				if (skin.QuestSubType == subType)
				{
					filterSubTypeSkins.Add(skin);
				}
			}

            return filterSubTypeSkins;
        }

		#endregion

		#region UnlockType - Coin

		/// <summary>
		/// Coins are spent only on Coin-type skins the player can afford, and UnlockCondition is
		/// the price. The skin must be non-null. With 150 coins and a price of 100, the balance
		/// drops to 50 and the method returns true. With 80 coins it returns false and nothing is
		/// deducted.
		/// </summary>
		private bool UnlockSkinForCoin(CNBSkinBaseModel skin)
		{
			if (skin.UnlockType != CNBSkinUnlockType.Coin)
				return false;

			if (Singleton<CNBDataMananger>.Instance.Coin < skin.UnlockCondition)
				return false;

			Singleton<CNBDataMananger>.Instance.Coin -= skin.UnlockCondition;
            return true;
        }

		#endregion

		#region Load SkinList Data And GetSkinByID

		/// <summary>
		/// Linear search that returns the first skin with a matching ID, or null when none matches.
		/// </summary>
		private T GetSkinByID<T>(List<T> skinList, int skinID) where T : CNBSkinBaseModel
		{
			for (int i = 0; i < skinList.Count; i++)
			{
				T skin = skinList[i];
				if (skin.SkinID == skinID)
				{
					return skin;
				}
			}

			return null;
		}

        #endregion

		#region Bullet

		public CNBSkinBulletModel CurrentBulletSkin;

		private CNBSkinBulletData m_BulletData;
		private List<CNBSkinBulletModel> m_BulletInstallTypeSkinList = new List<CNBSkinBulletModel>();
		private List<CNBSkinBulletModel> m_BulletCoinTypeSkinList = new List<CNBSkinBulletModel>();

		private List<CNBSkinBulletModel> m_BulletUnlockedSkinList = new List<CNBSkinBulletModel>();

		private void LoadBulletData()
		{
			// typeof(...).ToString() gives the bare class name because the data classes are in the
			// global namespace. The asset must therefore be named CNBSkinBulletData and sit
			// directly under a Resources folder.
			m_BulletData = Resources.Load<CNBSkinBulletData>(typeof(CNBSkinBulletData).ToString());

            // This filter must run before the two Config calls, which seed from this list and fall
            // back to it.
            m_BulletInstallTypeSkinList = GetFilterSkinsByType<CNBSkinBulletModel>(m_BulletData.BulletList, CNBSkinUnlockType.Install);

            ConfigBulletUnlockedSkins();
			ConfigBulletCurrentSkin();
		}

		private void ConfigBulletUnlockedSkins()
		{
			// 获取解锁的皮肤列表
			if (PlayerPrefs.HasKey(s_CNBUnlockedBulletSkinListKey))
			{
				string value = PlayerPrefs.GetString(s_CNBUnlockedBulletSkinListKey);
				List<int> ids = JsonMapper.ToObject<List<int>>(value);
				// The list is rebuilt from the config, so the unlocked entries are the same object
				// instances as those in BulletList.
				m_BulletUnlockedSkinList = GetFilterSkinsByIDs<CNBSkinBulletModel>(m_BulletData.BulletList, ids);
			}
			else
			{
				// On first launch every Install-type skin starts unlocked. The seed is saved at
				// once so later launches take the branch above.
				m_BulletUnlockedSkinList.AddRange(m_BulletInstallTypeSkinList);
				SaveUnlockedBulletSkinsToLocal();
			}
		}

		private void ConfigBulletCurrentSkin()
		{
			// 获取当前使用的皮肤
			if (PlayerPrefs.HasKey(s_CNBCurrentBulletSkinKey))
			{
				int skinID = PlayerPrefs.GetInt(s_CNBCurrentBulletSkinKey);
				CurrentBulletSkin = GetSkinByID<CNBSkinBulletModel>(m_BulletData.BulletList, skinID);
				// A saved ID no longer present in the config falls back to the first Install-type
				// skin; this fallback is not written back to PlayerPrefs.
				if (CurrentBulletSkin == null)
				{
					CurrentBulletSkin = m_BulletInstallTypeSkinList[0];
				}
			}
			else
			{
				CurrentBulletSkin = m_BulletInstallTypeSkinList[0];
				SaveCurrentBulletSkinToLocal();
			}
		}

		/// <summary>
		/// skinID must exist in the bullet config. On success the skin is both unlocked and
		/// equipped and both keys are saved; when UnlockSkinForCoin refuses, nothing changes.
		/// </summary>
		public void TryToUnlockBulletSkinForCoins(int skinID)
		{
			CNBSkinBulletModel skin = GetSkinByID<CNBSkinBulletModel>(m_BulletData.BulletList, skinID);

			if (UnlockSkinForCoin(skin))
			{
				m_BulletUnlockedSkinList.Add(skin);
				CurrentBulletSkin = skin;

                SaveUnlockedBulletSkinsToLocal();
                SaveCurrentBulletSkinToLocal();
            }
        }

		private void SaveUnlockedBulletSkinsToLocal()
		{
            string data = JsonMapper.ToJson(BuildSkinIDs<CNBSkinBulletModel>(m_BulletUnlockedSkinList));
            PlayerPrefs.SetString(s_CNBUnlockedBulletSkinListKey, data);
            // PlayerPrefs.Save writes to disk immediately instead of waiting for the application
            // to quit.
            PlayerPrefs.Save();
        }

		private void SaveCurrentBulletSkinToLocal()
		{
			PlayerPrefs.SetInt(s_CNBCurrentBulletSkinKey, CurrentBulletSkin.SkinID);
			PlayerPrefs.Save();
		}

		#endregion

		#region GameScene

		public CNBSkinGameSceneModel CurrentGameSceneSkin;

		public List<CNBSkinGameSceneModel> GameSceneInstallTypeSkinList
		{
			get
			{
				// This returns the internal list itself, so a caller that modifies it changes the
				// controller's Install list.
				return m_GameSceneInstallTypeSkinList;
			}
		}
		/// <summary>
		/// Raised after a level or chapter unlock adds a skin, before the new state is saved.
		/// </summary>
		public event Action NewGameSceneSkinDidUnlock;

		private CNBSkinGameSceneData m_GameSceneData;
		private List<CNBSkinGameSceneModel> m_GameSceneInstallTypeSkinList = new List<CNBSkinGameSceneModel>();
		private List<CNBSkinGameSceneModel> m_GameSceneQuestTypeSkinList = new List<CNBSkinGameSceneModel>();
		private List<CNBSkinGameSceneModel> m_GameSceneUnlockedSkinList = new List<CNBSkinGameSceneModel>();

		private void LoadGameSceneData()
		{
			m_GameSceneData = Resources.Load<CNBSkinGameSceneData>(typeof(CNBSkinGameSceneData).ToString());

			m_GameSceneInstallTypeSkinList = GetFilterSkinsByType<CNBSkinGameSceneModel>(m_GameSceneData.GameSceneList, CNBSkinUnlockType.Install);

			// Quest skins are cached once here; the level and chapter unlock methods split them
			// further by QuestSubType.
			m_GameSceneQuestTypeSkinList = GetFilterSkinsByType<CNBSkinGameSceneModel>(m_GameSceneData.GameSceneList, CNBSkinUnlockType.Quest);

			ConfigGameSceneUnlockedSkins();
			ConfigGameSceneCurrentSkin();
		}

		private void ConfigGameSceneUnlockedSkins()
		{
			// 获取解锁的皮肤列表
			if (PlayerPrefs.HasKey(s_CNBUnlockedGameSceneSkinListKey))
			{
				string value = PlayerPrefs.GetString(s_CNBUnlockedGameSceneSkinListKey);
				List<int> ids = JsonMapper.ToObject<List<int>>(value);
				// The unlock methods use Contains, which compares these models by reference. That
				// works because the entries here are the config's own instances, the same ones
				// held in the quest list.
				m_GameSceneUnlockedSkinList = GetFilterSkinsByIDs<CNBSkinGameSceneModel>(m_GameSceneData.GameSceneList, ids);
			}
			else
			{
				m_GameSceneUnlockedSkinList.AddRange(m_GameSceneInstallTypeSkinList);
				SaveUnlockedGameSceneSkinsToLocal();
			}
		}

		private void ConfigGameSceneCurrentSkin()
		{
			// 获取当前使用的皮肤
			if (PlayerPrefs.HasKey(s_CNBCurrentGameSceneSkinKey))
			{
				int skinID = PlayerPrefs.GetInt(s_CNBCurrentGameSceneSkinKey);
				CurrentGameSceneSkin = GetSkinByID<CNBSkinGameSceneModel>(m_GameSceneData.GameSceneList, skinID);
				if (CurrentGameSceneSkin == null)
				{
					CurrentGameSceneSkin = m_GameSceneInstallTypeSkinList[0];
				}
			}
			else
			{
				CurrentGameSceneSkin = m_GameSceneInstallTypeSkinList[0];
                SaveCurrentGameSceneSkinToLocal();
			}
		}

		public void UnlockGameSceneSkinForGameLevel(int gameLevel)
		{
			bool unlockNewSkin = false;

			List<CNBSkinGameSceneModel> questSkins = GetSpecificQuestSkinsByType<CNBSkinGameSceneModel>(m_GameSceneQuestTypeSkinList, CNBSkinUnlockTypeQuestSubType.GameLevel);
			for (int i = 0; i < questSkins.Count; i++)
			{
				var skin = questSkins[i];
                // The comparison is strictly greater: a skin with UnlockCondition 5 unlocks at
                // gameLevel 6, not at 5. Several skins can unlock in one call. With conditions 5
                // and 10 and gameLevel 11, both unlock, and the one later in config order becomes
                // current.
                if (!m_GameSceneUnlockedSkinList.Contains(skin) && gameLevel > skin.UnlockCondition)
				{
					m_GameSceneUnlockedSkinList.Add(skin);
					CurrentGameSceneSkin = skin;
                    unlockNewSkin = true;
                }
			}

            // When nothing new unlocked, no event fires and nothing is saved.
            if (!unlockNewSkin)
                return;

            if (NewGameSceneSkinDidUnlock != null)
			{
				NewGameSceneSkinDidUnlock();
			}

			SaveUnlockedGameSceneSkinsToLocal();
			SaveCurrentGameSceneSkinToLocal();
		}

		public List<CNBSkinGameSceneModel> GameSceneChapterCompleteQuestTypeSkins()
		{
			// A new filtered list is built on every call.
			return GetSpecificQuestSkinsByType<CNBSkinGameSceneModel>(m_GameSceneQuestTypeSkinList, CNBSkinUnlockTypeQuestSubType.ChapterComplete);
		}

		public void UnlockGameSceneSkinForChapterComplete(int completedChapter)
        {
			bool unlockNewSkin = false;

			var gameSceneChapterCompleteQuestSkins = GameSceneChapterCompleteQuestTypeSkins();
			for (int i = 0; i < gameSceneChapterCompleteQuestSkins.Count; i++)
            {
				var skin = gameSceneChapterCompleteQuestSkins[i];
				// The chapter must match exactly, and break stops after the first match, so at
				// most one skin unlocks per call.
				if (!m_GameSceneUnlockedSkinList.Contains(skin) && skin.UnlockCondition == completedChapter)
				{
					m_GameSceneUnlockedSkinList.Add(skin);
					CurrentGameSceneSkin = skin;
					unlockNewSkin = true;
					break;
				}
			}

			if (!unlockNewSkin)
				return;

			if (NewGameSceneSkinDidUnlock != null)
			{
				NewGameSceneSkinDidUnlock();
			}

			SaveUnlockedGameSceneSkinsToLocal();
			SaveCurrentGameSceneSkinToLocal();
		}

        private void SaveUnlockedGameSceneSkinsToLocal()
        {
            string data = JsonMapper.ToJson(BuildSkinIDs<CNBSkinGameSceneModel>(m_GameSceneUnlockedSkinList));
            PlayerPrefs.SetString(s_CNBUnlockedGameSceneSkinListKey, data);
            PlayerPrefs.Save();
        }

		private void SaveCurrentGameSceneSkinToLocal()
        {
			PlayerPrefs.SetInt(s_CNBCurrentGameSceneSkinKey, CurrentGameSceneSkin.SkinID);
			PlayerPrefs.Save();
        }

		#endregion

		#region Tank

		public CNBSkinTankModel CurrentTankSkin;

		private CNBSkinTankData m_TankData;
		private List<CNBSkinTankModel> m_TankInstallTypeSkinList = new List<CNBSkinTankModel>();
		private List<CNBSkinTankModel> m_TankCoinTypeSkinList = new List<CNBSkinTankModel>();

		private List<CNBSkinTankModel> m_TankUnlockedSkinList = new List<CNBSkinTankModel>();

		private void LoadTankData()
		{
			m_TankData = Resources.Load<CNBSkinTankData>(typeof(CNBSkinTankData).ToString());

			// Same order as the bullet loader: filter the Install skins first, then the unlocked
			// list, then the current skin.
			m_TankInstallTypeSkinList = GetFilterSkinsByType<CNBSkinTankModel>(m_TankData.TankList, CNBSkinUnlockType.Install);

			ConfigTankUnlockedSkins();
			ConfigTankCurrentSkin();
		}

		private void ConfigTankUnlockedSkins()
		{
			// 获取解锁的皮肤列表
			if (PlayerPrefs.HasKey(s_CNBUnlockedTankSkinListKey))
			{
				string value = PlayerPrefs.GetString(s_CNBUnlockedTankSkinListKey);
				List<int> ids = JsonMapper.ToObject<List<int>>(value);
				m_TankUnlockedSkinList = GetFilterSkinsByIDs<CNBSkinTankModel>(m_TankData.TankList, ids);
			}
			else
			{
				m_TankUnlockedSkinList.AddRange(m_TankInstallTypeSkinList);
                SaveUnlockedTankSkinsToLocal();
			}
		}

		private void ConfigTankCurrentSkin()
		{
			// 获取当前使用的皮肤
			if (PlayerPrefs.HasKey(s_CNBCurrentTankSkinKey))
			{
				int skinID = PlayerPrefs.GetInt(s_CNBCurrentTankSkinKey);
				CurrentTankSkin = GetSkinByID(m_TankData.TankList, skinID);
				// A saved ID missing from the config falls back to the first Install tank skin
				// without saving the fallback.
				if (CurrentTankSkin == null)
				{
					CurrentTankSkin = m_TankInstallTypeSkinList[0];
				}
			}
			else
			{
				CurrentTankSkin = m_TankInstallTypeSkinList[0];
                SaveCurrentTankSkinToLocal();
			}
		}

		/// <summary>
		/// Mirrors the bullet purchase: on success the tank skin is unlocked, equipped and both
		/// keys are saved.
		/// </summary>
		public void TryToUnlockTankSkinForCoins(int skinID)
		{
			CNBSkinTankModel skin = GetSkinByID<CNBSkinTankModel>(m_TankData.TankList, skinID);

			if (UnlockSkinForCoin(skin))
			{
				m_TankUnlockedSkinList.Add(skin);
				CurrentTankSkin = skin;

                SaveUnlockedTankSkinsToLocal();
                SaveCurrentTankSkinToLocal();
            }
        }

		private void SaveUnlockedTankSkinsToLocal()
		{
			string data = JsonMapper.ToJson(BuildSkinIDs<CNBSkinTankModel>(m_TankUnlockedSkinList));
			PlayerPrefs.SetString(s_CNBUnlockedTankSkinListKey, data);
			PlayerPrefs.Save();
		}

		private void SaveCurrentTankSkinToLocal()
        {
			PlayerPrefs.SetInt(s_CNBCurrentTankSkinKey, CurrentTankSkin.SkinID);
			PlayerPrefs.Save();
        }

        #endregion
    }
}
