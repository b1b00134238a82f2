using System;
using System.IO;

/// <summary>
/// Where the app's files are.
/// </summary>
public static class FileTools
{
    /// <summary>
    /// The read-only content data file that ships beside the app's assemblies. Set it before the
    /// content realm is first opened to use another file.
    /// </summary>
    public static string contentRealmPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Content.realm");
}
