/*
 * Applies a list of formula transformations in order; each step is either a simplification at a
 * given level or a structural rewrite, and any step may yield no formula. transform folds over the
 * list starting from ValueSome of the input. BindTransform hands the running value to
 * SingleTransform through ValueOption.Bind, which calls transformSingle only when a formula is
 * present, so after a ValueNone the later steps are skipped and ValueNone is returned.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Formulas {
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class FTransform {
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpValueOption<Formula> transformSingle(FTran fTran, Formula f) {
            // The four simplification cases return the simplifier's option as it is, so they may
            // end the chain; the last two cases always wrap their result in ValueSome.
            switch (fTran) {
                case FTran.LightSimplify:
                    return Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Light, f);
                case FTran.FullSimplify:
                    return Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Full,  f);
                case FTran.NumericLightSimplify:
                    return Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.NumericLight,  f);
                case FTran.FloatLight:
                    return Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.FloatLight,  f);
                case FTran.ResultsAtBeginning:
                    return FSharpValueOption<Formula>.NewValueSome(OtherTransforms.resultsToBeginning(f));
                case FTran.Expand:
                    return FSharpValueOption<Formula>.NewValueSome(OtherTransforms.expand(f));
                // An FTran value outside the listed cases throws here instead of returning
                // ValueNone.
                default:
                    throw new Microsoft.FSharp.Core.MatchFailureException(
                        "D:\\a\\1\\s\\Mathematics\\SymbolicAlgebra\\Transformations.fs", 94, 14);
            }
        }
        
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpValueOption<Formula> transform(FSharpList<FTran> l, Formula f) {
            // Order matters: for [FullSimplify; Expand], simplification runs first and Expand sees
            // its output. An empty list returns ValueSome f unchanged.
            return ListModule.Fold<FTran, FSharpValueOption<Formula>>(BindTransform.Instance, 
                FSharpValueOption<Formula>.NewValueSome(f), l);
        }

        [Serializable]
        internal sealed class SingleTransform : FSharpFunc<Formula, FSharpValueOption<Formula>> {
            public FTran ftran;

            internal SingleTransform(FTran ftran) {
                this.ftran = ftran;
            }

            public override FSharpValueOption<Formula> Invoke(Formula f) {
                return FTransform.transformSingle(ftran, f);
            }
        }

        [Serializable]
        internal sealed class BindTransform : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpValueOption<Formula>, FTran, FSharpValueOption<Formula>> {
            /// <summary>
            /// A single shared instance is enough because the class holds no state.
            /// </summary>
            internal static readonly BindTransform Instance = new BindTransform();

            internal BindTransform() {
            }

            public override FSharpValueOption<Formula> Invoke(FSharpValueOption<Formula> g, FTran ftran) {
                // A new SingleTransform captures the step for this fold iteration.
                return ValueOption.Bind<Formula, Formula>(new SingleTransform(ftran), g);
            }
        }
    }
}
