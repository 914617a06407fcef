namespace CNBRoot
{
    /// <summary>The answers of a purchase.</summary>
    public static class PurchaseManager
    {
        public enum eIapResult
        {
            /// <summary>The store took the payment.</summary>
            ok,

            /// <summary>The store did not take the payment; nothing is granted.</summary>
            failed
        }
    }
}
