using System.Collections.Generic;

namespace GiftClient
{
    /// <summary>The items on sale, from the remote config or the bundled Data/local_iap_config.</summary>
    public class GiftIAPConfig
    {
        /// <summary>Starts empty, never null, so readers can walk it before any config arrives.</summary>
        public List<GiftIAPInfo> iap_list = new List<GiftIAPInfo>();
    }
}
