// Stand-in for the Xamarin.Forms platform: the platform data (DevicePlatform.IPlatformData) the views ask DependencyService for.
using System.Threading.Tasks;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using Microsoft.Identity.Client;
using SkiaSharp;
using ViewModel.Typesetting;
using Xamarin.Forms;

namespace FormsHost
{
    /// What a phone's platform project tells the shared code: its OS, a display and font scale of 1
    /// (the canvas views paint at scale 1 here), no rendering event, and the system's typefaces.
    public sealed class PlatformData : DevicePlatform.IPlatformData
    {
        public PlatformType.OS Platform
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android: return PlatformType.OS.Android;
                    case Device.iOS: return PlatformType.OS.iOS;
                    case Device.macOS: return PlatformType.OS.macOS;
                    case Device.UWP: return PlatformType.OS.UWP;
                    case Device.WPF: return PlatformType.OS.WPF;
                    default: return PlatformType.OS.CrossPlatform;
                }
            }
        }

        public ISignal<double> DPIScaling { get; } = SignalModule.constant(1.0);

        public ISignal<double> FontScaling { get; } = SignalModule.constant(1.0);

        /// Phones have no per-frame rendering event.
        public FSharpOption<DevicePlatform.DotNetEventWorkaround> RenderingEvent => null;

        /// A phone prepares nothing on the client application: the sign-in runs through the
        /// authentication service the start chose (the local sign-in stand-in).
        public Task PlatformAuthAction(IPublicClientApplication p0) => Task.CompletedTask;

        /// No font files ship with the app here: the regular, italic and bold faces of the system's
        /// default family, which also stands for the symbol font.
        public Task<SKTypefaces> GetSkiaTypefacesFromAssetFont() => Task.Run(() =>
        {
            var family = SKTypeface.Default.FamilyName;
            return new SKTypefaces(SKTypeface.Default,
                SKTypeface.FromFamilyName(family, SKFontStyle.Normal) ?? SKTypeface.Default,
                SKTypeface.FromFamilyName(family, SKFontStyle.Italic) ?? SKTypeface.Default,
                SKTypeface.FromFamilyName(family, SKFontStyle.Bold) ?? SKTypeface.Default);
        });
    }
}
