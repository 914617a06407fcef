namespace CNBGame
{
    using UnityEngine;
    using DG.Tweening;

    /// <summary>An airship crossing the sky from right to left, again and again.</summary>
    public class CNBAirShip : MonoBehaviour
    {
        private const float PosX = 800f;

        public void Launch()
        {
            transform.localPosition = new Vector3(PosX, transform.localPosition.y, 0f);
            transform.DOLocalMoveX(-PosX, 60f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetUpdate(true);
        }
    }
}
