using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xamarin.Forms;

namespace Views
{
  /// <summary>What the app asks of the phone: dialogs, and messages to the device's platform.</summary>
  internal static class UtilInternal
  {
    internal static class AccessPhone
    {
      /// <summary>
      /// The update prompt (title, message, whether the update is required) on the running app's
      /// main page: true when the user goes for the update.
      /// </summary>
      internal static FSharpAsync<bool> displayUpdateDialog(string title, string message, bool requiredUpdate) =>
        AppLinking.DeepLinkHandler.UpdatePromptTupleHandler((App)Application.Current).Invoke(new Tuple<string, string, bool>(title, message, requiredUpdate));

      /// <summary>Shows the dialog on the running app's main page, on the main thread.</summary>
      internal static void displayAlert(DialogData dialogData)
      {
        var info = (DialogData.ToastfulDisplayAlertInfo)dialogData;
        Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert(info.Title, info.Message, "OK"));
      }
    }

    internal static class Actions
    {
      /// <summary>
      /// Sends the message under the key to the device's platform (through the messaging centre,
      /// from the running app), then runs onSent; if it can't be sent, runs onFailed instead.
      /// Nothing is sent until the returned async is started.
      /// </summary>
      internal static FSharpAsync<Unit> sendToDevice(string key, string message, Action onSent, Action onFailed) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => {
          try {
            MessagingCenter.Send<Application, string>(Application.Current, key, message);
          }
          catch (Exception e) {
            Log.Exception(e, "Failed to send " + key + " to the device");
            onFailed();
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          onSent();
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));
    }
  }
}
