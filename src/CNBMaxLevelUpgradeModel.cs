/// <summary>
/// Data for the max-level upgrade prompt: old and new level caps, diamond cost and upgrade type.
/// </summary>
public class CNBMaxLevelUpgradeModel
{
    public int oldMaxLevel;
    public int newMaxLevel;
    public int diamondCost;
    public CNBData.CNBUpgradeManager.GameUpgradeType upgradeType;
}
