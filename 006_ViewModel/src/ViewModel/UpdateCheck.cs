/*
 * Asks a server for the newest app version and, if it is newer than the running one, shows an
 * alert that may open the app store. checkForUpdates builds a callback and a GetLatestVersionInfo
 * message and hands both to postNonAuthToServer. That method awaits SendNonAuthMessage and runs
 * the callback only on an Ok result. SendNonAuthMessage serializes the message, posts it to the
 * "/nonauth" path under a base URL, and decodes a CBOR body on HTTP 200; failures become Error
 * strings through OnContentError or OnPostError instead of escaping as exceptions. Everything is
 * built from delayed F# asyncs, so no request is sent until the returned async is run.
 */
using System;
using System.Net.Http;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Unit = Microsoft.FSharp.Core.Unit;

namespace ViewModel {
  using NonAuthResult = Microsoft.FSharp.Core.FSharpResult<Model.ApiMessage.NonAuthenticatedResponse, string>;
  using UnitResult = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>;

  public static class UpdateCheck {
    /// <summary>
    /// The outer TryWith catches exceptions from serialization, request building and SendAsync and
    /// routes them to OnPostError. The unit parameter is ignored.
    /// </summary>
    internal static FSharpAsync<NonAuthResult> SendNonAuthMessage(Model.ApiMessage.NonAuthenticatedMessage m, Unit unitVar0) => Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
      .Delay(FSharpFunc<Unit, FSharpAsync<NonAuthResult>>.FromConverter(_unitVar =>
        Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.TryWith(
          Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<NonAuthResult>>.FromConverter(_unitVar1 => {
            // Serialization runs inside the delayed body, so a serializer exception reaches the
            // outer handler instead of being thrown when the method is called.
            var byteArray = ab.ad.ServerCommInstantiation.SerializeToContent.Invoke(Serialization.Server.σNonAuthenticatedMessage(m));
            // Each Using disposes its value (content, request, response) when the async finishes
            // or fails, in reverse order of acquisition.
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
              .Using(byteArray, FSharpFunc<ByteArrayContent, FSharpAsync<NonAuthResult>>.FromConverter(_arg1 => {
                var request = new HttpRequestMessage(HttpMethod.Post, $"{ab.ad.ServerCommInstantiation.BaseUrl}/nonauth") { Content = _arg1 };
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
                  .Using(request, FSharpFunc<HttpRequestMessage, FSharpAsync<NonAuthResult>>.FromConverter(_arg2 =>
                    Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
                      .Bind(FSharpAsync.AwaitTask<HttpResponseMessage>(ab.ad.ServerCommInstantiation.Client.SendAsync(_arg2)), FSharpFunc<HttpResponseMessage, FSharpAsync<NonAuthResult>>.FromConverter(_arg3 =>
                        Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
                          .Using(_arg3, FSharpFunc<HttpResponseMessage, FSharpAsync<NonAuthResult>>.FromConverter(_arg4 => {
                            // Only status 200 counts as success. Any other code, including other
                            // 2xx codes, becomes an Error without reading the body; for example,
                            // 500 gives "Http Error: InternalServerError".
                            if (_arg4.StatusCode == System.Net.HttpStatusCode.OK) {
                              // This inner TryWith covers reading and decoding the body, so an
                              // unreadable or undecodable payload yields OnContentError's fixed
                              // message rather than reaching OnPostError.
                              return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.TryWith(
                                Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<NonAuthResult>>.FromConverter(_unitVar2 =>
                                  Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
                                    .Bind(FSharpAsync.AwaitTask<byte[]>(_arg4.Content.ReadAsByteArrayAsync()), FSharpFunc<byte[], FSharpAsync<NonAuthResult>>.FromConverter(_arg5 => {
                                      var result = Serialization.Server.δNonAuthenticatedResponse(PeterO.Cbor.CBORObject.DecodeFromBytes(_arg5));
                                      NonAuthResult ret = NonAuthResult.NewOk(result);
                                      return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ret);
                                    })))),
                                FSharpFunc<Exception, FSharpAsync<NonAuthResult>>.FromConverter(OnContentError));
                            } else {
                              var error = $"Http Error: {_arg4.StatusCode}";
                              Log.Error(error);
                              NonAuthResult ret = NonAuthResult.NewError(error);
                              return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ret);
                            }
                          }))))));
              }));
          })),
          FSharpFunc<Exception, FSharpAsync<NonAuthResult>>.FromConverter(OnPostError))));

    /// <summary>
    /// Logs the exception but returns a fixed message, so callers never see the exception text for
    /// body or decode failures.
    /// </summary>
    internal static FSharpAsync<NonAuthResult> OnContentError(Exception _arg6) {
      Log.Exception(_arg6, "Error getting content or deserializing");
      var ret = NonAuthResult.NewError("Error getting content or deserializing");
      return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ret);
    }

    /// <summary>
    /// Unlike OnContentError, this passes the exception's own message back as the Error text.
    /// </summary>
    internal static FSharpAsync<NonAuthResult> OnPostError(Exception _arg7) {
      Log.Exception(_arg7, "postNonAuthToServer failure");
      var ret = NonAuthResult.NewError(_arg7.Message);
      return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ret);
    }

    /// <summary>
    /// Turns the response result into a unit result. On Ok, action runs synchronously with the
    /// decoded response before Ok is returned. On Error, action is skipped and the string passes
    /// through unchanged.
    /// </summary>
    internal static FSharpAsync<UnitResult> postNonAuthToServer(Model.ApiMessage.NonAuthenticatedMessage m, FSharpFunc<Model.ApiMessage.NonAuthenticatedResponse, Unit> action) => Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
      .Delay(FSharpFunc<Unit, FSharpAsync<UnitResult>>.FromConverter(_unitVar => {
        // null is the F# unit value here.
        var res = UpdateCheck.SendNonAuthMessage(m, null);
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
          .Bind(res, FSharpFunc<NonAuthResult, FSharpAsync<UnitResult>>.FromConverter(result => {
            UnitResult ret;
            if (result.IsOk) {
              var naResponse = result.ResultValue;
              action.Invoke(naResponse);
              ret = UnitResult.NewOk(null);
            } else {
              ret = UnitResult.NewError(result.ErrorValue);
            }
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ret);
          }));
      }));

    /// <summary>
    /// The returned result only reports whether the request itself succeeded. An Error carried
    /// inside a successful response still gives Ok, because action just logs it.
    /// </summary>
    public static FSharpAsync<UnitResult> checkForUpdates(FSharpFunc<Tuple<string, string, bool>, FSharpAsync<bool>> displayAlert, FSharpFunc<Unit, FSharpAsync<Unit>> openAppInStore, PlatformType.OS platform) {
      var action = FSharpFunc<Model.ApiMessage.NonAuthenticatedResponse, Unit>.FromConverter(arg00 => {
        // A server-reported Error is logged, and no alert is shown.
        if (arg00 is Model.ApiMessage.NonAuthenticatedResponse.Error) {
          var error = ((Model.ApiMessage.NonAuthenticatedResponse.Error)arg00).Item;
          Log.Error($"Unable to check for updates. Error: {error}");
          return null;
        }
        // Any case other than Error is handled as LatestVersionInfo.
        var version = (Model.ApiMessage.NonAuthenticatedResponse.LatestVersionInfo)arg00;
        bool requiredUpgrade = version.requiredUpgrade;
        var latestVersion = version.latestVersion;
        // Compares System.Version values component by component. For example, current 1.2.0
        // against latest 1.10.0 counts as an update, since 2 < 10. An equal or newer current
        // version does nothing.
        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<System.Version>(AppVersions.currentVersion, latestVersion)) {
          var c = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_unitVar => {
            // requiredUpgrade selects the message text and is also passed as the tuple's third
            // item. The bool the alert returns decides whether the store opens.
            var doUpdate = displayAlert.Invoke(new Tuple<string, string, bool>("New Version",
              $"There is a new version of this app available. {(requiredUpgrade ? "This is a required upgrade to maintain full functionality. A store link will open now; please upgrade from there." : "Would you like to update now?")}",
              requiredUpgrade));
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
              .Bind(doUpdate, FSharpFunc<bool, FSharpAsync<Unit>>.FromConverter(_arg3 => {
                if (_arg3) {
                  return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder
                    .Bind(openAppInStore.Invoke(null), FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg2 =>
                      Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Return<Unit>(null)));
                } else {
                  // Declining the alert ends the flow with no further action.
                  return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
              }));
          }));
          // The alert flow is started separately and action returns at once. So checkForUpdates'
          // result can complete before the user answers, and failures in the alert flow are not
          // reported through that result.
          FSharpAsync.Start(c, null);
          return null;
        } else {
          return null;
        }
      });
      // The request carries both the running version and the platform.
      return UpdateCheck.postNonAuthToServer(Model.ApiMessage.NonAuthenticatedMessage.NewGetLatestVersionInfo(AppVersions.currentVersion, platform), action);
    }
  }
}
