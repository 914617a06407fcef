using UnityEngine;

namespace CNBGame
{
    /// <summary>The burst of a broken ball, in black and white: it plays, grown with the ball's size, and goes back to the pool.</summary>
    public class CNBBrickSplitBlackWhiteEffect : MonoBehaviour
    {
        private const float Lifetime = 1f;

        public void Launch(CNBBrick.CNBBrickSize size)
        {
            transform.localScale = Vector3.one * (1 + (int)size);
            GetComponent<ParticleSystem>().Play();
            TrashMan.despawnAfterDelay(gameObject, Lifetime);
        }
    }
}
