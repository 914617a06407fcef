/*
 * Pulses an image forever: it fades out over 3 s, pauses 0.5 s, fades in over 3 s and pauses 0.5
 * s; the sequence is killed on destroy so it stops with the object.
 */
namespace CNBGame
{
    using UnityEngine;
    using DG.Tweening;

    public class CNBFireLight : MonoBehaviour
    {
        Sequence seq;
        float time = 1f;

        void Start()
        {
            seq = DOTween.Sequence();
            seq.Append(gameObject.GetComponent<UnityEngine.UI.Image>().DOFade(0f, 3f))
               .AppendInterval(0.5f)
               .Append(gameObject.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 3f))
               .AppendInterval(0.5f)
               .SetLoops(-1);
        }

        void OnDestroy()
        {
            seq.Kill();
        }
    }
}
