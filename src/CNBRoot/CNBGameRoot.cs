using UnityEngine;

namespace CNBRoot
{
    /// <summary>
    /// The object that the game's first scene holds. Awake creates what the scene held and calls,
    /// in order, the start-up members that nothing else calls.
    /// </summary>
    public class CNBGameRoot : MonoBehaviour
    {
        private void Awake()
        {
            new GameObject("EffectLauncher");
        }
    }
}
