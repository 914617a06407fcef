// Stand-in for Unity IAP's Product (UnityEngine.Purchasing): an item of the app store. The game
// names the type only, as a parameter of its purchase callback; it prints as its product id.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        private readonly string m_ProductId;

        internal Product(string productId)
        {
            m_ProductId = productId;
        }

        public override string ToString()
        {
            return m_ProductId;
        }
    }
}
