// Stand-in for Xamarin.Essentials: only the members this app calls, answered by the Xamarin.Forms host.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using XF = Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        /// Runs the action on the host's main thread; the task ends when it has run.
        public static Task InvokeOnMainThreadAsync(Action action)
        {
            if (!XF.Device.IsInvokeRequired)
            {
                try
                {
                    action();
                    return Task.CompletedTask;
                }
                catch (Exception e)
                {
                    return Task.FromException(e);
                }
            }
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            XF.Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }

    public enum DisplayOrientation
    {
        Unknown,
        Portrait,
        Landscape
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(DisplayOrientation orientation)
        {
            Orientation = orientation;
        }

        public DisplayOrientation Orientation { get; }
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo)
        {
            DisplayInfo = displayInfo;
        }

        public DisplayInfo DisplayInfo { get; }
    }

    /// The host's screen, as Xamarin.Forms' Device.Info describes it.
    public static class DeviceDisplay
    {
        private static EventHandler<DisplayInfoChangedEventArgs> changed;
        private static XF.Internals.DeviceInfo followed;
        private static readonly object gate = new object();

        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var info = XF.Device.Info;
                return new DisplayInfo(info == null ? DisplayOrientation.Unknown : ToOrientation(info.CurrentOrientation));
            }
        }

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged
        {
            add
            {
                lock (gate)
                {
                    changed += value;
                    var info = XF.Device.Info;
                    if (followed == null && info != null)
                    {
                        followed = info;
                        info.PropertyChanged += OnDeviceInfoChanged;
                    }
                }
            }
            remove
            {
                lock (gate)
                {
                    changed -= value;
                    if (changed == null && followed != null)
                    {
                        followed.PropertyChanged -= OnDeviceInfoChanged;
                        followed = null;
                    }
                }
            }
        }

        private static void OnDeviceInfoChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(XF.Internals.DeviceInfo.CurrentOrientation)) return;
            var info = new DisplayInfo(ToOrientation(((XF.Internals.DeviceInfo)sender).CurrentOrientation));
            changed?.Invoke(null, new DisplayInfoChangedEventArgs(info));
        }

        private static DisplayOrientation ToOrientation(XF.Internals.DeviceOrientation o)
        {
            switch (o)
            {
                case XF.Internals.DeviceOrientation.Portrait:
                case XF.Internals.DeviceOrientation.PortraitUp:
                case XF.Internals.DeviceOrientation.PortraitDown:
                    return DisplayOrientation.Portrait;
                case XF.Internals.DeviceOrientation.Landscape:
                case XF.Internals.DeviceOrientation.LandscapeLeft:
                case XF.Internals.DeviceOrientation.LandscapeRight:
                    return DisplayOrientation.Landscape;
                default:
                    return DisplayOrientation.Unknown;
            }
        }
    }

    /// The kind of device, named as Xamarin.Forms' Device.Idiom names it.
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string name;

        private DeviceIdiom(string name)
        {
            this.name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        internal static DeviceIdiom Of(XF.TargetIdiom idiom) =>
            new DeviceIdiom(idiom == XF.TargetIdiom.Unsupported ? "Unknown" : idiom.ToString());

        public bool Equals(DeviceIdiom other) => string.Equals(name, other.name, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(name);

        public override string ToString() => name ?? "Unknown";

        public static bool operator ==(DeviceIdiom a, DeviceIdiom b) => a.Equals(b);

        public static bool operator !=(DeviceIdiom a, DeviceIdiom b) => !a.Equals(b);
    }

    public static class DeviceInfo
    {
        public static DeviceIdiom Idiom => DeviceIdiom.Of(XF.Device.Idiom);
    }

    /// Named by the app's `using static` lines; it calls none of its members.
    public static class Permissions
    {
    }

    /// Opens nothing here: prints each address it is asked to open.
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("Launcher: open " + uri);
            return Task.CompletedTask;
        }
    }

    /// Opens nothing here: prints each address it is asked to open.
    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("Browser: open " + uri);
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.Essentials
{
    /// What is shared: a link and the title of the share sheet.
    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
    }

    /// Shows no share sheet here: prints each request.
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine("Share: " + request.Title + " " + request.Uri);
            return Task.CompletedTask;
        }
    }
}
