namespace CNBView
{
    /// <summary>The kind of a skin in CNBStoreItemConfig's SkinType column: the map, the bullet, or a kind of cannon.</summary>
    public enum CannonSkinType
    {
        Bg,
        Bullet,
        TwoWheel,
        ThreeWheel,
        Wheel,
        Tank,
        AnotherType,
        FourWheel
    }
}
