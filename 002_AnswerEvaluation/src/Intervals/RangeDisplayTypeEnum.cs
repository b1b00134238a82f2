/*
 * Two display choices for a range: Interval, which is 0 and the default, or Inequality.
 */
using System;
using Microsoft.FSharp.Core;

namespace Intervals {

[Serializable, RequireQualifiedAccess, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum RangeDisplayTypeEnum
{
    Interval, Inequality
}

} // end namespace
