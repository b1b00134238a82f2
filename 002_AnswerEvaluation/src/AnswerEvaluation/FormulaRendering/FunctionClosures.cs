/*
 * Function objects handed to F# list and rendering functions: a filter for Conditional branches,
 * string sinks, substituters and variable collectors. CurrentBuilderAppender and
 * TexFootnoteCollector can share one FSharpRef<StringBuilder> cell. The appender writes text into
 * whatever builder the cell holds, and the collector, on each footnote, moves that text into the
 * element list and puts a fresh builder in the cell. Text written after the last footnote stays in
 * the cell, because the collector only emits text when a footnote arrives. Stateless closures
 * expose one shared Instance; the others hold the builder, cell or substitutions they were built
 * with.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Text;
using EduTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace AnswerEvaluation.FormulaRendering {
    /// <summary>The closures that FormulaTerm passes to its renderers and list functions.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class FunctionClosures {
        /// <summary>Picks the Conditional branch whose statement evaluates to true; an undecidable statement does not pass.</summary>
        [Serializable]
        internal sealed class StatementTrueFilter : FSharpFunc<Tuple<Formulas.Statement, FormulaTerm>, bool> {
            /// <summary>
            /// The closure has no state, so a single shared instance serves every caller.
            /// </summary>
            internal static readonly StatementTrueFilter Instance = new StatementTrueFilter();
            [DebuggerNonUserCode]
            internal StatementTrueFilter() { }
            public override bool Invoke(Tuple<Formulas.Statement, FormulaTerm> branch) {
                // evaluateWithoutSubs gives an option: None when the statement cannot be decided,
                // otherwise Some of its truth value.
                var v = Mathematics.SymbolicAlgebra.Evaluation.Statement.evaluateWithoutSubs(branch.Item1);
                // Only Some true passes; Some false and None both give false.
                return v.IsSome && v.Item;
            }
        }

        [Serializable]
        internal sealed class StringBuilderAppender : FSharpFunc<string, Unit> {
            /// <summary>
            /// Fixed at construction, unlike CurrentBuilderAppender, which reads its builder from a
            /// cell on every call.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public StringBuilder sb;
            internal StringBuilderAppender(StringBuilder sb) { this.sb = sb; }
            public override Unit Invoke(string s) {
                sb.Append(s);
                // F# represents the unit value as null, so returning null is the unit result.
                return null;
            }
        }

        [Serializable]
        internal sealed class IgnoreString : FSharpFunc<string, Unit> {
            internal static readonly IgnoreString Instance = new IgnoreString();
            [DebuggerNonUserCode]
            internal IgnoreString() { }
            /// <summary>
            /// Discards its argument and returns the unit value, so it can stand wherever a string
            /// sink is required.
            /// </summary>
            public override Unit Invoke(string s) => null;
        }

        /// <summary>Appends to whichever builder the cell holds at the time of the call.</summary>
        [Serializable]
        internal sealed class CurrentBuilderAppender : FSharpFunc<string, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpRef<StringBuilder> current;
            internal CurrentBuilderAppender(FSharpRef<StringBuilder> current) { this.current = current; }
            public override Unit Invoke(string s) {
                // contents is read on each call, so once TexFootnoteCollector swaps in a new
                // builder, later text goes to the new one.
                current.contents.Append(s);
                return null;
            }
        }

        /// <summary>
        /// On a footnote, the text gathered so far becomes a Tex element, the footnote follows it,
        /// and the cell gets a fresh builder for the text after the footnote.
        /// </summary>
        [Serializable]
        internal sealed class TexFootnoteCollector : FSharpFunc<string, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ImmutableArray<HyperTexElement>.Builder builder;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpRef<StringBuilder> current;
            internal TexFootnoteCollector(ImmutableArray<HyperTexElement>.Builder builder, FSharpRef<StringBuilder> current) {
                this.builder = builder;
                this.current = current;
            }
            public override Unit Invoke(string footnote) {
                // The text before the footnote is emitted first, then the footnote, which keeps
                // the elements in reading order. The text is added even when it is empty, so two
                // footnotes in a row give an empty Tex element between them.
                builder.Add(HyperTexElement.NewTex(current.contents.ToString()));
                builder.Add(HyperTexElement.NewFootnote(footnote));
                // The old builder is replaced, not cleared, so the string already added is
                // unaffected and text after the footnote starts from empty.
                current.contents = new StringBuilder();
                return null;
            }
        }

        [Serializable]
        internal sealed class SubstitutionApplier : FSharpFunc<FormulaTerm, FormulaTerm> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions subs;
            internal SubstitutionApplier(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) { this.subs = subs; }
            /// <summary>
            /// Each term is rewritten through FormulaTerm.Replace with the same substitutions held
            /// by this closure.
            /// </summary>
            public override FormulaTerm Invoke(FormulaTerm ft) => ft.Replace(subs);
        }

        /// <summary>Substitutes into both the statement and the term of a Conditional branch.</summary>
        [Serializable]
        internal sealed class StatementFtSubstituter : FSharpFunc<Tuple<Formulas.Statement, FormulaTerm>, Tuple<Formulas.Statement, FormulaTerm>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions subs;
            internal StatementFtSubstituter(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) { this.subs = subs; }
            /// <summary>
            /// The same substitutions go into both parts, so the condition and the value of a
            /// branch stay in step.
            /// </summary>
            public override Tuple<Formulas.Statement, FormulaTerm> Invoke(Tuple<Formulas.Statement, FormulaTerm> branch) =>
                Tuple.Create(Mathematics.SymbolicAlgebra.Substitution.Statement.replace(subs, branch.Item1), branch.Item2.Replace(subs));
        }

        /// <summary>The variables of a Conditional branch: those of its statement and of its term.</summary>
        [Serializable]
        internal sealed class StatementFtVariableUnion : FSharpFunc<Tuple<Formulas.Statement, FormulaTerm>, FSharpSet<char>> {
            internal static readonly StatementFtVariableUnion Instance = new StatementFtVariableUnion();
            [DebuggerNonUserCode]
            internal StatementFtVariableUnion() { }
            /// <summary>
            /// On F# sets, + is union, so a variable that appears in both the statement and the
            /// term is listed once.
            /// </summary>
            public override FSharpSet<char> Invoke(Tuple<Formulas.Statement, FormulaTerm> branch) =>
                branch.Item1.Variables + branch.Item2.Variables;
        }

        [Serializable]
        internal sealed class FtVariablesSelector : FSharpFunc<FormulaTerm, FSharpSet<char>> {
            internal static readonly FtVariablesSelector Instance = new FtVariablesSelector();
            [DebuggerNonUserCode]
            internal FtVariablesSelector() { }
            public override FSharpSet<char> Invoke(FormulaTerm ft) => ft.Variables;
        }
    }
}
