/*
 * Builds the Xamarin.Forms views for a subscription screen: a details popup for an owned-access
 * row, grid rows for owned and purchasable subscriptions, and an access-code entry that activates
 * through the server. Owned access is matched on its union case (school, subscribed via Stripe or
 * in-app, or trial) and turned into an F# list of views, which is added to a centred white panel.
 * A row's Details button shows that panel in a popup. Purchasable rows are filtered by device OS,
 * and their Buy buttons either open a web page or start an in-app purchase through an optional
 * view model. Signal bindings are collected in a SimpleCD, which Dispose releases.
 */
using System;

using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xamarin.Forms;

namespace Views
{
  internal static partial class Subscription
  {
    /// <summary>
    /// Every branch puts the "Details" header first, then case-specific labels. The final else
    /// treats any access that is neither ViaSchool nor Subscribed as Trial, and its cast throws
    /// InvalidCastException for any other case.
    /// </summary>
    internal static StackLayout BuildDetailsPanel(OwnedAccessRow row)
    {
      View header = new BasicViewsAndStyling.Labels.StandardListHeader { Text = "Details" };
      Model.Subscriptions.OwnedAccess access = row.Access;
      FSharpList<View> contents;
      if (access is Model.Subscriptions.OwnedAccess.ViaSchool)
      {
        var schoolL = new BasicViewsAndStyling.Labels.StandardSized { Text = "You have access to this course through your school." };
        contents = ListModule.OfArray(new View[] { header, schoolL });
      }
      else if (access is Model.Subscriptions.OwnedAccess.Subscribed subscribed)
      {
        Model.Subscriptions.PurchasedSubscription purchased = subscribed.Item;
        // A Subscribed access goes to BuildStripeDetails only for the Stripe case; every other
        // purchased case is cast to InApp below.
        if (purchased is Model.Subscriptions.PurchasedSubscription.Stripe)
        {
          contents = BuildStripeDetails(header, purchased);
        }
        else
        {
          var inApp = (Model.Subscriptions.PurchasedSubscription.InApp)purchased;
          Model.Subscriptions.AppAccessGrant grant = inApp.Item1;
          var inAppL = new BasicViewsAndStyling.Labels.StandardSized { Text = "You have access to this course through a paid in-app subscription, which can be managed through the store." };
          FSharpOption<FSUtils.Instant> endDate = grant.EndDate;
          var validUntilL = new BasicViewsAndStyling.Labels.StandardSized
          {
            Text = "Valid until / Next renewal: " + (endDate == null ? "Never renews" : endDate.Value.DT.ToLocalTime().ToString())
          };
          var inAppStack = new StackLayout();
          XamarinHelpers.AddChildren(inAppStack, ListModule.OfArray(new View[] { inAppL, validUntilL }));
          // The labels are grouped in their own StackLayout inside a ContentView, so the panel
          // receives exactly two children: the header and the group.
          contents = ListModule.OfArray(new View[] { header, new ContentView { Content = inAppStack } });
        }
      }
      else
      {
        var trial = (Model.Subscriptions.OwnedAccess.Trial)access;
        Model.Subscriptions.AppAccessGrant grant = trial.Item;
        FSharpOption<FSUtils.Instant> endDate = grant.EndDate;
        var trialL = new BasicViewsAndStyling.Labels.StandardSized
        {
          Text = endDate == null ? "Your trial is valid." : string.Format("Your trial is valid until {0}.", endDate.Value.DT.ToLocalTime())
        };
        contents = ListModule.OfArray(new View[] { header, trialL });
      }
      // The width is scaled by the device factor; a scaleFactor of 2.0 gives a 1000-unit request.
      var panel = new StackLayout
      {
        Padding = new Thickness(20.0),
        BackgroundColor = Color.White,
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Center,
        WidthRequest = 500.0 * DevicePlatform.scaleFactor
      };
      // The children are added in list order, so the header sits on top.
      XamarinHelpers.AddChildren(panel, contents);
      return panel;
    }

    /// <summary>
    /// Expects ps to be the Stripe case, and the cast throws otherwise. It returns the header
    /// followed by a ContentView with four labels: the description, end date, access code and
    /// activation status.
    /// </summary>
    internal static FSharpList<View> BuildStripeDetails(View headerText, Model.Subscriptions.PurchasedSubscription ps)
    {
      var stripe = (Model.Subscriptions.PurchasedSubscription.Stripe)ps;
      bool isActivated = stripe.isActivated;
      string accessCode = stripe.accessCode;
      Model.Subscriptions.AppAccessGrant grant = stripe.Item1;
      var stripeL = new BasicViewsAndStyling.Labels.StandardSized { Text = "You have access to this course through a Stripe subscription." };
      FSharpOption<FSUtils.Instant> endDate = grant.EndDate;
      var validUntilL = new BasicViewsAndStyling.Labels.StandardSized
      {
        Text = "Valid until / Next renewal: " + (endDate == null ? "Never renews" : endDate.Value.DT.ToLocalTime().ToString())
      };
      var accessCodeL = new BasicViewsAndStyling.Labels.StandardSized { Text = "Access Code: " + accessCode };
      var statusL = new BasicViewsAndStyling.Labels.StandardSized
      {
        Text = "Status: " + (isActivated ? "Activated" : "Not Activated - enter the access code in the app to link.")
      };
      var stripeStack = new StackLayout();
      XamarinHelpers.AddChildren(stripeStack, ListModule.OfArray(new View[] { stripeL, validUntilL, accessCodeL, statusL }));
      return ListModule.OfArray(new View[] { headerText, new ContentView { Content = stripeStack } });
    }

    internal partial class OwnedAccessRow
    {
      /// <summary>
      /// Read by BuildDetailsPanel each time the popup opens, so the panel reflects the value at
      /// click time.
      /// </summary>
      internal Model.Subscriptions.OwnedAccess Access;

      /// <summary>
      /// Each read builds a new button with its own click handler, so reading the property twice
      /// yields two independent buttons.
      /// </summary>
      internal BasicViewsAndStyling.SizedButton.RoundedRed DetailsB
      {
        get
        {
          var detailsB = new BasicViewsAndStyling.SizedButton.RoundedRed
          {
            Text = "Details",
            Margin = new Thickness(5.0 * DevicePlatform.scaleFactor)
          };
          XamarinHelpers.AddButtonClick(detailsB, FuncConvert.FromAction(() => ShowDetailsPopup()));
          return detailsB;
        }
      }

      private void ShowDetailsPopup()
      {
        // The panel is built when the button is clicked, not when the row is created.
        var popup = new BasicViewsAndStyling.PaddedPopupPage(null) { Content = BuildDetailsPanel(this) };
        XamarinHelpers.PopUp.show(null, popup);
      }
    }

    internal partial class OwnedAccessV : IDisposable
    {
      /// <summary>
      /// Holds disposables that are released by Dispose.
      /// </summary>
      internal FSUtils.SimpleCD Cleanup;
      internal BasicViewsAndStyling.StripedGrid.ScrollingStripedGrid ownedAccessSsg;

      private void PopulateOwnedAccessRows(FSharpList<Model.Subscriptions.OwnedAccess> oal)
      {
        // An empty list shows only the alternate text and returns before any header or rows are
        // set.
        if (oal.Length == 0)
        {
          ownedAccessSsg.DisplayAltText("No subscriptions");
          return;
        }
        // The third column has a blank heading because it holds the Details button. Row indices
        // from ListModule.Indexed start at 0.
        ownedAccessSsg.SetHeader(ListModule.OfArray(new[] { "Course", "Type", "" }));
        foreach (Tuple<int, Model.Subscriptions.OwnedAccess> indexed in ListModule.Indexed(oal))
        {
          var rd = new OwnedAccessRow(indexed.Item2);
          ownedAccessSsg.SetRow(indexed.Item1, ListModule.OfArray(new View[] { rd.CourseL, rd.SubscribedViaL, rd.DetailsB }));
        }
      }

      void IDisposable.Dispose()
      {
        Cleanup.Dispose();
      }
    }

    internal partial class PurchasableSubscriptionRow
    {
      internal ViewModel.Subscriptions.PurchasableSubscriptionItemData ps;
      internal FSharpOption<ViewModel.Subscriptions.InAppSubscriptionVM> iasvmOpt;
      internal BasicViewsAndStyling.Labels.StandardSized CourseLabel;
      internal BasicViewsAndStyling.Labels.StandardSized PriceLabel;
      internal XamarinHelpers.MsgLabel Message;

      internal BasicViewsAndStyling.SizedButton.RoundedRed PurchaseB
      {
        get
        {
          // The button starts disabled when the item data says it is not enabled, and no click can
          // reach a handler.
          var purchaseB = new BasicViewsAndStyling.SizedButton.RoundedRed
          {
            Text = "Buy",
            Margin = new Thickness(5.0 * DevicePlatform.scaleFactor),
            IsEnabled = ps.Enabled
          };
          Model.Subscriptions.PurchasableSubscription purchasable = ps.PS;
          // Stripe items open a web page. Every other case is cast to InApp for its product id,
          // and that cast throws for any further case.
          if (purchasable is Model.Subscriptions.PurchasableSubscription.Stripe)
          {
            XamarinHelpers.AddButtonClick(purchaseB, FuncConvert.FromAction(() => OpenSubscriptionsPage()));
          }
          else
          {
            string pId = ((Model.Subscriptions.PurchasableSubscription.InApp)purchasable).productId;
            // pId and this button instance are captured when the property is read.
            XamarinHelpers.AddButtonClick(purchaseB, FuncConvert.FromAction(() => InAppPurchaseClick(purchaseB, pId)));
          }
          return purchaseB;
        }
      }

      private void OpenSubscriptionsPage()
      {
        // The status message is shown first. The launcher task is then wrapped as an async and
        // started without being awaited, so the click returns at once.
        Message.Show(FSharpResult<string, string>.NewOk("Purchasing..."), FSharpOption<double>.Some(5.0));
        FSharpAsync<Unit> launchComputation = FSharpAsync.AwaitTask(Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://www.welvilin.com/subscriptions")));
        FSharpAsync.Start(launchComputation, null);
      }

      private void InAppPurchaseClick(BasicViewsAndStyling.SizedButton.RoundedRed purchaseB, string pId)
      {
        // With no in-app view model, the click does nothing and the button stays enabled.
        if (iasvmOpt != null)
          PurchaseInAppItem(purchaseB, pId, iasvmOpt.Value);
      }

      private static void PurchaseInAppItem(BasicViewsAndStyling.SizedButton.RoundedRed purchaseB, string pId, ViewModel.Subscriptions.InAppSubscriptionVM iasvm)
      {
        FSharpAsync.Start(iasvm.PurchaseItemAsync(pId), null);
        // The button is disabled as soon as the purchase async is started, not when it completes,
        // so a second click on this button cannot start another purchase.
        purchaseB.IsEnabled = false;
      }
    }

    internal partial class PurchasableSubscriptionsV : StackLayout, IDisposable
    {
      internal FSUtils.SimpleCD Cleanup;

      private static bool IsVisibleOnDevice(ViewModel.Subscriptions.PurchasableSubscriptionItemData ps)
      {
        // Used as the filter predicate for the rows shown.
        return ps.PS.IsVisibleOnPlatform(DevicePlatform.deviceOS);
      }

      private static void PopulatePurchasableRows(ViewModel.Subscriptions.SubscriptionVM vm, BasicViewsAndStyling.StripedGrid.ScrollingStripedGrid subsSsg, BasicViewsAndStyling.Labels.Header1 title, FSharpList<ViewModel.Subscriptions.PurchasableSubscriptionItemData> psd)
      {
        // Only an empty input list hides the title and grid. If psd has two items and neither is
        // visible on this OS, both stay visible with just the header row.
        if (psd.Length == 0)
        {
          title.IsVisible = false;
          subsSsg.IsVisible = false;
          return;
        }
        title.IsVisible = true;
        subsSsg.IsVisible = true;
        subsSsg.SetHeader(ListModule.OfArray(new[] { "Course", "Price", "", "" }));
        FSharpList<ViewModel.Subscriptions.PurchasableSubscriptionItemData> visible =
          ListModule.Filter(FuncConvert.FromFunc<ViewModel.Subscriptions.PurchasableSubscriptionItemData, bool>(IsVisibleOnDevice), psd);
        // Indices come from the filtered list, so the visible rows are numbered 0, 1, 2… with no
        // gaps.
        foreach (Tuple<int, ViewModel.Subscriptions.PurchasableSubscriptionItemData> indexed in ListModule.Indexed(visible))
        {
          // Every row shares the same optional in-app view model from vm.
          var rd = new PurchasableSubscriptionRow(indexed.Item2, vm.InAppSubscriptionVMOpt);
          subsSsg.SetRow(indexed.Item1, ListModule.OfArray(new View[] { rd.CourseLabel, rd.PriceLabel, rd.PurchaseB, rd.Message }));
        }
      }

      private static void ShowConnectionsMessage(XamarinHelpers.MsgLabel inAppConnectionsMsgLbl, FSharpResult<string, string> r)
      {
        // The message display is started without awaiting, and null passes None for its optional
        // argument.
        FSharpAsync.Start(inAppConnectionsMsgLbl.ShowAsync(r, null), null);
      }

      private void BindConnectionsMessage(XamarinHelpers.MsgLabel inAppConnectionsMsgLbl, ISignal<FSharpResult<string, string>> msgData)
      {
        // The binding returned by bindUi goes into Cleanup, so disposing this view stops further
        // messages from updating the label.
        Cleanup.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<FSharpResult<string, string>>(r => ShowConnectionsMessage(inAppConnectionsMsgLbl, r)), msgData));
      }

      private static void ShowPurchaseMessage(XamarinHelpers.MsgLabel purchaseProductMsgLbl, FSharpResult<string, string> r)
      {
        FSharpAsync.Start(purchaseProductMsgLbl.ShowAsync(r, null), null);
      }

      private void BindPurchaseMessage(XamarinHelpers.MsgLabel purchaseProductMsgLbl, ISignal<FSharpResult<string, string>> msgData)
      {
        // Same pattern as the connections message: each signal value is shown on the label until
        // Cleanup is disposed.
        Cleanup.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<FSharpResult<string, string>>(r => ShowPurchaseMessage(purchaseProductMsgLbl, r)), msgData));
      }

      void IDisposable.Dispose()
      {
        Cleanup.Dispose();
      }
    }

    internal partial class SubscriptionCodeV : StackLayout
    {
      internal ServerComm.ServerComm Server;
      internal XamarinHelpers.MsgLabel msgLbl;
      internal Entry CodeEntry;

      /// <summary>
      /// The code is checked locally first. An invalid code shows its error and never reaches the
      /// server.
      /// </summary>
      internal void tryActivate()
      {
        string code = XamarinHelpers.GetEntryText(CodeEntry);
        FSharpResult<Unit, string> validity = AccessCode.AccessCode.IsValid(code);
        if (validity.IsError)
        {
          msgLbl.Show(FSharpResult<string, string>.NewError(validity.ErrorValue), null);
          return;
        }
        // Activation runs without awaiting, and the result is shown when the server replies.
        FSharpAsync.Start(ActivateSubscriptionAsync(code), null);
      }

      private FSharpAsync<Unit> ActivateSubscriptionAsync(string code)
      {
        // Delay defers the call to Server.ActivateSubscription until the async is started. Bind
        // then passes the server's Ok or Error string to ShowActivationResult.
        FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
          builder.Bind(Server.ActivateSubscription(code), FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(ShowActivationResult))));
      }

      private FSharpAsync<Unit> ShowActivationResult(FSharpResult<string, string> rsp)
      {
        // Passes Some 8.0 as the optional argument, where the purchasing message passes 5.0.
        return msgLbl.ShowAsync(rsp, FSharpOption<double>.Some(8.0));
      }

      private static void UpdateButtonEnabled(BasicViewsAndStyling.SizedButton.White button, TextChangedEventArgs args)
      {
        // The button is enabled only at 10 or more characters; for example, 9 characters disable
        // it and 10 enable it.
        button.IsEnabled = args.NewTextValue.Length >= 10;
      }
    }
  }
}
