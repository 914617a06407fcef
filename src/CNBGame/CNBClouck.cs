namespace CNBGame
{
    using UnityEngine;

    /// <summary>The clock of the map's tower, placed at its spot.</summary>
    public class CNBClouck : MonoBehaviour
    {
        public void Launch(Vector2 pos)
        {
            transform.localPosition = pos;
        }
    }
}
