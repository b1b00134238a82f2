using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

/// <summary>
/// The app's log. Every entry is kept in Entries and written to standard error. Set installs
/// handlers that also receive events, errors and exceptions (the app's analytics and crash
/// reporting); until then only the local log is written.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class Log {
    static readonly object gate = new object();
    static readonly List<string> entries = new List<string>();
    static FSharpFunc<Tuple<string, IDictionary<string, string>>, Unit> eventHandler;
    static FSharpFunc<string, Unit> errorHandler;
    static FSharpFunc<Tuple<Exception, string>, Unit> exceptionHandler;

    /// <summary>A copy of the entries written so far, oldest first.</summary>
    public static string[] Entries {
        get { lock (gate) return entries.ToArray(); }
    }

    static void write(string level, string message) {
        var line = DateTime.UtcNow.ToString("O") + " [" + level + "] " + message;
        lock (gate) entries.Add(line);
        Console.Error.WriteLine(line);
    }

    /// <summary>Installs the handlers for named events with parameters, error messages, and exceptions with a message.</summary>
    public static void Set(FSharpFunc<Tuple<string, IDictionary<string, string>>, Unit> onEvent,
                           FSharpFunc<string, Unit> onError,
                           FSharpFunc<Tuple<Exception, string>, Unit> onException) {
        lock (gate) {
            eventHandler = onEvent;
            errorHandler = onError;
            exceptionHandler = onException;
        }
    }

    public static void Info(string message) => write("INFO", message);

    public static void Warning(string message) => write("WARN", message);

    public static void Error(string message) {
        write("ERROR", message);
        errorHandler?.Invoke(message);
    }

    public static void Exception(Exception e, string message) {
        write("EXCEPTION", message + ": " + e);
        exceptionHandler?.Invoke(Tuple.Create(e, message));
    }

    public static void EventWithParameters(string name, IDictionary<string, string> parameters) {
        var ps = new List<string>();
        foreach (var kv in parameters) ps.Add(kv.Key + "=" + kv.Value);
        write("EVENT", name + (ps.Count > 0 ? " {" + string.Join(", ", ps) + "}" : ""));
        eventHandler?.Invoke(Tuple.Create(name, parameters));
    }
}
