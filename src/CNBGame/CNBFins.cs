namespace CNBGame
{
    using UnityEngine;
    using DG.Tweening;

    /// <summary>A fin swimming to and fro along the water.</summary>
    public class CNBFins : MonoBehaviour
    {
        private float posX = 400f;

        public void Launch()
        {
            transform.localPosition = new Vector3(-posX, transform.localPosition.y, 0f);
            transform.DOLocalMoveX(posX, 12f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        }
    }
}
