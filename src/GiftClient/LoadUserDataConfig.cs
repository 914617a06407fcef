namespace GiftClient
{
    /// <summary>
    /// The user data kept on the server: the body's data field when uploading, and what
    /// GetUserDataAPIOutput reads back. The key keeps its capital P.
    /// </summary>
    public class LoadUserDataConfig
    {
        public bool is_Purchase_NoAds;
    }
}
