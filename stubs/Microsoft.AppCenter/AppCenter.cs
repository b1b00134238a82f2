// Stand-in for the App Center SDK: only the members this app calls; it prints what it is sent.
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
    public static class Analytics
    {
        /// Printed only once Analytics has been started.
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Analytics))) return;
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

    public static class Crashes
    {
        /// Printed only once Crashes has been started.
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            if (!AppCenter.IsStarted(typeof(Crashes))) return;
            AppCenter.Print(LogLevel.Error, "error " + exception.GetType().Name + ": " + exception.Message + AppCenter.Show(properties));
        }
    }
}
