/*
 * A closed set of dialog kinds, shaped as an F# union: the factory builds its one case, an alert
 * whose title and message are fixed when it is built and read through the properties.
 */
using System;
using Microsoft.FSharp.Core;

namespace Views
{
  /// <summary>What a dialog shows.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class DialogData
  {
    /// <summary>
    /// The constructor is internal, so only code in this assembly can derive further cases.
    /// </summary>
    internal DialogData() { }

    /// <summary>An alert with a title and a message, and an OK button.</summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static DialogData NewToastfulDisplayAlertInfo(string title, string message) => new ToastfulDisplayAlertInfo(title, message);

    [Serializable]
    public sealed class ToastfulDisplayAlertInfo : DialogData
    {
      internal readonly string title;
      internal readonly string message;
      internal ToastfulDisplayAlertInfo(string title, string message) { this.title = title; this.message = message; }
      public string Title => title;
      public string Message => message;
    }
  }
}
