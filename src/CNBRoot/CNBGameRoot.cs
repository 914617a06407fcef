using UnityEngine;

namespace CNBRoot
{
    /// <summary>
    /// The object that the game's first scene holds. Awake creates what the scene held and calls,
    /// in order, the start-up members that nothing else calls.
    /// </summary>
    public class CNBGameRoot : MonoBehaviour
    {
        /// <summary>The UI canvas is 1080 x 1920 design units in front of a camera of orthographic size 5.</summary>
        private const float DesignUnitsPerWorldUnit = 192f;

        private void Awake()
        {
            CreateCanvas();
            new GameObject("EffectLauncher");
        }

        /// <summary>The canvas and its layers, bottom to top: the views, the pop-ups, the overlay.</summary>
        private void CreateCanvas()
        {
            GameObject canvas = new GameObject("UIRoot");
            canvas.transform.localScale = Vector3.one / DesignUnitsPerWorldUnit;
            foreach (int layer in new[] { WindowDepth.HiddenTips, WindowManagerV2.PopUpLayer, WindowManagerV2.TopLayer })
            {
                new GameObject("Layer" + layer).transform.SetParent(canvas.transform, false);
            }
        }
    }
}
