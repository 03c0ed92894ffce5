// Stand-in for Plugin.InAppBilling (the store's in-app billing): there is no store here, so every
// purchase answers unpaid (BillingUnavailable). Only a test's own call to
// InAppBillingImplementation.CompleteNextPurchase makes the next purchase of that product go through.
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public enum PurchaseError
    {
        BillingUnavailable,
        DeveloperError,
        ItemUnavailable,
        GeneralError,
        UserCancelled
    }

    public class InAppBillingPurchaseException : System.Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }

        public string ProductId { get; set; }

        public string PurchaseToken { get; set; }
    }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation
    {
        InAppBillingPurchase _nextPurchase;

        /// <summary>
        /// For tests only: the next purchase of purchase.ProductId completes with this purchase.
        /// </summary>
        public void CompleteNextPurchase(InAppBillingPurchase purchase) => _nextPurchase = purchase;

        public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            var purchase = _nextPurchase;
            if (purchase == null || purchase.ProductId != productId)
                throw new InAppBillingPurchaseException(PurchaseError.BillingUnavailable, "In-app billing is not available on this device.");
            _nextPurchase = null;

            // The store hands the app its signed purchase data, which the verifier checks.
            var signedData = JsonConvert.SerializeObject(new { productId = purchase.ProductId, purchaseToken = purchase.PurchaseToken });
            if (verifyPurchase != null && !await verifyPurchase.VerifyPurchase(signedData, string.Empty, productId, purchase.Id))
                return null;
            return purchase;
        }
    }
}
