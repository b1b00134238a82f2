/*
 * Defines the two activity kinds, which callers must qualify with the enum's name.
 */
using Microsoft.FSharp.Core;
using System;

namespace Model.Activity
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [RequireQualifiedAccess]
    public enum ActivityEnum
    {
        AssignmentStarted = 0,
        Attempt = 1,
    }
}
