/*
 * One card in the chapter map. RenderView fills in the title, name, level range, cover, container,
 * tank marker and lock icon for a 1-based chapter. It picks unlocked or locked colours and sprites
 * by comparing the chapter with CNBChapterDataSource.LatestUnlockChapter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CNBData;

namespace CNBView
{
    public class CNBChapterSkinItem : MonoBehaviour
    {
        #region Public Params
        /// <summary>
        /// 顶部标题 - 固定
        /// </summary>
        [SerializeField]
        Text m_TitleText;

        /// <summary>
        /// 章节名字
        /// </summary>
        [SerializeField]
        Text m_NameText;

        /// <summary>
        /// 关卡区间
        /// </summary>
        [SerializeField]
        Text m_LevelText;

        /// <summary>
        /// 皮肤底板
        /// </summary>
        [SerializeField]
        Image m_ContainerImage;

        /// <summary>
        /// 皮肤封面
        /// </summary>
        [SerializeField]
        Image m_CoverImage;

        /// <summary>
        /// 坦克
        /// </summary>
        [SerializeField]
        Image m_TankImage;

        /// <summary>
        /// 锁
        /// </summary>
        [SerializeField]
        Image m_LockImage;

        /// <summary>
        /// 已解锁 - 文本颜色
        /// </summary>
        [SerializeField]
        Color m_TitleTextUnlockedColor;

        /// <summary>
        /// Name colour when unlocked; the border colour below goes to the name text's Outline
        /// component.
        /// </summary>
        [SerializeField]
        Color m_NameTextUnlockColor;

        [SerializeField]
        Color m_NameBorderUnlockedColor;

        [SerializeField]
        Color m_LevelTextUnlockColor;

        /// <summary>
        /// 已锁定 - 文本颜色
        /// </summary>
        [SerializeField]
        Color m_TitleTextLockedColor;

        /// <summary>
        /// Name colour when locked; paired with the locked Outline colour below.
        /// </summary>
        [SerializeField]
        Color m_NameTextLockColor;

        [SerializeField]
        Color m_NameBorderLockedColor;

        [SerializeField]
        Color m_LevelTextLockColor;
        #endregion

        public void RenderView(int chapter, CNBSkinGameSceneModel skin)
        {
            // 锁定状态
            bool unlocked = chapter <= CNBData.CNBChapterDataSource.Instance.LatestUnlockChapter;
            // 关卡数据
            int startLevel = CNBDataHolder.LevelData.StartGameLevelsForChapter(chapter - 1);
            int lvCount = CNBDataHolder.LevelData.GameLevelCountsForChapter(chapter - 1);
            // 标题
            m_TitleText.text = string.Format("EPISODE {0}", chapter);
            m_TitleText.color = unlocked ? m_TitleTextUnlockedColor : m_TitleTextLockedColor;
            // 章节名
            m_NameText.text = CNBChapterDataSource.Instance.GetChapterName(chapter).ToUpper();
            m_NameText.color = unlocked ? m_NameTextUnlockColor : m_NameTextLockColor;
            // The name text object needs an Outline component, otherwise this line throws.
            m_NameText.GetComponent<Outline>().effectColor = unlocked ? m_NameBorderUnlockedColor : m_NameBorderLockedColor;
            // 关卡区间
            m_LevelText.text = string.Format("Levels {0}~{1}", startLevel, startLevel + lvCount - 1);
            m_LevelText.color = unlocked ? m_LevelTextUnlockColor : m_LevelTextLockColor;
            //skin icon
            Sprite chapterSprite = unlocked ? CNBChapterDataSource.Instance.GetGameSceneUnlockedSkinSprite(chapter) : CNBChapterDataSource.Instance.GetGameSceneLockedSkinSprite(chapter);
            Sprite containerSprite = unlocked ? CNBChapterDataSource.Instance.UnlockedContainerSprite : CNBChapterDataSource.Instance.LockedContainerSprite;

            m_ContainerImage.sprite = containerSprite;
            m_CoverImage.sprite = chapterSprite;
            // 坦克
            m_TankImage.sprite = CNBChapterDataSource.Instance.GetTankSkinSprite(chapter);
            // The tank marks only the latest unlocked chapter, i.e. where the player currently is.
            m_TankImage.gameObject.SetActive(chapter == CNBData.CNBChapterDataSource.Instance.LatestUnlockChapter);
            // 上锁
            m_LockImage.gameObject.SetActive(!unlocked);
        }
    }
}
