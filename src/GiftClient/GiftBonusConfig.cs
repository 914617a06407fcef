namespace GiftClient
{
    /// <summary>Remote settings of the bonuses the game offers. A missing key leaves its bonus null, which turns it off.</summary>
    public class GiftBonusConfig
    {
        /// <summary>Coins offered on the level-complete view for rating the game.</summary>
        public class LikeBonusConfig
        {
            public bool enable;

            /// <summary>Only its level is read: the offer appears on that level alone.</summary>
            public EffectRequirementConfig effect_requirement;

            public int reward;
        }

        public LikeBonusConfig like_bonus;
    }
}
