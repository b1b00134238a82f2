/*
 * Starts App Center analytics and crash reporting, then hands Log three handlers: one for named
 * events with parameters, one for bare error messages and one for exceptions with a message.
 * Events go to Firebase when a service is given and always to App Center Analytics. Both error
 * handlers report through Crashes.TrackError with the device properties attached. The App_Start
 * event is logged last, after the handlers are set.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Net.Http;
using System.Net.Http.Headers;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using Firebase;

/// <summary>Analytics extensions for F# for app start, and engage</summary>
[RequireQualifiedAccessAttribute]
public static partial class Diagnostics
{
    /// <summary>Start up method for analytics. Analytics started first, then crashes
    /// Append new subscriber to "Log" dataport, have to pass analytics functions as parameters</summary>
    public static void StartDiagnostics(string appCenterSecret, FSharpOption<IFirebaseAnalyticsService> firebaseAnalytics) {
        // Limits the App Center SDK's own logging to errors.
        AppCenter.LogLevel = Microsoft.AppCenter.LogLevel.Error;
        // Analytics and Crashes are started here, before any handler below calls TrackEvent or
        // TrackError.
        AppCenter.Start(appCenterSecret, typeof(Analytics), typeof(Crashes));

        // The three functions are passed in this order: event with parameters, bare message,
        // exception with message.
        Log.Set(FSharpFunc<Tuple<string, IDictionary<string, string>>, Unit>.FromConverter(message =>
                {
                    // Runs only when the option is Some; with None the event goes to App Center
                    // alone.
                    OptionModule.Iterate<IFirebaseAnalyticsService>(
                        FSharpFunc<IFirebaseAnalyticsService, Unit>.FromConverter(fa => { fa.LogEvent(message.Item1, message.Item2); return null; }),
                        firebaseAnalytics);
                    // An empty dictionary is not sent: properties are passed as null instead.
                    if (message.Item2.Count > 0)
                    {
                        Analytics.TrackEvent(message.Item1, message.Item2);
                    }
                    else
                    {
                        Analytics.TrackEvent(message.Item1, null);
                    }
                    return null;
                }),
                FSharpFunc<string, Unit>.FromConverter(maybeMessage =>
                {
                    // A bare message is wrapped in WelviLinError so it can be reported through
                    // Crashes.TrackError, which takes an exception.
                    WelviLinError mse = new WelviLinError(maybeMessage);
                    // Only the device properties are attached here, with no "msg" entry.
                    IDictionary<string, string> extraErrorMessage2 = ExtraTopLevelOperators.CreateDictionary<string, string>(DeviceProperties(null));
                    Crashes.TrackError(mse, extraErrorMessage2, new ErrorAttachmentLog[] { });
                    return null;
                }),
                FSharpFunc<Tuple<Exception, string>, Unit>.FromConverter(exceptionMessage =>
                {
                    // Puts the caller's text under the "msg" key at the head of the device
                    // property pairs.
                    FSharpList<Tuple<string, string>> extraErrorMessage = FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("msg", exceptionMessage.Item2), DeviceProperties(null));
                    IDictionary<string, string> extraErrorMessage2 = ExtraTopLevelOperators.CreateDictionary<string, string>(extraErrorMessage);
                    Crashes.TrackError(exceptionMessage.Item1, extraErrorMessage2, new ErrorAttachmentLog[] { });
                    return null;
                }));
        // With its empty dictionary, the event handler above would pass null properties to App
        // Center.
        Log.EventWithParameters("App_Start", ExtraTopLevelOperators.CreateDictionary<string, string>(FSharpList<Tuple<string, string>>.Empty));
    }
}
