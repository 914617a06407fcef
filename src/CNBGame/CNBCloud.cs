namespace CNBGame
{
    using UnityEngine;
    using DG.Tweening;

    /// <summary>A cloud drifting right across the sky and coming back in from the left; a wave cloud also bobs up and down.</summary>
    public class CNBCloud : MonoBehaviour
    {
        private float posX = 700f;
        private float crossTime = 35f;

        /// <summary>phase is how many seconds of its crossing the cloud has already done; a tint of "" keeps its colour.</summary>
        public void Launch(bool isWave, float phase, string color)
        {
            if (!string.IsNullOrEmpty(color))
            {
                GetComponent<UnityEngine.UI.Image>().color = ColorUtil.HexToColor(color);
            }
            Vector3 start = transform.localPosition;
            transform.localPosition = new Vector3(-posX + 2f * posX * phase / crossTime, start.y, start.z);
            // The first crossing is the part of the way left; every later one is the whole way.
            DOTween.Sequence()
                .Append(transform.DOLocalMoveX(posX, crossTime - phase).SetEase(Ease.Linear))
                .AppendCallback(() => transform.localPosition = new Vector3(-posX, start.y, start.z))
                .Append(transform.DOLocalMoveX(posX, crossTime).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart))
                .SetUpdate(true);
            if (isWave)
            {
                transform.DOLocalMoveY(start.y + 20f, 2f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
            }
        }
    }
}
