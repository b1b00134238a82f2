/*
 * Builds the account views for access and subscriptions. OwnedAccessRow supplies the course and
 * how access was obtained for one owned access. OwnedAccessV rebuilds its striped table whenever
 * the server's list of owned accesses changes. PurchasableSubscriptionsV lists the subscriptions
 * for sale and shows messages from the store connection and from purchases. SubscriptionCodeV lets
 * the user type an access code and press Activate, and SubscribeMessage links to the account page.
 */
using System;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.Navigation;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views
{
  internal static partial class Subscription
  {
    internal partial class OwnedAccessRow
    {
      internal OwnedAccessRow(Model.Subscriptions.OwnedAccess access)
      {
        this.Access = access;
      }

      /// <summary>The course (bundle) the access is to.</summary>
      internal View CourseL => new Labels.StandardSized { Text = this.Access.AppAccessGrant.AppAccessBundle.Name };

      /// <summary>How the access was had: school, trial or subscription.</summary>
      internal View SubscribedViaL
      {
        get
        {
          // Only ViaSchool and Trial are named here. Every other kind of owned access is shown as
          // "Subscription".
          string via = this.Access is Model.Subscriptions.OwnedAccess.ViaSchool ? "School"
            : this.Access is Model.Subscriptions.OwnedAccess.Trial ? "Trial" : "Subscription";
          return new Labels.StandardSized { Text = via };
        }
      }
    }

    internal partial class OwnedAccessV
    {
      /// <summary>The table of the user's accesses, following them.</summary>
      internal OwnedAccessV()
      {
        this.Cleanup = new SimpleCD();
        this.ownedAccessSsg = new StripedGrid.ScrollingStripedGrid();
        // PopulateOwnedAccessRows runs with each new list of owned accesses. The binding is kept
        // in Cleanup.
        this.Cleanup.Add(bindUi(FuncConvert.FromAction<FSharpList<Model.Subscriptions.OwnedAccess>>(this.PopulateOwnedAccessRows), ServerComm.ServerCommData.OwnedAccesses));
      }
    }

    internal partial class PurchasableSubscriptionRow
    {
      internal PurchasableSubscriptionRow(ViewModel.Subscriptions.PurchasableSubscriptionItemData ps, FSharpOption<ViewModel.Subscriptions.InAppSubscriptionVM> iasvmOpt)
      {
        this.ps = ps;
        this.iasvmOpt = iasvmOpt;
        this.CourseLabel = new Labels.StandardSized { Text = ps.CourseName };
        this.PriceLabel = new Labels.StandardSized { Text = ps.PriceText };
        this.Message = new MsgLabel { IsVisible = false };
      }
    }

    internal partial class PurchasableSubscriptionsV
    {
      /// <summary>The subscriptions on sale, with the messages of the store and of a purchase.</summary>
      internal PurchasableSubscriptionsV(ViewModel.Subscriptions.SubscriptionVM vm)
      {
        this.Cleanup = new SimpleCD();
        var title = new Labels.Header1 { Text = "Subscriptions" };
        var subsSsg = new StripedGrid.ScrollingStripedGrid();
        var connectionsMsgL = new MsgLabel { IsVisible = false };
        var purchaseMsgL = new MsgLabel { IsVisible = false };
        // The messages sit between the title and the table. Both are hidden until a bound message
        // shows them.
        AddChildren(this, new View[] { title, connectionsMsgL, purchaseMsgL, subsSsg });
        // The rows are rebuilt from each new item list. The title is passed along with them to
        // PopulatePurchasableRows.
        this.Cleanup.Add(bindUi(FuncConvert.FromAction<FSharpList<ViewModel.Subscriptions.PurchasableSubscriptionItemData>>(psd =>
          PopulatePurchasableRows(vm, subsSsg, title, psd)), vm.PurchasableSubscriptionItemData));
        // Each message label is bound only when its data is Some. Otherwise it stays hidden for
        // good.
        if (vm.InAppConnectionMsgData != null) this.BindConnectionsMessage(connectionsMsgL, vm.InAppConnectionMsgData.Value);
        if (vm.PurchaseProductMsgData != null) this.BindPurchaseMessage(purchaseMsgL, vm.PurchaseProductMsgData.Value);
      }
    }

    internal partial class SubscriptionCodeV
    {
      /// <summary>Activates a subscription by its access code (at least 10 characters).</summary>
      internal SubscriptionCodeV(ServerComm.ServerComm server)
      {
        this.Server = server;
        this.msgLbl = new MsgLabel { IsVisible = false };
        this.CodeEntry = new Entries.Standard { Placeholder = "Access code", HorizontalOptions = LayoutOptions.FillAndExpand };
        // Activate starts disabled. After each edit, UpdateButtonEnabled decides from the entry's
        // new text whether it is enabled.
        var activateB = new SizedButton.White { Text = "Activate", IsEnabled = false };
        this.CodeEntry.TextChanged += (sender, e) => UpdateButtonEnabled(activateB, e);
        AddButtonClick(activateB, FuncConvert.FromAction(this.tryActivate));
        var row = new StackLayout { Orientation = StackOrientation.Horizontal };
        AddChildren(row, new View[] { this.CodeEntry, activateB });
        AddChildren(this, new View[] { new Labels.Header2 { Text = "Access code" }, row, this.msgLbl });
      }
    }
  }
}

namespace Views.SubscribeMessage
{
  /// <summary>Says that the content needs a subscription, with a link to the account page to get one.</summary>
  [Serializable]
  public class SubscribeMessage : StackLayout
  {
    public SubscribeMessage()
    {
      var text = new Labels.StandardSized { Text = "A subscription is needed to use this content." };
      // The link opens the Account page through the navigation view model.
      var link = new Labels.LinkLabel("Get a subscription", FuncConvert.FromAction(() => ViewModel.Navigation.goToNewPage(NavPageRecord.Account)), null);
      AddChildren(this, new View[] { text, link });
      this.Padding = new Thickness(10.0 * DevicePlatform.scaleFactor);
    }
  }
}
