/*
 * Int-backed enums naming the interval bound kinds and the accepted range input forms, numbered
 * from zero.
 */
using Microsoft.FSharp.Core;
using System;

namespace Intervals
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum IntervalBoundEnum : int
    {
        /// <summary>
        /// Zero is the enum default, so an unset bound reads as Infinite.
        /// </summary>
        Infinite = 0,
        OpenBounded = 1,
        Closed = 2,
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum RangeInputTypeEnum : int
    {
        Interval = 0,
        Inequality = 1,
        IntervalOrInequality = 2,
    }
}
