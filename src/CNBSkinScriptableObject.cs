/*
 * Holds the three skin configuration lists as ScriptableObject assets. Each asset is loaded from
 * Resources under its class name, and its list is read in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CNBSkinBulletData : ScriptableObject
{
    [SerializeField]
    public List<CNBSkinBulletModel> BulletList;
}

public class CNBSkinGameSceneData : ScriptableObject
{
    [SerializeField]
    public List<CNBSkinGameSceneModel> GameSceneList;
}

public class CNBSkinTankData : ScriptableObject
{
    [SerializeField]
    public List<CNBSkinTankModel> TankList;
}
