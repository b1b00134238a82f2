using System;
using Microsoft.FSharp.Control;

namespace Views.SharingContent
{
  internal static partial class ShareContent
  {
    /// <summary>
    /// The app link to a page: on the server's site, with the page as an app intent in the id
    /// query parameter (base64 of its CBOR), which is what the app's link handler reads back.
    /// </summary>
    internal static string navPageRecordAppLink(Model.Navigation.NavPageRecord npr)
    {
      var intent = Model.AppIntentAction.AppIntentAction.NewNavToPage(npr);
      string id = Convert.ToBase64String(Serialization.AppIntentAction.σAppIntentAction(intent).EncodeToBytes());
      string site = new Uri(ab.ad.ServerCommInstantiation.BaseUrl).GetLeftPart(UriPartial.Authority);
      return site + "/link?id=" + Uri.EscapeDataString(id);
    }

    /// <summary>Offers the link to the page to the device's apps (the share sheet).</summary>
    internal static void shareNavPageRecordAppLink(Model.Navigation.NavPageRecord npr)
    {
      var request = new Xamarin.Essentials.ShareTextRequest { Uri = navPageRecordAppLink(npr), Title = "Share link" };
      FSharpAsync.Start(FSharpAsync.AwaitTask(Xamarin.Essentials.Share.RequestAsync(request)), null);
    }
  }
}
