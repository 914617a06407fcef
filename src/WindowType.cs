/// <summary>The pop-ups that CNBMainViewWindowQueue opens over the home view, one after another.</summary>
public enum WindowType
{
    SpinGuide,
    UnlockMap,
    OfflineBonus,
    UpgradeGuide
}
