/*
 * Chapter map window. It builds a recycling list with one item per entry in
 * CNBChapterDataSource.ChapterSkinList, scrolls at start to the latest unlocked chapter, and
 * closes the window through a scene transition when the close button is pressed.
 */
using CNBData;
using System;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;

namespace CNBView
{
    public class CNBChapterMapView : MonoBehaviour
    {
        [SerializeField]
        LoopListView2 m_ChapterListView;

        /// <summary>
        /// 左侧关闭按钮
        /// </summary>
        [SerializeField]
        Button m_CloseButton;

        void Start()
        {
            AddActions();

            //初始化ListView控件
            m_ChapterListView.InitListView(CNBChapterDataSource.Instance.ChapterSkinList.Count, OnGetItemByIndex);
            // Chapters are 1-based and items 0-based, so chapter 3 moves to item 2.
            m_ChapterListView.MovePanelToItemIndex(CNBChapterDataSource.Instance.LatestUnlockChapter - 1, 0f);
        }

        #region LoopListView API
        LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0 || index > CNBChapterDataSource.Instance.ChapterSkinList.Count)
            {
                return null;
            }

            //根据预设创建一个item
            LoopListViewItem2 item = listView.NewListViewItem("CNBChapterSkinItem");
            CNBChapterSkinItem comp = item.GetComponent<CNBChapterSkinItem>();
            // Item index 0 renders as chapter 1.
            int chapter = index + 1;
            CNBSkinGameSceneModel skin = CNBChapterDataSource.Instance.ChapterSkinList[index];
            comp.RenderView(chapter, skin);

            return item;
        }
        #endregion

        #region Private Action
        void AddActions()
        {
            m_CloseButton.GetComponent<CNBButtonClickEffect>().OnClick = OnClickCloseButton;
        }

        void OnClickCloseButton()
        {
            // The handler is cleared first so that a second tap cannot start another transition.
            m_CloseButton.GetComponent<CNBButtonClickEffect>().OnClick = null;
            // The window is closed only when the transition effect invokes SceneWillChange, not at
            // the moment of the tap.
            CNBSceneChangeEffect.ShowSceneChangeEffect().SceneWillChange = () => 
            {
                WindowManagerV2.CloseView(EWindowType.ChapterMap);
            };
        }
        #endregion

    }
}
