/*
 * Runs the in-app subscription store work as chains of F# async steps that pass data forward.
 * Loading store details connects, acknowledges pending purchases, fetches product details and
 * disconnects. Buying a subscription connects, purchases with server verification, acknowledges,
 * records the result, disconnects and refreshes user data. Reconciliation checks locally saved
 * pending purchases against the store and prunes them. The step objects hold the view model,
 * billing instance and ids they need, and each one either builds the next async or binds a running
 * computation to the next step. Results reach the UI only through the view model's
 * inAppBillingConnectionStatus, purchaseProductStatus and inAppBillingProducts cells, and the
 * signal mappers at the end turn those cells into Ok or Error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GraphRendering {
  /// <summary>
  /// Holds the shared error helpers and the step types of the three flows. Its only static state is
  /// the stateless Instance singletons; all other state lives in step instances and in the view
  /// model they reference.
  /// </summary>
  internal static class SubscriptionPurchaseFlow {
    /// <summary>
    /// Error handler for the product-loading flow. The status write happens when this method is
    /// called, that is when FetchErrorHandler runs at exception time, not when the returned async
    /// runs. An AggregateException and any other exception differ only in the log text and the user
    /// message.
    /// </summary>
    internal static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> HandleStoreDetailsError(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, System.Exception error) {
      System.AggregateException aggregate = error as System.AggregateException;
      if (aggregate != null) {
        Log.Exception(aggregate, "Aggregate Exception retrieving store details");
        viewModel.inAppBillingConnectionStatus.Value = ViewModel.Subscriptions.InAppBillingConnectionStatus.NewError("Unable to retrieve subscription details from the store.");
        // Zero is an async that finishes at once with unit. TryWith continues with it, so after a
        // handled error the loading flow still goes on to its disconnect step.
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      // Every non-aggregate exception lands here, including a plugin purchase exception, and gets
      // a different message from the aggregate case.
      Log.Exception(error, "Unable to retrieve subscription details from the store");
      viewModel.inAppBillingConnectionStatus.Value = ViewModel.Subscriptions.InAppBillingConnectionStatus.NewError("Error retrieving subscription details from the store.");
      return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    /// <summary>
    /// Turns the plugin's PurchaseError enum into the message written into purchaseProductStatus.
    /// HandlePurchaseError calls it in both of its purchase-exception paths. Each of the seventeen
    /// listed values has a fixed text, and two of them include a code for the user to quote.
    /// </summary>
    internal static string PurchaseErrorMessage(Plugin.InAppBilling.PurchaseError error) {
      switch (error) {
        case Plugin.InAppBilling.PurchaseError.BillingUnavailable:
          return "We are not able to process your purchase; please contact us.";
        case Plugin.InAppBilling.PurchaseError.DeveloperError:
          return "Error completing your purchase; please contact us with code BP_DE1";
        case Plugin.InAppBilling.PurchaseError.ItemUnavailable:
          return "Product is not available.";
        case Plugin.InAppBilling.PurchaseError.GeneralError:
          return "Error purchasing; please check your internet connection and try again later.";
        case Plugin.InAppBilling.PurchaseError.UserCancelled:
          return "Purchase was cancelled.";
        case Plugin.InAppBilling.PurchaseError.AppStoreUnavailable:
          return "The app store was unavailable; please try again later.";
        case Plugin.InAppBilling.PurchaseError.PaymentNotAllowed:
          return "User is not allowed to authorize payments.";
        case Plugin.InAppBilling.PurchaseError.PaymentInvalid:
          return "The payment is invalid.";
        case Plugin.InAppBilling.PurchaseError.InvalidProduct:
          return "The subscription is invalid; please contact us with code BP_IP1";
        case Plugin.InAppBilling.PurchaseError.ProductRequestFailed:
          return "The subscription request has failed; please try again.";
        case Plugin.InAppBilling.PurchaseError.RestoreFailed:
          return "Unable to refresh your subscription; please try again later.";
        case Plugin.InAppBilling.PurchaseError.ServiceUnavailable:
          return "Connection issue; please try again later.";
        case Plugin.InAppBilling.PurchaseError.AlreadyOwned:
          return "You have already purchased this subscription.";
        case Plugin.InAppBilling.PurchaseError.NotOwned:
          return "You are not able to purchase this subscription; please contact us.";
        case Plugin.InAppBilling.PurchaseError.FeatureNotSupported:
          return "This feature is not supported.";
        case Plugin.InAppBilling.PurchaseError.ServiceDisconnected:
          return "This service is disconnected.";
        case Plugin.InAppBilling.PurchaseError.ServiceTimeout:
          return "This service has timed out.";
        default:
          // Any PurchaseError value that is not listed, such as one cast from an integer, throws
          // MatchFailureException instead of returning text. HandlePurchaseError calls this before
          // it assigns the status, so in that case no error status is written.
          throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\ViewModels\\SubscriptionsVM.fs", 129, 12);
      }
    }

    /// <summary>
    /// Saves a purchase that came back in a pending state so that RestoreStartStep can settle it
    /// later. It reads the stored optional list, prepends the new entry and writes the whole list
    /// back.
    /// </summary>
    internal static void SavePendingPurchase(Plugin.InAppBilling.InAppBillingPurchase purchase) {
      // An absent list comes back as null, which is how an F# None is represented, and the null
      // test below depends on that.
      Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase>> saved = LocalDb.Dictionary.getPendingPurchases();
      // Only Id, ProductId and PurchaseToken are kept. Reconciliation later matches store
      // purchases against Id alone.
      Model.Subscriptions.SavedInAppBillingPendingPurchase pending = new Model.Subscriptions.SavedInAppBillingPendingPurchase(purchase.Id, purchase.ProductId, purchase.PurchaseToken);
      Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> existing = saved == null
        ? Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase>.Empty
        : saved.Value;
      // Cons adds the new entry at the head and does not look for an existing entry with the same
      // Id, so saving the same purchase twice stores it twice. Example: saved [A] plus new B gives
      // [B; A].
      Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> updated = Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase>.Cons(pending, existing);
      // The value is always written as Some here, because the list has at least the new entry.
      // SavePendingStep is the place where an emptied list is stored as None.
      LocalDb.Dictionary.savePendingPurchases(Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase>>.Some(updated));
    }

    /// <summary>
    /// Error handler for the purchase flow. Like HandleStoreDetailsError, it changes state when it
    /// is called and returns an empty async. It writes one of three kinds of message: the mapped
    /// plugin text when it finds an InAppBillingPurchaseException, a retry message for an aggregate
    /// without one, and a generic message for anything else.
    /// </summary>
    internal static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> HandlePurchaseError(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, System.Exception error) {
      System.AggregateException aggregate = error as System.AggregateException;
      if (aggregate != null) {
        Log.Exception(aggregate, "Aggregate exception from item purchase");
        // Flatten lifts exceptions out of nested aggregates into a single list, so a purchase
        // exception wrapped twice is still found.
        System.Collections.ObjectModel.ReadOnlyCollection<System.Exception> inner = aggregate.Flatten().InnerExceptions;
        // Only the first flattened inner exception is examined. Example: [IOException,
        // InAppBillingPurchaseException] gives the retry message below, while the reverse order
        // gives the mapped message. An empty list yields null and the retry message.
        Plugin.InAppBilling.InAppBillingPurchaseException firstPurchaseError = inner.Count > 0 ? inner[0] as Plugin.InAppBilling.InAppBillingPurchaseException : null;
        if (firstPurchaseError != null) {
          viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError(PurchaseErrorMessage(firstPurchaseError.PurchaseError));
          return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError("Not able to complete the purchase; please try again.");
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      // A bare plugin exception, not wrapped in an aggregate, gets the same mapping as the
      // aggregate case but is logged under its own text.
      Plugin.InAppBilling.InAppBillingPurchaseException purchaseError = error as Plugin.InAppBilling.InAppBillingPurchaseException;
      if (purchaseError != null) {
        Log.Exception(purchaseError, "Error purchasing the subscription");
        viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError(PurchaseErrorMessage(purchaseError.PurchaseError));
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      Log.Exception(error, "Unexpected error completing the purchase");
      viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError("Error completing the purchase; please try again.");
      return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    /// <summary>
    /// Error handler for pending-purchase reconciliation. It only logs, using the same texts as the
    /// store-details handler, and touches no status cell, so the user sees nothing. An exception
    /// anywhere in the guarded fetch skips SavePendingStep, so the saved pending list stays as it
    /// was.
    /// </summary>
    internal static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> HandleRetrievalError(System.Exception error) {
      System.AggregateException aggregate = error as System.AggregateException;
      if (aggregate != null) {
        Log.Exception(aggregate, "Aggregate Exception retrieving store details");
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      Log.Exception(error, "Unable to retrieve subscription details from the store");
      return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    /// <summary>
    /// Last step of product loading. It receives the products the store returned for the requested
    /// ids and publishes them to the view model.
    /// </summary>
    [System.Serializable]
    internal sealed class ApplyStoreProducts : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ApplyStoreProducts(ViewModel.Subscriptions.InAppSubscriptionVM viewModel) {
        this.viewModel = viewModel;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct> products) {
        // The null test comes first because SeqModule.IsEmpty throws on a null sequence. Both
        // cases count as a failed sync.
        if (products == null || Microsoft.FSharp.Collections.SeqModule.IsEmpty<Plugin.InAppBilling.InAppBillingProduct>(products)) {
          // inAppBillingProducts is left untouched, so a list from an earlier sync stays in the
          // cell next to this error.
          viewModel.inAppBillingConnectionStatus.Value = ViewModel.Subscriptions.InAppBillingConnectionStatus.NewError("No store subscriptions found.");
          return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        // ToList makes a new F# list from the sequence. ApplyPurchaseResult later filters this
        // list to drop a product that has been bought.
        viewModel.inAppBillingProducts.Value = Microsoft.FSharp.Collections.SeqModule.ToList<Plugin.InAppBilling.InAppBillingProduct>(products);
        // Synced is written after the products, so a listener that reacts to Synced already sees
        // the new list.
        viewModel.inAppBillingConnectionStatus.Value = ViewModel.Subscriptions.InAppBillingConnectionStatus.Synced;
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

    }

    /// <summary>
    /// Async body that runs the product-info request and hands its result to ApplyStoreProducts.
    /// AsyncPrimitives.Bind runs computation on ctxt, calls binder with the result, and continues
    /// with the async that binder returns.
    /// </summary>
    [System.Serializable]
    internal sealed class ProductsBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct>> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ProductsBindStep(Microsoft.FSharp.Control.FSharpAsync<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct>> computation, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        // Bind's first type argument is the overall result type and the second is the type that
        // computation produces.
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct>>(ctxt, computation, binder);
      }

    }

    /// <summary>
    /// Binder that runs after pending purchases have been acknowledged. Because it is a binder,
    /// GetProductInfoAsync is called only once the acknowledgement async has finished.
    /// </summary>
    [System.Serializable]
    internal sealed class FetchProductInfo : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      /// <summary>
      /// Ids chosen by InAppPlatformSelector. PurchaseProductFlow has already checked that there is
      /// at least one.
      /// </summary>
      public string[] productIds;
      public Plugin.InAppBilling.IInAppBilling billing;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal FetchProductInfo(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string[] productIds, Plugin.InAppBilling.IInAppBilling billing) {
        this.viewModel = viewModel;
        this.productIds = productIds;
        this.billing = billing;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        // The query is limited to ItemType.Subscription. AwaitTask turns the task into an async. A
        // faulted task surfaces as an exception, possibly wrapped in an AggregateException, which
        // is why the handlers test for that type.
        Microsoft.FSharp.Control.FSharpAsync<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct>> productInfo = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct>>(billing.GetProductInfoAsync(Plugin.InAppBilling.ItemType.Subscription, productIds));
        Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.ApplyStoreProducts(viewModel);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.ProductsBindStep(productInfo, next));
      }

    }

    /// <summary>
    /// Runs the view model's acknowledgePendingPurchases async and then FetchProductInfo, so
    /// product details are requested only after that async completes. An exception there skips the
    /// fetch and goes to FetchErrorHandler.
    /// </summary>
    [System.Serializable]
    internal sealed class AcknowledgeBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal AcknowledgeBindStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
      }

    }

    /// <summary>
    /// Decides how the loading flow continues once ConnectAsync has returned. On true it chains
    /// acknowledgement and the product fetch. On false it writes a not-connected error and ends the
    /// guarded part, and the flow then disconnects.
    /// </summary>
    [System.Serializable]
    internal sealed class ConnectionResultHandler : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      public string[] productIds;
      public Plugin.InAppBilling.IInAppBilling billing;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConnectionResultHandler(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string[] productIds, Plugin.InAppBilling.IInAppBilling billing) {
        this.viewModel = viewModel;
        this.productIds = productIds;
        this.billing = billing;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(bool connected) {
        if (connected) {
          // acknowledgePendingPurchases is called only after the connection result is true. It
          // receives the same billing instance that connected.
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> acknowledge = viewModel.acknowledgePendingPurchases(billing);
          Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.FetchProductInfo(viewModel, productIds, billing);
          return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.AcknowledgeBindStep(acknowledge, next));
        }
        // The product list is not cleared, so products from an earlier sync remain visible
        // alongside this message.
        viewModel.inAppBillingConnectionStatus.Value = ViewModel.Subscriptions.InAppBillingConnectionStatus.NewError("Not connected to the store; please refresh to view subscription details");
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

    }

    /// <summary>
    /// Awaits ConnectAsync for product loading and feeds the resulting bool to
    /// ConnectionResultHandler.
    /// </summary>
    [System.Serializable]
    internal sealed class ConnectionBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<bool> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConnectionBindStep(Microsoft.FSharp.Control.FSharpAsync<bool> computation, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, bool>(ctxt, computation, binder);
      }

    }

    /// <summary>
    /// First step of product loading. It runs through Delay, so ConnectAsync is not called until
    /// the guarded flow actually starts. It passes true to ConnectAsync and chains
    /// ConnectionResultHandler.
    /// </summary>
    [System.Serializable]
    internal sealed class ConnectToStore : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      public string[] productIds;
      public Plugin.InAppBilling.IInAppBilling billing;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConnectToStore(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string[] productIds, Plugin.InAppBilling.IInAppBilling billing) {
        this.viewModel = viewModel;
        this.productIds = productIds;
        this.billing = billing;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        Microsoft.FSharp.Control.FSharpAsync<bool> connect = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<bool>(billing.ConnectAsync(true));
        Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.ConnectionResultHandler(viewModel, productIds, billing);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.ConnectionBindStep(connect, next));
      }

    }

    /// <summary>
    /// TryWith handler for product loading. Returning Some for every exception marks it as handled
    /// after HandleStoreDetailsError has set the status, so the loading flow moves on to the
    /// disconnect step.
    /// </summary>
    [System.Serializable]
    internal sealed class FetchErrorHandler : Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal FetchErrorHandler(ViewModel.Subscriptions.InAppSubscriptionVM viewModel) {
        this.viewModel = viewModel;
      }

      public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception error) {
        return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(SubscriptionPurchaseFlow.HandleStoreDetailsError(viewModel, error));
      }

    }

    /// <summary>
    /// Wraps the delayed ConnectToStore chain in AsyncPrimitives.TryWith, so an exception from
    /// connecting, acknowledging, fetching or applying products is routed to FetchErrorHandler.
    /// </summary>
    [System.Serializable]
    internal sealed class FetchTryWithStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      /// <summary>
      /// Needed only to build the handler, which writes the error status into this view model.
      /// </summary>
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal FetchTryWithStep(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) {
        this.viewModel = viewModel;
        this.computation = computation;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        // A new handler is created for each run so that it captures this view model.
        return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, computation, new SubscriptionPurchaseFlow.FetchErrorHandler(viewModel));
      }

    }

    /// <summary>
    /// Async body that finishes at once with unit. F# unit is represented by null, so
    /// OnSuccess(null) is an ordinary completion. It is stateless and shared through Instance.
    /// </summary>
    [System.Serializable]
    internal sealed class CompletedStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CompletedStep() {
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return ctxt.OnSuccess(null);
      }

      internal static readonly CompletedStep Instance = new SubscriptionPurchaseFlow.CompletedStep();
    }

    /// <summary>
    /// Binder that ignores its unit argument and returns the CompletedStep async. It ends the
    /// disconnect chain once DisconnectAsync has finished.
    /// </summary>
    [System.Serializable]
    internal sealed class EmptyStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal EmptyStep() {
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(SubscriptionPurchaseFlow.CompletedStep.Instance);
      }

      internal static readonly EmptyStep Instance = new SubscriptionPurchaseFlow.EmptyStep();
    }

    /// <summary>
    /// Runs the DisconnectAsync computation and then EmptyStep, so the loading flow completes only
    /// after disconnection has completed.
    /// </summary>
    [System.Serializable]
    internal sealed class EmptyBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal EmptyBindStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
      }

    }

    /// <summary>
    /// Final step of product loading, reached after the guarded part succeeds or its error is
    /// handled. It awaits DisconnectAsync, whereas DisconnectAndRefresh in the purchase flow starts
    /// it without waiting. It sits outside the TryWith, so an exception from DisconnectAsync fails
    /// the whole loading async.
    /// </summary>
    [System.Serializable]
    internal sealed class DisconnectFromStore : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public Plugin.InAppBilling.IInAppBilling billing;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal DisconnectFromStore(Plugin.InAppBilling.IInAppBilling billing) {
        this.billing = billing;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> disconnect = Microsoft.FSharp.Control.FSharpAsync.AwaitTask(billing.DisconnectAsync());
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = SubscriptionPurchaseFlow.EmptyStep.Instance;
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.EmptyBindStep(disconnect, next));
      }

    }

    /// <summary>
    /// Binder used for sequencing. It discards the unit from the guarded part and returns the
    /// stored disconnect computation, which Bind then runs.
    /// </summary>
    [System.Serializable]
    internal sealed class ReturnWrappedComputation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ReturnWrappedComputation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) {
        this.computation2 = computation2;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        return computation2;
      }

    }

    /// <summary>
    /// Orders product loading: the guarded connect, acknowledge and fetch chain first, then the
    /// disconnect chain through part2.
    /// </summary>
    [System.Serializable]
    internal sealed class SequenceStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SequenceStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
      }

    }

    /// <summary>
    /// Entry point for loading store details for a set of product ids. It builds the guarded chain
    /// followed by the disconnect. With an empty id array it returns an empty async, so nothing
    /// connects and every status keeps its value.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseProductFlow : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      public string[] productIds;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseProductFlow(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string[] productIds) {
        this.viewModel = viewModel;
        this.productIds = productIds;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        // Example: a list with only Stripe entries, or only in-app entries for another platform,
        // gives an empty array and takes the path at the end of this method.
        if (productIds.Length > 0) {
          // The plugin's shared instance is read once and passed to each step, so connect,
          // acknowledge, fetch and disconnect all use the same object.
          Plugin.InAppBilling.IInAppBilling billing = Plugin.InAppBilling.CrossInAppBilling.Current;
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> guarded;
          // Delay postpones ConnectToStore.Invoke, and so the ConnectAsync call, until the async
          // is run rather than when it is built.
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> delayed = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.ConnectToStore(viewModel, productIds, billing));
          guarded = Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.FetchTryWithStep(viewModel, delayed));
          // The variable is reused. guarded has already captured the connect chain, and from here
          // delayed holds the disconnect chain.
          delayed = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.DisconnectFromStore(billing));
          Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.ReturnWrappedComputation(delayed);
          // Nothing has run yet; the whole chain starts only when the caller runs the returned
          // async.
          return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.SequenceStep(guarded, next));
        }
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

    }

    /// <summary>
    /// Predicate used to drop a bought product from the list. Filter keeps the items for which it
    /// returns true, so it returns true for every product whose id differs from productId.
    /// string.Equals compares ordinally and treats two nulls as equal.
    /// </summary>
    [System.Serializable]
    internal sealed class ProductIdFilter : Microsoft.FSharp.Core.FSharpFunc<Plugin.InAppBilling.InAppBillingProduct, bool> {
      public string productId;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ProductIdFilter(string productId) {
        this.productId = productId;
      }

      public override bool Invoke(Plugin.InAppBilling.InAppBillingProduct iabp) {
        return !string.Equals(iabp.ProductId, productId);
      }

    }

    /// <summary>
    /// Final step after a Purchased result, run after acknowledgement whatever that returned. It
    /// records the purchase and removes its product from inAppBillingProducts. It does so only
    /// while purchaseProductStatus still has tag 1 or 2, the tags that PurchaseStatusToResult shows
    /// as Purchasing... and Verifying....
    /// </summary>
    [System.Serializable]
    internal sealed class ApplyPurchaseResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      /// <summary>
      /// Id of the product being bought. It is used to filter the product list, not to check the
      /// purchase.
      /// </summary>
      public string productId;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Plugin.InAppBilling.InAppBillingPurchase purchase;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ApplyPurchaseResult(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string productId, Plugin.InAppBilling.InAppBillingPurchase purchase) {
        this.viewModel = viewModel;
        this.productId = productId;
        this.purchase = purchase;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        // A status that has meanwhile become an Error, such as one set by PurchaseResultFilter
        // when the server rejected the receipt, or that has any other tag, is left as it is
        // together with the product list, so that message is not overwritten.
        switch (viewModel.purchaseProductStatus.Value.Tag) {
          case 1:
          case 2:
            break;
          default:
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        // Guard against a missing purchase object. It reports the same message as
        // PurchaseStateHandler's null check.
        if (purchase == null) {
          viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError("Failed to purchase; please try again.");
          return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewPurchase(purchase);
        // Example: products [monthly; yearly] with productId yearly leave [monthly], so the
        // subscription just bought is no longer offered.
        viewModel.inAppBillingProducts.Value = Microsoft.FSharp.Collections.ListModule.Filter<Plugin.InAppBilling.InAppBillingProduct>(new SubscriptionPurchaseFlow.ProductIdFilter(productId), viewModel.inAppBillingProducts.Value);
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

    }

    /// <summary>
    /// Binder that ignores the unit from the acknowledgement branch and returns the delayed
    /// ApplyPurchaseResult async.
    /// </summary>
    [System.Serializable]
    internal sealed class ReturnNextComputation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ReturnNextComputation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) {
        this.computation2 = computation2;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        return computation2;
      }

    }

    /// <summary>
    /// Runs the acknowledgement branch's already-finished async first and then ApplyPurchaseResult,
    /// keeping the two in order.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseBindStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
      }

    }

    /// <summary>
    /// Receives the bool from acknowledging a Purchased result. False is only logged. Both outcomes
    /// continue to ApplyPurchaseResult, so the purchase is recorded even when acknowledgement
    /// reported failure.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseAcknowledgementHandler : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      public string productId;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Plugin.InAppBilling.InAppBillingPurchase purchase;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseAcknowledgementHandler(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string productId, Plugin.InAppBilling.InAppBillingPurchase purchase) {
        this.viewModel = viewModel;
        this.productId = productId;
        this.purchase = purchase;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(bool acknowledged) {
        // Both branches yield an empty async. The false branch differs only by logging, which
        // happens when this handler runs.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> first;
        if (acknowledged) {
          first = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        } else {
          Log.Error("Failed to acknowledge purchase.");
          first = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> delayed = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.ApplyPurchaseResult(viewModel, productId, purchase));
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.ReturnNextComputation(delayed);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.PurchaseBindStep(first, next));
      }

    }

    /// <summary>
    /// Acts on the purchase result by its State. Purchased goes on to acknowledgement and then
    /// ApplyPurchaseResult. Canceled and Failed set an error message. The two pending states set a
    /// message and save the purchase for RestoreStartStep. Any other state is only logged.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseStateHandler : Microsoft.FSharp.Core.FSharpFunc<Plugin.InAppBilling.InAppBillingPurchase, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      /// <summary>
      /// Kept for ApplyPurchaseResult, which removes this product from the list after a purchase.
      /// </summary>
      public string productId;
      public Plugin.InAppBilling.IInAppBilling billing;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseStateHandler(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string productId, Plugin.InAppBilling.IInAppBilling billing) {
        this.viewModel = viewModel;
        this.productId = productId;
        this.billing = billing;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Plugin.InAppBilling.InAppBillingPurchase purchase) {
        // A null result is reported as a failure instead of being dereferenced.
        if (purchase == null) {
          viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError("Failed to purchase; please try again.");
          return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        switch (purchase.State) {
          case Plugin.InAppBilling.PurchaseState.Purchased:
            // AcknowledgePurchaseAsync receives the purchase token. Its task and a
            // PurchaseAcknowledgementHandler are passed, with the default async builder, to
            // FSUtils.Extensions.__n04b475371fcabd8c7d87987a, and its result becomes the result of
            // this step.
            return FSUtils.Extensions.__n04b475371fcabd8c7d87987a<bool, Microsoft.FSharp.Core.Unit>(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder, billing.AcknowledgePurchaseAsync(purchase.PurchaseToken), new SubscriptionPurchaseFlow.PurchaseAcknowledgementHandler(viewModel, productId, purchase));
          case Plugin.InAppBilling.PurchaseState.Canceled:
            viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError("Purchase cancelled.");
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          case Plugin.InAppBilling.PurchaseState.Failed:
            viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError("Purchase failed.");
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          // The pending states use the Error case, which PurchaseStatusToResult turns into a
          // Result Error, even though the purchase may still complete. SavePendingPurchase records
          // it so that reconciliation can acknowledge it later.
          case Plugin.InAppBilling.PurchaseState.PaymentPending:
            viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError("Payment pending. The subscription will be active once complete.");
            SubscriptionPurchaseFlow.SavePendingPurchase(purchase);
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          case Plugin.InAppBilling.PurchaseState.Pending:
            viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError("Purchase pending. The subscription will be active once complete.");
            SubscriptionPurchaseFlow.SavePendingPurchase(purchase);
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          // No status is written here, so a purchase in an unlisted state leaves
          // purchaseProductStatus at whatever value it had.
          default:
            Log.Error("Unexpected purchase state: " + purchase.State.ToString());
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
      }

    }

    /// <summary>
    /// Awaits PurchaseAsync and feeds its result, which may be null, to PurchaseStateHandler.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseSignalBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Plugin.InAppBilling.InAppBillingPurchase> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Plugin.InAppBilling.InAppBillingPurchase, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseSignalBindStep(Microsoft.FSharp.Control.FSharpAsync<Plugin.InAppBilling.InAppBillingPurchase> computation, Microsoft.FSharp.Core.FSharpFunc<Plugin.InAppBilling.InAppBillingPurchase, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Plugin.InAppBilling.InAppBillingPurchase>(ctxt, computation, binder);
      }

    }

    /// <summary>
    /// Continues the purchase once ConnectAsync has answered. True starts PurchaseAsync for the
    /// single product id as a subscription, and false sets a not-connected error.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseConnectedHandler : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      public string productId;
      public Plugin.InAppBilling.IInAppBilling billing;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseConnectedHandler(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string productId, Plugin.InAppBilling.IInAppBilling billing) {
        this.viewModel = viewModel;
        this.productId = productId;
        this.billing = billing;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(bool connected) {
        if (connected) {
          // viewModel.verifyPurchase() supplies the verification argument. The task starts here,
          // and its exceptions surface through PurchaseTryWithStep's handler.
          Microsoft.FSharp.Control.FSharpAsync<Plugin.InAppBilling.InAppBillingPurchase> purchase = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<Plugin.InAppBilling.InAppBillingPurchase>(billing.PurchaseAsync(productId, Plugin.InAppBilling.ItemType.Subscription, viewModel.verifyPurchase()));
          Microsoft.FSharp.Core.FSharpFunc<Plugin.InAppBilling.InAppBillingPurchase, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.PurchaseStateHandler(viewModel, productId, billing);
          return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.PurchaseSignalBindStep(purchase, next));
        }
        // This replaces the Purchasing status set at the start. DisconnectAndRefresh still runs
        // afterwards.
        viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError("Not connected; please try again.");
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

    }

    /// <summary>
    /// Awaits ConnectAsync in the purchase flow and passes the bool to PurchaseConnectedHandler.
    /// </summary>
    [System.Serializable]
    internal sealed class ConnectBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<bool> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConnectBindStep(Microsoft.FSharp.Control.FSharpAsync<bool> computation, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, bool>(ctxt, computation, binder);
      }

    }

    /// <summary>
    /// First step of a purchase. It is delayed, so ConnectAsync runs only when the guarded chain
    /// starts. It matches ConnectToStore but continues to a purchase instead of product loading.
    /// </summary>
    [System.Serializable]
    internal sealed class ConnectThenPurchase : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      public string productId;
      public Plugin.InAppBilling.IInAppBilling billing;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConnectThenPurchase(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string productId, Plugin.InAppBilling.IInAppBilling billing) {
        this.viewModel = viewModel;
        this.productId = productId;
        this.billing = billing;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        Microsoft.FSharp.Control.FSharpAsync<bool> connect = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<bool>(billing.ConnectAsync(true));
        Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.PurchaseConnectedHandler(viewModel, productId, billing);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.ConnectBindStep(connect, next));
      }

    }

    /// <summary>
    /// TryWith handler for the purchase chain. Some marks each exception as handled once
    /// HandlePurchaseError has written its message, so the flow goes on to DisconnectAndRefresh.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseErrorHandler : Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseErrorHandler(ViewModel.Subscriptions.InAppSubscriptionVM viewModel) {
        this.viewModel = viewModel;
      }

      public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception error) {
        return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(SubscriptionPurchaseFlow.HandlePurchaseError(viewModel, error));
      }

    }

    /// <summary>
    /// Guards connecting, purchasing, acknowledging and the result steps with PurchaseErrorHandler
    /// for this view model.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseTryWithStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseTryWithStep(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) {
        this.viewModel = viewModel;
        this.computation = computation;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, computation, new SubscriptionPurchaseFlow.PurchaseErrorHandler(viewModel));
      }

    }

    /// <summary>
    /// Completes at once with unit, in the same way as CompletedStep. It ends the purchase flow's
    /// refresh chain.
    /// </summary>
    [System.Serializable]
    internal sealed class SuccessStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SuccessStep() {
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return ctxt.OnSuccess(null);
      }

      internal static readonly SuccessStep Instance = new SubscriptionPurchaseFlow.SuccessStep();
    }

    /// <summary>
    /// Binder that ends the refresh chain. After the server refresh finishes, it returns an async
    /// that completes at once.
    /// </summary>
    [System.Serializable]
    internal sealed class ReturnEmptyStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ReturnEmptyStep() {
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(SubscriptionPurchaseFlow.SuccessStep.Instance);
      }

      internal static readonly ReturnEmptyStep Instance = new SubscriptionPurchaseFlow.ReturnEmptyStep();
    }

    /// <summary>
    /// Runs the server refresh computation and then ReturnEmptyStep.
    /// </summary>
    [System.Serializable]
    internal sealed class DisconnectBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal DisconnectBindStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
      }

    }

    /// <summary>
    /// Final step of a purchase, reached after success or after a handled error. It starts
    /// DisconnectAsync without waiting for it, then awaits a refresh of institutions and user data
    /// from the server. The refresh result is discarded, so an Ok or Error from the server changes
    /// nothing here.
    /// </summary>
    [System.Serializable]
    internal sealed class DisconnectAndRefresh : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      public Plugin.InAppBilling.IInAppBilling billing;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal DisconnectAndRefresh(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, Plugin.InAppBilling.IInAppBilling billing) {
        this.viewModel = viewModel;
        this.billing = billing;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> step = Microsoft.FSharp.Control.FSharpAsync.AwaitTask(billing.DisconnectAsync());
        // This flow does not wait for the disconnect started here, so the refresh below may
        // overlap with it. No cancellation token is passed.
        Microsoft.FSharp.Control.FSharpAsync.Start(step, null);
        // Ignore drops the Result value. step now holds the refresh, which DisconnectBindStep
        // awaits.
        step = Microsoft.FSharp.Control.FSharpAsync.Ignore<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(viewModel.ServerConnection.GetMyInstitutionsAndUserData());
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = SubscriptionPurchaseFlow.ReturnEmptyStep.Instance;
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.DisconnectBindStep(step, next));
      }

    }

    /// <summary>
    /// Binder that discards the guarded purchase chain's unit and returns the delayed
    /// DisconnectAndRefresh async.
    /// </summary>
    [System.Serializable]
    internal sealed class ReturnDeferredComputation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ReturnDeferredComputation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) {
        this.computation2 = computation2;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        return computation2;
      }

    }

    /// <summary>
    /// Orders the purchase flow: the guarded chain first, then disconnect and refresh.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseSequenceStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseSequenceStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
      }

    }

    /// <summary>
    /// Entry point for buying one subscription. It sets Purchasing when it is invoked, before any
    /// store call, then builds the guarded connect and purchase chain followed by
    /// DisconnectAndRefresh. Unlike PurchaseProductFlow it does not check its input; productId goes
    /// straight to PurchaseAsync.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseStartFlow : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM viewModel;
      public string productId;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseStartFlow(ViewModel.Subscriptions.InAppSubscriptionVM viewModel, string productId) {
        this.viewModel = viewModel;
        this.productId = productId;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        // Setting Purchasing first matters, because ApplyPurchaseResult records a purchase only
        // while the status still has this tag or the verifying one.
        viewModel.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.Purchasing;
        Plugin.InAppBilling.IInAppBilling billing = Plugin.InAppBilling.CrossInAppBilling.Current;
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> guarded;
        // Delay keeps ConnectAsync from being called until the returned async runs.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> delayed = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.ConnectThenPurchase(viewModel, productId, billing));
        guarded = Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.PurchaseTryWithStep(viewModel, delayed));
        // As in PurchaseProductFlow, delayed is reused after guarded has captured the purchase
        // chain.
        delayed = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.DisconnectAndRefresh(viewModel, billing));
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.ReturnDeferredComputation(delayed);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.PurchaseSequenceStep(guarded, next));
      }

    }

    /// <summary>
    /// Turns the server's verification Result into the bool the plugin expects. Tag 1 is the Error
    /// case of FSharpResult: its message is written into purchaseProductStatus and false is
    /// returned. Ok returns true and leaves the status at Verifying.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseResultFilter : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>, bool> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public ViewModel.Subscriptions.InAppSubscriptionVM @this;
      internal PurchaseResultFilter(ViewModel.Subscriptions.InAppSubscriptionVM this_) { this.@this = this_; }
      public override bool Invoke(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> r) {
        if (r.Tag == 1) {
          string message = r.ErrorValue;
          this.@this.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.NewError(message);
          return false;
        }
        return true;
      }

    }

    /// <summary>
    /// Implements the plugin's purchase-verification callback by sending the receipt to the server.
    /// A call sets the status to Verifying, builds an InAppReceipt from the device platform and the
    /// four arguments, and returns a task for the mapped bool.
    /// </summary>
    [System.Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [System.Runtime.CompilerServices.SpecialName]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class PurchaseVerifier : Plugin.InAppBilling.IInAppBillingVerifyPurchase {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public ViewModel.Subscriptions.InAppSubscriptionVM @this;
      internal PurchaseVerifier(ViewModel.Subscriptions.InAppSubscriptionVM this_) { this.@this = this_; }
      /// <summary>
      /// productId and transactionId are passed into the receipt unchanged, as the caller supplied
      /// them.
      /// </summary>
      System.Threading.Tasks.Task<bool> Plugin.InAppBilling.IInAppBillingVerifyPurchase.VerifyPurchase(string signedData, string signature, [System.Runtime.InteropServices.Optional] string productId, [System.Runtime.InteropServices.Optional] string transactionId) {
        this.@this.purchaseProductStatus.Value = ViewModel.Subscriptions.PurchaseProductStatus.Verifying;
        Model.Subscriptions.InAppReceipt receipt = new Model.Subscriptions.InAppReceipt(this.@this.deviceInAppPurchasePlatform, signedData, signature, productId, transactionId);
        // VerifyInAppPurchase is invoked with the receipt. Its Result is passed through
        // FSUtils.Async.map with PurchaseResultFilter to give an async bool.
        Microsoft.FSharp.Control.FSharpAsync<bool> verified = FSUtils.Async.map<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>, bool>(new SubscriptionPurchaseFlow.PurchaseResultFilter(this.@this), this.@this.ServerConnection.VerifyInAppPurchase.Invoke(receipt));
        // StartAsTask starts the verification at once, with no task creation options and no
        // cancellation token.
        return Microsoft.FSharp.Control.FSharpAsync.StartAsTask<bool>(verified, null, null);
      }

    }

    /// <summary>
    /// Turns the store's purchase sequence into an F# list for the reconciliation filter. It is
    /// stateless, so one Instance is shared.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseListConverter : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingPurchase>, Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseListConverter() {
      }

      public override Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase> Invoke(System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingPurchase> source) {
        return Microsoft.FSharp.Collections.SeqModule.ToList<Plugin.InAppBilling.InAppBillingPurchase>(source);
      }

      internal static readonly PurchaseListConverter Instance = new SubscriptionPurchaseFlow.PurchaseListConverter();
    }

    /// <summary>
    /// True when a saved pending entry has the same Id as the given store purchase, compared
    /// ordinally.
    /// </summary>
    [System.Serializable]
    internal sealed class PendingPurchaseMatcher : Microsoft.FSharp.Core.FSharpFunc<Model.Subscriptions.SavedInAppBillingPendingPurchase, bool> {
      public Plugin.InAppBilling.InAppBillingPurchase purchase;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PendingPurchaseMatcher(Plugin.InAppBilling.InAppBillingPurchase purchase) {
        this.purchase = purchase;
      }

      public override bool Invoke(Model.Subscriptions.SavedInAppBillingPendingPurchase el) {
        return string.Equals(el.Id, purchase.Id);
      }

    }

    /// <summary>
    /// Keeps a store purchase only if its Id appears among the saved pending entries, so purchases
    /// never saved as pending are left alone by reconciliation. Each call scans the whole saved
    /// list.
    /// </summary>
    [System.Serializable]
    internal sealed class NewPurchaseFilter : Microsoft.FSharp.Core.FSharpFunc<Plugin.InAppBilling.InAppBillingPurchase, bool> {
      public Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> pendingPurchases;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal NewPurchaseFilter(Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> pendingPurchases) {
        this.pendingPurchases = pendingPurchases;
      }

      public override bool Invoke(Plugin.InAppBilling.InAppBillingPurchase purchase) {
        return Microsoft.FSharp.Collections.ListModule.Exists<Model.Subscriptions.SavedInAppBillingPendingPurchase>(new SubscriptionPurchaseFlow.PendingPurchaseMatcher(purchase), pendingPurchases);
      }

    }

    /// <summary>
    /// Reconciliation counterpart of PurchaseAcknowledgementHandler. It logs a failed
    /// acknowledgement and continues, and nothing else depends on the bool.
    /// </summary>
    [System.Serializable]
    internal sealed class AcknowledgeResultHandler : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal AcknowledgeResultHandler() {
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(bool acknowledged) {
        if (acknowledged) {
          return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        Log.Error("Failed to acknowledge purchase.");
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      internal static readonly AcknowledgeResultHandler Instance = new SubscriptionPurchaseFlow.AcknowledgeResultHandler();
    }

    /// <summary>
    /// Loop body for each store purchase that matches a saved pending entry. Purchased ones are
    /// acknowledged. Those still in either pending state have their Id added to keepPurchaseIds so
    /// that their saved entry survives. Any other state is logged, and its entry is dropped when
    /// the list is saved.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseStateProcessor : Microsoft.FSharp.Core.FSharpFunc<Plugin.InAppBilling.InAppBillingPurchase, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public Plugin.InAppBilling.IInAppBilling billing;
      /// <summary>
      /// Shared with SavePendingStep. This loop fills it and the save reads it afterwards, so the
      /// loop must finish before the save runs.
      /// </summary>
      public System.Collections.Generic.HashSet<string> keepPurchaseIds;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseStateProcessor(Plugin.InAppBilling.IInAppBilling billing, System.Collections.Generic.HashSet<string> keepPurchaseIds) {
        this.billing = billing;
        this.keepPurchaseIds = keepPurchaseIds;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Plugin.InAppBilling.InAppBillingPurchase purchase) {
        switch (purchase.State) {
          case Plugin.InAppBilling.PurchaseState.Purchased:
            return FSUtils.Extensions.__n04b475371fcabd8c7d87987a<bool, Microsoft.FSharp.Core.Unit>(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder, billing.AcknowledgePurchaseAsync(purchase.PurchaseToken), SubscriptionPurchaseFlow.AcknowledgeResultHandler.Instance);
          case Plugin.InAppBilling.PurchaseState.PaymentPending:
          case Plugin.InAppBilling.PurchaseState.Pending:
            // HashSet.Add ignores an Id that is already present, so duplicate store purchases do
            // no harm here.
            keepPurchaseIds.Add(purchase.Id);
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          default:
            Log.Error("Unexpected purchase state: " + purchase.State.ToString());
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
      }

    }

    /// <summary>
    /// Predicate over saved entries. It returns true, meaning keep, for an entry whose Id was added
    /// to keepPurchaseIds during the loop.
    /// </summary>
    [System.Serializable]
    internal sealed class UnkeptPendingFilter : Microsoft.FSharp.Core.FSharpFunc<Model.Subscriptions.SavedInAppBillingPendingPurchase, bool> {
      public System.Collections.Generic.HashSet<string> keepPurchaseIds;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal UnkeptPendingFilter(System.Collections.Generic.HashSet<string> keepPurchaseIds) {
        this.keepPurchaseIds = keepPurchaseIds;
      }

      public override bool Invoke(Model.Subscriptions.SavedInAppBillingPendingPurchase pp) {
        return keepPurchaseIds.Contains(pp.Id);
      }

    }

    /// <summary>
    /// Writes back the pruned pending list after the loop. Example: with saved [A; B; C] and store
    /// purchases A Purchased and B Pending, A is acknowledged, B is kept and [B] is saved. C is
    /// also dropped, because the store did not return it.
    /// </summary>
    [System.Serializable]
    internal sealed class SavePendingStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// The list as read at the start of reconciliation. Entries saved while the run is in
      /// progress are not part of it.
      /// </summary>
      public Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> pendingPurchases;
      public System.Collections.Generic.HashSet<string> keepPurchaseIds;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SavePendingStep(Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> pendingPurchases, System.Collections.Generic.HashSet<string> keepPurchaseIds) {
        this.pendingPurchases = pendingPurchases;
        this.keepPurchaseIds = keepPurchaseIds;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> remaining = Microsoft.FSharp.Collections.ListModule.Filter<Model.Subscriptions.SavedInAppBillingPendingPurchase>(new SubscriptionPurchaseFlow.UnkeptPendingFilter(keepPurchaseIds), pendingPurchases);
        // An empty result is stored as null, the F# None, so the next RestoreStartStep finds
        // nothing and skips reconciliation.
        if (remaining.IsEmpty) {
          LocalDb.Dictionary.savePendingPurchases(null);
          return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        LocalDb.Dictionary.savePendingPurchases(Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase>>.Some(remaining));
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

    }

    /// <summary>
    /// Binder that returns the delayed SavePendingStep once the loop has completed.
    /// </summary>
    [System.Serializable]
    internal sealed class ReturnDeferredStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ReturnDeferredStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) {
        this.computation2 = computation2;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        return computation2;
      }

    }

    /// <summary>
    /// Runs the per-purchase loop and then the save, the order that keepPurchaseIds requires.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshSequenceStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RefreshSequenceStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
      }

    }

    /// <summary>
    /// Reconciles the store's current subscription purchases with the saved pending list. It
    /// filters the store list down to matching Ids, creates a fresh keepPurchaseIds set for this
    /// run, runs PurchaseStateProcessor over each match, and then saves the entries still pending.
    /// </summary>
    [System.Serializable]
    internal sealed class RestorePurchasesHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public Plugin.InAppBilling.IInAppBilling billing;
      /// <summary>
      /// Saved pending entries, used both to choose which store purchases to process and as the
      /// list that SavePendingStep prunes.
      /// </summary>
      public Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> pendingPurchases;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RestorePurchasesHandler(Plugin.InAppBilling.IInAppBilling billing, Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> pendingPurchases) {
        this.billing = billing;
        this.pendingPurchases = pendingPurchases;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase> purchases) {
        Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase> matching = Microsoft.FSharp.Collections.ListModule.Filter<Plugin.InAppBilling.InAppBillingPurchase>(new SubscriptionPurchaseFlow.NewPurchaseFilter(pendingPurchases), purchases);
        System.Collections.Generic.HashSet<string> keepPurchaseIds = new System.Collections.Generic.HashSet<string>();
        // The builder's For runs the body for one purchase after another, so each acknowledgement
        // finishes before the next one starts.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> process = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For<Plugin.InAppBilling.InAppBillingPurchase>(matching, new SubscriptionPurchaseFlow.PurchaseStateProcessor(billing, keepPurchaseIds));
        // Delay keeps SavePendingStep from reading keepPurchaseIds before the loop has run.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> save = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.SavePendingStep(pendingPurchases, keepPurchaseIds));
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.ReturnDeferredStep(save);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.RefreshSequenceStep(process, next));
      }

    }

    /// <summary>
    /// Awaits the converted purchase list and hands it to RestorePurchasesHandler.
    /// </summary>
    [System.Serializable]
    internal sealed class RestorePurchasesBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RestorePurchasesBindStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>>(ctxt, computation, binder);
      }

    }

    /// <summary>
    /// Requests the current subscription purchases with GetPurchasesAsync and chains the handler.
    /// It is delayed, so the request is made only when the guarded reconciliation starts.
    /// </summary>
    [System.Serializable]
    internal sealed class RestorePurchasesFetch : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public Plugin.InAppBilling.IInAppBilling billing;
      public Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> pendingPurchases;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RestorePurchasesFetch(Plugin.InAppBilling.IInAppBilling billing, Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> pendingPurchases) {
        this.billing = billing;
        this.pendingPurchases = pendingPurchases;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        // The awaited sequence is passed through FSUtils.Async.map with PurchaseListConverter to
        // produce the list that RestorePurchasesHandler takes.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>> purchases = FSUtils.Async.map<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingPurchase>, Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>>(SubscriptionPurchaseFlow.PurchaseListConverter.Instance, Microsoft.FSharp.Control.FSharpAsync.AwaitTask<System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingPurchase>>(billing.GetPurchasesAsync(Plugin.InAppBilling.ItemType.Subscription)));
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingPurchase>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new SubscriptionPurchaseFlow.RestorePurchasesHandler(billing, pendingPurchases);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.RestorePurchasesBindStep(purchases, next));
      }

    }

    /// <summary>
    /// TryWith handler for reconciliation. It marks each exception as handled after
    /// HandleRetrievalError logs it, so the async returned by RestoreStartStep still finishes
    /// normally.
    /// </summary>
    [System.Serializable]
    internal sealed class RetrievalErrorHandler : Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RetrievalErrorHandler() {
      }

      public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception error) {
        return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(SubscriptionPurchaseFlow.HandleRetrievalError(error));
      }

      internal static readonly RetrievalErrorHandler Instance = new SubscriptionPurchaseFlow.RetrievalErrorHandler();
    }

    /// <summary>
    /// Guards fetching, processing and saving with the shared RetrievalErrorHandler.
    /// </summary>
    [System.Serializable]
    internal sealed class RetrievalTryWithStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RetrievalTryWithStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) {
        this.computation = computation;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        // The handler needs no view model, so the shared Instance is used instead of a new handler
        // for each run.
        return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, computation, SubscriptionPurchaseFlow.RetrievalErrorHandler.Instance);
      }

    }

    /// <summary>
    /// Entry point for reconciling pending purchases. When no list is saved it does nothing;
    /// otherwise it runs fetch, per-purchase processing and save under RetrievalErrorHandler. It
    /// touches no status cell on either path.
    /// </summary>
    [System.Serializable]
    internal sealed class RestoreStartStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public Plugin.InAppBilling.IInAppBilling billing;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RestoreStartStep(Plugin.InAppBilling.IInAppBilling billing) {
        this.billing = billing;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase>> saved = LocalDb.Dictionary.getPendingPurchases();
        // Only a missing value short-circuits. A saved Some still goes through the fetch.
        if (saved != null) {
          Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.SavedInAppBillingPendingPurchase> pendingPurchases = saved.Value;
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> delayed = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.RestorePurchasesFetch(billing, pendingPurchases));
          return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SubscriptionPurchaseFlow.RetrievalTryWithStep(delayed));
        }
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

    }

    /// <summary>
    /// Builds an InAppSubscriptionVM from the captured server connection and a purchase platform.
    /// </summary>
    [System.Serializable]
    internal sealed class InAppViewModelFactory : Microsoft.FSharp.Core.FSharpFunc<Model.Subscriptions.InAppPurchasePlatform, ViewModel.Subscriptions.InAppSubscriptionVM> {
      public ServerComm.ServerComm serverComm;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal InAppViewModelFactory(ServerComm.ServerComm serverComm) {
        this.serverComm = serverComm;
      }

      public override ViewModel.Subscriptions.InAppSubscriptionVM Invoke(Model.Subscriptions.InAppPurchasePlatform iapp) {
        return new ViewModel.Subscriptions.InAppSubscriptionVM(serverComm, iapp);
      }

    }

    /// <summary>
    /// Chooser over purchasable subscriptions. It returns Some productId only for InApp entries
    /// whose Item2 equals the view model's deviceInAppPurchasePlatform. Stripe entries and InApp
    /// entries whose Item2 differs give None.
    /// </summary>
    [System.Serializable]
    internal sealed class InAppPlatformSelector : Microsoft.FSharp.Core.FSharpFunc<Model.Subscriptions.PurchasableSubscription, Microsoft.FSharp.Core.FSharpOption<string>> {
      public ViewModel.Subscriptions.InAppSubscriptionVM iasvm;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal InAppPlatformSelector(ViewModel.Subscriptions.InAppSubscriptionVM iasvm) {
        this.iasvm = iasvm;
      }

      public override Microsoft.FSharp.Core.FSharpOption<string> Invoke(Model.Subscriptions.PurchasableSubscription ps) {
        Model.Subscriptions.PurchasableSubscription.InApp inApp = ps as Model.Subscriptions.PurchasableSubscription.InApp;
        if (inApp != null) {
          if (inApp.Item2 == this.iasvm.deviceInAppPurchasePlatform) {
            return Microsoft.FSharp.Core.FSharpOption<string>.Some(inApp.productId);
          }
        }
        return null;
      }

    }

    /// <summary>
    /// Given the in-app view model, collects this device's product ids in list order and starts
    /// GetInAppBillingProductsAndStatuses with them.
    /// </summary>
    [System.Serializable]
    internal sealed class ApplyPurchasableSubscriptions : Microsoft.FSharp.Core.FSharpFunc<ViewModel.Subscriptions.InAppSubscriptionVM, Microsoft.FSharp.Core.Unit> {
      /// <summary>
      /// The full purchasable list. Only its in-app entries that match the device platform
      /// contribute ids.
      /// </summary>
      public Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.PurchasableSubscription> pses;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ApplyPurchasableSubscriptions(Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.PurchasableSubscription> pses) {
        this.pses = pses;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(ViewModel.Subscriptions.InAppSubscriptionVM iasvm) {
        // Choose drops the None results, so the array can be empty, and an empty array is passed
        // on unchanged.
        string[] productIds = Microsoft.FSharp.Collections.ListModule.ToArray<string>(Microsoft.FSharp.Collections.ListModule.Choose<Model.Subscriptions.PurchasableSubscription, string>(new SubscriptionPurchaseFlow.InAppPlatformSelector(iasvm), pses));
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> load = iasvm.GetInAppBillingProductsAndStatuses(productIds);
        // Start runs the load in the background with no cancellation token. Invoke returns before
        // loading finishes, and results arrive only through the view model's cells.
        Microsoft.FSharp.Control.FSharpAsync.Start(load, null);
        return null;
      }

    }

    [System.Serializable]
    internal sealed class SubscriptionVmHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.PurchasableSubscription>, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public ViewModel.Subscriptions.SubscriptionVM @this;
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.PurchasableSubscription> pses) {
        Microsoft.FSharp.Core.OptionModule.Iterate<ViewModel.Subscriptions.InAppSubscriptionVM>(new SubscriptionPurchaseFlow.ApplyPurchasableSubscriptions(pses), this.@this.iasvmOpt);
        return null;
      }

    }

    /// <summary>
    /// Predicate that finds the store product with a given id; it is the opposite test of
    /// ProductIdFilter.
    /// </summary>
    [System.Serializable]
    internal sealed class ProductIdMatcher : Microsoft.FSharp.Core.FSharpFunc<Plugin.InAppBilling.InAppBillingProduct, bool> {
      public string productId;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ProductIdMatcher(string productId) {
        this.productId = productId;
      }

      public override bool Invoke(Plugin.InAppBilling.InAppBillingProduct iabp) {
        return string.Equals(iabp.ProductId, productId);
      }

    }

    /// <summary>
    /// Builds the display row for one purchasable subscription. InApp entries take their price from
    /// the matching store product and are marked available only when a match is found. Other
    /// entries are treated as Stripe, take DisplayPrice from Item1 and are marked available.
    /// </summary>
    [System.Serializable]
    internal sealed class SubscriptionItemMapper : Microsoft.FSharp.Core.FSharpFunc<Model.Subscriptions.PurchasableSubscription, ViewModel.Subscriptions.PurchasableSubscriptionItemData> {
      /// <summary>
      /// Store products from the last sync, as held in inAppBillingProducts.
      /// </summary>
      public Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingProduct> iabps;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SubscriptionItemMapper(Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingProduct> iabps) {
        this.iabps = iabps;
      }

      public override ViewModel.Subscriptions.PurchasableSubscriptionItemData Invoke(Model.Subscriptions.PurchasableSubscription ps) {
        Model.Subscriptions.PurchasableSubscription.InApp inApp = ps as Model.Subscriptions.PurchasableSubscription.InApp;
        if (inApp != null) {
          // TryFind returns the first product with that id, or null (None) when there is none.
          // That includes a product that ApplyPurchaseResult removed after it was bought, so that
          // row then shows unavailable.
          Microsoft.FSharp.Core.FSharpOption<Plugin.InAppBilling.InAppBillingProduct> product = Microsoft.FSharp.Collections.ListModule.TryFind<Plugin.InAppBilling.InAppBillingProduct>(new SubscriptionPurchaseFlow.ProductIdMatcher(inApp.productId), iabps);
          if (product != null) {
            // The price text comes from InAppSubscriptionVM.InAppBillingProductPriceString,
            // applied to the store product.
            string price = ViewModel.Subscriptions.InAppSubscriptionVM.InAppBillingProductPriceString(product.Value);
            return new ViewModel.Subscriptions.PurchasableSubscriptionItemData(ps, price, true);
          } else {
            return new ViewModel.Subscriptions.PurchasableSubscriptionItemData(ps, "unavailable", false);
          }
        } else {
          // The cast expects every case other than InApp to be Stripe; a value of any other case
          // would throw InvalidCastException here.
          Model.Subscriptions.PurchasableSubscription.Stripe stripe = (Model.Subscriptions.PurchasableSubscription.Stripe)ps;
          Model.Subscriptions.PurchasableSubscriptionCommonInfo info = stripe.Item1;
          return new ViewModel.Subscriptions.PurchasableSubscriptionItemData(ps, info.DisplayPrice, true);
        }
      }

    }

    /// <summary>
    /// Two-argument function that maps each purchasable subscription, in order, to its row using
    /// the store products, giving one row per input entry.
    /// </summary>
    [System.Serializable]
    internal sealed class SubscriptionItemsMapper : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.PurchasableSubscription>, Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingProduct>, Microsoft.FSharp.Collections.FSharpList<ViewModel.Subscriptions.PurchasableSubscriptionItemData>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SubscriptionItemsMapper() {
      }

      public override Microsoft.FSharp.Collections.FSharpList<ViewModel.Subscriptions.PurchasableSubscriptionItemData> Invoke(Microsoft.FSharp.Collections.FSharpList<Model.Subscriptions.PurchasableSubscription> pses, Microsoft.FSharp.Collections.FSharpList<Plugin.InAppBilling.InAppBillingProduct> iabps) {
        return Microsoft.FSharp.Collections.ListModule.Map<Model.Subscriptions.PurchasableSubscription, ViewModel.Subscriptions.PurchasableSubscriptionItemData>(new SubscriptionPurchaseFlow.SubscriptionItemMapper(iabps), pses);
      }

      internal static readonly SubscriptionItemsMapper Instance = new SubscriptionPurchaseFlow.SubscriptionItemsMapper();
    }

    /// <summary>
    /// Turns the connection status into display text. Syncing and Synced become Ok messages, and
    /// the Error case becomes a Result Error carrying its message.
    /// </summary>
    [System.Serializable]
    internal sealed class ConnectionStatusToResult : Microsoft.FSharp.Core.FSharpFunc<ViewModel.Subscriptions.InAppBillingConnectionStatus, Microsoft.FSharp.Core.FSharpResult<string, string>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConnectionStatusToResult() {
      }

      public override Microsoft.FSharp.Core.FSharpResult<string, string> Invoke(ViewModel.Subscriptions.InAppBillingConnectionStatus iabcs) {
        if (iabcs is ViewModel.Subscriptions.InAppBillingConnectionStatus._Syncing) {
          return Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("Syncing...");
        }
        if (iabcs is ViewModel.Subscriptions.InAppBillingConnectionStatus._Synced) {
          return Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("Connected.");
        }
        // This is a cast rather than a test: Syncing and Synced are the only cases handled above,
        // and any other non-Error case would throw here.
        ViewModel.Subscriptions.InAppBillingConnectionStatus.Error error = (ViewModel.Subscriptions.InAppBillingConnectionStatus.Error)iabcs;
        return Microsoft.FSharp.Core.FSharpResult<string, string>.NewError(error.item);
      }

      internal static readonly ConnectionStatusToResult Instance = new SubscriptionPurchaseFlow.ConnectionStatusToResult();
    }

    /// <summary>
    /// Exposes a view model's connection status as a derived signal of Result text.
    /// SignalModule.map recomputes the text from the mutable cell, so status writes in the flows
    /// above reach the signal's subscribers.
    /// </summary>
    [System.Serializable]
    internal sealed class ConnectionStatusSignal : Microsoft.FSharp.Core.FSharpFunc<ViewModel.Subscriptions.InAppSubscriptionVM, Gjallarhorn.ISignal<Microsoft.FSharp.Core.FSharpResult<string, string>>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConnectionStatusSignal() {
      }

      public override Gjallarhorn.ISignal<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(ViewModel.Subscriptions.InAppSubscriptionVM iasvm) {
        Gjallarhorn.IMutatable<ViewModel.Subscriptions.InAppBillingConnectionStatus> status = iasvm.inAppBillingConnectionStatus;
        return Gjallarhorn.SignalModule.map<ViewModel.Subscriptions.InAppBillingConnectionStatus, Microsoft.FSharp.Core.FSharpResult<string, string>>(SubscriptionPurchaseFlow.ConnectionStatusToResult.Instance, status);
      }

      internal static readonly ConnectionStatusSignal Instance = new SubscriptionPurchaseFlow.ConnectionStatusSignal();
    }

    /// <summary>
    /// Maps purchaseProductStatus tags to text: 1 gives Purchasing..., 2 gives Verifying..., 3 is
    /// the Error case and carries its message, and 4 gives Purchased.... Any other tag, such as 0,
    /// gives an Ok with no text.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseStatusToResult : Microsoft.FSharp.Core.FSharpFunc<ViewModel.Subscriptions.PurchaseProductStatus, Microsoft.FSharp.Core.FSharpResult<string, string>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseStatusToResult() {
      }

      public override Microsoft.FSharp.Core.FSharpResult<string, string> Invoke(ViewModel.Subscriptions.PurchaseProductStatus pps) {
        switch (pps.Tag) {
          case 1:
            return Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("Purchasing...");
          case 2:
            return Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("Verifying...");
          case 3:
            ViewModel.Subscriptions.PurchaseProductStatus.Error error = (ViewModel.Subscriptions.PurchaseProductStatus.Error)pps;
            return Microsoft.FSharp.Core.FSharpResult<string, string>.NewError(error.item);
          case 4:
            return Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("Purchased.");
          default:
            return Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("");
        }
      }

      internal static readonly PurchaseStatusToResult Instance = new SubscriptionPurchaseFlow.PurchaseStatusToResult();
    }

    /// <summary>
    /// Exposes a view model's purchase status as a derived Result signal, built the same way as
    /// ConnectionStatusSignal.
    /// </summary>
    [System.Serializable]
    internal sealed class PurchaseStatusSignal : Microsoft.FSharp.Core.FSharpFunc<ViewModel.Subscriptions.InAppSubscriptionVM, Gjallarhorn.ISignal<Microsoft.FSharp.Core.FSharpResult<string, string>>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchaseStatusSignal() {
      }

      public override Gjallarhorn.ISignal<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(ViewModel.Subscriptions.InAppSubscriptionVM iasvm) {
        Gjallarhorn.IMutatable<ViewModel.Subscriptions.PurchaseProductStatus> status = iasvm.purchaseProductStatus;
        return Gjallarhorn.SignalModule.map<ViewModel.Subscriptions.PurchaseProductStatus, Microsoft.FSharp.Core.FSharpResult<string, string>>(SubscriptionPurchaseFlow.PurchaseStatusToResult.Instance, status);
      }

      internal static readonly PurchaseStatusSignal Instance = new SubscriptionPurchaseFlow.PurchaseStatusSignal();
    }
  }
}
