namespace GiftClient
{
    /// <summary>
    /// When a remote feature takes effect: from this player level and this game day. The spin
    /// config reads both; the rate-us bonus reads only the level. The free-upgrade config has a
    /// nested class of the same name with other fields.
    /// </summary>
    public class EffectRequirementConfig
    {
        public int level;
        public int day;
    }
}
