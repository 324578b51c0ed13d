// Stand-in for the store's commerce and billing backend (reached at the commerce URL): it has no billing
// service and charges no one, so it refuses every purchase; nothing is ever granted here.
namespace Commerce
{
    public static class CommerceBackend
    {
        /// <summary>
        /// The refusal for this purchase request.
        /// </summary>
        public static string Purchase(string commerceURL, string authorization, ulong storeId, string productId)
        {
            if (string.IsNullOrEmpty(authorization))
            {
                return "401: no account or claim token";
            }
            return $"402: payment for {productId} (store {storeId}) not taken, no billing service at {commerceURL}";
        }
    }
}
