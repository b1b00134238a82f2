/*
 * Models in-app subscription purchasing for the view layer. PurchaseProductStatus is an F#-style
 * tagged union: three shared cases with no payload, plus Error and Purchase subclasses carrying a
 * message or a billing purchase. Equality and hashing on it check the tag before any payload.
 * InAppSubscriptionVM builds delayed purchase workflows and a verifier from
 * SubscriptionPurchaseFlow types bound to itself. SubscriptionVM wraps an optional
 * InAppSubscriptionVM and the signals that views bind to.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Gjallarhorn;
using Plugin.InAppBilling;
using GraphRendering;

namespace ViewModel.Subscriptions
{   
    /// <summary> Tag union of the states of a product purchase</summary>
    public class PurchaseProductStatus : IEquatable<PurchaseProductStatus>, IStructuralEquatable
    {
        /// <summary>
        /// Case number: 0 NotStarted, 1 Purchasing, 2 Verifying, 3 Error, 4 Purchase, compared
        /// before any payload.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// Each case without a payload is one shared instance, so its static property always
        /// returns the same object.
        /// </summary>
        internal static readonly PurchaseProductStatus _unique_NotStarted = new PurchaseProductStatus(0);
        internal static readonly PurchaseProductStatus _unique_Purchasing = new PurchaseProductStatus(1);
        internal static readonly PurchaseProductStatus _unique_Verifying = new PurchaseProductStatus(2);

        /// <summary>
        /// Internal, so outside the assembly, values come only from the static properties and the
        /// New factories.
        /// </summary>
        internal PurchaseProductStatus(int _tag){
            this._tag = _tag;
        }

        /// <summary> Unique instance of PurchaseProductStatus.NotStarted </summary>
        public static PurchaseProductStatus NotStarted => _unique_NotStarted;

        /// <summary> Unique instance of PurchaseProductStatus.Purchasing </summary>
        public static PurchaseProductStatus Purchasing => _unique_Purchasing;

        /// <summary> Unique instance of PurchaseProductStatus.Verifying </summary>
        public static PurchaseProductStatus Verifying => _unique_Verifying;

        /// <summary>Construct PurchaseProductStatus.Error</summary>
        public static PurchaseProductStatus NewError(string item)
        {
            return new Error(item);
        }

        /// <summary>Construct PurchaseProductStatus.Purchase</summary>
        public static PurchaseProductStatus NewPurchase(InAppBillingPurchase item)
        {
            return new Purchase(item);
        }

        public int Tag => _tag;

        /// <summary>
        /// Payload cases add a per-case constant to the payload hash. For Error, a = 3 gives (3
        /// &lt;&lt; 6) + (3 &gt;&gt; 2) = 192, added to the string hash (0 for a null message) and
        /// the fixed offset. Purchase uses a = 4, giving 256 + 1 = 257, and hashes its purchase
        /// through the given comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this is Error error)
            {
                int a = 3;
                int itemHash = error.item != null ? error.item.GetHashCode() : 0;
                return -1640531527 + (itemHash + ((a << 6) + (a >> 2)));
            }
            if (this is Purchase purchase)
            {
                int a = 4;
                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, purchase.item) + ((a << 6) + (a >> 2)));
            }
            // Cases without a payload hash to their tag, so NotStarted hashes to 0.
            return _tag;
        }

        /// <summary>
        /// Sealed, so the Error and Purchase cases cannot change it, and it delegates using F#'s
        /// generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Different tags are never equal, which also rules out comparing an Error with a
            // Purchase below.
            if (!(obj is PurchaseProductStatus other) || _tag != other._tag)
                return false;
            // Error messages compare ordinally by value, and two null messages are equal.
            if (this is Error error && other is Error otherError)
                return string.Equals(error.item, otherError.item);
            if (this is Purchase purchase && other is Purchase otherPurchase)
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, purchase.item, otherPurchase.item);
            // The same tag with no payload means the same case.
            return true;
        }

        public bool Equals(PurchaseProductStatus obj)
        {
            if (obj == null || _tag != obj._tag)
                return false;
            if (this is Error error && obj is Error otherError)
                return string.Equals(error.item, otherError.item);
            if (this is Purchase purchase && obj is Purchase otherPurchase)
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(purchase.item, otherPurchase.item);
            return true;
        }

        public sealed override bool Equals(object obj)
        {
            return obj is PurchaseProductStatus other && Equals(other);
        }

        /// <summary> Union case PurchaseProductStatus.Error </summary> 
        public class Error : PurchaseProductStatus 
        {
            internal readonly string item;
            
            internal Error(string item) : base(3){
                this.item = item;
            }
        }

        /// <summary> Union case PurchaseProductStatus.Purchase </summary> 
        public class Purchase : PurchaseProductStatus 
        {
            internal readonly InAppBillingPurchase item;
            
            internal Purchase(InAppBillingPurchase item) : base(4){
                this.item = item;
            }
        }
    }

    public partial class InAppSubscriptionVM{
        internal ServerComm.ServerComm ServerConnection;
        internal Model.Subscriptions.InAppPurchasePlatform deviceInAppPurchasePlatform;
        /// <summary>
        /// These are shared through this instance with the flow types and verifier built below.
        /// </summary>
        internal IMutatable<FSharpList<InAppBillingProduct>> inAppBillingProducts;
        internal IMutatable<ViewModel.Subscriptions.InAppBillingConnectionStatus> inAppBillingConnectionStatus;
        internal IMutatable<ViewModel.Subscriptions.PurchaseProductStatus> purchaseProductStatus;

        /// <summary>
        /// Returns an unstarted workflow, and the PurchaseProductFlow closure receives the product
        /// ids and this instance.
        /// </summary>
        public FSharpAsync<Unit> GetInAppBillingProductsAndStatuses(string[] productIds) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SubscriptionPurchaseFlow.PurchaseProductFlow(this, productIds));

        public FSharpAsync<Unit> PurchaseItemAsync(string productId) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SubscriptionPurchaseFlow.PurchaseStartFlow(this, productId));

        /// <summary>
        /// For example, a product priced 4.99 with an introductory 0.99 gives "4.99 per month.
        /// (First month: 0.99)", and without an introductory price just "4.99 per month".
        /// </summary>
        public static string InAppBillingProductPriceString(Plugin.InAppBilling.InAppBillingProduct p) =>
            p.HasIntroductoryPrice ? $"{p.LocalizedPrice} per month. (First month: {p.LocalizedIntroductoryPrice})" : $"{p.LocalizedPrice} per month";

        internal IInAppBillingVerifyPurchase verifyPurchase() => 
            new SubscriptionPurchaseFlow.PurchaseVerifier(this);

        /// <summary>
        /// This step gets only the billing object, not this instance.
        /// </summary>
        internal FSharpAsync<Unit> acknowledgePendingPurchases(IInAppBilling billing) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SubscriptionPurchaseFlow.RestoreStartStep(billing));
    }

    public partial class SubscriptionVM{
        /// <summary>
        /// None when there is no in-app view model, and the two message options below are optional
        /// in the same way.
        /// </summary>
        internal FSharpOption<InAppSubscriptionVM> iasvmOpt;
        internal ISignal<FSharpList<PurchasableSubscriptionItemData>> purchasableSubscriptionItemData;
        internal FSharpOption<ISignal<FSharpResult<string,string>>> inAppConnectionMsgData;
        internal FSharpOption<ISignal<FSharpResult<string,string>>> purchaseProductMsgData;

        public FSharpOption<ViewModel.Subscriptions.InAppSubscriptionVM> InAppSubscriptionVMOpt => iasvmOpt;
        public ISignal<FSharpList<PurchasableSubscriptionItemData>> PurchasableSubscriptionItemData => purchasableSubscriptionItemData;
        public FSharpOption<ISignal<FSharpResult<string,string>>> PurchaseProductMsgData => purchaseProductMsgData;
        public FSharpOption<ISignal<FSharpResult<string, string>>> InAppConnectionMsgData => inAppConnectionMsgData;
    }
}
