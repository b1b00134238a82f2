/*
 * Filters the app's release history down to the notes that apply to one operating system.
 * allUpdatesByOS picks the Platforms flag for the given OS and maps every release through
 * PlatformNoteProjection, which uses PlatformNoteSelector to keep only the notes whose flags
 * include that platform. MultiNoteFilter then drops releases that are left with an empty note
 * list. The release data and the current version are read from App.VersionHistory on each access,
 * and release order is kept from that source.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;


[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class AppVersions {
  /// The Semantic Version of this version of the App.
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static global::System.Version currentVersion {
    get {
      // Read on every access; nothing is cached in this module.
      return (global::App.VersionHistory.CurrentVersion);
    }
  }
  
  /// <summary>
  /// Each release is a version, a date and a list of notes, where every note carries the Platforms
  /// flags it applies to.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  internal static FSharpList<Tuple<global::System.Version, global::System.DateTime, FSharpList<Tuple<global::AppVersions.Platforms, string>>>> updatesInfo {
    get {
      return (global::App.VersionHistory.Releases);
    }
  }
  
  public static FSharpList<Tuple<global::System.Version, global::System.DateTime, FSharpList<string>>> allUpdatesByOS(PlatformType.OS os) {
    global::AppVersions.Platforms osPlatforms;
    // WPFPreview shares the UWP notes, so both OS values map to the same flag.
    switch (os) {
      case PlatformType.OS.UWP:
      case PlatformType.OS.WPFPreview:
        osPlatforms = global::AppVersions.Platforms.UWP;
        break;
      case PlatformType.OS.IOS:
        osPlatforms = global::AppVersions.Platforms.IOS;
        break;
      case PlatformType.OS.Droid:
        osPlatforms = global::AppVersions.Platforms.Droid;
        break;
      case PlatformType.OS.Mac:
        osPlatforms = global::AppVersions.Platforms.Mac;
        break;
      default:
        // Any OS value without a branch above throws MatchFailureException, so a new
        // PlatformType.OS case needs a branch here before its notes can be listed.
        throw new global::Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Models\\AppVersions.fs", 144, 14);
    }
    // Projection runs before filtering so the emptiness check sees only the notes that survived
    // for this platform; both List.map and List.filter keep release order.
    return global::Microsoft.FSharp.Collections.ListModule.Filter<Tuple<global::System.Version, global::System.DateTime, FSharpList<string>>>(global::AppVersions.MultiNoteFilter.Instance, global::Microsoft.FSharp.Collections.ListModule.Map<Tuple<global::System.Version, global::System.DateTime, FSharpList<Tuple<global::AppVersions.Platforms, string>>>, Tuple<global::System.Version, global::System.DateTime, FSharpList<string>>>(new global::AppVersions.PlatformNoteProjection(osPlatforms), global::AppVersions.updatesInfo));
  }
  
  [global::System.Serializable]
  internal sealed class MultiNoteFilter : FSharpFunc<Tuple<global::System.Version, global::System.DateTime, FSharpList<string>>, bool> {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal MultiNoteFilter() {
    }
    
    public override bool Invoke(Tuple<global::System.Version, global::System.DateTime, FSharpList<string>> tupledArg) {
      FSharpList<string> notes = (tupledArg.Item3);
      // An empty F# list has a null tail, so this drops only releases with no notes left; a
      // release with a single note is kept.
      return !(notes.TailOrNull == null);
    }
    
    internal static readonly global::AppVersions.MultiNoteFilter Instance = new global::AppVersions.MultiNoteFilter();
  }
  
  [global::System.Serializable]
  internal sealed class PlatformNoteSelector : FSharpFunc<Tuple<global::AppVersions.Platforms, string>, FSharpOption<string>> {
    public global::AppVersions.Platforms osPlatforms;
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal PlatformNoteSelector(global::AppVersions.Platforms osPlatforms) {
      this.osPlatforms = osPlatforms;
    }
    
    public override FSharpOption<string> Invoke(Tuple<global::AppVersions.Platforms, string> tupledArg) {
      global::AppVersions.Platforms platforms = (tupledArg.Item1);
      string note = (tupledArg.Item2);
      // A note applies when it has every bit of the chosen platform. A note tagged UWP|Mac (9)
      // checked for Mac (8) gives 9 & 8 = 8 and is kept, while for Droid (2) it gives 0 and is
      // dropped. All (15) matches any single platform.
      if ((platforms & this.osPlatforms) == this.osPlatforms) {
        return FSharpOption<string>.Some(note);
      }
      else {
        // Null is the None value of FSharpOption, which List.choose skips.
        return null;
      }
    }
  }
  
  [global::System.Serializable]
  internal sealed class PlatformNoteProjection : FSharpFunc<Tuple<global::System.Version, global::System.DateTime, FSharpList<Tuple<global::AppVersions.Platforms, string>>>, Tuple<global::System.Version, global::System.DateTime, FSharpList<string>>> {
    public global::AppVersions.Platforms osPlatforms;
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal PlatformNoteProjection(global::AppVersions.Platforms osPlatforms) {
      this.osPlatforms = osPlatforms;
    }
    
    public override Tuple<global::System.Version, global::System.DateTime, FSharpList<string>> Invoke(Tuple<global::System.Version, global::System.DateTime, FSharpList<Tuple<global::AppVersions.Platforms, string>>> tupledArg) {
      global::System.Version version = (tupledArg.Item1);
      global::System.DateTime date = (tupledArg.Item2);
      FSharpList<Tuple<global::AppVersions.Platforms, string>> notes = (tupledArg.Item3);
      // Version and date pass through unchanged; only the note list is narrowed and stripped of
      // its flags.
      return new Tuple<global::System.Version, global::System.DateTime, FSharpList<string>>(version, date, global::Microsoft.FSharp.Collections.ListModule.Choose<Tuple<global::AppVersions.Platforms, string>, string>(new global::AppVersions.PlatformNoteSelector(this.osPlatforms), notes));
    }
  }
  
  /// <summary>
  /// Bit flags, so one note can target several platforms at once; All is the sum 1 + 2 + 4 + 8.
  /// </summary>
  [global::System.Serializable]
  [global::System.Flags]
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal enum Platforms {
    UWP = 1,
    Droid = 2,
    IOS = 4,
    Mac = 8,
    All = 15,
  }
}
