// Stand-in for the Xamarin.Forms platform: the device's screen and its system styles.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    /// The screen of the device the host acts as: a phone, or a tablet for the other idioms.
    internal sealed class ScreenInfo : DeviceInfo
    {
        private readonly Size scaled;
        private readonly double scaling;

        internal ScreenInfo(TargetIdiom idiom)
        {
            bool phone = idiom == TargetIdiom.Phone;
            scaled = phone ? new Size(360, 640) : new Size(800, 1280);
            scaling = 2.0;
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(scaled.Width * scaling, scaled.Height * scaling);

        public override Size ScaledScreenSize => scaled;

        public override double ScalingFactor => scaling;
    }

    /// The system styles a platform gives (Device.Styles), each a label style of a named size.
    internal sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            d[Device.Styles.TitleStyleKey] = LabelStyle(NamedSize.Title);
            d[Device.Styles.SubtitleStyleKey] = LabelStyle(NamedSize.Subtitle);
            d[Device.Styles.BodyStyleKey] = LabelStyle(NamedSize.Body);
            d[Device.Styles.CaptionStyleKey] = LabelStyle(NamedSize.Caption);
            d[Device.Styles.ListItemTextStyleKey] = LabelStyle(NamedSize.Default);
            d[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(NamedSize.Small);
            return d;
        }

        private static Style LabelStyle(NamedSize size)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = PlatformServices.NamedSize(size) });
            return style;
        }
    }
}
