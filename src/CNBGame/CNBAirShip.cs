namespace CNBGame
{
    using UnityEngine;
    using DG.Tweening;

    /// <summary>An airship crossing the sky from right to left, again and again.</summary>
    public class CNBAirShip : MonoBehaviour
    {
        private float posX = 800f;

        public void Launch()
        {
            transform.localPosition = new Vector3(posX, transform.localPosition.y, 0f);
            transform.DOLocalMoveX(-posX, 60f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetUpdate(true);
        }
    }
}
