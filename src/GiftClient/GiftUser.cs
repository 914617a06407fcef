namespace GiftClient
{
    /// <summary>The player as the game's server knows them.</summary>
    public class GiftUser
    {
        /// <summary>Null while the server has given the player no id; routes then use "no_user_id".</summary>
        public string user_id;

        /// <summary>
        /// The player's offset from UTC, in hours (fractions allowed, such as 5.5), added to the
        /// server's UTC time to get the player's local day.
        /// </summary>
        public double timezone;
    }
}
