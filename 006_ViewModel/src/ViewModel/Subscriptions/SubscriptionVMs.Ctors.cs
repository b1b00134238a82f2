using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Gjallarhorn;
using Plugin.InAppBilling;
using GraphRendering;

namespace ViewModel.Subscriptions
{
    public partial class PurchasableSubscriptionItemData
    {
        /// <summary>A subscription on sale, with the price text to show and whether it may be bought.</summary>
        public PurchasableSubscriptionItemData(Model.Subscriptions.PurchasableSubscription subscription, string priceText, bool enabled)
        {
            Subscription = subscription;
            this.priceText = priceText;
            this.enabled = enabled;
        }

        public Model.Subscriptions.PurchasableSubscription PS => Subscription;
        public string PriceText => priceText;
        public bool Enabled => enabled;
        public string CourseName => Subscription.CommonInfo.AppAccessBundle.Name;
    }

    public partial class InAppSubscriptionVM
    {
        /// <summary>
        /// The app store's side of the subscriptions on this device's store: no products until they
        /// are fetched, the connection syncing, no purchase started.
        /// </summary>
        public InAppSubscriptionVM(ServerComm.ServerComm serverConnection, Model.Subscriptions.InAppPurchasePlatform deviceInAppPurchasePlatform)
        {
            ServerConnection = serverConnection;
            this.deviceInAppPurchasePlatform = deviceInAppPurchasePlatform;
            inAppBillingProducts = Mutable.create(FSharpList<InAppBillingProduct>.Empty);
            inAppBillingConnectionStatus = Mutable.create(InAppBillingConnectionStatus.Syncing);
            purchaseProductStatus = Mutable.create(PurchaseProductStatus.NotStarted);
        }
    }

    public partial class SubscriptionVM : IDisposable
    {
        internal FSUtils.SimpleCD cleanup;

        /// <summary>
        /// The subscriptions the server offers, priced from the device's store where they are
        /// in-app products (none without a store platform); whenever the offer changes, the store's
        /// products for it are fetched again.
        /// </summary>
        public SubscriptionVM(ServerComm.ServerComm serverConnection, FSharpOption<Model.Subscriptions.InAppPurchasePlatform> deviceInAppPurchasePlatform)
        {
            cleanup = new FSUtils.SimpleCD();
            iasvmOpt = OptionModule.Map(new SubscriptionPurchaseFlow.InAppViewModelFactory(serverConnection), deviceInAppPurchasePlatform);
            var offered = ServerComm.ServerCommData.PurchasableSubscriptions;
            ISignal<FSharpList<InAppBillingProduct>> products = iasvmOpt == null
                ? SignalModule.constant(FSharpList<InAppBillingProduct>.Empty)
                : iasvmOpt.Value.inAppBillingProducts;
            purchasableSubscriptionItemData = SignalModule.map2(SubscriptionPurchaseFlow.SubscriptionItemsMapper.Instance, offered, products);
            inAppConnectionMsgData = OptionModule.Map(SubscriptionPurchaseFlow.ConnectionStatusSignal.Instance, iasvmOpt);
            purchaseProductMsgData = OptionModule.Map(SubscriptionPurchaseFlow.PurchaseStatusSignal.Instance, iasvmOpt);
            var onOffer = new SubscriptionPurchaseFlow.SubscriptionVmHandler { @this = this };
            cleanup.Add(FSUtils.Signal2.bind(onOffer, offered));
        }

        void IDisposable.Dispose() => cleanup.Dispose();
    }
}
