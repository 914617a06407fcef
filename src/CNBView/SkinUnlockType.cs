namespace CNBView
{
    /// <summary>The achievement that unlocks a skin, in CNBStoreItemConfig's Type column.</summary>
    public enum SkinUnlockType
    {
        PlayTimes = 3,
        BestScore = 4,
        FireSpeed = 5,
        BlastBall = 6,
        GameDay = 7,
        GameLevel = 8,
        UnlockCannon = 9,
        Festival = 10
    }
}
