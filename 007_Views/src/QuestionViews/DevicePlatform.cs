/// <summary>
/// Gives cross-platform view code one place to read platform facts: the OS, the device type, DPI
/// and font scaling signals, an optional rendering event, an authentication action, Skia typefaces,
/// font names, a UI scale factor and a phone-portrait flag. Every property here is a plain getter
/// over a readonly field of PlatformState. PlatformState's static constructor fills all of those
/// fields once, on first access, from an IPlatformData implementation fetched from the
/// Xamarin.Forms DependencyService. Later steps in that constructor read earlier results back
/// through these properties, so the order of its assignments matters. The nested sealed classes are
/// small F# function objects that turn the platform object, the display-changed event and typeface
/// loading into function values used during that setup.
/// </summary>
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class DevicePlatform
{
  /// <summary>
  /// Function object given to the lazy typeface container. When the container is first forced, it
  /// blocks on the load task started at initialization and returns that task's result, so a failed
  /// load shows up there as an exception.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SkiaTypefacesLoader : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::ViewModel.Typesetting.SKTypefaces>
  {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal SkiaTypefacesLoader()
    {
    }
    
    public override global::ViewModel.Typesetting.SKTypefaces Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
    {
      return global::DevicePlatform.skiaTypefacesInternal.Result;
    }
    
    internal static readonly global::DevicePlatform.SkiaTypefacesLoader Instance = new global::DevicePlatform.SkiaTypefacesLoader();
  }
  
  /// <summary>
  /// Wraps IPlatformData.PlatformAuthAction as an F# function value. Each call reads platformData
  /// again, forwards the client application and returns the platform's task unchanged.
  /// </summary>
  [global::System.Serializable]
  internal sealed class PlatformAuthActionFunc : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.Identity.Client.IPublicClientApplication, global::System.Threading.Tasks.Task>
  {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal PlatformAuthActionFunc()
    {
    }
    
    public override global::System.Threading.Tasks.Task Invoke(global::Microsoft.Identity.Client.IPublicClientApplication arg00)
    {
      return global::DevicePlatform.platformData.PlatformAuthAction(arg00);
    }
    
    internal static readonly global::DevicePlatform.PlatformAuthActionFunc Instance = new global::DevicePlatform.PlatformAuthActionFunc();
  }
  
  /// <summary>
  /// Add half of the display-changed event bridge: it attaches the handler it is given to
  /// DeviceDisplay.MainDisplayInfoChanged.
  /// </summary>
  [global::System.Serializable]
  internal sealed class MainDisplayInfoSubscriber : global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventHandler<global::Xamarin.Essentials.DisplayInfoChangedEventArgs>, global::Microsoft.FSharp.Core.Unit>
  {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal MainDisplayInfoSubscriber()
    {
    }
    
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventHandler<global::Xamarin.Essentials.DisplayInfoChangedEventArgs> eventDelegate)
    {
      global::Xamarin.Essentials.DeviceDisplay.MainDisplayInfoChanged += eventDelegate;
      // null is the runtime value of F# unit.
      return null;
    }
    
    internal static readonly global::DevicePlatform.MainDisplayInfoSubscriber Instance = new global::DevicePlatform.MainDisplayInfoSubscriber();
  }
  
  /// <summary>
  /// Remove half, paired with the subscriber. It detaches by delegate identity, so it must receive
  /// the same handler instance that was attached.
  /// </summary>
  [global::System.Serializable]
  internal sealed class MainDisplayInfoUnsubscriber : global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventHandler<global::Xamarin.Essentials.DisplayInfoChangedEventArgs>, global::Microsoft.FSharp.Core.Unit>
  {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal MainDisplayInfoUnsubscriber()
    {
    }
    
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventHandler<global::Xamarin.Essentials.DisplayInfoChangedEventArgs> eventDelegate)
    {
      global::Xamarin.Essentials.DeviceDisplay.MainDisplayInfoChanged -= eventDelegate;
      return null;
    }
    
    internal static readonly global::DevicePlatform.MainDisplayInfoUnsubscriber Instance = new global::DevicePlatform.MainDisplayInfoUnsubscriber();
  }
  
  /// <summary>
  /// Captures an F# curried callback that takes the sender and then the event args, so the callback
  /// can be bound as an EventHandler method.
  /// </summary>
  [global::System.Serializable]
  internal sealed class EventHandlerAdapter
  {
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::Xamarin.Essentials.DisplayInfoChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
    public EventHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::Xamarin.Essentials.DisplayInfoChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)
    {
      this.callback = callback;
    }
    
    internal void Invoke(object delegateArg0, global::Xamarin.Essentials.DisplayInfoChangedEventArgs delegateArg1)
    {
      // InvokeFast applies both arguments in one call, instead of applying the sender first and
      // then calling the function that returns.
      global::Microsoft.FSharp.Core.FSharpFunc<object, global::Xamarin.Essentials.DisplayInfoChangedEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(callback, delegateArg0, delegateArg1);
    }
  }
  
  /// <summary>
  /// Third piece of the event bridge. It turns the curried callback into an EventHandler delegate
  /// bound to a new adapter, which the subscriber and unsubscriber then attach and detach.
  /// </summary>
  [global::System.Serializable]
  internal sealed class EventHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::Xamarin.Essentials.DisplayInfoChangedEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.EventHandler<global::Xamarin.Essentials.DisplayInfoChangedEventArgs>>
  {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal EventHandlerFactory()
    {
    }
    
    public override global::System.EventHandler<global::Xamarin.Essentials.DisplayInfoChangedEventArgs> Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::Xamarin.Essentials.DisplayInfoChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)
    {
      return new global::System.EventHandler<global::Xamarin.Essentials.DisplayInfoChangedEventArgs>(new global::DevicePlatform.EventHandlerAdapter(callback).Invoke);
    }
    
    internal static readonly global::DevicePlatform.EventHandlerFactory Instance = new global::DevicePlatform.EventHandlerFactory();
  }
  
  /// <summary>
  /// Runs on each main display change and rewrites the portrait flag from the new orientation.
  /// </summary>
  [global::System.Serializable]
  internal sealed class OrientationChangedHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::Xamarin.Essentials.DisplayInfoChangedEventArgs, global::Microsoft.FSharp.Core.Unit>
  {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal OrientationChangedHandler()
    {
    }
    
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Xamarin.Essentials.DisplayInfoChangedEventArgs e)
    {
      global::Xamarin.Essentials.DisplayOrientation orientation;
      global::Xamarin.Essentials.DisplayInfo displayInfo = e.DisplayInfo;
      orientation = displayInfo.Orientation;
      // Only Portrait gives true; Landscape, Square and Unknown all give false. For example,
      // turning a phone sideways reports Landscape and sets the flag to false.
      global::DevicePlatform.isPhoneInPortraitOrientation.Value = orientation == global::Xamarin.Essentials.DisplayOrientation.Portrait;
      return null;
    }
    
    internal static readonly global::DevicePlatform.OrientationChangedHandler Instance = new global::DevicePlatform.OrientationChangedHandler();
  }
  
  /// <summary>
  /// Internal access to the registered platform object. Reading this, or any other property here,
  /// touches PlatformState and so runs its static constructor on first use.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  internal static global::DevicePlatform.IPlatformData platformData
  {
    get
    {
      return global::QuestionViews.PlatformState.PlatformData;
    }
  }
  
  /// <summary>Get the device platform we are on.</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static global::PlatformType.OS deviceOS
  {
    get
    {
      return global::QuestionViews.PlatformState.DeviceOS;
    }
  }
  
  /// <summary>Hack to wire .net events that are not supported by the xamarin bindings.</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static global::Microsoft.FSharp.Core.FSharpOption<global::DevicePlatform.DotNetEventWorkaround> renderingEvent
  {
    get
    {
      return global::QuestionViews.PlatformState.RenderingEventOption;
    }
  }
  
  /// <summary>Signal with DPI scaling information.</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static global::Gjallarhorn.ISignal<double> dpiScaling
  {
    get
    {
      return global::QuestionViews.PlatformState.DpiScalingSignal;
    }
  }
  
  /// <summary>
  /// Skia typefaces loaded by the implementation on each platform into a lazy container
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static global::System.Lazy<global::ViewModel.Typesetting.SKTypefaces> skiaTypefaces
  {
    // Forcing Value blocks the calling thread until the startup load task finishes; later reads
    // return the cached typefaces.
    get
    {
      return global::QuestionViews.PlatformState.SkiaTypefacesLazy;
    }
  }
  
  /// <summary>
  /// The load task itself, started during initialization. Awaiting it gives the same typefaces as
  /// the lazy container without blocking a thread.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  internal static global::System.Threading.Tasks.Task<global::ViewModel.Typesetting.SKTypefaces> skiaTypefacesInternal
  {
    get
    {
      return global::QuestionViews.PlatformState.SkiaTypefacesTask;
    }
  }
  
  /// <summary>Signal with (de)DPI font scaling information.</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static global::Gjallarhorn.ISignal<double> fontScaling
  {
    get
    {
      return global::QuestionViews.PlatformState.FontScalingSignal;
    }
  }
  
  /// <summary>Get the action for platform authentication.</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.Identity.Client.IPublicClientApplication, global::System.Threading.Tasks.Task> platformAuthAction
  {
    get
    {
      return global::QuestionViews.PlatformState.PlatformAuthHandler;
    }
  }
  
  /// <summary>FontElloFont decorates with shortened name</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static string SymbolFont
  {
    // A per-OS string for the icon font. On Android it is "Assets/fontello.ttf#fontello": the file
    // path, then the family name after the hash.
    get
    {
      return global::QuestionViews.PlatformState.SymbolFontPath;
    }
  }
  
  /// <summary>Regular, Bold and Italic font name needed to Style the fonts</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  internal static global::System.Tuple<string, string, string> fonts
  {
    // Ordered Regular, Bold, Italic as Item1, Item2 and Item3; each of the three FontOS properties
    // below picks one slot.
    get
    {
      return global::QuestionViews.PlatformState.FontFamilyNames;
    }
  }
  
  /// <summary>FontOSItalic fonts decorates with shortened name</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static string FontOSItalic
  {
    get
    {
      return global::QuestionViews.PlatformState.FontOSItalicName;
    }
  }
  
  /// <summary>FontOSBold fonts decorates with shortened name</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static string FontOSBold
  {
    get
    {
      return global::QuestionViews.PlatformState.FontOSBoldName;
    }
  }
  
  /// <summary>FontOS fonts </summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static string FontOS
  {
    get
    {
      return global::QuestionViews.PlatformState.FontOSName;
    }
  }
  
  /// <summary>
  /// Get the device type, phone or tablet, of the platform.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static global::PlatformType.DeviceType deviceType
  {
    get
    {
      return global::QuestionViews.PlatformState.DeviceTypeValue;
    }
  }
  /// <summary>
  /// Starts false and is updated only on devices whose Xamarin.Essentials idiom is Phone; on any
  /// other device it stays false. It is writable, so code outside this module can also change
  /// Value.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static global::Gjallarhorn.IMutatable<bool> isPhoneInPortraitOrientation
  {
    get
    {
      return global::QuestionViews.PlatformState.IsPhoneInPortraitOrientationMutable;
    }
  }
  
  /// <summary>Helper to be able to set size of lines</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static double scaleFactor
  {
    // Chosen by device type: 0.7 for phone, 1.0 for tablet and desktop, 0.75 for TV. Sizes
    // elsewhere multiply by it; a 40-unit button becomes 28 on a phone.
    get
    {
      return global::QuestionViews.PlatformState.ScaleFactorValue;
    }
  }
  
  /// <summary>
  /// The same factor converted to float32 for callers that work in single precision.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static float scaleFactorF
  {
    get
    {
      return global::QuestionViews.PlatformState.ScaleFactorFloatValue;
    }
  }
  
  /// <summary>Helper class wrapping events.  We can't use F# events outside F#.</summary>
  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class DotNetEventWorkaround
  {
    /// <summary>
    /// Pair of actions for attaching and detaching an object-typed handler on a platform event.
    /// They are internal, so only this assembly can set or call them.
    /// </summary>
    internal global::System.Action<global::System.EventHandler<object>> unsubscribe;
    internal global::System.Action<global::System.EventHandler<object>> subscribe;
  }
  
  /// <summary>Interface for platform-specfic data needed by our cross platform code.</summary>
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface IPlatformData
  {
    /// The platform this lib loaded in
    global::PlatformType.OS Platform
    {
      // Read once at startup; every per-OS font choice in PlatformState switches on it.
      get;
    }
    
    /// Signal with raw (non-scaled) DPI information.
    global::Gjallarhorn.ISignal<double> DPIScaling
    {
      get;
    }
    
    /// Signal with raw (non-scaled) font sizing information.
    global::Gjallarhorn.ISignal<double> FontScaling
    {
      get;
    }
    
    /// The event the platform system uses for rendering.  Set to null if it does not exist.  
    global::Microsoft.FSharp.Core.FSharpOption<global::DevicePlatform.DotNetEventWorkaround> RenderingEvent
    {
      get;
    }
    
    /// <summary>
    /// Forwarded unchanged by platformAuthAction through PlatformAuthActionFunc.
    /// </summary>
    global::System.Threading.Tasks.Task PlatformAuthAction(global::Microsoft.Identity.Client.IPublicClientApplication p0);
    
    /// Read the font fallback from embedded assets and turn into typefaces with a fallback chain.
    global::System.Threading.Tasks.Task<global::ViewModel.Typesetting.SKTypefaces> GetSkiaTypefacesFromAssetFont();
  }
}

namespace QuestionViews
{
  /// <summary>
  /// Backing store for every DevicePlatform property. All fields are readonly and are set exactly
  /// once by the static constructor below.
  /// </summary>
  internal static class PlatformState
  {
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::DevicePlatform.IPlatformData PlatformData;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::PlatformType.OS DeviceOS;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Microsoft.FSharp.Core.FSharpOption<global::DevicePlatform.DotNetEventWorkaround> RenderingEventOption;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Gjallarhorn.ISignal<double> DpiScalingSignal;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::System.Lazy<global::ViewModel.Typesetting.SKTypefaces> SkiaTypefacesLazy;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::System.Threading.Tasks.Task<global::ViewModel.Typesetting.SKTypefaces> SkiaTypefacesTask;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Gjallarhorn.ISignal<double> FontScalingSignal;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.Identity.Client.IPublicClientApplication, global::System.Threading.Tasks.Task> PlatformAuthHandler;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly string SymbolFontPath;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::System.Tuple<string, string, string> FontFamilyNames;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly string FontOSItalicName;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly string FontOSBoldName;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly string FontOSName;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::PlatformType.DeviceType DeviceTypeValue;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Gjallarhorn.IMutatable<bool> IsPhoneInPortraitOrientationMutable;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly double ScaleFactorValue;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly float ScaleFactorFloatValue;
    /// <summary>
    /// Runs on first access to any field, which happens the first time any DevicePlatform property
    /// is read. If any step throws, the type stays uninitialized and every later access throws
    /// TypeInitializationException.
    /// </summary>
    static PlatformState()
    {
      global::DevicePlatform.IPlatformData platformData;
      // The platform project must have registered an IPlatformData implementation before this
      // runs, because every later step calls through it.
      platformData = (global::Xamarin.Forms.DependencyService.Get<global::DevicePlatform.IPlatformData>(global::Xamarin.Forms.DependencyFetchTarget.GlobalInstance));
      // Assigned first because DevicePlatform.platformData reads this field, and each following
      // step goes through that property.
      PlatformData = platformData;
      global::PlatformType.OS deviceOS;
      deviceOS = (global::DevicePlatform.platformData.Platform);
      DeviceOS = deviceOS;
      global::Microsoft.FSharp.Core.FSharpOption<global::DevicePlatform.DotNetEventWorkaround> renderingEvent;
      renderingEvent = (global::DevicePlatform.platformData.RenderingEvent);
      RenderingEventOption = renderingEvent;
      global::Gjallarhorn.ISignal<double> dpiScaling;
      dpiScaling = (global::DevicePlatform.platformData.DPIScaling);
      DpiScalingSignal = dpiScaling;
      global::System.Threading.Tasks.Task<global::ViewModel.Typesetting.SKTypefaces> typefacesTask;
      // Calls the loader here, at initialization, rather than when typefaces are first needed; the
      // lazy value created next only waits on the task it returns.
      typefacesTask = (global::DevicePlatform.platformData.GetSkiaTypefacesFromAssetFont());
      SkiaTypefacesTask = typefacesTask;
      global::System.Lazy<global::ViewModel.Typesetting.SKTypefaces> typefacesLazy;
      // The lazy wraps SkiaTypefacesLoader, which reads SkiaTypefacesTask, so this must come after
      // the task is stored.
      typefacesLazy = (global::Microsoft.FSharp.Control.LazyExtensions.Create<global::ViewModel.Typesetting.SKTypefaces>(global::DevicePlatform.SkiaTypefacesLoader.Instance));
      SkiaTypefacesLazy = typefacesLazy;
      global::Gjallarhorn.ISignal<double> fontScaling;
      fontScaling = (global::DevicePlatform.platformData.FontScaling);
      FontScalingSignal = fontScaling;
      global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.Identity.Client.IPublicClientApplication, global::System.Threading.Tasks.Task> authAction;
      authAction = (global::DevicePlatform.PlatformAuthActionFunc.Instance);
      PlatformAuthHandler = authAction;
      string symbolFont;
      // Reads the deviceOS stored above. Any OS value outside these five cases throws
      // MatchFailureException and aborts initialization.
      switch (global::DevicePlatform.deviceOS)
      {
        case global::PlatformType.OS.Android: 
          symbolFont = ("Assets/fontello.ttf#fontello");
          break;
        case global::PlatformType.OS.iOS: 
          symbolFont = ("fontello");
          break;
        case global::PlatformType.OS.UWP: 
          symbolFont = ("fontello.ttf#fontello");
          break;
        case global::PlatformType.OS.CrossPlatform: 
          symbolFont = ("fontello");
          break;
        case global::PlatformType.OS.WPF: 
          symbolFont = ("fontello.ttf#fontello");
          break;
        default:
          throw new global::Microsoft.FSharp.Core.MatchFailureException(@"D:\a\1\s\XFViews\BasicComponents\DevicePlatform.fs", 55, 10);
      }
      SymbolFontPath = symbolFont;
      global::System.Tuple<string, string, string> fonts;
      // Same OS split for the Open Sans faces. On Android, Item1 is built as
      // "Assets/OpenSans-Regular.ttf#Open Sans"; on iOS it is just "OpenSans-Regular".
      switch (global::DevicePlatform.deviceOS)
      {
        case global::PlatformType.OS.Android: 
          fonts = (global::System.Tuple.Create<string, string, string>(@"Assets/" + "OpenSans-Regular" + @".ttf#Open Sans", @"Assets/" + "OpenSans-Bold" + @".ttf#Open Sans", @"Assets/" + "OpenSans-Italic" + @".ttf#Open Sans"));
          break;
        case global::PlatformType.OS.iOS: 
          fonts = (global::System.Tuple.Create<string, string, string>("OpenSans-Regular", "OpenSans-Bold", "OpenSans-Italic"));
          break;
        case global::PlatformType.OS.UWP: 
          fonts = (global::System.Tuple.Create<string, string, string>("OpenSans-Regular" + @".ttf#Open Sans", "OpenSans-Bold" + @".ttf#Open Sans", "OpenSans-Italic" + @".ttf#Open Sans"));
          break;
        case global::PlatformType.OS.CrossPlatform: 
          fonts = (global::System.Tuple.Create<string, string, string>("OpenSans-Regular", "OpenSans-Bold", "OpenSans-Italic"));
          break;
        case global::PlatformType.OS.WPF: 
          fonts = (global::System.Tuple.Create<string, string, string>("OpenSans-Regular" + @".ttf#Open Sans", "OpenSans-Bold" + @".ttf#Open Sans", "OpenSans-Italic" + @".ttf#Open Sans"));
          break;
        default:
          throw new global::Microsoft.FSharp.Core.MatchFailureException(@"D:\a\1\s\XFViews\BasicComponents\DevicePlatform.fs", 62, 10);
      }
      FontFamilyNames = fonts;
      string italicFont;
      // Reads back through DevicePlatform.fonts, so FontFamilyNames must already be set; Item3 is
      // the italic slot.
      italicFont = (global::DevicePlatform.fonts.Item3);
      FontOSItalicName = italicFont;
      string boldFont;
      boldFont = (global::DevicePlatform.fonts.Item2);
      FontOSBoldName = boldFont;
      string regularFont;
      regularFont = (global::DevicePlatform.fonts.Item1);
      FontOSName = regularFont;
      global::PlatformType.DeviceType deviceType;
      // Desktop counts as a tablet, which sets the scale factor below; Unsupported and Watch
      // stop start-up with an exception.
      switch (global::Xamarin.Forms.Device.Idiom)
      {
        case global::Xamarin.Forms.TargetIdiom.Unsupported: 
          throw new global::System.Exception("Unsupported device type");
        case global::Xamarin.Forms.TargetIdiom.Phone: 
          deviceType = (global::PlatformType.DeviceType.phone);
          break;
        case global::Xamarin.Forms.TargetIdiom.Tablet: 
          deviceType = (global::PlatformType.DeviceType.tablet);
          break;
        case global::Xamarin.Forms.TargetIdiom.Desktop: 
          deviceType = (global::PlatformType.DeviceType.tablet);
          break;
        case global::Xamarin.Forms.TargetIdiom.TV: 
          deviceType = (global::PlatformType.DeviceType.tv);
          break;
        case global::Xamarin.Forms.TargetIdiom.Watch: 
          throw new global::System.Exception("Watches not supported");
        default:
          throw new global::Microsoft.FSharp.Core.MatchFailureException(@"D:\a\1\s\XFViews\BasicComponents\DevicePlatform.fs", 72, 10);
      }
      DeviceTypeValue = deviceType;
      global::Gjallarhorn.IMutatable<bool> isPortrait;
      // Defaults to false, which it keeps on non-phone devices and until the phone check below
      // sets the real value.
      isPortrait = (new global::Gjallarhorn.Internal.Mutable<bool>(false));
      IsPhoneInPortraitOrientationMutable = isPortrait;
      // Uses the Xamarin.Essentials idiom, which is separate from the Xamarin.Forms idiom that
      // chose deviceType above.
      if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Xamarin.Essentials.DeviceIdiom>(global::Xamarin.Essentials.DeviceInfo.Idiom, global::Xamarin.Essentials.DeviceIdiom.Phone))
      {
        global::Xamarin.Essentials.DisplayOrientation orientation;
        global::Xamarin.Essentials.DisplayInfo displayInfo = global::Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
        orientation = displayInfo.Orientation;
        // Sets the starting value now, because the change event only fires on later display
        // changes.
        global::DevicePlatform.isPhoneInPortraitOrientation.Value = orientation == global::Xamarin.Essentials.DisplayOrientation.Portrait;
        // Builds an event from the subscriber, the unsubscriber and the handler factory, then adds
        // OrientationChangedHandler. Observable.add keeps no handle, so this subscription stays
        // attached for the rest of the process.
        global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable<global::Xamarin.Essentials.DisplayInfoChangedEventArgs>(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.EventHandler<global::Xamarin.Essentials.DisplayInfoChangedEventArgs>, global::Xamarin.Essentials.DisplayInfoChangedEventArgs>(global::DevicePlatform.MainDisplayInfoSubscriber.Instance, global::DevicePlatform.MainDisplayInfoUnsubscriber.Instance, global::DevicePlatform.EventHandlerFactory.Instance), global::DevicePlatform.OrientationChangedHandler.Instance);
      }
      double scaleFactor;
      // Reads the deviceType stored above, so Desktop gets tablet's 1.0.
      switch (global::DevicePlatform.deviceType)
      {
        case global::PlatformType.DeviceType.phone: 
          scaleFactor = (0.7);
          break;
        case global::PlatformType.DeviceType.tablet: 
          scaleFactor = (1.0);
          break;
        case global::PlatformType.DeviceType.tv: 
          scaleFactor = (0.75);
          break;
        default:
          throw new global::Microsoft.FSharp.Core.MatchFailureException(@"D:\a\1\s\XFViews\BasicComponents\DevicePlatform.fs", 93, 10);
      }
      ScaleFactorValue = scaleFactor;
      float scaleFactorFloat;
      // For example, on a phone 0.7 becomes the float32 value 0.7f.
      scaleFactorFloat = (global::FSUtils.Measure.toFloat32(global::DevicePlatform.scaleFactor));
      ScaleFactorFloatValue = scaleFactorFloat;
    }
  }
}
