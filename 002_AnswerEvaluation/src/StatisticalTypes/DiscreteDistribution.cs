/*
 * Models a discrete probability distribution whose parameters are symbolic formulas, as a tagged
 * union with four cases: Poisson, Binomial, Constant and Uniform. Each case is a nested subclass
 * that keeps its formulas in read-only fields and passes a fixed tag from 0 to 3 to the base
 * constructor. Outside the assembly, values can only be built through the static New* factories.
 * Equality, hashing and ordering check tags first and, when the tags match, compare the formulas
 * directly or hand them to SamplingHelpers. RandomSampler evaluates the formulas with no inputs
 * and, if each needed value converts to the right numeric type, wraps the numbers in a
 * SamplingHelpers sampler from unit to int; otherwise it returns ValueNone.
 */
namespace StatisticalTypes {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.FSharp.Core;
    
    
    [Serializable()]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    [RequireQualifiedAccess()]
    public abstract partial class DiscreteDistribution : IEquatable<DiscreteDistribution>, IStructuralEquatable, IComparable<DiscreteDistribution>, IComparable, IStructuralComparable {
        /// <summary>
        /// Case discriminator: 0 is Poisson, 1 Binomial, 2 Constant and 3 Uniform, set by each
        /// nested case's constructor. Comparison and equality read it before any downcast, so it
        /// must match the subclass that carries it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        
        /// <summary>
        /// Internal, so subclasses can only come from this assembly; each nested case passes its
        /// own tag here.
        /// </summary>
        [DebuggerNonUserCode()]
        internal DiscreteDistribution(int _tag) {
            this._tag = _tag;
        }
        
        /// <summary>
        /// Builds the Poisson case from one formula, which RandomSampler later evaluates and reads
        /// as a float.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static DiscreteDistribution NewPoisson(Formulas.Formula item) {
            return new DiscreteDistribution.Poisson(item);
        }
        
        /// <summary>
        /// Builds the Binomial case. RandomSampler needs item1 to evaluate to an int and item2 to a
        /// float, and passes them to BinomialPmf as (item2 value, item1 value).
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static DiscreteDistribution NewBinomial(Formulas.Formula item1, Formulas.Formula item2) {
            return new DiscreteDistribution.Binomial(item1, item2);
        }
        
        /// <summary>
        /// Builds the Constant case; its formula must evaluate to an int for RandomSampler to
        /// return a sampler.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static DiscreteDistribution NewConstant(Formulas.Formula item) {
            return new DiscreteDistribution.Constant(item);
        }
        
        /// <summary>
        /// Builds the Uniform case; both bound formulas must evaluate to ints for RandomSampler to
        /// return a sampler.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static DiscreteDistribution NewUniform(Formulas.Formula _startInt, Formulas.Formula _endInt) {
            return new DiscreteDistribution.Uniform(_startInt, _endInt);
        }
        
        /// <summary>
        /// Exposes the same 0–3 numbering as _tag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public int Tag {
            get {
                return this._tag;
            }
        }
        
        public override string ToString() {
            // Uses F# "%A"-style printing (FSUtils.ToStr.anyToString) for the case and its formulas.
            return FSUtils.ToStr.anyToString(this);
        }
        
        /// <summary>
        /// Orders by case first, then by contents. A null argument sorts before any instance, and
        /// two nulls compare equal.
        /// </summary>
        public virtual int CompareTo(DiscreteDistribution obj) {
            if ((this is null)) {
                if ((obj is null)) {
                    return 0;
                }
                else {
                    return -1;
                }
            }
            else if ((obj is null)) {
                return 1;
            }
            else {
                int tag1 = this._tag;
                int tag2 = obj._tag;
                if ((tag1 == tag2)) {
                    // Same case: the formulas are compared in SamplingHelpers.CompareDiscrete,
                    // which gets null as its last argument.
                    return AnswerEvaluation.SamplingHelpers.CompareDiscrete(this, obj, null);
                }
                else {
                    // Different cases are ordered by tag difference. For example, Poisson (0)
                    // against Uniform (3) gives 0 − 3 = −3, so cases sort in declaration order.
                    // The result can be any nonzero int, not only −1 or 1.
                    return (tag1 - tag2);
                }
            }
        }
        
        public virtual int CompareTo(object obj) {
            // The cast throws InvalidCastException for a non-null object of another type. A null
            // obj casts to null, reaches the obj-is-null branch and gives 1.
            return this.CompareTo(((DiscreteDistribution)(obj)));
        }
        
        /// <summary>
        /// Same tag-first ordering as the typed CompareTo, but the contents of two same-case values
        /// are compared through the supplied comparer.
        /// </summary>
        public virtual int CompareTo(object obj, IComparer comp) {
            // This cast runs before the null checks, so a non-null object of another type throws
            // InvalidCastException rather than returning a value.
            DiscreteDistribution objTyped = ((DiscreteDistribution)(obj));
            if ((this is null)) {
                if ((((DiscreteDistribution)(obj)) is null)) {
                    return 0;
                }
                else {
                    return -1;
                }
            }
            else if ((((DiscreteDistribution)(obj)) is null)) {
                return 1;
            }
            else {
                int tag1 = this._tag;
                int tag2 = objTyped._tag;
                if ((tag1 == tag2)) {
                    return AnswerEvaluation.SamplingHelpers.CompareDiscreteWithComparer(comp, this, objTyped, null);
                }
                else {
                    return (tag1 - tag2);
                }
            }
        }
        
        /// <summary>
        /// Structural hash computed by GetDiscreteHashCode with the given comparer. It has to stay
        /// consistent with Equals(object, IEqualityComparer) so that values equal under a comparer
        /// also hash equally under it.
        /// </summary>
        public virtual int GetHashCode(IEqualityComparer comp) {
            if ((this is null)) {
                return 0;
            }
            else {
                return AnswerEvaluation.SamplingHelpers.GetDiscreteHashCode(comp, this, null);
            }
        }
        
        [DebuggerNonUserCode()]
        public sealed override int GetHashCode() {
            // Uses the F# generic equality comparer, so the default hash goes through the same
            // structural path as GetHashCode(IEqualityComparer).
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        /// <summary>
        /// Structural equality: any object that is not a DiscreteDistribution, or is a different
        /// case, gives false. Same-case formulas are compared by DiscreteEquals using comp.
        /// </summary>
        public virtual bool Equals(object obj, IEqualityComparer comp) {
            if ((this is null)) {
                return ((obj is null) ? true : false);
            }
            else {
                DiscreteDistribution objTyped = (obj as DiscreteDistribution);
                if ((objTyped is null)) {
                    return false;
                }
                else if ((this._tag == objTyped._tag)) {
                    return AnswerEvaluation.SamplingHelpers.DiscreteEquals(this, objTyped, comp, null);
                }
                else {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Returns ValueSome holding a function from unit to int, or ValueNone when a needed
        /// formula cannot be evaluated without inputs or does not convert to the required numeric
        /// type. The formulas are evaluated during this call, and the sampler objects receive only
        /// the resulting numbers, not the formulas.
        /// </summary>
        public FSharpValueOption<FSharpFunc<Unit,int>> RandomSampler() {
            DiscreteDistribution y = this;
            // Type tests run in the order Constant, Uniform, Poisson. Anything else falls to the
            // final branch and is cast to Binomial, which relies on the union having exactly these
            // four cases.
            if ((y is DiscreteDistribution.Constant)) {
                DiscreteDistribution.Constant x_3 = ((DiscreteDistribution.Constant)(y));
                Formulas.Formula x = x_3.item;
                FSharpValueOption<Mathematics.Results.Result> matchValue_1 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(x);
                // A ValueOption with Tag 1 is ValueSome. Tag 0 (ValueNone) means the formula could
                // not be evaluated without inputs.
                if ((matchValue_1.Tag == 1)) {
                    FSharpOption<int> t = Mathematics.Results.ResultAPs.AsMaybeInt(matchValue_1.Item);
                    // AsMaybeInt returns an F# option, in which None is null; a result that is not
                    // an integer therefore leads to ValueNone.
                    if ((t != null)) {
                        int i = t.Value;
                        // Example: a Constant whose formula evaluates to the integer 3 yields a
                        // ConstantIntSampler built with 3.
                        return FSharpValueOption<FSharpFunc<Unit,int>>.NewValueSome(new AnswerEvaluation.SamplingHelpers.ConstantIntSampler(i));
                    }
                    else {
                        return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                    }
                }
                else {
                    return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                }
            }
            else if ((y is DiscreteDistribution.Uniform)) {
                DiscreteDistribution.Uniform x_4 = ((DiscreteDistribution.Uniform)(y));
                Formulas.Formula x_1 = x_4._endInt;
                Formulas.Formula x_2 = x_4._startInt;
                // Both bounds are evaluated before either result is checked, so the end formula is
                // evaluated even when the start one fails.
                FSharpValueOption<Mathematics.Results.Result> matchValue_2 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(x_2);
                FSharpValueOption<Mathematics.Results.Result> matchValue_3 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(x_1);
                if ((matchValue_2.Tag == 1)) {
                    FSharpOption<int> t_1 = Mathematics.Results.ResultAPs.AsMaybeInt(matchValue_2.Item);
                    if ((t_1 != null)) {
                        if ((matchValue_3.Tag == 1)) {
                            FSharpOption<int> t_2 = Mathematics.Results.ResultAPs.AsMaybeInt(matchValue_3.Item);
                            if ((t_2 != null)) {
                                int j = t_2.Value;
                                int i = t_1.Value;
                                // The sampler receives the end value first and the start value
                                // second. For a start of 1 and an end of 6, it is built as
                                // UniformIntSampler(6, 1).
                                return FSharpValueOption<FSharpFunc<Unit,int>>.NewValueSome(new AnswerEvaluation.SamplingHelpers.UniformIntSampler(j, i));
                            }
                            else {
                                return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                            }
                        }
                        else {
                            return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                        }
                    }
                    else {
                        return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                    }
                }
                else {
                    return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                }
            }
            else if ((y is DiscreteDistribution.Poisson)) {
                DiscreteDistribution.Poisson x_5 = ((DiscreteDistribution.Poisson)(y));
                Formulas.Formula x_6 = x_5.item;
                // The Poisson parameter is read with AsMaybeFloat, so an integer-only check is not
                // applied here.
                FSharpValueOption<Mathematics.Results.Result> matchValue_4 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(x_6);
                if ((matchValue_4.Tag == 1)) {
                    FSharpOption<double> t_3 = Mathematics.Results.ResultAPs.AsMaybeFloat(matchValue_4.Item);
                    if ((t_3 != null)) {
                        double f = t_3.Value;
                        // A PoissonPmf built from f serves as the int-to-float function passed to
                        // InverseCdfSampler.
                        FSharpFunc<int,double> toFloat = new AnswerEvaluation.SamplingHelpers.PoissonPmf(f);
                        return FSharpValueOption<FSharpFunc<Unit,int>>.NewValueSome(new AnswerEvaluation.SamplingHelpers.InverseCdfSampler(toFloat));
                    }
                    else {
                        return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                    }
                }
                else {
                    return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                }
            }
            else {
                // Reached only for Binomial, because the other three cases return above. A value
                // of any other subclass would make this cast throw InvalidCastException.
                DiscreteDistribution.Binomial x_7 = ((DiscreteDistribution.Binomial)(y));
                Formulas.Formula x_8 = x_7.item2;
                Formulas.Formula x_9 = x_7.item1;
                // item1 is read as an int and item2 as a float. Both are evaluated before either
                // result is checked.
                FSharpValueOption<Mathematics.Results.Result> matchValue_5 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(x_9);
                FSharpValueOption<Mathematics.Results.Result> matchValue_6 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(x_8);
                if ((matchValue_5.Tag == 1)) {
                    FSharpOption<int> t_4 = Mathematics.Results.ResultAPs.AsMaybeInt(matchValue_5.Item);
                    if ((t_4 != null)) {
                        if ((matchValue_6.Tag == 1)) {
                            FSharpOption<double> t_5 = Mathematics.Results.ResultAPs.AsMaybeFloat(matchValue_6.Item);
                            if ((t_5 != null)) {
                                double p = t_5.Value;
                                int n_1 = t_4.Value;
                                // Example: if item1 evaluates to 10 and item2 to 0.5, this builds
                                // BinomialPmf(0.5, 10), with the float before the int.
                                // PmfInverseSampler then wraps it.
                                FSharpFunc<int,double> toFloat_1 = new AnswerEvaluation.SamplingHelpers.BinomialPmf(p, n_1);
                                return FSharpValueOption<FSharpFunc<Unit,int>>.NewValueSome(new AnswerEvaluation.SamplingHelpers.PmfInverseSampler(toFloat_1));
                            }
                            else {
                                return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                            }
                        }
                        else {
                            return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                        }
                    }
                    else {
                        return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                    }
                }
                else {
                    return FSharpValueOption<FSharpFunc<Unit,int>>.ValueNone;
                }
            }
        }
        
        /// <summary>
        /// Typed equality: the cases must match, and Formula.Equals must hold for each field in
        /// field order. Unlike Equals(object, comp), it uses no comparer and does not go through
        /// SamplingHelpers.
        /// </summary>
        public virtual bool Equals(DiscreteDistribution obj) {
            if ((this is null)) {
                return ((obj is null) ? true : false);
            }
            else {
                DiscreteDistribution objTyped = obj;
                if ((objTyped is null)) {
                    return false;
                }
                else if ((this._tag == objTyped._tag)) {
                    DiscreteDistribution variation0 = this;
                    if ((variation0 is DiscreteDistribution.Poisson)) {
                        Formulas.Formula item = ((DiscreteDistribution.Poisson)(variation0)).item;
                        Formulas.Formula item_1 = ((DiscreteDistribution.Poisson)(objTyped)).item;
                        return item.Equals(item_1);
                    }
                    else if ((variation0 is DiscreteDistribution.Binomial)) {
                        Formulas.Formula item1 = ((DiscreteDistribution.Binomial)(variation0)).item1;
                        Formulas.Formula item2 = ((DiscreteDistribution.Binomial)(variation0)).item2;
                        Formulas.Formula item1_1 = ((DiscreteDistribution.Binomial)(objTyped)).item1;
                        Formulas.Formula item2_1 = ((DiscreteDistribution.Binomial)(objTyped)).item2;
                        // For two-field cases the check short-circuits: the second field is
                        // compared only when the first fields are equal.
                        if (item1.Equals(item1_1)) {
                            return item2.Equals(item2_1);
                        }
                        else {
                            return false;
                        }
                    }
                    else if ((variation0 is DiscreteDistribution.Constant)) {
                        Formulas.Formula item_2 = ((DiscreteDistribution.Constant)(variation0)).item;
                        Formulas.Formula item_1_1 = ((DiscreteDistribution.Constant)(objTyped)).item;
                        return item_2.Equals(item_1_1);
                    }
                    else {
                        // The final branch handles Uniform by elimination: start bounds are
                        // compared first, then end bounds.
                        Formulas.Formula _startInt = ((DiscreteDistribution.Uniform)(variation0))._startInt;
                        Formulas.Formula _endInt = ((DiscreteDistribution.Uniform)(variation0))._endInt;
                        Formulas.Formula _startInt_1 = ((DiscreteDistribution.Uniform)(objTyped))._startInt;
                        Formulas.Formula _endInt_1 = ((DiscreteDistribution.Uniform)(objTyped))._endInt;
                        if (_startInt.Equals(_startInt_1)) {
                            return _endInt.Equals(_endInt_1);
                        }
                        else {
                            return false;
                        }
                    }
                }
                else {
                    return false;
                }
            }
        }
        
        [DebuggerNonUserCode()]
        public sealed override bool Equals(object obj) {
            // Null, and objects that are not a DiscreteDistribution, give false; anything else
            // goes to the typed Equals.
            DiscreteDistribution objTyped = (obj as DiscreteDistribution);
            if ((objTyped is null)) {
                return false;
            }
            else {
                return this.Equals(objTyped);
            }
        }
        
        /// <summary>
        /// Poisson case with tag 0, holding one formula.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [Serializable()]
        [SpecialName()]
        public class Poisson : DiscreteDistribution {
            [EditorBrowsable(EditorBrowsableState.Never)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item;
            
            [DebuggerNonUserCode()]
            internal Poisson(Formulas.Formula item) : 
                    base(0) {
                this.item = item;
            }
            
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public Formulas.Formula Item {
                get {
                    return this.item;
                }
            }
        }
        
        /// <summary>
        /// Binomial case with tag 1. The order of item1 and item2 matters to equality, to
        /// comparison, and to which field RandomSampler reads as an int and which as a float.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [Serializable()]
        [SpecialName()]
        public class Binomial : DiscreteDistribution {
            [EditorBrowsable(EditorBrowsableState.Never)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item1;
            
            [EditorBrowsable(EditorBrowsableState.Never)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item2;
            
            [DebuggerNonUserCode()]
            internal Binomial(Formulas.Formula item1, Formulas.Formula item2) : 
                    base(1) {
                this.item1 = item1;
                this.item2 = item2;
            }
            
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public Formulas.Formula Item1 {
                get {
                    return this.item1;
                }
            }
            
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            public Formulas.Formula Item2 {
                get {
                    return this.item2;
                }
            }
        }
        
        /// <summary>
        /// Constant case with tag 2, holding one formula.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [Serializable()]
        [SpecialName()]
        public class Constant : DiscreteDistribution {
            [EditorBrowsable(EditorBrowsableState.Never)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item;
            
            [DebuggerNonUserCode()]
            internal Constant(Formulas.Formula item) : 
                    base(2) {
                this.item = item;
            }
            
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public Formulas.Formula Item {
                get {
                    return this.item;
                }
            }
        }
        
        /// <summary>
        /// Uniform case with tag 3. Its public accessors startInt and endInt return the fields
        /// _startInt and _endInt.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        [Serializable()]
        [SpecialName()]
        public class Uniform : DiscreteDistribution {
            [EditorBrowsable(EditorBrowsableState.Never)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula _startInt;
            
            [EditorBrowsable(EditorBrowsableState.Never)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula _endInt;
            
            /// <summary>
            /// The start bound is stored before the end bound, matching the argument order of
            /// NewUniform.
            /// </summary>
            [DebuggerNonUserCode()]
            internal Uniform(Formulas.Formula _startInt, Formulas.Formula _endInt) : 
                    base(3) {
                this._startInt = _startInt;
                this._endInt = _endInt;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode()]
            public Formulas.Formula startInt {
                get {
                    return this._startInt;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [DebuggerNonUserCode()]
            public Formulas.Formula endInt {
                get {
                    return this._endInt;
                }
            }
        }
    }
}
