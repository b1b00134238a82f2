// Stand-in for the Xamarin.Forms platform: the services Device.PlatformServices gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    internal sealed class PlatformServices : IPlatformServices
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly MainLoop loop;

        internal PlatformServices(MainLoop loop, string runtimePlatform)
        {
            this.loop = loop;
            RuntimePlatform = runtimePlatform;
        }

        public bool IsInvokeRequired => !loop.IsMainThread;

        public string RuntimePlatform { get; }

        /// <summary>
        /// The theme is always light here, whereas Xamarin.Forms on a device reports the system's
        /// light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Enqueue(action);

        /// Calls the callback on the main thread after each interval while it returns true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Enqueue(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public Ticker CreateTicker() => new FrameTicker(loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var sb = new StringBuilder(hash.Length * 2);
                foreach (var b in hash) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => NamedSize(size);

        /// Font sizes of a phone's type scale.
        internal static double NamedSize(NamedSize size)
        {
            switch (size)
            {
                case Xamarin.Forms.NamedSize.Micro: return 10;
                case Xamarin.Forms.NamedSize.Small: return 14;
                case Xamarin.Forms.NamedSize.Medium: return 17;
                case Xamarin.Forms.NamedSize.Large: return 22;
                case Xamarin.Forms.NamedSize.Body: return 16;
                case Xamarin.Forms.NamedSize.Header: return 96;
                case Xamarin.Forms.NamedSize.Title: return 24;
                case Xamarin.Forms.NamedSize.Subtitle: return 16;
                case Xamarin.Forms.NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        /// The platform has no named colours of its own.
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri.IsFile) return File.OpenRead(uri.LocalPath);
            var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new UserStore();

        /// <summary>
        /// Only writes the address to the console, whereas a Xamarin.Forms platform opens it with
        /// the device's browser or handler.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("Device: open " + uri);

        public void QuitApplication() => loop.Stop();

        /// The size a native control would ask for: its text in its font, plus the control's own
        /// padding; controls without text take their usual fixed size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text;
            double fontSize;
            Size padding;
            bool wraps = false;
            // No native control is measured here, unlike Xamarin.Forms renderers, which ask the
            // platform's control; the size is estimated from the character count instead. For
            // example, a Button with "Hello" at size 14 is 5 × 7.7 = 38.5, rounded up to 39 wide,
            // and 16.8, rounded up to 17 high. With its 32 × 24 padding that gives 71 × 41, and
            // its minimum width is min(71, 14 + 32) = 46.
            switch (view)
            {
                case Label l:
                    text = l.FormattedText != null ? SpansText(l.FormattedText) : l.Text;
                    fontSize = l.FontSize;
                    padding = Size.Zero;
                    wraps = l.LineBreakMode == LineBreakMode.WordWrap || l.LineBreakMode == LineBreakMode.CharacterWrap;
                    break;
                case Button b:
                    text = b.Text;
                    fontSize = b.FontSize;
                    padding = new Size(32, 24);
                    break;
                case Entry e:
                    text = string.IsNullOrEmpty(e.Text) ? e.Placeholder : e.Text;
                    fontSize = e.FontSize;
                    padding = new Size(16, 24);
                    break;
                case Editor ed:
                    text = string.IsNullOrEmpty(ed.Text) ? ed.Placeholder : ed.Text;
                    fontSize = ed.FontSize;
                    padding = new Size(16, 24);
                    wraps = true;
                    break;
                case SearchBar sb:
                    text = string.IsNullOrEmpty(sb.Text) ? sb.Placeholder : sb.Text;
                    fontSize = sb.FontSize;
                    padding = new Size(56, 24);
                    break;
                case Picker p:
                    text = p.SelectedItem?.ToString() ?? p.Title;
                    fontSize = p.FontSize;
                    padding = new Size(16, 24);
                    break;
                case DatePicker dp:
                    text = dp.Date.ToString(dp.Format);
                    fontSize = dp.FontSize;
                    padding = new Size(16, 24);
                    break;
                case TimePicker tp:
                    text = DateTime.Today.Add(tp.Time).ToString(tp.Format);
                    fontSize = tp.FontSize;
                    padding = new Size(16, 24);
                    break;
                case Switch _:
                    return new SizeRequest(new Size(51, 31));
                case CheckBox _:
                    return new SizeRequest(new Size(24, 24));
                case Slider _:
                    return new SizeRequest(new Size(Finite(widthConstraint, 200), 40), new Size(40, 40));
                case ProgressBar _:
                    return new SizeRequest(new Size(Finite(widthConstraint, 200), 4), new Size(4, 4));
                default:
                    return new SizeRequest(new Size(40, 40));
            }
            if (fontSize <= 0) fontSize = NamedSize(Xamarin.Forms.NamedSize.Default);
            var textSize = MeasureText(text ?? "", fontSize, wraps ? widthConstraint - padding.Width : double.PositiveInfinity);
            var size = new Size(textSize.Width + padding.Width, textSize.Height + padding.Height);
            return new SizeRequest(size, new Size(Math.Min(size.Width, fontSize + padding.Width), size.Height));
        }

        private static double Finite(double constraint, double otherwise) =>
            double.IsInfinity(constraint) || double.IsNaN(constraint) ? otherwise : constraint;

        private static string SpansText(FormattedString f)
        {
            var sb = new StringBuilder();
            foreach (var span in f.Spans) sb.Append(span.Text);
            return sb.ToString();
        }

        /// Text laid out in lines: each character about half the font size wide, each line 1.2
        /// times the font size high; a line wider than the width available wraps.
        private static Size MeasureText(string text, double fontSize, double available)
        {
            double charWidth = fontSize * 0.55, lineHeight = fontSize * 1.2;
            double width = 0;
            int lines = 0;
            foreach (var line in text.Split('\n'))
            {
                double w = line.Length * charWidth;
                if (available > charWidth && w > available)
                {
                    lines += (int)Math.Ceiling(w / available);
                    width = Math.Max(width, available);
                }
                else
                {
                    lines += 1;
                    width = Math.Max(width, w);
                }
            }
            return new Size(Math.Ceiling(width), Math.Ceiling(lines * lineHeight));
        }

        /// Animation frames: while animations run, a signal every 16 ms on the main thread.
        private sealed class FrameTicker : Ticker
        {
            private readonly MainLoop loop;
            private Timer timer;

            internal FrameTicker(MainLoop loop)
            {
                this.loop = loop;
            }

            protected override void EnableTimer()
            {
                timer?.Dispose();
                timer = new Timer(_ => loop.Enqueue(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        /// The application's own files, in a folder of the user's local data.
        private sealed class UserStore : IIsolatedStorageFile
        {
            private static readonly string root = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) is string d && d.Length > 0 ? d : Path.GetTempPath(),
                "FormsHost");

            private static string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
                Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}
