/*
 * Declares serializable data holders for interactive graph inputs (entry boxes, formula inputs,
 * sampled data, sliders and timed transitions) and enums for axis and line appearance. Each class
 * names one char variable, and the four input classes also carry a GAppear value. Nothing here
 * computes or checks the fields.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace GraphTypes {

/// <summary>
/// Shown is 0, so default(AxisType) and any unset field of this type mean Shown. Likewise, Normal
/// is the zero default of LineEnd, LineStyle and LineWeight.
/// </summary>
[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum AxisType
{
    Shown, Hidden, External
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public partial class EntryData
{
    internal char variable;
    /// <summary>
    /// An F# option None is held as a null reference, so check for null or IsSome before reading
    /// Value.
    /// </summary>
    internal FSharpOption<EduTypes.Units> units;
    internal FSharpOption<string> showVar;
    internal bool integersOnly;
    internal double initial;
    internal GAppear appear;
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public partial class GCFormulaInput
{
    internal FSharpList<char> varsAllowed;
    internal char variable;
    internal FSharpOption<string> showVar;
    internal Formulas.Formula initF;
    internal GAppear appear;
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public partial class GCSampledData
{
    internal char variable;
    internal int initN;
    internal StatisticalTypes.Distribution dist;
    internal GAppear appear;
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum LineDecoration
{
    SingleDash, DoubleDash, SingleArrow, DoubleArrow
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum LineEnd
{
    Normal, ClosedEnd, OpenEnd, Arrow, Infinite
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum LineStyle
{
    Normal, Dashed, Dotted
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum LineWeight
{
    Normal, Thick, Thin
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public partial class SliderData
{
    internal char variable;
    internal FSharpOption<EduTypes.Units> units;
    internal FSharpOption<double> step;
    internal FSharpOption<string> showVar;
    /// <summary>
    /// No ordering among min, initial and max is imposed here; the values are kept exactly as
    /// given.
    /// </summary>
    internal double min;
    internal double max;
    internal double initial;
    internal int dp;
    internal GAppear appear;
    /// <summary>
    /// Either None (null) or a pair of a double and a bool.
    /// </summary>
    internal FSharpOption<Tuple<double, bool>> animate;
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public partial class Transition
{
    internal double timeInSeconds;
    internal double goesTo;
    internal double from;
    internal char Variable;
    internal bool AppliesToStart;
    internal bool AppliesToEnd;
}

} // end namespace
