using System;

namespace GiftClient
{
    /// <summary>
    /// Holds the current user, which is never null. Until the server gives one, it is a user with
    /// no id whose timezone is this machine's offset from UTC when the cache was made, so the
    /// daily reset falls at the player's local midnight.
    /// </summary>
    public class GiftUserInfoCache : Singleton<GiftUserInfoCache>
    {
        private readonly GiftUser m_CurrentUser;

        public GiftUserInfoCache()
        {
            m_CurrentUser = new GiftUser();
            m_CurrentUser.timezone = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours;
        }

        public GiftUser CurrentUser
        {
            get { return m_CurrentUser; }
        }
    }
}
