using System;

using Gjallarhorn;


using System.Threading.Tasks;
using FSUtils;

using Util;
using static Util.AsyncExtensions;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using PeterO.Cbor;

using LocalDb;

using ViewModel;
using Views.Onboarding;


namespace Views
{
  /// <summary>
  /// Application shell that owns the update-check flag, the server connection and the main page
  /// used for deep-link routing and start-up work.
  /// </summary>
  public partial class App : Xamarin.Forms.Application, IDisposable
  {
    internal Boolean performUpdateCheckOnStart;
    internal Func<Task> openAppInStore;
    internal SimpleCD cd;
    internal ServerComm.ServerComm sc;
    internal Xamarin.Forms.Page mainPage;

    protected override void OnAppLinkRequestReceived( Uri uri ) {

      // Delay defers parsing and page access until the async is started, so nothing runs on the
      // calling thread before Start.
      var handleUri = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => {
        var mainFlyoutPage = mainPage as Xamarin.Forms.FlyoutPage;
        // Where the main page is a FlyoutPage, closing the flyout lets the intent's target page
        // be seen; the main window's pages are not flyouts.
        mainFlyoutPage?.IsPresented=false;
        // The link's id query parameter holds the intent; a link that is not valid is told to the
        // user.
        return AppLinking.DeepLinkHandler.LinkRouteStep(this, uri);
      }));
      FSharpAsync.Start(handleUri, null);
    }

    protected override void OnStart() {

      // Handle when your app starts
      base.OnStart();
      // The local database is initialised before anything below reads stored flags such as
      // onboarding state.
      DbInit.init();

      // NonAppStore updates
      var respObjCallback = FSharpFunc<Tuple<string, string, bool>, FSharpAsync<bool>>.FromConverter(r => {
        var respObj = r.Item1;
        var title = r.Item2;
        var show = r.Item3;
        return UtilInternal.AccessPhone.displayUpdateDialog(respObj, title, show);
      });

      if (performUpdateCheckOnStart) {

        var restartApp = FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => {
          return UtilInternal.Actions.sendToDevice(
            "UPDATEDAPP",
            "Your app will now restart to apply the latest changes",
            () => {
            }, () => {
            });
        });

        // Started without awaiting, so start-up continues while the update check runs in the
        // background.
        FSharpAsync.Start(FSharpAsync.Ignore(ViewModel.UpdateCheck.checkForUpdates(respObjCallback,restartApp,DevicePlatform.deviceOS)), null);
      }      
  
      // No need to wait for the update check to be finished to continue, since it should be transparent for the user.

      // LocalDb Onboarding
      if(!(Dictionary.getHasSeenOnboarding()))
      {
        OnboardingV.Show();
        // The flag is saved right after showing, so onboarding appears only once even if the user
        // leaves it early.
        Dictionary.saveHasSeenOnboarding(true);
      }
    }

    internal FSharpAsync<Unit> handleIntentAsync( CBORObject cborAppIntentAction ) {

      var intentAction = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => {
        return AppLinking.DeepLinkHandler.AppIntentRouteStep(cborAppIntentAction);
      }));

      // Signed-in users skip the storage move and run the intent directly.
      if (sc.AuthStore.IsAuthenticated.Value)
        return intentAction;

      // Signed-out users need first-time storage preparation. If moving files succeeds, the intent
      // is kept to run after signing in and the user is asked to sign in; otherwise an alert is
      // shown instead.
      async Task moveFilesThenExecAsync() {
        var result = await PermanentStorageCommand.moveFiles().AsyncRun().StartAsTask();
        if(result.IsError) {
          var dialogData =
            DialogData.NewToastfulDisplayAlertInfo(
              "ERROR",
              "The app couldn't perform its initialization procedure, try closing the app manually and reopening it.");
          UtilInternal.AccessPhone.displayAlert(dialogData);
        }
        else {
          await FSharpAsync.StartAsTask(AppLinking.DeepLinkHandler.LoginOperationStep(this, intentAction), null, null);
        }
      }

      // Wrapping the task in Delay stops the file move from starting until the returned async is
      // actually run.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => {
        return FSharpAsync.AwaitTask(moveFilesThenExecAsync());
      }));
    }

    void IDisposable.Dispose( ) { cd.Dispose(); }
  }
}
