namespace CNBGame
{
    /// <summary>What a CNBGameBaseObject is, for the collision handlers; None for one that sets no type.</summary>
    public enum CNBGameObjectType
    {
        None,
        Brick,
        Bullet,
        Border,
        Collection,
        GunCarriage
    }
}
