/*
 * Defines the serializable skin records used by the configuration assets. Each skin has an ID, an
 * image name, an unlock type and one UnlockCondition number whose meaning depends on that type. Of
 * the three category subclasses, only the game-scene one adds data.
 */
using System;

public enum CNBSkinUnlockType
{
    Install = 0, // 安装自带
    Coin = 1, // 金币解锁
    Quest = 2, // 通过任务解锁
}

/// <summary>
/// The skin controller requires gameLevel to be strictly above UnlockCondition for GameLevel skins,
/// and an exact chapter match for ChapterComplete skins.
/// </summary>
public enum CNBSkinUnlockTypeQuestSubType
{
    InvalidType = 0,
    GameLevel = 1, // 通过达到某个游戏关卡解锁
    ChapterComplete = 2, // 通过达到某个章节完成解锁
}

[Serializable]
public class CNBSkinBaseModel
{
    #region 皮肤所需信息
    // 皮肤ID
    public int SkinID;

    // 皮肤图片名
    public string SkinImageName;
    #endregion

    #region 皮肤解锁条件

    /// <summary>
    /// Type 为Install时皮肤安装自带
    /// Type 为Coin时皮肤UnlockCondition值为解锁这个皮肤需要的金币值
    /// Type 为Quest时皮肤UnlockCondition值为QuestSubType对应的关卡或章节值
    /// </summary>

    // 皮肤解锁类型
    public CNBSkinUnlockType UnlockType;

    // 皮肤子类型
    public CNBSkinUnlockTypeQuestSubType QuestSubType;

    // 皮肤解锁条件值
    public int UnlockCondition;
    #endregion
}

[Serializable]
public class CNBSkinBulletModel : CNBSkinBaseModel
{
}

[Serializable]
public class CNBSkinGameSceneModel : CNBSkinBaseModel
{
    // 皮肤基础颜色配置
    public CNBSkinGameSceneBaseColor BaseColor;
}

[Serializable]
public class CNBSkinTankModel : CNBSkinBaseModel
{
}
