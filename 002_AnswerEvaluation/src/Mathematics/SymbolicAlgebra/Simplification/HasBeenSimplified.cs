using System;
using Microsoft.FSharp.Core;


namespace Mathematics.SymbolicAlgebra.Simplification {
/// <summary>
/// A new instance starts unsimplified with paused at 0. Both fields are plain mutable state.
/// </summary>
[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
internal class HasBeenSimplified
{
    internal bool hasBeenSimplified = false;
    internal int paused;
}

/// <summary>
/// SimplificationLevel allows level of simplification to be
/// specified for various uses
/// </summary>
[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum SimplificationLevel
{
    Light, Full, NumericLight, FloatLight
}

}
