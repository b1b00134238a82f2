/*
 * Models a panel's step sequence as a two-case union: the None singleton, or General holding a
 * list of formula terms, each paired with an optional Transition. Equality and hashing first
 * separate the cases, then compare General lists structurally, either through a supplied comparer
 * or through F# generic equality. Replace, GStepList, NGAppears and VarsWithValues each branch on
 * IsNone first and otherwise work through the General list with helper functions from
 * TransitionHelpers. Callers reach the cases through the None property and NewGeneral, since both
 * constructors are internal.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EduTypes;
using AnswerEvaluation;
using Mathematics.SymbolicAlgebra.Substitution;

namespace GraphTypes
{
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class GSteps : IEquatable<GSteps>, IStructuralEquatable
    {
        [DebuggerNonUserCode]
        internal GSteps() { }

        /// <summary>
        /// Single shared instance for the None case, returned by the None property and by Replace.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly GSteps _unique_None = new _None();

        /// <summary>
        /// Wraps the list as it is in a General case; an empty list still yields General, not None.
        /// </summary>
        public static GSteps NewGeneral(FSharpList<Tuple<FormulaTerm, FSharpOption<Transition>>> item) { return new General(item); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static GSteps None
        {
            [DebuggerNonUserCode]
            get
            {
                return _unique_None;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNone
        {
            [DebuggerNonUserCode]
            get
            {
                object obj = this;
                // This is a type test rather than a reference check, so any _None instance counts,
                // not only the shared one.
                return obj is _None;
            }
        }

        /// <summary>
        /// FSUtils.ToStr.anyToString prints in F# "%A" style, so the text follows the case and the list contents.
        /// </summary>
        public override string ToString() { return FSUtils.ToStr.anyToString(this); }

        /// <summary>
        /// Uses comp for the list contents, so structural hashing follows the caller's comparer;
        /// None hashes to 1.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            var hash = 0;
            var general = this as General;
            if (general != null)
            {
                hash = 0;
                // hash is zero here, so the shift terms vanish and the result is the constant plus
                // the list's hash under comp.
                hash = -1640531527 + (general.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            int result;
            if (this is _None)
                result = 1;
            else
                result = 0;
            return result;
        }

        /// <summary>
        /// Hashes with the F# generic equality comparer, the default used when no comparer is
        /// given.
        /// </summary>
        public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                var other = obj as GSteps;
                if (other != null)
                {
                    // Tags are 1 for None and 0 for General; differing tags mean different cases
                    // and therefore unequal values.
                    int thisTag, otherTag;
                    int result;
                    if (this is _None)
                        result = 1;
                    else
                        result = 0;
                    thisTag = result;
                    int result2;
                    if (other is _None)
                        result2 = 1;
                    else
                        result2 = 0;
                    otherTag = result2;
                    if (thisTag == otherTag)
                    {
                        var general = this as General;
                        if (general != null)
                        {
                            var otherGeneral = other as General;
                            if (otherGeneral != null)
                            {
                                // When both are General, the lists decide, compared element by
                                // element with comp.
                                return general.item.Equals(otherGeneral.item, comp);
                            }
                        }
                        // Reached when both are None, which carry no data and so are equal.
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        public GSteps Replace(Substitutions subs)
        {
            // None has no terms to substitute, so the shared instance is returned unchanged.
            if (IsNone) return None;
            var general = (General)this;
            // Each (term, transition) pair is rewritten by SubstituteFtPairFunc with the same
            // subs, which keeps the list's order and length.
            return GSteps.NewGeneral(ListModule.Map<Tuple<FormulaTerm, FSharpOption<Transition>>, Tuple<FormulaTerm, FSharpOption<Transition>>>(new TransitionHelpers.SubstituteFtPairFunc(subs), general.item));
        }

        public FSharpList<Tuple<FormulaTerm, FSharpOption<Transition>>> GStepList
        {
            get
            {
                // Lets callers iterate without checking the case: None reads as an empty list.
                if (IsNone) return FSharpList<Tuple<FormulaTerm, FSharpOption<Transition>>>.Empty;
                return (this as General).item;
            }
        }

        public int NGAppears
        {
            get
            {
                // None counts as 1, while a General with an empty list counts as 0 below.
                if (IsNone) return 1;
                else
                {
                    // Maps each step to its TransitionScore; the scores are then summed.
                    FSharpList<int> list = ListModule.Map<Tuple<FormulaTerm, FSharpOption<Transition>>, int>(TransitionHelpers.TransitionScore.Instance, (this as General).item);
                    // Only the empty F# list has a null tail, so this catches a General with no
                    // steps.
                    if (list.TailOrNull is null)
                        return 0;
                    int num = 0;
                    FSharpList<int> tailOrNull = list;
                    FSharpList<int> tailOrNull2 = tailOrNull.TailOrNull;
                    // The loop stops at the empty list's null tail, so every score is added once;
                    // for scores [2; 3], num becomes 2 and then 5.
                    while (tailOrNull2 is object)
                    {
                        var headOrDefault = tailOrNull.HeadOrDefault;
                        // checked raises OverflowException, rather than wrapping, if the sum
                        // passes int.MaxValue.
                        num = checked(num + headOrDefault);
                        tailOrNull = tailOrNull2;
                        tailOrNull2 = tailOrNull.TailOrNull;
                    }
                    return num;
                }
            }
        }

        public FSharpList<ValueTuple<char, FSharpValueOption<double>>> VarsWithValues(int gStep, bool start)
        {
            var self = this;
            // Holds one optional Transition per step, in step order; this list is both the source
            // of the symbols and the table StepLookup consults.
            var transitionOptions = ListModule.Map<Tuple<FormulaTerm, FSharpOption<Transition>>, FSharpOption<Transition>>(TransitionHelpers.SelectTransitionFunc.Instance, self.GStepList);
            // Choose keeps only the chars MapSymbolOption yields, and each char is then paired
            // with the optional double that StepLookup computes for gStep and start.
            return ListModule.Map<char, ValueTuple<char, FSharpValueOption<double>>>(
                new TransitionHelpers.StepLookup(gStep, start, transitionOptions),
                ListModule.Choose<FSharpOption<Transition>, char>(TransitionHelpers.MapSymbolOption.Instance, transitionOptions));
        }

        public bool Equals(GSteps obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // Uses the same case test as Equals(object, comp), but General lists are
                    // compared with F# generic equality instead of a supplied comparer.
                    int thisTag, otherTag;
                    int result;
                    if (this is _None)
                        result = 1;
                    else
                        result = 0;
                    thisTag = result;
                    int result2;
                    if (obj is _None)
                        result2 = 1;
                    else
                        result2 = 0;
                    otherTag = result2;
                    if (thisTag == otherTag)
                    {
                        var general = this as General;
                        if (general != null)
                        {
                            var otherGeneral = obj as General;
                            if (otherGeneral != null)
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic
                                    (general.item, otherGeneral.item);
                            }
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        public sealed override bool Equals(object obj)
        {
            var other = obj as GSteps;
            if (other != null)
            {
                // GSteps arguments use the typed overload, while null and other types fall through
                // to false.
                return Equals(other);
            }
            return false;
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class General : GSteps
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<FormulaTerm, FSharpOption<Transition>>> item;

            [DebuggerNonUserCode]
            public FSharpList<Tuple<FormulaTerm, FSharpOption<Transition>>> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return item;
                }
            }

            [DebuggerNonUserCode]
            internal General(FSharpList<Tuple<FormulaTerm, FSharpOption<Transition>>> item)
            {
                this.item = item;
            }
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _None : GSteps
        {
            [DebuggerNonUserCode]
            internal _None()
            {
            }
        }
    }
}
