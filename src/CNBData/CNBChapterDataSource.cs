/*
 * Holds chapter data for the chapter views: the latest unlocked chapter number stored in
 * PlayerPrefs, display names, and an ordered list of game-scene skins that backs each chapter.
 * Chapters are 1-based, so chapter n maps to list index n-1, clamped so that any chapter number
 * resolves to an entry. Cover sprites for the unlocked and locked states are loaded from Resources
 * on first request and cached per chapter number. The skin list is filled once, from the
 * constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using CNBData;

namespace CNBData
{
    public class CNBChapterDataSource : Singleton<CNBChapterDataSource>
    {
        #region Private Params
        private const string k_CNBChapterLatestUnlockChapterKey = "k_CNBChapterLatestUnlockChapter";
        /// <summary>
        /// With nothing stored yet, chapter 1 counts as unlocked.
        /// </summary>
        private const int k_CNBChapterLatestUnlockChapterDefaultValue = 1;

        /// <summary>
        /// Indexed by chapter minus one; GetChapterName clamps, so chapters past the fifth reuse
        /// the last name.
        /// </summary>
        private readonly List<string> m_ChapterNameList = new List<string>()
                                                          {
                                                                  "Starry Night", "Golden Desert", "Karst Cave", "Blue Realm", "Easter Island"
                                                          };

        /// <summary>
        /// Caches keyed by chapter number, not skin ID; an entry whose sprite is null is dropped
        /// and reloaded on the next request.
        /// </summary>
        private readonly Dictionary<int, Sprite> m_SkinUnlockedSpriteDic = new Dictionary<int, Sprite>();
        private readonly Dictionary<int, Sprite> m_SkinLockedSpriteDic = new Dictionary<int, Sprite>();
        #endregion

        #region Public Params
        public int LatestUnlockChapter {
            get
            {
                return PlayerPrefs.GetInt(k_CNBChapterLatestUnlockChapterKey, k_CNBChapterLatestUnlockChapterDefaultValue);
            }
            // Saves right away so the unlocked chapter persists even if the app is killed soon
            // after.
            set
            {
                PlayerPrefs.SetInt(k_CNBChapterLatestUnlockChapterKey, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Field initializers run on construction, so both container sprites are loaded from the
        /// TankChapter atlas once.
        /// </summary>
        public Sprite UnlockedContainerSprite = Singleton<UGUIAtlasSpriteLoader>.Instance.Load("tank_chapter_skin_container", "TankChapter");
        public Sprite LockedContainerSprite = Singleton<UGUIAtlasSpriteLoader>.Instance.Load("tank_chapter_skin_container_locked", "TankChapter");

        /// <summary>
        /// Installed-type skins come first, then chapter-quest skins; entry i is the skin for
        /// chapter i+1.
        /// </summary>
        public List<CNBSkinGameSceneModel> ChapterSkinList = new List<CNBSkinGameSceneModel>();
        #endregion

        #region Constructor
        public CNBChapterDataSource()
        {
            Init();
        }
        #endregion

        #region Private API
        private void Init()
        {
            // Cleared first so that running Init again would not append duplicates.
            ChapterSkinList.Clear();
            ChapterSkinList.AddRange(CNBGameTheme.SkinDataController.GameSceneInstallTypeSkinList);
            ChapterSkinList.AddRange(CNBGameTheme.SkinDataController.GameSceneChapterCompleteQuestTypeSkins());
        }
        #endregion
        
        #region Public API
        public bool HasNextChapterToUnlock()
        {
            // True while fewer chapters are unlocked than the level data holds, e.g. 3 unlocked of
            // 5 gives true.
            return LatestUnlockChapter < CNBDataHolder.LevelData.GameChapterCounts();
        }

        public bool CanUnlockNextChapter()
        {
            // Also requires the playing chapter to have reached the frontier: with
            // LatestUnlockChapter 2, a PlayingChapterIndex of 2 gives 3 > 2 and allows the unlock,
            // while 1 gives 2 > 2 and does not.
            return HasNextChapterToUnlock() && CNBDataHolder.LevelData.PlayingChapterIndex() + 1 > LatestUnlockChapter;
        }

        public string GetChapterName(int chapter)
        {
            // Clamps into range: chapter 0 gives index 0, and chapter 7 with five names gives
            // index 4.
            int index = Mathf.Max(0, Mathf.Min(chapter - 1, m_ChapterNameList.Count - 1));
            return m_ChapterNameList[index];
        }

        public Sprite GetGameSceneUnlockedSkinSprite(int chapter)
        {
            // A cached null is removed here because the Add further down throws if the key already
            // exists.
            if (m_SkinUnlockedSpriteDic.ContainsKey(chapter))
            {
                Sprite cachedSprite = m_SkinUnlockedSpriteDic[chapter];
                if (cachedSprite != null)
                {
                    return cachedSprite;
                }
                else
                {
                    m_SkinUnlockedSpriteDic.Remove(chapter);
                }
            }

            // 注意！：如果有很多新皮肤一次性解锁，但用户卡关很久都没过新皮肤的sp，最终会出现skinID小于chapter
            // 当前索引修复，让索引区皮肤sp
            int index = Mathf.Max(0, Mathf.Min(chapter - 1, ChapterSkinList.Count - 1));
            // With an empty skin list the clamped index is 0 and this indexing throws.
            CNBSkinGameSceneModel skin = ChapterSkinList[index];

            // 解锁
            string spChapterPath = string.Format("Sprites/GameSceneSkins/Chapter/cnb_game_scene_skin{0}_chapter", skin.SkinID);
            // Resources.Load returns null when no sprite exists at the path; that null is cached
            // and then retried on the next call.
            Sprite chapterSprite = Resources.Load<Sprite>(spChapterPath);
            m_SkinUnlockedSpriteDic.Add(chapter, chapterSprite);
            return chapterSprite;
        }

        public Sprite GetGameSceneLockedSkinSprite(int chapter)
        {
            // Same lookup as the unlocked version, but with a separate cache and the _lock sprite
            // suffix.
            if (m_SkinLockedSpriteDic.ContainsKey(chapter))
            {
                Sprite cachedSprite = m_SkinLockedSpriteDic[chapter];
                if (cachedSprite != null)
                {
                    return cachedSprite;
                }
                else
                {
                    m_SkinLockedSpriteDic.Remove(chapter);
                }
            }
            
            // 注意！：如果有很多新皮肤一次性解锁，但用户卡关很久都没过新皮肤的sp，最终会出现skinID小于Chapter
            // 当前索引修复，让索引区皮肤sp
            int index = Mathf.Max(0, Mathf.Min(chapter - 1, ChapterSkinList.Count - 1));
            CNBSkinGameSceneModel skin = ChapterSkinList[index];
            
            // 没解锁
            string spLockedChapterPath = string.Format("Sprites/GameSceneSkins/Chapter/cnb_game_scene_skin{0}_chapter_lock", skin.SkinID);
            Sprite lockedChapterSprite = Resources.Load<Sprite>(spLockedChapterPath);
            m_SkinLockedSpriteDic.Add(chapter, lockedChapterSprite);
            return lockedChapterSprite;
        }

        public Sprite GetTankSkinSprite(int chapter)
        {
            // 如需换 tank 请修改此处
            CNBSkinTankModel skin = CNBGameTheme.TankSkin;
            string spriteName = string.Format("cnb_tank_chapter_skin{0}", skin.SkinID);
            return Singleton<UGUIAtlasSpriteLoader>.Instance.Load(spriteName, "TankSkinTank");
        }
        #endregion
    }
}
