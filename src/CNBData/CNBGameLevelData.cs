/*
 * Tracks stars earned per level and where the player stands among chapters. The best star count
 * for each level lives in a dictionary saved as JSON in PlayerPrefs, next to a spendable current
 * count and a cumulative count that UseStar never lowers. PassLevel adds to both counts only the
 * gain over a level's earlier best, or on a first clear at most enough to reach the chest
 * threshold. The chapter helpers split play into 5 chapters of 50 levels, using CNBGameData's
 * played-level count.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace CNBData
{
    /// <summary>
    /// The delegate receives the new current star count after each assignment.
    /// </summary>
    public delegate void CNBGameLevelDataDidUpdateCurrentStar(int currentStarCount);

    public class CNBGameLevelData
    {
        public CNBGameLevelData()
        {
            LoadLocalStarInfos();
        }

        #region Properties

        /// <summary>
        /// The dictionary is keyed by the level number as text, because JSON object keys are
        /// strings; each value is the best star count recorded for that level.
        /// </summary>
        private Dictionary<string, int> m_StarInfoDic;

        private int m_CurrentStarCount;
        public int CurrentStarCount
        {
            get { return m_CurrentStarCount; }
            set
            {
                 // Every assignment raises the event, including the one during construction; that
                 // call reaches no handler, since nothing can have subscribed yet.
                 m_CurrentStarCount = value;
                if (DidUpdateCurrentStarEvent != null)
                {
                    DidUpdateCurrentStarEvent(m_CurrentStarCount);
                }
            }
        }

        private int m_CumulativeStarCount;
        public int CumulativeStarCount
        {
            get { return m_CumulativeStarCount; }
            set
            {
                 // The cumulative count raises no event when set.
                 m_CumulativeStarCount = value;
            }
        }

        #endregion

        #region Call Back Method

        public event CNBGameLevelDataDidUpdateCurrentStar DidUpdateCurrentStarEvent;

        #endregion

        #region Public Methods

        public void PassLevel(int gameLevel, int starCount)
        {
            UpdateStarInfosAfterPassLevel(gameLevel, starCount);
        }

        /// <summary>
        /// 指定章节是否被通过了
        /// </summary>
        /// <returns><c>true</c> if is chapter passed; otherwise, <c>false</c>.</returns>
        /// <param name="chapterIndex">Chapter index.</param>
        public bool IsChapterPassed(int chapterIndex)
        {
            // Indexes 4 and above always return false, so the fifth and last chapter never reads
            // as passed.
            if (chapterIndex >= 4)
            {
                return false;
            }

            // At level 50 (49 played), (49+1)/50 = 1, so chapter 0 counts as passed; at level 49
            // the result is 49/50 = 0.
            int chapter = (MonoSingleton<CNBGameData>.Instance.PlayedGameLevelCounts + 1) / kCNBLevelCountPerChapter;
            return chapter > chapterIndex;
        }

        public int PlayingChapterIndex()
        {
            // There is no +1 here: level 51 (50 played) gives 50/50 = 1. The Min keeps the index
            // at 4 or below even past 250 levels.
            int playingChapter = (MonoSingleton<CNBGameData>.Instance.PlayedGameLevelCounts) / kCNBLevelCountPerChapter;
            playingChapter = Mathf.Min(playingChapter, GameChapterCounts() - 1);
            return playingChapter;
        }

        public bool IsLastChapter()
        {
            return PlayingChapterIndex() == (GameChapterCounts() - 1);
        }

        public int GameChapterCounts()
        {
            return kCNBTotalChapterCount;
        }

        /// <summary>
        /// The index is ignored, and every chapter has the same level count.
        /// </summary>
        public int GameLevelCountsForChapter(int chapterIndex)
        {
            return kCNBLevelCountPerChapter;
        }

        public int StartGameLevelsForChapter(int chapterIndex)
        {
            // Chapter 0 or any negative index starts at level 1, while chapter 2 starts at 1+50+50
            // = 101.
            if (chapterIndex <= 0)
            {
                return 1;
            }
            int levelCounts = 1;
            for (int i = 0; i < chapterIndex; i++)
            {
                levelCounts = levelCounts + GameLevelCountsForChapter(i);
            }
            return levelCounts;
        }

        #endregion

        #region Private Methods

        private void LoadLocalStarInfos()
        {
            // A missing key reads as empty and gives a fresh dictionary; JSON that maps to null
            // falls back the same way.
            string starInfolocalDataString = PlayerPrefs.GetString(kCNBStarInfoKey);
            if (string.IsNullOrEmpty(starInfolocalDataString))
            {
                m_StarInfoDic = new Dictionary<string, int>();
            }
            else
            {
                m_StarInfoDic = JsonMapper.ToObject<Dictionary<string, int>>(starInfolocalDataString);
                if (m_StarInfoDic == null)
                {
                    m_StarInfoDic = new Dictionary<string, int>();
                }
            }
            CurrentStarCount = PlayerPrefs.GetInt(kCNBCurrentStarCountKey, 0);
            CumulativeStarCount = PlayerPrefs.GetInt(kCNBCumulativeStarCountKey, 0);
        }

        private void UpdateStarInfosAfterPassLevel(int gameLevel, int starCount)
        {
            // While a star chest can be opened, passing a level records nothing: neither the
            // level's best nor any count changes.
            if (Singleton<CNBChestOpenManager>.Instance.CanOpenStarChest())
            {
                return;
            }

            if (gameLevel < 0 || starCount < 0)
            {
                return;
            }

            int validStarCount = 0;
            if (m_StarInfoDic.ContainsKey(gameLevel.ToString()))
            {
                // On a replay only improvement counts. With a previous best of 2, earning 3 adds 1
                // and stores 3, while earning 1 adds 0 and keeps 2.
                validStarCount = Mathf.Max(0, starCount - m_StarInfoDic[gameLevel.ToString()]);
                if (starCount > m_StarInfoDic[gameLevel.ToString()])
                {
                    m_StarInfoDic[gameLevel.ToString()] = starCount;
                }
            }
            else
            {
                // On a first clear the gain is capped at the chest threshold. With threshold 10,
                // current 8 and 3 earned, 2 are added, yet 3 is still stored as the level's best.
                if ((CurrentStarCount + starCount) > Singleton<CNBChestOpenManager>.Instance.StarCounsForOpenChestOnce())
                {
                    validStarCount = Singleton<CNBChestOpenManager>.Instance.StarCounsForOpenChestOnce() - CurrentStarCount;
                }
                else
                {
                    validStarCount = starCount;
                }
                m_StarInfoDic.Add(gameLevel.ToString(), starCount);
            }

            CurrentStarCount += validStarCount;
            CumulativeStarCount += validStarCount;

            // All three values are written together and flushed, so the dictionary and both counts
            // stay in step across restarts.
            PlayerPrefs.SetString(kCNBStarInfoKey, JsonMapper.ToJson(m_StarInfoDic));
            PlayerPrefs.SetInt(kCNBCurrentStarCountKey, CurrentStarCount);
            PlayerPrefs.SetInt(kCNBCumulativeStarCountKey, CumulativeStarCount);
            PlayerPrefs.Save();
        }

        public void UseStar(int willUseStarCount)
        {
            // The amount passed in is subtracted in full; the setter's event fires before the new
            // count is saved.
            CurrentStarCount -= willUseStarCount;
            PlayerPrefs.SetInt(kCNBCurrentStarCountKey, CurrentStarCount);
            PlayerPrefs.Save();
        }

        #endregion

        #region Key Objects

        private const string kCNBStarInfoKey = "kCNBStarInfoKey";
        private const string kCNBCurrentStarCountKey = "kCNBCurrentStarCountKey";
        private const string kCNBCumulativeStarCountKey = "kCNBCumulativeStarCountKey";

        private const int kCNBTotalChapterCount = 5;
        private const int kCNBLevelCountPerChapter = 50;

        #endregion
    }
}
