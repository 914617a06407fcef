/*
 * Serializable pair linking a store product id to a SKU.
 */
namespace GiftGameSetup
{
    [System.Serializable]
    public class GiftIAPProductConfig
    {
        public string ProductId;
        public string SKU;
    }
}
