// Stand-in for SuperScrollView's looping list: nothing scrolls or is recycled here, so
// InitListView makes every item at once, in order, from the callback. An item is a copy of the
// list's inactive child that carries the item prefab's name.
using System;
using UnityEngine;

namespace SuperScrollView
{
    public class LoopListViewItem2 : MonoBehaviour
    {
    }

    public class LoopListView2 : MonoBehaviour
    {
        /// <summary>Asks onGetItemByIndex for the item of every index, 0 to itemTotalCount - 1.</summary>
        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            for (int i = 0; i < itemTotalCount; i++)
            {
                onGetItemByIndex(this, i);
            }
        }

        /// <summary>A new item made from the template child of that name, shown last in the list.</summary>
        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            Transform template = transform.Find(itemPrefabName);
            GameObject item = Instantiate(template.gameObject, transform, false);
            item.name = itemPrefabName;
            item.SetActive(true);
            return item.GetComponent<LoopListViewItem2>() ?? item.AddComponent<LoopListViewItem2>();
        }

        /// <summary>Every item is on show already, so there is nothing to scroll to.</summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
        }
    }
}
