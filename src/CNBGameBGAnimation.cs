/*
 * Builds the animated background layer for the current map skin, rebuilding it whenever the skin
 * changes. On start and on each skin-change notification, OnMapSkinChange empties three
 * containers. It may add a distortion effect for two specific skin IDs. It then reads the skin's
 * animation type and calls a mix of Init helpers. Each helper instantiates a prefab under one of
 * the containers and calls its Launch method.
 */
using System;
using CNBData;
using CNBGame;
using CNBView;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class CNBGameBGAnimation : MonoBehaviour
{
    /// <summary>
    /// Parent for fins, ship, fire, clouck and the fire in-out effect.
    /// </summary>
    [SerializeField] private Transform container;
    /// <summary>
    /// Parent for clouds, smoke, airship, stars and the witch.
    /// </summary>
    [SerializeField] private Transform cloudContainer;
    /// <summary>
    /// Receives only the distortion effects added for skins 102 and 106.
    /// </summary>
    [SerializeField] private Transform bottomContainer;

    [SerializeField] private GameObject cloudPrefab;
    [SerializeField] private GameObject finsPrefab;
    [SerializeField] private GameObject shipPrefab;
    [SerializeField] private GameObject firePrefab;
    [SerializeField] private GameObject smokePrefab;
    [SerializeField] private GameObject clouckPrefab;
    [SerializeField] private GameObject airshipPrefab;
    [SerializeField] private GameObject starPrefab;
    [SerializeField] private GameObject witchPrefab;
    [SerializeField] private GameObject fireInOutPre;

    private int cloudCount = 4;
    private int finsCount = 1;
    private int shipCount = 1;
    /// <summary>
    /// Overwritten with a random count on every InitStar call.
    /// </summary>
    private int starCount = 10;

    private Vector2 smokePos = new Vector2(-476, 140);
    private Vector2 clouckPos = new Vector2(53, 168);

    // Start is called before the first frame update
    void Start()
    {
        // Builds the background for the skin already active, then registers for later changes;
        // OnDestroy removes the registration.
        OnMapSkinChange();
        NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnMapSkinChange);
    }

    



    void OnDestroy()
    {
        NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnMapSkinChange);
    }

    void OnMapSkinChange()
    {
        // Clearing first keeps objects from the previous skin from piling up when the notification
        // fires again.
        ClearObj(container);
        ClearObj(cloudContainer);
        ClearObj(bottomContainer);

        // These distortion effects come on top of whatever the animation-type switch adds below.
        if (CNBDataMananger.Instance.CurrentMapSkinID == 102)
        {
            var distortingCloud = AssetUtils.GetGame("GameBGAni/DistortingCloud_Map102");
            Instantiate(distortingCloud, bottomContainer);
        }else if (CNBDataMananger.Instance.CurrentMapSkinID == 106)
        {
            var distortingSun = AssetUtils.GetGame("GameBGAni/DistortingSun_Map106");
            Instantiate(distortingSun, bottomContainer);
        }

        // Animation types not listed here, and type 10, leave the background empty apart from any
        // distortion effect above.
        switch (CNBSkinManager.Instance.SkinConditionDic[CNBDataMananger.Instance.CurrentMapSkinID]
            .MapAnimationType)
        {
            case 1:
                InitCloud(false);
                break;
            case 2:
                InitCloud(true);
                break;
            case 3:
                InitCloud(true);
                InitFins();
                break;
            case 4:
                InitCloud(false);
                InitShip();
                break;
            case 5:
                InitFire();
                break;
            case 6:
                // Star arguments in order: scale range, y range, x range, a limit y and a limit x
                // range, all passed unchanged to CNBBGStar.Launch.
                InitStar(CNBDataMananger.Instance.CurrentMapSkinID,
                    new Vector2(0.3f, 0.6f),new Vector2(-228, 940), new Vector2(-540, 540), 723, new Vector2(-540, 251));
                InitAirShip();
                break;
            case 7:
                InitClouck(clouckPos);
                InitStar(CNBDataMananger.Instance.CurrentMapSkinID,new Vector2(0.6f,0.9f),
                    new Vector2(-120, 940), new Vector2(-540, 540), 716, new Vector2(-274,540));
                break;
            case 8:
                InitSmoke(smokePos);
                break;
            case 9:
                InitCloud(true, "#F1DAB8C8");
                break;
            case 10:
                break;
            case 11://烈焰地图动画
                Instantiate(fireInOutPre, container);
                break;
            case 12:
                InitCloud(true);
                InitShip();
                break;
            case 13:
                InitStar(CNBDataMananger.Instance.CurrentMapSkinID,
                    new Vector2(1f, 1.5f),new Vector2(238, 940), new Vector2(-420, 540),  723, new Vector2(-540, 251));
                break;
            case 14:
                InitWitch();
                break;
        }
    }

    private void InitCloud(bool isWave, string color = "")
    {
        // Each cloud receives i * 35 / cloudCount as its second Launch argument; with four clouds
        // that gives 0, 8.75, 17.5 and 26.25, spread evenly.
        for (int i = 0; i < cloudCount; i++)
        {
            var obj = Instantiate(cloudPrefab, cloudContainer).GetComponent<CNBCloud>();
            // An empty color string is the default, which only the type-9 skin overrides.
            obj.Launch(isWave, i * 35f / cloudCount, color);
        }
    }

    private void InitFins()
    {
        // finsCount and shipCount are 1, so these loops create a single object each.
        for (int i = 0; i < finsCount; i++)
        {
            var obj = Instantiate(finsPrefab, container).GetComponent<CNBFins>();
            obj.Launch();
        }
    }

    private void InitShip()
    {
        for (int i = 0; i < shipCount; i++)
        {
            var obj = Instantiate(shipPrefab, container).GetComponent<CNBShip>();
            obj.Launch();
        }
    }

    private void InitFire()
    {
        Instantiate(firePrefab, container);
    }

    private void InitSmoke(Vector2 pos)
    {
        var obj = Instantiate(smokePrefab, cloudContainer).GetComponent<CNBSmoke>();
        obj.Launch(pos);
    }

    private void InitClouck(Vector2 pos)
    {
        var obj = Instantiate(clouckPrefab, container).GetComponent<CNBClouck>();
        obj.Launch(pos);
    }

    private void InitAirShip()
    {
        var obj = Instantiate(airshipPrefab, cloudContainer).GetComponent<CNBAirShip>();
        obj.Launch();
    }

    private void InitStar(int index, Vector2 scaleRange, Vector2 yRange, Vector2 xRange, float limitY, Vector2 limitXRange)
    {
        // The int overload excludes the maximum, so this spawns 8 to 11 stars; each gets its loop
        // index i.
        starCount = Random.RandomRange(8, 12);
        for (int i = 0; i < starCount; i++)
        {
            var obj = Instantiate(starPrefab, cloudContainer).GetComponent<CNBBGStar>();
            obj.Launch(i, index, scaleRange, yRange, xRange, limitY, limitXRange);
        }
    }

    private void InitWitch()
    {
        var obj = Instantiate(witchPrefab, cloudContainer).GetComponent<CNBWitch>();
        obj.Launch();
    }

    private void ClearObj(Transform comtainer)
    {
        // Destroy is deferred until the end of the frame, so childCount stays fixed and every
        // child is visited.
        for (int i = 0; i < comtainer.childCount; i++)
        {
            Destroy(comtainer.GetChild(i).gameObject);
        }
    }

}
