namespace CNBEventLgger
{
    /// <summary>What the player collected in a level and after it, as text, for tracking.</summary>
    public class CNBGainCollectionModel
    {
        public string in_game_coins;
        public string in_game_diamonds;
        public string after_game_coins;
        public string after_game_diamonds;

        /// <summary>The level's progress in percent.</summary>
        public string progress;
    }
}
