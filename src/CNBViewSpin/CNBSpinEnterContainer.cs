using UnityEngine;

namespace CNBViewSpin
{
    /// <summary>The spin entry button; ShowPlace tells which screen shows it.</summary>
    public class CNBSpinEnterContainer : MonoBehaviour
    {
        public string ShowPlace;
    }
}
