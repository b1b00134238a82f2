/*
 * Declares enums naming one- and two-argument functions and the ordered comparison relations.
 */
using System;
using Microsoft.FSharp.Core;

namespace Mathematics.Results {

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum Bivariate
{
    /// <summary>
    /// Divide starts at 3, so Power is 4 and GCD is 10, and values 0 to 2 name no member.
    /// </summary>
    Divide = 3, Power, LogBase, Choose, Min, Atan2, Max, GCD
}

[Serializable, RequireQualifiedAccess, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum Relation
{
    /// <summary>
    /// Less to Greater run 0 to 4 in order, so Equals is 2.
    /// </summary>
    Less, LEq, Equals, GEq, Greater
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum Univariate
{
    Log, Exp, Sqrt, Neg, Abs, Fact, Floor, Sin, Cos, Tan,
    Asin, Acos, Atan, Csc, Sec, Cot, Sinh, Cosh, Tanh, Indicator,
    Erf, Identity, Sign, RealPart, ImaginaryPart, ComplexSqrt,
    Acosh, Asinh, Atanh, Ceiling
}

} // end namespace
