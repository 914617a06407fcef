/*
 * Plays a one-shot splash sized by brick size, then despawns itself. Launch picks a sprite for the
 * current skin, random rotations and one random tint shared by both images. It then grows the
 * object in, sinks it and fades it. At the end it restores alpha and the Point offset so a reused
 * instance starts visible. Awake must have collected the children named BG and Point first.
 */
namespace CNBGame
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;

    public class CNBWaterColor : MonoBehaviour
    {
        Dictionary<string, GameObject> _allobjects;

        Vector3 baseDirection = new Vector3(0, 0, 1);
        Color[] colors = new Color[] { new Color(0.9137255f, 0.2627451f, 0.5372549f, 0.8f), new Color(0.28627452f, 0.5372549f, 0.9254902f, 0.8f), new Color(1, 0.8235294f, 0.30980393f, 0.8f), new Color(1, 0.56078434f, 0.31764707f, 0.8f) };

        private void Awake()
        {
            _allobjects = GameUIUtils.CollectAllGameObjects(gameObject);
        }

        public void Launch(CNBBrick.CNBBrickSize size)
        {
            // Integer range, so 1, 2 or 3 picks one of three sprite variants named after the
            // current map skin.
            int random = UnityEngine.Random.Range(1, 4);
			string colorName = Singleton<CNBView.CNBSkinManager>.Instance.SkinConditionDic[Singleton<CNBData.CNBDataMananger>.Instance.CurrentMapSkinID].Name;
			_allobjects["BG"].GetComponent<Image>().sprite = AssetUtils.GetSprite("GameBG/Level17Sprites/"+ colorName +"_" + random, null);
            // Rotate adds to the current angle, so a reused instance starts from wherever its last
            // launch left it.
            _allobjects["BG"].transform.Rotate(baseDirection * UnityEngine.Random.RandomRange(0, 360));
            _allobjects["Point"].transform.Rotate(baseDirection * UnityEngine.Random.RandomRange(0, 360));

            random = UnityEngine.Random.Range(0, 4);
            _allobjects["BG"].GetComponent<Image>().color = colors[random];
            _allobjects["Point"].GetComponent<Image>().color = colors[random];

            Sequence seq = DOTween.Sequence();
            switch (size)
            {
                case CNBBrick.CNBBrickSize.S:
                    gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    // From() keeps the scale set above as the end point and starts at the smaller
                    // value; for example, S grows from 0.25 to 0.5 in 0.5 s.
                    seq.Append(gameObject.transform.DOScale(0.25f, 0.5f).From().SetEase(Ease.OutCirc));
                    break;
                case CNBBrick.CNBBrickSize.M:
                    gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                    seq.Append(gameObject.transform.DOScale(0.4f, 0.5f).From().SetEase(Ease.OutCirc));
                    break;
                case CNBBrick.CNBBrickSize.L:
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    seq.Append(gameObject.transform.DOScale(0.5f, 0.5f).From().SetEase(Ease.OutCirc));
                    break;
                case CNBBrick.CNBBrickSize.XL:
                    gameObject.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
                    seq.Append(gameObject.transform.DOScale(0.6f, 0.5f).From().SetEase(Ease.OutCirc));
                    break;
            }

            // After the 0.5 s growth, the object sinks 5 world units over 4 s while Point slides
            // to local y -20. Both images fade over the final second, and the sequence ends at 4.5
            // s.
            seq.Insert(0.5f, transform.DOMoveY(transform.position.y - 5, 4f));
            seq.Insert(0.5f, _allobjects["Point"].transform.DOLocalMoveY(-20f, 4f));
            seq.Insert(3.5f, _allobjects["BG"].GetComponent<Image>().DOFade(0f, 1f));
            seq.Insert(3.5f, _allobjects["Point"].GetComponent<Image>().DOFade(0f, 1f));
            // Runs after 4.5 s; the zero-duration tweens undo the fade and move Point to local y
            // 20.
            seq.AppendCallback(() =>
            {
				TrashMan.despawn(gameObject);
                _allobjects["BG"].GetComponent<Image>().DOFade(1f, 0);
                _allobjects["Point"].GetComponent<Image>().DOFade(1f, 0);
                _allobjects["Point"].transform.DOLocalMoveY(20f, 0f);
            });
        }

    }
}
