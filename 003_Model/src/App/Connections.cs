/*
 * Exposes the target database as currentDb, read on each access from DatabaseDefaults, which sets
 * it to Prod1.
 */
using App;
using Microsoft.FSharp.Core;
using System;

[CompilationMapping(SourceConstructFlags.Module)]
public static class Connections
{
    [CompilationMapping(SourceConstructFlags.Value)]
    public static Connections.Databases currentDb
    {
        get
        {
            return DatabaseDefaults.DefaultDatabase;
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum Databases
    {
        Dev,
        /// <summary>
        /// With the explicit 2, Dev stays 0 and Prod2 becomes 3, so no member has the value 1.
        /// </summary>
        Prod1 = 2,
        Prod2
    }
}

namespace App
{
    internal static class DatabaseDefaults
    {
        internal static readonly Connections.Databases DefaultDatabase = Connections.Databases.Prod1;
    }
}
