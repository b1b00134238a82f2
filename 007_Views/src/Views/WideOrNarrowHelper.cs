/*
 * Holds a mutable wide-or-narrow flag and a disposable released on Dispose. The static constructor
 * sets the module's default layout mode to 0 before the type is first used.
 */
using System;
using Gjallarhorn;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Microsoft.FSharp.Core;
using Xamarin.Essentials;
using static Xamarin.Essentials.DeviceInfo;

namespace Views {
  [Serializable]
  public partial class WideOrNarrowHelper : IDisposable {
    internal static Boolean defaultIsWideValue;
    /// <summary>Set (to 2) when the module's start-up values are in place.</summary>
    internal static int initState;
    internal IMutatable<Boolean> isWide;
    internal IDisposable disp;
    void IDisposable.Dispose() { this.disp.Dispose(); }
    static WideOrNarrowHelper() { QuestionViews.WideOrNarrowModule.DefaultLayoutMode = 0; _ = QuestionViews.WideOrNarrowModule.DefaultLayoutMode; }
    }
}
