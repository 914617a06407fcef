/// <summary>
/// Whether a game scene skin is dark or light. The values are stored in the skin assets, so
/// renumbering changes existing skins.
/// </summary>
public enum CNBSkinGameSceneBaseColor
{
    Dark = 0,
    Light = 1,
}
