using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class Diagnostics
{
    /// <summary>The device facts sent along with error reports: system, app version and runtime.</summary>
    internal static FSharpList<Tuple<string, string>> DeviceProperties(Unit unitVar) =>
        ListModule.OfArray(new[]
        {
            new Tuple<string, string>("os", Environment.OSVersion.ToString()),
            new Tuple<string, string>("appVersion", AppVersions.currentVersion.ToString()),
            new Tuple<string, string>("runtime", System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription),
        });
}

/// <summary>An error message reported as an exception, for crash reports that take exceptions.</summary>
[Serializable]
public class WelviLinError : Exception
{
    public WelviLinError(string message) : base(message) { }
}
