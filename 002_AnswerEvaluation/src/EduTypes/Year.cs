/*
 * Declares serializable enums for classifying material (exam level, difficulty, topic tag and test
 * item kind) and a syllabus record holding a name and a folder Guid. Serialized enums store their
 * numbers, so inserting or reordering members changes what earlier saves mean.
 */
using System;
using Microsoft.FSharp.Core;

namespace EduTypes {

/// <summary>
/// RequireQualifiedAccess makes F# callers write Level.AS rather than AS. Values start at 1, so
/// default(Level), which is 0, names no member.
/// </summary>
[Serializable, RequireQualifiedAccess, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum Level
{
    GCSEFoundation = 1, GCSEHigher = 2, AS = 3, A2 = 4,
    ASFurther = 5, A2Further = 6, University = 7
}

[Serializable, RequireQualifiedAccess, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum RelativeDifficulty
{
    /// <summary>
    /// Values run unevenly from 2 to 8. A cast such as (RelativeDifficulty)4 has no name, and
    /// comparisons follow the numbers, so Medium (5) lies between Easy (3) and Hard (7).
    /// </summary>
    VeryEasy = 2, Easy = 3, Medium = 5, Hard = 7, VeryHard = 8
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public partial class SyllabusRecord
{
    internal string name;
    internal Guid folderGuid;
}

[Serializable, RequireQualifiedAccess, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum Tag
{
    /// <summary>
    /// Calculus is 0 and each later member adds one, so Trig is 19.
    /// </summary>
    Calculus = 0, Differentiation, Gradient, Tangent, Normal, SecondDerivative,
    LimitDefinition, Integration, Area, Polynomial, PolynomialDivision,
    Quadratic, CompleteSquare, Cubic, Quartic, Factorize, FactorTheorem,
    TriangleGeometry, Pythagoras, Trig,
    /// <summary>
    /// TrigProperties jumps to 21, leaving 20 unused, so Exponential is 22. Inserting a name shifts
    /// every later implicit value.
    /// </summary>
    TrigProperties = 21, Exponential, Logarithm, NaturalLog,
    CoordinateGeometry, Line, LineEquation, Perpendicular, Parallel, Circle,
    Intersect, Roots, SimultaneousEquations, Transformation, Binomials,
    Expand, Indices, Inequality, Power, Surd, SineRule, CosineRule, Vectors,
    Mechanics, NumericalMethod, InverseFunction, Statistics, Distributions,
    Probability, GradientFunction, Radians, Graphs, Statements, Proofs,
    Equilibrium, Domain, Range, Composite, Functions, Complex, Parametric,
    Matrix, Sets, Diagnostic, Logic, StationaryPoints, Sequences, Series,
    HypothesisTesting, Data, Fractions, ImproperFractions, MixedNumbers,
    Reciprocal, Percentages, RecurringDecimals, SimpleInterest, Decimals,
    Ratio, Proportion, QuadraticFormula, DifferentialEquations, Iteration,
    CompoundInterest, Annuity, Amortisation, RealReturn, Units, Volume,
    Estimation, Irrational, Polar, Hyperbolic
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum TestItemType
{
    /// <summary>
    /// Q is 0 and RQL is 1, so an unset field of this type reads as Q.
    /// </summary>
    Q, RQL
}

} // end namespace
