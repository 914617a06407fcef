using CNBWindow;
using UnityEngine;

namespace CNBViewSpin
{
    /// <summary>The spin entry button; ShowPlace tells which screen shows it. A tap opens the spin view, as the spin guide does.</summary>
    public class CNBSpinEnterContainer : MonoBehaviour
    {
        public string ShowPlace;

        void Start()
        {
            CustomEventListener.Get(gameObject).onClick = (GameObject go) =>
            {
                Singleton<CNBTopWindow>.Instance.ShowView("Spin/CNBSpinView");
            };
        }
    }
}
