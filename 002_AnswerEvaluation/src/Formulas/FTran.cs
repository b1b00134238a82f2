/*
 * Lists six formula transformation choices, numbered 0 to 5 in declared order, so LightSimplify is
 * the zero default.
 */
using System;
using Microsoft.FSharp.Core;


namespace Formulas {
[Serializable, RequireQualifiedAccess, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum FTran
{
    LightSimplify, FullSimplify, NumericLightSimplify,
    FloatLight, ResultsAtBeginning, Expand
}
}
