/*
 * Exposes an F# function that opens one of this assembly's manifest resources by name as a stream.
 * FilesStartup's static constructor stores the assembly and the single resolver, and the
 * properties of Files read them.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.FSharp.Core;

namespace Content
{
    public static class Files
    {
        internal static FSharpFunc<string, Stream> resolve
        {
            get { return FilesStartup.resolver; }
        }
        
        internal static Assembly ExecutingAssembly
        {
            get { return FilesStartup.assembly; }
        }
        
        [Serializable]
        internal sealed class ResourceResolver : FSharpFunc<string, Stream>
        {
            internal static readonly ResourceResolver Instance = new ResourceResolver();

            [System.Diagnostics.DebuggerNonUserCode]
            internal ResourceResolver()
            {
            }
            
            public override Stream Invoke(string arg00)
            {
                // Returns null when no resource has exactly this case-sensitive name.
                return Files.ExecutingAssembly.GetManifestResourceStream(arg00);
            }
        }
    }
    
    internal static class FilesStartup
    {
        internal static readonly FSharpFunc<string, Stream> resolver;
        
        internal static readonly Assembly assembly;
        
        static FilesStartup()
        {
            // This gives the assembly that holds this code, not the caller's assembly.
            assembly = Assembly.GetExecutingAssembly();
            resolver = Files.ResourceResolver.Instance;
        }
    }
}
