/*
 * Builds F# async computations and F# functions in C# for the app, using a few helpers over the
 * default async builder (Zero, Delay, Bind, TryWith) to chain steps. Login-state navigation picks
 * Home or Login synchronously, then starts a background sync chain without waiting for it. Link
 * handling reads the `id` query value, decodes it from base64 and CBOR and passes it to the app's
 * intent handler, showing an alert when it is missing or fails. Update prompts and store opening
 * first switch to the UI context, then show dialogs through the app's main page.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using Views;

namespace AppLinking
{
    // Asynchronous handlers the App uses for links, store updates and login prompts.
    internal static class DeepLinkHandler
    {
        private static FSharpAsyncBuilder AsyncBuilder => ExtraTopLevelOperators.DefaultAsyncBuilder;

        /// <summary>
        /// Zero is a completed Unit computation, used to end every chain below.
        /// </summary>
        private static FSharpAsync<Unit> Done => AsyncBuilder.Zero();

        /// <summary>
        /// Delay defers the body until the computation runs, so side effects and exceptions inside
        /// it happen at run time and again on every run, not when the value is built.
        /// </summary>
        private static FSharpAsync<T> Delay<T>(Func<FSharpAsync<T>> body) =>
            AsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ => body()));

        private static FSharpAsync<TResult> Then<T, TResult>(FSharpAsync<T> computation, Func<T, FSharpAsync<TResult>> next) =>
            AsyncBuilder.Bind(computation, FSharpFunc<T, FSharpAsync<TResult>>.FromConverter(x => next(x)));

        /// <summary>
        /// TryWith only catches exceptions raised while the computation runs, so anything that can
        /// throw must sit inside a Delay to reach the handler.
        /// </summary>
        private static FSharpAsync<T> Catch<T>(FSharpAsync<T> computation, Func<Exception, FSharpAsync<T>> handler) =>
            AsyncBuilder.TryWith(computation, FSharpFunc<Exception, FSharpAsync<T>>.FromConverter(ex => handler(ex)));

        // Switches to the UI context before running the given step.
        private static FSharpAsync<T> OnUiThread<T>(Func<FSharpAsync<T>> body) =>
            Then(XamarinHelpers.switchToUiCtx, _ => body());

        // ---------------
        // -- Title bar
        // ---------------
        internal static readonly FSharpFunc<double, Unit> TitlebarHeightSetter =
            FSharpFunc<double, Unit>.FromConverter(height =>
            {
                Views.BasicViewsAndStyling.PaddedPopupPage.SetUWPTitlebarHeight(height);
                // Returning null is how C# yields the F# unit value.
                return null;
            });

        /// <summary>
        /// Ignores the height and does nothing.
        /// </summary>
        internal static readonly FSharpFunc<double, Unit> NoOpHeightHandler =
            FSharpFunc<double, Unit>.FromConverter(height => null);

        // ---------------
        // -- Login & sync
        // ---------------
        // Goes to Home when logged in (Login otherwise) and then syncs in the background.
        internal static FSharpFunc<bool, Unit> LoginStateNavigation(Views.App app) =>
            FSharpFunc<bool, Unit>.FromConverter(loggedIn =>
            {
                var navPage = loggedIn ? Model.Navigation.NavPageRecord.Home : Model.Navigation.NavPageRecord.Login;
                ViewModel.Navigation.goToInitialPage(navPage);
                // Sync starts only when logged in and runs without being awaited. Passing null
                // gives None for the cancellation token, so the default token is used.
                FSharpAsync.Start(SyncAllIfRequired(app, loggedIn), null);
                return null;
            });

        /// <summary>
        /// The calls run one after the other and their results are dropped. When shouldSync is
        /// false, nothing runs.
        /// </summary>
        internal static FSharpAsync<Unit> SyncAllIfRequired(Views.App app, bool shouldSync) =>
            Delay(() => shouldSync
                ? Then(FSharpAsync.Ignore(app.sc.SyncAll()),
                       _ => Then(FSharpAsync.Ignore(app.sc.UpdateSubscriptions()),
                           __ => Then(FSharpAsync.Ignore(app.sc.GetMyInstitutionsAndUserData()), ___ => Done)))
                : Done);

        // Stores the operation to run after login and asks the user to log in.
        internal static FSharpAsync<Unit> LoginOperationStep(Views.App app, FSharpAsync<Unit> intentAction) =>
            Delay(() =>
            {
                // The action is only stored here and not run; the alert follows.
                app.sc.SetLoginOperation(FSharpOption<FSharpAsync<Unit>>.Some(intentAction));
                return OnUiThread(() => FSharpAsync.AwaitTask(app.mainPage.DisplayAlert("Login", "Please login to access this page.", "Ok")));
            });

        // ---------------
        // -- Links
        // ---------------
        // The `id` query parameter holds a base64 encoded CBOR intent.
        internal static FSharpAsync<Unit> LinkRouteStep(Views.App t, Uri uri) =>
            Delay(() =>
            {
                var queryVarMap = System.Web.HttpUtility.ParseQueryString(uri.Query);
                // A missing `id` yields null, which the check below treats the same as an empty
                // value.
                var idQuery = queryVarMap["id"];
                if (string.IsNullOrEmpty(idQuery))
                {
                    return OnUiThread(() => FSharpAsync.AwaitTask(t.mainPage.DisplayAlert("Opened with Link", "The link is not valid: " + uri, "Ok")));
                }
                var handleIntent = Delay(() =>
                {
                    // Invalid base64, malformed CBOR and failures from handleIntentAsync all throw
                    // inside this delayed body, so the Catch below turns each of them into the
                    // invalid-link alert.
                    var cbor = CBORObject.DecodeFromBytes(Convert.FromBase64String(idQuery));
                    // The intent handler's result is discarded.
                    return Then(t.handleIntentAsync(cbor), _ => Done);
                });
                return Catch(handleIntent, error => HandleInvalidLinkAsync(t, uri, error));
            });

        /// <summary>
        /// The exception is not shown or logged; only the uri appears in the message.
        /// </summary>
        internal static FSharpAsync<Unit> HandleInvalidLinkAsync(Views.App t, Uri uri, Exception error) =>
            OnUiThread(() => FSharpAsync.AwaitTask(t.mainPage.DisplayAlert("Invalid link", "The link was not recognised: " + uri, "Ok")));

        internal static FSharpAsync<Unit> AppIntentRouteStep(CBORObject cborAppIntentAction) =>
            Delay(() =>
            {
                // Nothing here catches a failed conversion, so it propagates to whoever runs this
                // step.
                var appIntentAction = Serialization.AppIntentAction.δAppIntentAction(cborAppIntentAction);
                // Posted to the main thread, so it comes after the Home page that signing in posts there.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => ViewModel.Navigation.goToNewPage(appIntentAction.Item));
                // Completes before the posted navigation has run.
                return Done;
            });

        // ---------------
        // -- Store updates
        // ---------------
        // A required update only informs the user; otherwise the user answers Yes or No.
        internal static FSharpFunc<Tuple<string, string, bool>, FSharpAsync<bool>> UpdatePromptTupleHandler(Views.App t) =>
            FSharpFunc<Tuple<string, string, bool>, FSharpAsync<bool>>.FromConverter(prompt =>
            {
                var title = prompt.Item1;
                var body = prompt.Item2;
                var requiredUpdate = prompt.Item3;
                // For example, (title, body, true) shows an Ok alert and always yields true, while
                // (title, body, false) yields true for Yes and false for No.
                return Delay(() => OnUiThread(() => requiredUpdate
                    ? Then(FSharpAsync.AwaitTask(t.mainPage.DisplayAlert(title, body, "Ok")), _ => AsyncBuilder.Return(true))
                    : FSharpAsync.AwaitTask(t.mainPage.DisplayAlert(title, body, "Yes", "No"))));
            });

        /// <summary>
        /// The Catch runs inside the UI context, so the failure alert is also shown from there.
        /// </summary>
        internal static FSharpAsync<Unit> OpenStoreOuterStep(Views.App t) =>
            Delay(() => OnUiThread(() =>
                Catch(Delay(() => FSharpAsync.AwaitTask(t.openAppInStore.Invoke())),
                      error => ShowStoreUpdateFailureAsync(t, error))));

        internal static FSharpAsync<Unit> ShowStoreUpdateFailureAsync(Views.App t, Exception error)
        {
            // Logs the error first, then falls back to telling the user to update through the
            // Store.
            Log.Exception(error, "Failed to open app in store");
            return FSharpAsync.AwaitTask(t.mainPage.DisplayAlert("New Version", "Please go to the Store to update.", "Ok"));
        }
    }
}
