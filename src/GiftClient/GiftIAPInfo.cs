namespace GiftClient
{
    /// <summary>
    /// One item on sale. The store lists a pack by its product_id ("gems" or "coins" in it) and
    /// draws it by its sku; a purchase grants reward_count plus free_reward.
    /// </summary>
    public class GiftIAPInfo
    {
        public string sku;
        public string product_id;

        /// <summary>The price as shown, without the currency sign, such as "0.99".</summary>
        public string price;

        public int reward_count;
        public int free_reward;
        public string bonus_description;
        public string bonus_description_num;

        /// <summary>Empty, or "&lt;sprite&gt;_&lt;text&gt;" for the corner tag, such as "hot_Hot".</summary>
        public string tag;

        /// <summary>True for items read from the bundled list rather than the remote config.</summary>
        public bool local_data;
    }
}
