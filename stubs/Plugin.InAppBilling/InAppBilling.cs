// Stand-in for the in-app billing plugin: only the members this app calls; the store it stands for sells nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        Subscription
    }

    public enum PurchaseState
    {
        Purchased,
        Canceled,
        Failed,
        PaymentPending,
        Pending
    }

    public enum PurchaseError
    {
        BillingUnavailable,
        DeveloperError,
        ItemUnavailable,
        GeneralError,
        UserCancelled,
        AppStoreUnavailable,
        PaymentNotAllowed,
        PaymentInvalid,
        InvalidProduct,
        ProductRequestFailed,
        RestoreFailed,
        ServiceUnavailable,
        AlreadyOwned,
        NotOwned,
        FeatureNotSupported,
        ServiceDisconnected,
        ServiceTimeout
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message = null)
            : base(message ?? "Purchase failed: " + error)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
        public bool HasIntroductoryPrice { get; set; }
        public string LocalizedIntroductoryPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    /// Checks a purchase's receipt; the app's own implementation asks its server.
    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null);
        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);
    }

    public static class CrossInAppBilling
    {
        /// The store the app talks to: an unpaid one unless a test's own code puts another here.
        public static IInAppBilling Current { get; set; } = new UnpaidStore();
    }

    /// A store with no products for sale and nothing owned: a purchase fails as a store refuses
    /// it, with the item unavailable, and no purchase token is known to it.
    internal sealed class UnpaidStore : IInAppBilling
    {
        private bool connected;

        /// <summary>
        /// Always reports success, whereas the plugin's connect returns false when the platform's
        /// billing service cannot be reached.
        /// </summary>
        public Task<bool> ConnectAsync(bool enablePendingPurchases = true)
        {
            connected = true;
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            connected = false;
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            if (!connected) return NotConnected<IEnumerable<InAppBillingProduct>>();
            // Returns no products for any ids asked for, whereas the plugin asks the platform
            // store for them.
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(new InAppBillingProduct[0]);
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            if (!connected) return NotConnected<IEnumerable<InAppBillingPurchase>>();
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(new InAppBillingPurchase[0]);
        }

        /// <summary>
        /// The verifyPurchase argument is ignored and every connected purchase fails with
        /// ItemUnavailable, whereas the plugin buys through the platform store and passes a
        /// successful purchase's receipt to the verifier when one is given.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            if (!connected) return NotConnected<InAppBillingPurchase>();
            return Task.FromException<InAppBillingPurchase>(
                new InAppBillingPurchaseException(PurchaseError.ItemUnavailable, "The store does not sell " + productId + "."));
        }

        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            if (!connected) return NotConnected<bool>();
            // Always false, whereas the plugin asks the store to acknowledge the purchase with
            // this token.
            return Task.FromResult(false);
        }

        private static Task<T> NotConnected<T>() =>
            Task.FromException<T>(new InAppBillingPurchaseException(PurchaseError.ServiceDisconnected, "Not connected to the store."));
    }
}
