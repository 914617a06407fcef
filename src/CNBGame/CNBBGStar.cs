namespace CNBGame
{
    using UnityEngine;
    using DG.Tweening;

    /// <summary>A star of the night sky, twinkling at a random spot.</summary>
    public class CNBBGStar : MonoBehaviour
    {
        /// <summary>
        /// The star takes a random size from scaleRange and a spot from xRange and yRange; above
        /// limitY it keeps to limitXRange. index and mapId are the star's number and the map's.
        /// </summary>
        public void Launch(int index, int mapId, Vector2 scaleRange, Vector2 yRange, Vector2 xRange, float limitY, Vector2 limitXRange)
        {
            float y = Random.Range(yRange.x, yRange.y);
            float x = y > limitY ? Random.Range(limitXRange.x, limitXRange.y) : Random.Range(xRange.x, xRange.y);
            transform.localPosition = new Vector3(x, y, 0f);
            transform.localScale = Vector3.one * Random.Range(scaleRange.x, scaleRange.y);
            GetComponent<UnityEngine.UI.Image>().DOFade(0.2f, Random.Range(1f, 2f)).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        }
    }
}
