/*
 * Popup announcing the next chapter. On Start it shows the title, name, level range, unlocked
 * cover and tank for chapter LatestUnlockChapter + 1. Continue unlocks that chapter, closes the
 * window and then raises ChapterUnlockViewDidClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CNBData;

namespace CNBView
{
    public class CNBChapterUnlockView : MonoBehaviour
    {
        #region Public Params
        /// <summary>
        /// 章节解锁后关闭时回调
        /// </summary>
        public Action ChapterUnlockViewDidClose;

        [SerializeField]
        Text m_SkinTitleText;
        [SerializeField]
        Text m_SkinNameText;
        [SerializeField]
        Text m_LevelText;

        [SerializeField]
        Image m_SkinImage;
        [SerializeField]
        Image m_TankImage;

        [SerializeField]
        Button m_ContinueButton;
        #endregion

        void Start()
        {
            ConfigUI();
            m_ContinueButton.onClick.AddListener(OnClickContinueButton);
        }

        void ConfigUI()
        {
            // With LatestUnlockChapter 2, this shows chapter 3 and passes index 2 to the level
            // data.
            int nextToUnlockChapterIndex = CNBChapterDataSource.Instance.LatestUnlockChapter + 1;
            int startLevel = CNBDataHolder.LevelData.StartGameLevelsForChapter(nextToUnlockChapterIndex - 1);
            int lvCount = CNBDataHolder.LevelData.GameLevelCountsForChapter(nextToUnlockChapterIndex - 1);

            m_SkinTitleText.text = string.Format("EPISODE {0}", nextToUnlockChapterIndex);
            m_SkinNameText.text = CNBChapterDataSource.Instance.GetChapterName(nextToUnlockChapterIndex).ToUpper();
            m_LevelText.text = string.Format("Levels {0}~{1}", startLevel, startLevel + lvCount - 1);

            m_SkinImage.sprite = CNBChapterDataSource.Instance.GetGameSceneUnlockedSkinSprite(nextToUnlockChapterIndex);
            m_TankImage.sprite = CNBChapterDataSource.Instance.GetTankSkinSprite(nextToUnlockChapterIndex);
        }

        void OnClickContinueButton()
        {
            UnlockNextChapter();
            CloseUnlcokView();
        }

        #region Private API
        void UnlockNextChapter()
        {
            // Receives the chapter number before the increment below; swapping the two lines would
            // pass the next chapter instead.
            CNBGameTheme.SkinDataController.UnlockGameSceneSkinForChapterComplete(CNBChapterDataSource.Instance.LatestUnlockChapter);
            // The property setter writes to PlayerPrefs and saves immediately.
            CNBChapterDataSource.Instance.LatestUnlockChapter++;
        }

        void CloseUnlcokView()
        {
            // The window is closed by path string here, while the map view closes by EWindowType.
            WindowManagerV2.CloseView("Chapter/CNBChapterUnlockView");

            // Raised after the window close call, so listeners run once the popup has been closed.
            if (ChapterUnlockViewDidClose != null)
            {
                ChapterUnlockViewDidClose();
            }
        }
        #endregion
    }
}
