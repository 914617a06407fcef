/*
 * Places a smoke object at the given local position.
 */
namespace CNBGame
{
    using UnityEngine;

    public class CNBSmoke : MonoBehaviour
    {
        public void Launch(Vector2 pos)
        {
            transform.localPosition = pos;
        }
    }
}
