// Stand-in for the in-app billing plugin. There is no app store on this machine, so the store
// answers unpaid: it connects, offers no products, and a purchase ends unpaid (null). Only a
// test's own call may set Paid, to make the next purchase go through.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseState { Purchased, Canceled, Failed, Unknown }

    public enum PurchaseError { AppStoreUnavailable, BillingUnavailable, PaymentInvalid, PaymentNotAllowed }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public interface IInAppBillingVerifyPurchase { }

    public class InAppBillingPurchaseException : System.Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static UnpaidStore Current { get; } = new UnpaidStore();
    }

    public class UnpaidStore
    {
        /// <summary>Set by a test only: the next purchase is paid.</summary>
        public bool Paid { get; set; }

        readonly List<InAppBillingPurchase> owned = new List<InAppBillingPurchase>();

        public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult<IEnumerable<InAppBillingProduct>>(new InAppBillingProduct[0]);

        /// <summary>
        /// The payload is ignored and verifyPurchase is never called, unlike the plugin, which
        /// passes the purchase to the verifier when one is given; the token is a fresh GUID.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            if (!Paid)
                return Task.FromResult<InAppBillingPurchase>(null);
            Paid = false;
            var purchase = new InAppBillingPurchase { ProductId = productId, PurchaseToken = System.Guid.NewGuid().ToString(), State = PurchaseState.Purchased };
            owned.Add(purchase);
            return Task.FromResult(purchase);
        }

        public Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            var purchase = owned.Find(p => p.ProductId == productId && p.PurchaseToken == purchaseToken);
            owned.Remove(purchase);
            return Task.FromResult(purchase);
        }

        /// <summary>
        /// This lists only the purchases made through this object and not yet consumed, whatever
        /// the item type, whereas the plugin asks the store.
        /// </summary>
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult<IEnumerable<InAppBillingPurchase>>(owned.ToArray());
    }
}
