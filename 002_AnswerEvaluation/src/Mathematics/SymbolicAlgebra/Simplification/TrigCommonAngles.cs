/*
 * Exposes a lookup table keyed by Rational and twenty Formula values by forwarding each getter to
 * the matching member of TrigCommonAnglesData. Nothing is built or cached here; every read goes
 * straight through, so what that class returns is exactly what callers get. A lookup gives a tuple
 * of two Formula values and a third that may be absent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;

using System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Extensions = Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Mathematics.Results;
using Formulas;
using AnswerEvaluation;

namespace Mathematics.SymbolicAlgebra.Simplification {
    /// <summary>
    /// The Module flag lets F# code treat this static class as a module, so its properties read as
    /// module-level bindings rather than class members.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TrigCommonAngles {

        /// <summary>
        /// Only the map is public; the AngleFormula properties are internal, so outside the
        /// assembly only the table is reachable. The third tuple element is an FSharpValueOption
        /// that can be ValueNone, so callers must check it before using it.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpMap<Rational, Tuple<Formula, Formula, FSharpValueOption<Formula>>> trigCommonAngles { get => TrigCommonAnglesData.CommonAngles; }

        /// <summary>
        /// Each AngleFormula getter reads the same-numbered member of TrigCommonAnglesData on every
        /// access; the numbers 01 to 20 pair the two classes one to one, so a new formula must be
        /// added in both.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula01 { get => TrigCommonAnglesData.AngleFormula01; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula02 { get => TrigCommonAnglesData.AngleFormula02; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula03 { get => TrigCommonAnglesData.AngleFormula03; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula04 { get => TrigCommonAnglesData.AngleFormula04; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula05 { get => TrigCommonAnglesData.AngleFormula05; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula06 { get => TrigCommonAnglesData.AngleFormula06; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula07 { get => TrigCommonAnglesData.AngleFormula07; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula08 { get => TrigCommonAnglesData.AngleFormula08; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula09 { get => TrigCommonAnglesData.AngleFormula09; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula10 { get => TrigCommonAnglesData.AngleFormula10; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula11 { get => TrigCommonAnglesData.AngleFormula11; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula12 { get => TrigCommonAnglesData.AngleFormula12; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula13 { get => TrigCommonAnglesData.AngleFormula13; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula14 { get => TrigCommonAnglesData.AngleFormula14; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula15 { get => TrigCommonAnglesData.AngleFormula15; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula16 { get => TrigCommonAnglesData.AngleFormula16; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula17 { get => TrigCommonAnglesData.AngleFormula17; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula18 { get => TrigCommonAnglesData.AngleFormula18; }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula19 { get => TrigCommonAnglesData.AngleFormula19; }

        /// <summary>
        /// Nothing in this class links these formulas to map keys; any such pairing is made in
        /// TrigCommonAnglesData.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Formula AngleFormula20 { get => TrigCommonAnglesData.AngleFormula20; }
    }
}
