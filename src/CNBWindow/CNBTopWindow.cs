using CNBData;
using CNBGame;
using UnityEngine;

namespace CNBWindow
{
    /// <summary>
    /// The overlay above the window layers: the store, the loading view, the guides and the daily
    /// pop-ups open here, in the list of open views that the window managers share.
    /// </summary>
    public class CNBTopWindow : Singleton<CNBTopWindow>
    {
        public GameObject ShowView(string path)
        {
            return WindowManagerV2.ShowView(path, WindowManagerV2.TopLayer);
        }

        public void CloseView(string path)
        {
            WindowManagerV2.CloseView(path);
        }

        /// <summary>Opens the swipe guide over the game, set up before its Start; it closes itself as UIViewID.CNBGameGuide.</summary>
        public void ShowPlayGameGuide(Vector2 gunPosition, GameObject brick, bool isLeft)
        {
            ShowView("CNBGameGuideView").GetComponent<CNBGameGuideView>().RefreshUI(gunPosition, brick, isLeft, MonoSingleton<CNBGameData>.Instance.GameGuideTimes);
        }
    }
}
