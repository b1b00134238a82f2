// Stand-in for the App Center SDK: only the members this app calls; it records and prints what it is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public enum LogLevel
    {
        Info,
        Error
    }

    public static class AppCenter
    {
        private static readonly object gate = new object();
        private static readonly HashSet<Type> started = new HashSet<Type>();

        /// Messages below this level are not printed.
        public static LogLevel LogLevel { get; set; } = LogLevel.Info;

        internal static string UserId { get; private set; }

        /// Starts the given services (Analytics, Crashes) for the app with this secret.
        public static void Start(string appSecret, params Type[] services)
        {
            lock (gate)
            {
                foreach (var s in services) started.Add(s);
            }
            Print(LogLevel.Info, "started " + string.Join(", ", services.Select(s => s.Name)));
        }

        public static void SetUserId(string userId)
        {
            UserId = userId;
            Print(LogLevel.Info, "user id " + userId);
        }

        internal static bool IsStarted(Type service)
        {
            lock (gate) return started.Contains(service);
        }

        internal static void Print(LogLevel level, string message)
        {
            if (level >= LogLevel) Console.WriteLine("AppCenter: " + message);
        }

        internal static string Show(IDictionary<string, string> properties) =>
            properties == null || properties.Count == 0 ? "" : " {" + string.Join(", ", properties.Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public sealed class TrackedEvent
    {
        internal TrackedEvent(string name, IDictionary<string, string> properties, string userId)
        {
            Name = name;
            Properties = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
            UserId = userId;
        }

        public string Name { get; }
        public IReadOnlyDictionary<string, string> Properties { get; }
        public string UserId { get; }
    }

    public static class Analytics
    {
        private static readonly List<TrackedEvent> events = new List<TrackedEvent>();

        /// The events tracked since Analytics was started.
        public static IReadOnlyList<TrackedEvent> Events { get { lock (events) return events.ToArray(); } }

        /// Recorded only once Analytics has been started.
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Analytics))) return;
            lock (events) events.Add(new TrackedEvent(name, properties, AppCenter.UserId));
            AppCenter.Print(LogLevel.Info, "event " + name + AppCenter.Show(properties));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// A file sent along with an error report.
    public class ErrorAttachmentLog
    {
    }

    public sealed class TrackedError
    {
        internal TrackedError(Exception exception, IDictionary<string, string> properties, ErrorAttachmentLog[] attachments, string userId)
        {
            Exception = exception;
            Properties = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
            Attachments = attachments ?? new ErrorAttachmentLog[0];
            UserId = userId;
        }

        public Exception Exception { get; }
        public IReadOnlyDictionary<string, string> Properties { get; }
        public IReadOnlyList<ErrorAttachmentLog> Attachments { get; }
        public string UserId { get; }
    }

    public static class Crashes
    {
        private static readonly List<TrackedError> errors = new List<TrackedError>();

        /// The errors tracked since Crashes was started.
        public static IReadOnlyList<TrackedError> Errors { get { lock (errors) return errors.ToArray(); } }

        /// Recorded only once Crashes has been started.
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            if (!AppCenter.IsStarted(typeof(Crashes))) return;
            lock (errors) errors.Add(new TrackedError(exception, properties, attachments, AppCenter.UserId));
            AppCenter.Print(LogLevel.Error, "error " + exception.GetType().Name + ": " + exception.Message + AppCenter.Show(properties));
        }
    }
}
