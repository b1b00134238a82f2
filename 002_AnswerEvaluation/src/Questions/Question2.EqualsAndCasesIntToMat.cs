/*
 * Gives the abstract Question2 type value equality across all of its cases, and declares the
 * nested case classes for tags 0 to 4. Each case class passes a fixed tag number to the base
 * constructor. Equals(Question2) first requires both objects to carry the same _tag. It then casts
 * both sides to that case's class and compares the case's fields one after another, returning
 * false at the first mismatch. Double fields count two NaNs as equal; other fields go through the
 * F# core library's generic equality or the field type's own Equals, and Equals(object) only adds
 * a type test before delegating to the typed overload.
 */
using System;
using System.Collections;
using System.Linq;
using Mathematics.SymbolicAlgebra.Substitution;
using EduTypes;
using System.Numerics;
using Microsoft.FSharp.Collections;
using Formulas;
using GraphTypes;

namespace Questions {
    public abstract partial class Question2 : IEquatable<Question2>, IStructuralEquatable {
        
        /// <summary>
        /// Compares two questions first by case and then field by field. It returns false for a
        /// null argument, for differing tags, and from the default branch for any tag outside 0 to
        /// 23. In the branches for the case classes declared below, fields are compared in
        /// declaration order. A field added to a case class is ignored by equality until its branch
        /// here compares it.
        /// </summary>
        public bool Equals(Question2 obj) {
            // The else branch makes a null receiver equal only to a null argument.
            if (this != null) {
                if (obj != null) {
                    // Reads the raw _tag of both sides, so objects of different cases are unequal
                    // without any field being read.
                    int tmp = this._tag;
                    int tmp0 = obj._tag;
                    if (tmp == tmp0) {
                        int tag = this.Tag;
                        // The casts in each branch rely on every case class passing its own case
                        // number to the base constructor: ѪInt passes 0, ѪFlPrec 1, Complex 2, Str
                        // 3 and ѪMat 4. If a constructor passed a different number, the cast in
                        // the matching branch would throw InvalidCastException.
                        switch (tag) {
                            case 0: {
                                Question2.ѪInt tmp1 = (Question2.ѪInt)this;
                                Question2.ѪInt tmp2 = (Question2.ѪInt)obj;
                                // The integers are compared with ==. item2 must be non-null on
                                // this side, because its Equals is called on it directly; a null
                                // there throws NullReferenceException instead of returning false.
                                if (tmp1.item1 == tmp2.item1) {
                                    if (tmp1.item2.Equals(tmp2.item2)) {
                                        // The F# generic equality accepts null on either side and
                                        // compares the substitutions structurally rather than by
                                        // reference.
                                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Mathematics.SymbolicAlgebra.Substitution.Substitutions>(tmp1._context, tmp2._context);
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            // Five fields are compared: exact answer, precision, optional units,
                            // condition and substitution context.
                            case 1: {
                                Question2.ѪFlPrec tmp3 = (Question2.ѪFlPrec)this;
                                Question2.ѪFlPrec tmp4 = (Question2.ѪFlPrec)obj;
                                double tmp5 = tmp3._exactAns;
                                double tmp6 = tmp4._exactAns;
                                // True when the values are equal or both are NaN. Example: NaN
                                // against NaN fails ==, but both self-inequality tests are true,
                                // so the pair counts as equal; 0.0 against -0.0 already passes ==.
                                if ((tmp5 == tmp6) || (tmp5 != tmp5) && (tmp6 != tmp6)) {
                                    if (tmp3.item2.Equals(tmp4.item2)) {
                                        // An F# option holds None as null, so None against None is
                                        // equal and None against Some is not, whatever units the
                                        // Some holds.
                                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<EduTypes.Units>>(tmp3.item3, tmp4.item3)) {
                                            if (tmp3.item4.Equals(tmp4.item4)) {
                                                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Mathematics.SymbolicAlgebra.Substitution.Substitutions>(tmp3._context, tmp4._context);
                                            } else {
                                                return false;
                                            }
                                        } else {
                                            return false;
                                        }
                                    } else {
                                        return false;
                                    }
                                } else {
                                    return false;
                                }
                            }
                            // Compares the complex answer, then the precision under the same NaN
                            // rule used for doubles.
                            case 2: {
                                Question2.Complex tmp7 = (Question2.Complex)this;
                                Question2.Complex tmp8 = (Question2.Complex)obj;
                                // The nested class Complex hides System.Numerics.Complex inside
                                // Question2, which is why the struct type is written out in full
                                // here.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.Numerics.Complex>(tmp7.item1, tmp8.item1)) {
                                    double tmp9 = tmp7._precision;
                                    double tmp10 = tmp8._precision;
                                    // Example: precisions 0.01 and 0.01 pass ==; NaN and NaN pass
                                    // the second test; 0.01 and NaN pass neither, so the branch
                                    // returns false.
                                    if ((tmp9 == tmp10) || (tmp9 != tmp9) && (tmp10 != tmp10)) {
                                        return true;
                                    } else {
                                    return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 3: {
                                Question2.Str tmp11 = (Question2.Str)this;
                                Question2.Str tmp12 = (Question2.Str)obj;
                                // The static string.Equals is ordinal and case-sensitive, and it
                                // treats two nulls as equal. Example: "x" against "X" gives false,
                                // and null against null gives true.
                                return string.Equals(tmp11.item, tmp12.item);
                            }
                            case 4: {
                                Question2.ѪMat tmp13 = (Question2.ѪMat)this;
                                Question2.ѪMat tmp14 = (Question2.ѪMat)obj;
                                // For a two-dimensional array, the generic equality checks the
                                // rank and the length of each dimension before comparing elements.
                                // A 2×3 matrix therefore never equals a 3×2 one, even with the
                                // same numbers, and NaN elements match NaN elements.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[,]>(tmp13.item1, tmp14.item1)) {
                                    // The two matrices must be equal and carry the same decimal
                                    // places. Example: the same matrix with 2 and with 3 decimal
                                    // places is unequal.
                                    if (tmp13.decimalPlaces == tmp14.decimalPlaces) {
                                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<EduTypes.Units>>(tmp13.item3, tmp14.item3);
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            // Compares the formula matrix, the extra global requirement and the
                            // optional units.
                            case 5: {
                                Question2.ѪMatFormulas tmp15 = (Question2.ѪMatFormulas)this;
                                Question2.ѪMatFormulas tmp16 = (Question2.ѪMatFormulas)obj;
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Formulas.Formula[,]>(tmp15.item1, tmp16.item1)) {
                                    // The requirement on this side must be non-null, since its
                                    // Equals is called on it directly.
                                    if (tmp15._additionalGlobalRequirement.Equals(tmp16._additionalGlobalRequirement)) {
                                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<EduTypes.Units>>(tmp15.item3, tmp16.item3);
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 6: {
                                Question2.CoordsFl tmp17 = (Question2.CoordsFl)this;
                                Question2.CoordsFl tmp18 = (Question2.CoordsFl)obj;
                                // List equality needs the same length and the same order. Example:
                                // [1.0; 2.0] against [2.0; 1.0] is unequal.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<double>>(tmp17.item1, tmp18.item1)) {
                                    return tmp17.item2.Equals(tmp18.item2);
                                } else {
                                return false;
                                }
                            }
                            case 7: {
                                Question2.CoordsFormulas tmp19 = (Question2.CoordsFormulas)this;
                                Question2.CoordsFormulas tmp20 = (Question2.CoordsFormulas)obj;
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<Formulas.Formula>>(tmp19.item1, tmp20.item1)) {
                                    // The global requirement on this side must be non-null, since
                                    // its Equals is called on it directly.
                                    return tmp19._globalRequirement.Equals(tmp20._globalRequirement);
                                } else {
                                return false;
                                }
                            }
                            case 8: {
                                Question2.ѪMCf tmp21 = (Question2.ѪMCf)this;
                                Question2.ѪMCf tmp22 = (Question2.ѪMCf)obj;
                                // The option list is compared in order, as pairs of text and flag.
                                // The same options in a different order are unequal, even when
                                // both sides have _randomize set.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, bool>>>(tmp21.item1, tmp22.item1)) {
                                    if (tmp21._correctOptionNumber == tmp22._correctOptionNumber) {
                                        // The optional formula follows the None-equals-None rule;
                                        // a formula on one side only makes the questions unequal.
                                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<Formulas.Formula>>(tmp21._correctFormula, tmp22._correctFormula)) {
                                            return tmp21._randomize == tmp22._randomize;
                                        } else {
                                            return false;
                                        }
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            // Same option-list comparison as the previous case, but the only other
                            // field checked is the randomize flag.
                            case 9: {
                                Question2.ѪMCs tmp23 = (Question2.ѪMCs)this;
                                Question2.ѪMCs tmp24 = (Question2.ѪMCs)obj;
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, bool>>>(tmp23.item1, tmp24.item1)) {
                                    return tmp23._randomize == tmp24._randomize;
                                } else {
                                return false;
                                }
                            }
                            case 10: {
                                Question2.Order tmp25 = (Question2.Order)this;
                                Question2.Order tmp26 = (Question2.Order)obj;
                                // Each choice pairs text with an optional nested question.
                                // Comparing the choice lists therefore descends into nested
                                // questions, and equality of this case recurses through them.
                                // Example: the same texts with one nested question differing gives
                                // false.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, Microsoft.FSharp.Core.FSharpOption<Question2>>>>(tmp25._choices, tmp26._choices)) {
                                    // An unset count equals only another unset count; None against
                                    // Some 3 is unequal.
                                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<int>>(tmp25._numberValid, tmp26._numberValid);
                                } else {
                                return false;
                                }
                            }
                            case 11: {
                                Question2.ѪFaEqualPlusCond tmp27 = (Question2.ѪFaEqualPlusCond)this;
                                Question2.ѪFaEqualPlusCond tmp28 = (Question2.ѪFaEqualPlusCond)obj;
                                // item1, item2 and item4 on this side must be non-null, since
                                // their Equals is called on them directly. Units and context go
                                // through the null-tolerant generic equality.
                                if (tmp27.item1.Equals(tmp28.item1)) {
                                    if (tmp27.item2.Equals(tmp28.item2)) {
                                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<EduTypes.Units>>(tmp27.item3, tmp28.item3)) {
                                            if (tmp27.item4.Equals(tmp28.item4)) {
                                                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Mathematics.SymbolicAlgebra.Substitution.Substitutions>(tmp27._context, tmp28._context);
                                            } else {
                                                return false;
                                            }
                                        } else {
                                            return false;
                                        }
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 12: {
                                Question2.FormulaCondition tmp29 = (Question2.FormulaCondition)this;
                                Question2.FormulaCondition tmp30 = (Question2.FormulaCondition)obj;
                                if (tmp29.item1.Equals(tmp30.item1)) {
                                    // The example answer on this side must be non-null, since its
                                    // Equals is called on it directly.
                                    if (tmp29._exampleRight.Equals(tmp30._exampleRight)) {
                                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<EduTypes.Units>>(tmp29.item3, tmp30.item3);
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 13: {
                                Question2.Graph tmp31 = (Question2.Graph)this;
                                Question2.Graph tmp32 = (Question2.Graph)obj;
                                // Compares the panel, the requirement and the list of character
                                // and number pairs, in that order; the requirement on this side
                                // must be non-null.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<GraphTypes.GPanel>(tmp31.item1, tmp32.item1)) {
                                    if (tmp31._requirement.Equals(tmp32._requirement)) {
                                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<System.Tuple<char, double>>>(tmp31._aRightAnswer, tmp32._aRightAnswer);
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 14: {
                                Question2.FaSetCond tmp33 = (Question2.FaSetCond)this;
                                Question2.FaSetCond tmp34 = (Question2.FaSetCond)obj;
                                // Pairs of property and formula are compared in list order, then
                                // the reveal number.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<System.Tuple<Formulas.FormulaProperty, Formulas.Formula>>>(tmp33.item1, tmp34.item1)) {
                                    return tmp33._revealNumber == tmp34._revealNumber;
                                } else {
                                return false;
                                }
                            }
                            case 15: {
                                Question2.FlSet tmp35 = (Question2.FlSet)this;
                                Question2.FlSet tmp36 = (Question2.FlSet)obj;
                                // Exact answers are compared as an ordered list, so a set holding
                                // the same values in another order is unequal. Then the reveal
                                // number, item3 through its own Equals, and the optional units are
                                // compared.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<double>>(tmp35._exactAnswers, tmp36._exactAnswers)) {
                                    if (tmp35._revealNumber == tmp36._revealNumber) {
                                        if (tmp35.item3.Equals(tmp36.item3)) {
                                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<EduTypes.Units>>(tmp35.item4, tmp36.item4);
                                        } else {
                                            return false;
                                        }
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 16: {
                                Question2.SetMatFl tmp37 = (Question2.SetMatFl)this;
                                Question2.SetMatFl tmp38 = (Question2.SetMatFl)obj;
                                // Each matrix in the list is compared by rank, dimensions and
                                // elements, as in the single-matrix case, and the list order must
                                // match.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<double[,]>>(tmp37.item1, tmp38.item1)) {
                                    if (tmp37._revealNumber == tmp38._revealNumber) {
                                        if (tmp37.item3.Equals(tmp38.item3)) {
                                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<EduTypes.Units>>(tmp37.item4, tmp38.item4);
                                        } else {
                                            return false;
                                        }
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 17: {
                                Question2.SetMatFa tmp39 = (Question2.SetMatFa)this;
                                Question2.SetMatFa tmp40 = (Question2.SetMatFa)obj;
                                // Compares an ordered list of pairs of formula matrix and
                                // property, then the reveal number and the optional units.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<System.Tuple<Formulas.Formula[,], Formulas.FormulaProperty>>>(tmp39.item1, tmp40.item1)) {
                                    if (tmp39._revealNumber == tmp40._revealNumber) {
                                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<EduTypes.Units>>(tmp39.item3, tmp40.item3);
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 18: {
                                Question2.SetCoordsFl tmp41 = (Question2.SetCoordsFl)this;
                                Question2.SetCoordsFl tmp42 = (Question2.SetCoordsFl)obj;
                                // A list of coordinate lists: both the outer order and the order
                                // within each point must match. Example: [[1;2];[3;4]] against
                                // [[3;4];[1;2]] is unequal.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Collections.FSharpList<double>>>(tmp41.item1, tmp42.item1)) {
                                    if (tmp41._revealNumber == tmp42._revealNumber) {
                                        return tmp41.item3.Equals(tmp42.item3);
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 19: {
                                Question2.SetCoordsFa tmp43 = (Question2.SetCoordsFa)this;
                                Question2.SetCoordsFa tmp44 = (Question2.SetCoordsFa)obj;
                                // Only the list of formula coordinates with their properties and
                                // the reveal number take part.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Formulas.Formula>, Formulas.FormulaProperty>>>(tmp43.item1, tmp44.item1)) {
                                    return tmp43._revealNumber == tmp44._revealNumber;
                                } else {
                                return false;
                                }
                            }
                            case 20: {
                                Question2.ComplexSet tmp45 = (Question2.ComplexSet)this;
                                Question2.ComplexSet tmp46 = (Question2.ComplexSet)obj;
                                // Compares the complex answers as an ordered list, then the reveal
                                // number, then the precision with the NaN rule. No units field
                                // takes part in this case.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<System.Numerics.Complex>>(tmp45._exactAnswers, tmp46._exactAnswers)) {
                                    if (tmp45._revealNumber == tmp46._revealNumber) {
                                        double tmp47 = tmp45._precision;
                                        double tmp48 = tmp46._precision;
                                        // Example: precision NaN on both sides counts as equal, so
                                        // two sets with the same answers and reveal number are
                                        // equal.
                                        if ((tmp47 == tmp48) || (tmp47 != tmp47) && (tmp48 != tmp48)) {
                                            return true;
                                        } else {
                                        return false;
                                        }
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 21: {
                                Question2.Equation tmp49 = (Question2.Equation)this;
                                Question2.Equation tmp50 = (Question2.Equation)obj;
                                // The single equation field is compared with the null-tolerant
                                // generic equality.
                                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Formulas.Equation>(tmp49.item, tmp50.item);
                            }
                            case 22: {
                                Question2.Intervals tmp51 = (Question2.Intervals)this;
                                Question2.Intervals tmp52 = (Question2.Intervals)obj;
                                // Intervals are compared in list order, then the reveal number.
                                // The range input type on this side must be non-null, since its
                                // Equals is called on it directly.
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Collections.FSharpList<global::Intervals.Interval>>(tmp51.item1, tmp52.item1)) {
                                    if (tmp51._revealNumber == tmp52._revealNumber) {
                                        return tmp51._rangeInputType.Equals(tmp52._rangeInputType);
                                    } else {
                                        return false;
                                    }
                                } else {
                                return false;
                                }
                            }
                            case 23: {
                                Question2.Ratio tmp53 = (Question2.Ratio)this;
                                Question2.Ratio tmp54 = (Question2.Ratio)obj;
                                // Both parts go through their own Equals, so both must be non-null
                                // on this side.
                                if (tmp53.item1.Equals(tmp54.item1)) {
                                    return tmp53.item2.Equals(tmp54.item2);
                                } else {
                                return false;
                                }
                            }
                            // Reached for any tag outside 0 to 23, which never compares equal even
                            // to itself.
                            default: {
                                return false;
                            }
                        }
                    }
                    // Reached only when the tags differ, since every branch of the switch returns.
                    return false;
                }
                else {
                    return false;
                }
            } else {
                // A null receiver equals only a null argument.
                return object.ReferenceEquals(obj, null);
            }
        }
        
        /// <summary>
        /// Sealed, so no case class can replace it. It returns false for null and for any object
        /// that is not a Question2, such as a string, and otherwise uses the typed comparison
        /// above.
        /// </summary>
        public sealed override bool Equals(object obj) {
            Question2 other = obj as Question2;
            if (other != null) {
                return this.Equals(other);
            }
            return false;
        }
        
        /// <summary>
        /// Case 0: an integer answer with a condition and a substitution context. Its three
        /// readonly fields are set once in the constructor and compared by case 0 of Equals.
        /// </summary>
        [System.Serializable]
        [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [System.Runtime.CompilerServices.SpecialName]
        public class ѪInt : Question2 {
            /// <summary>
            /// Internal, so only this assembly can create the case. It passes 0 to the base, which
            /// must stay equal to the case number it is compared under.
            /// </summary>
            internal ѪInt(int item1, Questions.NamedVarCond item2, Mathematics.SymbolicAlgebra.Substitution.Substitutions _context) : base(0) {
                this.item1 = item1;
                this.item2 = item2;
                this._context = _context;
            }
            
            /// <summary>
            /// The two numbers in the mapping attribute repeat the case tag and the field's
            /// position within the case: 0 and 0 for the first field here.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            public int Item1 {
                get {
                    return this.item1;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            public Questions.NamedVarCond Item2 {
                get {
                    return this.item2;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions context {
                get {
                    return this._context;
                }
            }
            
            /// <summary>
            /// Hiding the backing fields from the debugger leaves only the public properties on
            /// view.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int item1;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Questions.NamedVarCond item2;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Mathematics.SymbolicAlgebra.Substitution.Substitutions _context;
        }
        /// <summary>
        /// Case 1: an exact double answer with precision, optional units, condition and
        /// substitution context. All five fields take part in case 1 of Equals.
        /// </summary>
        [System.Serializable]
        [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [System.Runtime.CompilerServices.SpecialName]
        public class ѪFlPrec : Question2 {
            /// <summary>
            /// Values are stored without checks. A NaN exact answer is accepted and will equal
            /// another question holding NaN.
            /// </summary>
            internal ѪFlPrec(double _exactAns, EduTypes.FloatPrecision item2, Microsoft.FSharp.Core.FSharpOption<EduTypes.Units> item3, Questions.NamedVarCond item4, Mathematics.SymbolicAlgebra.Substitution.Substitutions _context) : base(1) {
                this._exactAns = _exactAns;
                this.item2 = item2;
                this.item3 = item3;
                this.item4 = item4;
                this._context = _context;
            }
            
            /// <summary>
            /// The lowercase property exposes _exactAns. The mapping numbers 1 and 0 give the tag
            /// and the first position.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            public double exactAns {
                get {
                    return this._exactAns;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            public EduTypes.FloatPrecision Item2 {
                get {
                    return this.item2;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
            public Microsoft.FSharp.Core.FSharpOption<EduTypes.Units> Item3 {
                get {
                    return this.item3;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 3)]
            public Questions.NamedVarCond Item4 {
                get {
                    return this.item4;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 4)]
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions context {
                get {
                    return this._context;
                }
            }
            
            /// <summary>
            /// Compared in Equals with == plus the both-NaN test, not with generic equality.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double _exactAns;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly EduTypes.FloatPrecision item2;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Microsoft.FSharp.Core.FSharpOption<EduTypes.Units> item3;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Questions.NamedVarCond item4;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Mathematics.SymbolicAlgebra.Substitution.Substitutions _context;
        }
        /// <summary>
        /// Case 2: a complex answer and a precision. Inside Question2, the name Complex means this
        /// class, so the System.Numerics type must be written in full.
        /// </summary>
        [System.Serializable]
        [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [System.Runtime.CompilerServices.SpecialName]
        public class Complex : Question2 {
            /// <summary>
            /// Passes tag 2. A Complex struct is copied into the field, so the stored answer cannot
            /// be changed from outside.
            /// </summary>
            internal Complex(System.Numerics.Complex item1, double _precision) : base(2) {
                this.item1 = item1;
                this._precision = _precision;
            }
            
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            public System.Numerics.Complex Item1 {
                get {
                    return this.item1;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            public double precision {
                get {
                    return this._precision;
                }
            }
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly System.Numerics.Complex item1;
            
            /// <summary>
            /// Compared in Equals under the both-NaN rule, so a NaN precision still gives equality
            /// with another NaN.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double _precision;
        }
        /// <summary>
        /// Case 3: a single string answer. The field is declared before its property, which makes
        /// no difference to behaviour.
        /// </summary>
        [System.Serializable]
        [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [System.Runtime.CompilerServices.SpecialName]
        public class Str : Question2 {
            /// <summary>
            /// Passes tag 3. A null string is accepted, and two Str questions holding null compare
            /// equal.
            /// </summary>
            internal Str(string item) : base(3) {
                this.item = item;
            }
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly string item;
            
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            public string Item {
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Case 4: a matrix of doubles with a number of decimal places and optional units. All
        /// three fields take part in case 4 of Equals.
        /// </summary>
        [System.Serializable]
        [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [System.Runtime.CompilerServices.SpecialName]
        public class ѪMat : Question2 {
            /// <summary>
            /// Stores the caller's array reference, not a copy. Changing the array's elements after
            /// construction changes this question's matrix and its equality; readonly only stops
            /// the field from being reassigned.
            /// </summary>
            internal ѪMat(double[,] item1, int decimalPlaces, Microsoft.FSharp.Core.FSharpOption<EduTypes.Units> item3) : base(4) {
                this.item1 = item1;
                this.decimalPlaces = decimalPlaces;
                this.item3 = item3;
            }
            
            /// <summary>
            /// Returns the stored array itself, so a caller writing into it alters the question.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 0)]
            public double[,] Item1 {
                get {
                    return this.item1;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 1)]
            public int DecimalPlaces {
                get {
                    return this.decimalPlaces;
                }
            }
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 2)]
            public Microsoft.FSharp.Core.FSharpOption<EduTypes.Units> Item3 {
                get {
                    return this.item3;
                }
            }
            
            /// <summary>
            /// The mapping numbers on the properties above run 4 with 0, 1 and 2, matching this
            /// field order.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double[,] item1;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int decimalPlaces;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Microsoft.FSharp.Core.FSharpOption<EduTypes.Units> item3;
        }
    }
}
