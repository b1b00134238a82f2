/*
 * Gives answer-field values (QPF) structural hashing and two equality checks, adds equation
 * substitution and simplification, makes a weighted random pick from a question list, and supplies
 * small function objects that list, option and array maps call. Substitution closures capture a
 * Substitutions value at construction and apply it each time they are invoked, turning template
 * fields into concrete QPF cases. Conversion closures evaluate formulas to floats and build
 * Question2 values. Part builders render TeX and wrap results as QPart. Hand-written sequence
 * enumerators filter hint options, yield running weight sums and read question frequencies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using EduTypes;
using Formulas;
using GraphTypes;
using Questions;
using Sub = Mathematics.SymbolicAlgebra.Substitution;
using Eval = Mathematics.SymbolicAlgebra.Evaluation;
using Simplify = Mathematics.SymbolicAlgebra.Simplification.Simplify;
using SimplificationLevel = Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel;
using Substitutions = Mathematics.SymbolicAlgebra.Substitution.Substitutions;
using Interval = Intervals.Interval;
using RangeInputType = Intervals.RangeInputType;

namespace AnswerEvaluation
{
internal static partial class ClosureHelpers
{
    /// <summary>
    /// Folds one case's fields into an int. The seed is the case's position in the switch: 0 for
    /// ѪInt up to 23 for SetCoordsFa. For each field, the field's hash, (hash &lt;&lt; 6) + (hash
    /// &gt;&gt; 2) and a fixed constant are added to the running value. Fields are folded from the
    /// last declared to the first. Each case hashes exactly the fields that StructurallyEquals
    /// compares for that case, so equal values hash alike under the same comparer. A new field must
    /// be added to both methods.
    /// </summary>
    internal static int ComputeHash(IEqualityComparer comp, QPF _this, Unit unitVar) {
        int hash = 0;
        // Any tag not listed falls to default and keeps the initial 0. Every case returns from
        // inside its own block, so nothing reaches past the switch.
        switch (_this.Tag) {
            default:
                return hash;

            case QPF.Tags.ѪInt: {
                QPF.ѪInt value = (QPF.ѪInt)_this;
                hash = 0;
                // On the first step hash is 0, so both shifted terms are 0 and hash becomes the
                // constant plus the context's hash. Later steps then spread earlier bits through
                // the shifts. C# arithmetic here is unchecked, so a sum past int range wraps
                // rather than throwing.
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value._context) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.ѪFlPrec: {
                QPF.ѪFlPrec value = (QPF.ѪFlPrec)_this;
                hash = 1;
                // ѪFlPrec folds five fields in reverse: context, item4, item3, item2 and item1.
                // item3 goes through generic hashing because it is combined with
                // LanguagePrimitives rather than its own GetHashCode(comp).
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value._context) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item4.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.Complex: {
                QPF.Complex value = (QPF.Complex)_this;
                hash = 2;
                // Complex hashes only _precision and item1, which are the same two fields
                // StructurallyEquals compares for this case.
                hash = -1640531527 + (value._precision.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.ѪMat: {
                QPF.ѪMat value = (QPF.ѪMat)_this;
                hash = 3;
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item3) + ((hash << 6) + (hash >> 2)));
                // decimalPlaces is an int and is added as its own value with no hash call. For
                // example, with 2 decimal places, 2 joins the sum directly.
                hash = -1640531527 + (value.decimalPlaces + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.ѪMatFormulas: {
                QPF.ѪMatFormulas value = (QPF.ѪMatFormulas)_this;
                hash = 4;
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item3) + ((hash << 6) + (hash >> 2)));
                // _additionalGlobalRequirement sits between the two generically hashed fields,
                // matching the middle comparison in the equality checks.
                hash = -1640531527 + (value._additionalGlobalRequirement.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.CoordsFl: {
                QPF.CoordsFl value = (QPF.CoordsFl)_this;
                hash = 5;
                hash = -1640531527 + (value.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.CoordsFormulas: {
                QPF.CoordsFormulas value = (QPF.CoordsFormulas)_this;
                hash = 6;
                hash = -1640531527 + (value._globalRequirement.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.Order: {
                QPF.Order value = (QPF.Order)_this;
                hash = 7;
                // _numberValid goes through generic hashing and _choices through its own
                // comparer-aware GetHashCode. The two are folded in reverse of the order the
                // equality checks use.
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value._numberValid) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value._choices.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.MCfGeneral: {
                QPF.MCfGeneral value = (QPF.MCfGeneral)_this;
                hash = 8;
                // A bool contributes 1 for true and 0 for false. Two values that differ only in
                // _randomize therefore end with different hashes unless the later mixing collides.
                hash = -1640531527 + ((value._randomize ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value._conditions.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.MCsGeneral: {
                QPF.MCsGeneral value = (QPF.MCsGeneral)_this;
                hash = 9;
                // MCsGeneral has the same _randomize contribution as MCfGeneral but only one other
                // field. The different seed (9 versus 8) keeps the two cases apart when their
                // fields match.
                hash = -1640531527 + ((value._randomize ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.ѪFaEqualPlusCond: {
                QPF.ѪFaEqualPlusCond value = (QPF.ѪFaEqualPlusCond)_this;
                hash = 10;
                // ѪFaEqualPlusCond is the widest case: six fields, from _context down to item1.
                // Each one adds its hash and reshuffles the running value.
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value._context) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item5.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item4.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.FormulaCondition: {
                QPF.FormulaCondition value = (QPF.FormulaCondition)_this;
                hash = 11;
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value._anAns.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.FaSetCond: {
                QPF.FaSetCond value = (QPF.FaSetCond)_this;
                hash = 12;
                // _revealNumber is folded before item1 here. In Intervals it comes after
                // _rangeInputType, which follows each case's own reverse field order.
                hash = -1640531527 + ((value._revealNumber ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.Intervals: {
                QPF.Intervals value = (QPF.Intervals)_this;
                hash = 13;
                // _rangeInputType is hashed with the comparer-aware GetHashCode, and the equality
                // checks compare it last.
                hash = -1640531527 + (value._rangeInputType.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((value._revealNumber ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.Graph: {
                QPF.Graph value = (QPF.Graph)_this;
                hash = 14;
                // _aRightAnswer uses its own comparer-aware hash while item1 uses the generic one;
                // the equality methods mirror that split.
                hash = -1640531527 + (value._aRightAnswer.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item1) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.Str: {
                QPF.Str value = (QPF.Str)_this;
                // The string is hashed with string.GetHashCode, not with comp, so a custom
                // comparer has no effect on this case.
                string text = value.item;
                hash = 15;
                // A null string counts as 0. For example, with seed 15: 15 << 6 is 960 and 15 >> 2
                // is 3, giving 963, and 963 plus 0 plus the constant is -1640530564.
                hash = -1640531527 + (((text != null) ? text.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.Equation: {
                QPF.Equation value = (QPF.Equation)_this;
                hash = 16;
                // Equation carries a single field, hashed generically after seed 16.
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.SolveSingle: {
                QPF.SolveSingle value = (QPF.SolveSingle)_this;
                // The char field is read into a local and hashed by hand below instead of through
                // a call.
                char variable = value._var;
                hash = 17;
                hash = -1640531527 + (value.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item2) + ((hash << 6) + (hash >> 2)));
                // The char's code is copied into both the high and low 16 bits. For example, 'x'
                // is 120: 120 << 16 is 7864320, and OR 120 gives 7864440, which then enters the
                // mix.
                hash = -1640531527 + ((variable << 16 | variable) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.SolveMany: {
                QPF.SolveMany value = (QPF.SolveMany)_this;
                char variable = value._var;
                hash = 18;
                // SolveMany repeats SolveSingle's three fields and adds _revealNumber first, since
                // that is its last declared field.
                hash = -1640531527 + ((value._revealNumber ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((variable << 16 | variable) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.Ratio: {
                QPF.Ratio value = (QPF.Ratio)_this;
                hash = 19;
                hash = -1640531527 + (value.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.SetMatFl: {
                QPF.SetMatFl value = (QPF.SetMatFl)_this;
                hash = 20;
                // SetMatFl has no item2 field (its second field is _revealNumber), so the fold
                // runs item4, item3, _revealNumber, item1.
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item4) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((value._revealNumber ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.SetMatFa: {
                QPF.SetMatFa value = (QPF.SetMatFa)_this;
                hash = 21;
                // SetMatFa folds item3, _revealNumber and item1; SetCoordsFl below uses the same
                // shape with its own seed.
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, value.item3) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((value._revealNumber ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.SetCoordsFl: {
                QPF.SetCoordsFl value = (QPF.SetCoordsFl)_this;
                hash = 22;
                hash = -1640531527 + (value.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((value._revealNumber ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            case QPF.Tags.SetCoordsFa: {
                QPF.SetCoordsFa value = (QPF.SetCoordsFa)_this;
                hash = 23;
                // SetCoordsFa is the last listed case with seed 23; any tag past it lands in
                // default and hashes to 0.
                hash = -1640531527 + ((value._revealNumber ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (value.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }
    }

    /// <summary>
    /// Tests two values of the same case field by field with comp and stops at the first mismatch.
    /// `that` is cast to _this's case with no tag check, so callers must first confirm both tags
    /// match; a different case throws InvalidCastException at the cast. Tags not listed return
    /// false.
    /// </summary>
    internal static bool StructurallyEquals(QPF _this, QPF that, IEqualityComparer comp, Unit unitVar) {
        switch (_this.Tag) {
            default:
                return false;

            case QPF.Tags.ѪInt: {
                QPF.ѪInt left = (QPF.ѪInt)_this;
                QPF.ѪInt right = (QPF.ѪInt)that;
                // The nested ifs give short-circuit order: item1, then item2, then _context. A
                // costly comparison placed last only runs when the cheaper ones pass.
                if (left.item1.Equals(right.item1, comp)) {
                    if (left.item2.Equals(right.item2, comp)) {
                        return LanguagePrimitives.GenericEqualityWithComparer(comp, left._context, right._context);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.ѪFlPrec: {
                QPF.ѪFlPrec left = (QPF.ѪFlPrec)_this;
                QPF.ѪFlPrec right = (QPF.ѪFlPrec)that;
                if (left.item1.Equals(right.item1, comp)) {
                    if (left.item2.Equals(right.item2, comp)) {
                        // item3 uses generic equality with comp, while item1, item2 and item4 call
                        // their own Equals overload that takes the comparer.
                        if (LanguagePrimitives.GenericEqualityWithComparer(comp, left.item3, right.item3)) {
                            if (left.item4.Equals(right.item4, comp)) {
                                return LanguagePrimitives.GenericEqualityWithComparer(comp, left._context, right._context);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.Complex: {
                QPF.Complex left = (QPF.Complex)_this;
                QPF.Complex right = (QPF.Complex)that;
                if (left.item1.Equals(right.item1, comp)) {
                    return left._precision.Equals(right._precision, comp);
                }
                return false;
            }

            case QPF.Tags.ѪMat: {
                QPF.ѪMat left = (QPF.ѪMat)_this;
                QPF.ѪMat right = (QPF.ѪMat)that;
                if (LanguagePrimitives.GenericEqualityWithComparer(comp, left.item1, right.item1)) {
                    // decimalPlaces is an int compared with ==, so the comparer plays no part for
                    // it.
                    if (left.decimalPlaces == right.decimalPlaces) {
                        return LanguagePrimitives.GenericEqualityWithComparer(comp, left.item3, right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.ѪMatFormulas: {
                QPF.ѪMatFormulas left = (QPF.ѪMatFormulas)_this;
                QPF.ѪMatFormulas right = (QPF.ѪMatFormulas)that;
                if (LanguagePrimitives.GenericEqualityWithComparer(comp, left.item1, right.item1)) {
                    if (left._additionalGlobalRequirement.Equals(right._additionalGlobalRequirement, comp)) {
                        return LanguagePrimitives.GenericEqualityWithComparer(comp, left.item3, right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.CoordsFl: {
                QPF.CoordsFl left = (QPF.CoordsFl)_this;
                QPF.CoordsFl right = (QPF.CoordsFl)that;
                if (left.item1.Equals(right.item1, comp)) {
                    return left.item2.Equals(right.item2, comp);
                }
                return false;
            }

            case QPF.Tags.CoordsFormulas: {
                QPF.CoordsFormulas left = (QPF.CoordsFormulas)_this;
                QPF.CoordsFormulas right = (QPF.CoordsFormulas)that;
                if (left.item1.Equals(right.item1, comp)) {
                    return left._globalRequirement.Equals(right._globalRequirement, comp);
                }
                return false;
            }

            case QPF.Tags.Order: {
                QPF.Order left = (QPF.Order)_this;
                QPF.Order right = (QPF.Order)that;
                // _choices is compared before _numberValid. That is the reverse of the order in
                // ComputeHash, which has no effect on the result.
                if (left._choices.Equals(right._choices, comp)) {
                    return LanguagePrimitives.GenericEqualityWithComparer(comp, left._numberValid, right._numberValid);
                }
                return false;
            }

            case QPF.Tags.MCfGeneral: {
                QPF.MCfGeneral left = (QPF.MCfGeneral)_this;
                QPF.MCfGeneral right = (QPF.MCfGeneral)that;
                if (left.item1.Equals(right.item1, comp)) {
                    if (left._conditions.Equals(right._conditions, comp)) {
                        if (LanguagePrimitives.GenericEqualityWithComparer(comp, left.item3, right.item3)) {
                            // _randomize is compared last with ==. Two values with equal choices,
                            // conditions and item3 still differ if only one randomizes.
                            return left._randomize == right._randomize;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.MCsGeneral: {
                QPF.MCsGeneral left = (QPF.MCsGeneral)_this;
                QPF.MCsGeneral right = (QPF.MCsGeneral)that;
                if (left.item1.Equals(right.item1, comp)) {
                    return left._randomize == right._randomize;
                }
                return false;
            }

            case QPF.Tags.ѪFaEqualPlusCond: {
                QPF.ѪFaEqualPlusCond left = (QPF.ѪFaEqualPlusCond)_this;
                QPF.ѪFaEqualPlusCond right = (QPF.ѪFaEqualPlusCond)that;
                if (left.item1.Equals(right.item1, comp)) {
                    if (left.item2.Equals(right.item2, comp)) {
                        if (LanguagePrimitives.GenericEqualityWithComparer(comp, left.item3, right.item3)) {
                            if (left.item4.Equals(right.item4, comp)) {
                                if (left.item5.Equals(right.item5, comp)) {
                                    return LanguagePrimitives.GenericEqualityWithComparer(comp, left._context, right._context);
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.FormulaCondition: {
                QPF.FormulaCondition left = (QPF.FormulaCondition)_this;
                QPF.FormulaCondition right = (QPF.FormulaCondition)that;
                if (left.item1.Equals(right.item1, comp)) {
                    if (left._anAns.Equals(right._anAns, comp)) {
                        return LanguagePrimitives.GenericEqualityWithComparer(comp, left.item3, right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.FaSetCond: {
                QPF.FaSetCond left = (QPF.FaSetCond)_this;
                QPF.FaSetCond right = (QPF.FaSetCond)that;
                if (left.item1.Equals(right.item1, comp)) {
                    return left._revealNumber == right._revealNumber;
                }
                return false;
            }

            case QPF.Tags.Intervals: {
                QPF.Intervals left = (QPF.Intervals)_this;
                QPF.Intervals right = (QPF.Intervals)that;
                if (left.item1.Equals(right.item1, comp)) {
                    if (left._revealNumber == right._revealNumber) {
                        // The two range input types are copied to locals before Equals(comp) is
                        // called; the result is the same as calling it on the fields directly.
                        RangeInputType leftRange = left._rangeInputType;
                        RangeInputType rightRange = right._rangeInputType;
                        return leftRange.Equals(rightRange, comp);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.Graph: {
                QPF.Graph left = (QPF.Graph)_this;
                QPF.Graph right = (QPF.Graph)that;
                if (LanguagePrimitives.GenericEqualityWithComparer(comp, left.item1, right.item1)) {
                    if (left.item2.Equals(right.item2, comp)) {
                        return left._aRightAnswer.Equals(right._aRightAnswer, comp);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.Str: {
                QPF.Str left = (QPF.Str)_this;
                QPF.Str right = (QPF.Str)that;
                // The static string.Equals treats two nulls as equal and one null as unequal. comp
                // is not used for this case.
                return string.Equals(left.item, right.item);
            }

            case QPF.Tags.Equation: {
                QPF.Equation left = (QPF.Equation)_this;
                QPF.Equation right = (QPF.Equation)that;
                return LanguagePrimitives.GenericEqualityWithComparer(comp, left.item, right.item);
            }

            case QPF.Tags.SolveSingle: {
                QPF.SolveSingle left = (QPF.SolveSingle)_this;
                QPF.SolveSingle right = (QPF.SolveSingle)that;
                // The char variable is compared first, so equations for different unknowns are
                // rejected before the formulas are compared.
                if (left._var == right._var) {
                    if (LanguagePrimitives.GenericEqualityWithComparer(comp, left.item2, right.item2)) {
                        return left.item3.Equals(right.item3, comp);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.SolveMany: {
                QPF.SolveMany left = (QPF.SolveMany)_this;
                QPF.SolveMany right = (QPF.SolveMany)that;
                if (left._var == right._var) {
                    if (LanguagePrimitives.GenericEqualityWithComparer(comp, left.item2, right.item2)) {
                        if (left.item3.Equals(right.item3, comp)) {
                            return left._revealNumber == right._revealNumber;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.Ratio: {
                QPF.Ratio left = (QPF.Ratio)_this;
                QPF.Ratio right = (QPF.Ratio)that;
                if (left.item1.Equals(right.item1, comp)) {
                    return left.item2.Equals(right.item2, comp);
                }
                return false;
            }

            case QPF.Tags.SetMatFl: {
                QPF.SetMatFl left = (QPF.SetMatFl)_this;
                QPF.SetMatFl right = (QPF.SetMatFl)that;
                if (left.item1.Equals(right.item1, comp)) {
                    // _revealNumber is checked before item3 and item4, matching the field order of
                    // SetMatFl.
                    if (left._revealNumber == right._revealNumber) {
                        if (left.item3.Equals(right.item3, comp)) {
                            return LanguagePrimitives.GenericEqualityWithComparer(comp, left.item4, right.item4);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.SetMatFa: {
                QPF.SetMatFa left = (QPF.SetMatFa)_this;
                QPF.SetMatFa right = (QPF.SetMatFa)that;
                if (left.item1.Equals(right.item1, comp)) {
                    if (left._revealNumber == right._revealNumber) {
                        return LanguagePrimitives.GenericEqualityWithComparer(comp, left.item3, right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.SetCoordsFl: {
                QPF.SetCoordsFl left = (QPF.SetCoordsFl)_this;
                QPF.SetCoordsFl right = (QPF.SetCoordsFl)that;
                if (left.item1.Equals(right.item1, comp)) {
                    if (left._revealNumber == right._revealNumber) {
                        return left.item3.Equals(right.item3, comp);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.SetCoordsFa: {
                QPF.SetCoordsFa left = (QPF.SetCoordsFa)_this;
                QPF.SetCoordsFa right = (QPF.SetCoordsFa)that;
                if (left.item1.Equals(right.item1, comp)) {
                    return left._revealNumber == right._revealNumber;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Applies subs to both sides of eq and lightly simplifies each side. Both sides are always
    /// computed, even when the left side already failed. The result is a new Equation only when
    /// both simplifications yield a formula; if either gives ValueNone, the whole result is
    /// ValueNone.
    /// </summary>
    internal static FSharpValueOption<Equation> SimplifyEquation(Substitutions subs, Equation eq) {
        FSharpValueOption<Formula> simp_lhs = Simplify.simplify(SimplificationLevel.Light, Sub.Formula.replace(subs, eq.lhs));
        FSharpValueOption<Formula> simp_rhs = Simplify.simplify(SimplificationLevel.Light, Sub.Formula.replace(subs, eq.rhs));
        // Tag 1 is ValueSome on FSharpValueOption and Tag 0 is ValueNone, so this branch means the
        // left side simplified.
        if (simp_lhs.Tag == 1) {
            if (simp_rhs.Tag == 1) {
                Formula rhs = simp_rhs.Item;
                Formula lhs = simp_lhs.Item;
                return FSharpValueOption<Equation>.NewValueSome(new Equation(lhs, rhs));
            }
            else {
                return FSharpValueOption<Equation>.ValueNone;
            }
        }
        else {
            return FSharpValueOption<Equation>.ValueNone;
        }
    }

    /// <summary>
    /// Same case-by-case structure as StructurallyEquals, without a comparer. Fields that lack a
    /// plain Equals call go through GenericEqualityER, whose equivalence-relation mode counts NaN
    /// as equal to NaN. Several fields that StructurallyEquals compares with Equals(comp) use
    /// GenericEqualityER here instead, such as the item1 of CoordsFl and of the Set cases. The
    /// unchecked casts need matching tags, as in StructurallyEquals.
    /// </summary>
    internal static bool EqualsWithoutComparer(QPF _this, QPF obj, Unit unitVar) {
        switch (_this.Tag) {
            default:
                return false;

            case QPF.Tags.ѪInt: {
                QPF.ѪInt left = (QPF.ѪInt)_this;
                QPF.ѪInt right = (QPF.ѪInt)obj;
                if (left.item1.Equals(right.item1)) {
                    if (left.item2.Equals(right.item2)) {
                        // _context is compared last and only after both items match, as in the
                        // comparer-based version.
                        return LanguagePrimitives.GenericEqualityER(left._context, right._context);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.ѪFlPrec: {
                QPF.ѪFlPrec left = (QPF.ѪFlPrec)_this;
                QPF.ѪFlPrec right = (QPF.ѪFlPrec)obj;
                if (left.item1.Equals(right.item1)) {
                    if (left.item2.Equals(right.item2)) {
                        if (LanguagePrimitives.GenericEqualityER(left.item3, right.item3)) {
                            if (left.item4.Equals(right.item4)) {
                                return LanguagePrimitives.GenericEqualityER(left._context, right._context);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.Complex: {
                QPF.Complex left = (QPF.Complex)_this;
                QPF.Complex right = (QPF.Complex)obj;
                if (left.item1.Equals(right.item1)) {
                    return left._precision.Equals(right._precision);
                }
                return false;
            }

            case QPF.Tags.ѪMat: {
                QPF.ѪMat left = (QPF.ѪMat)_this;
                QPF.ѪMat right = (QPF.ѪMat)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    if (left.decimalPlaces == right.decimalPlaces) {
                        return LanguagePrimitives.GenericEqualityER(left.item3, right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.ѪMatFormulas: {
                QPF.ѪMatFormulas left = (QPF.ѪMatFormulas)_this;
                QPF.ѪMatFormulas right = (QPF.ѪMatFormulas)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    if (left._additionalGlobalRequirement.Equals(right._additionalGlobalRequirement)) {
                        return LanguagePrimitives.GenericEqualityER(left.item3, right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.CoordsFl: {
                QPF.CoordsFl left = (QPF.CoordsFl)_this;
                QPF.CoordsFl right = (QPF.CoordsFl)obj;
                // CoordsFl's item1 goes through generic ER equality, while item2 keeps its own
                // Equals.
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    return left.item2.Equals(right.item2);
                }
                return false;
            }

            case QPF.Tags.CoordsFormulas: {
                QPF.CoordsFormulas left = (QPF.CoordsFormulas)_this;
                QPF.CoordsFormulas right = (QPF.CoordsFormulas)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    return left._globalRequirement.Equals(right._globalRequirement);
                }
                return false;
            }

            case QPF.Tags.Order: {
                QPF.Order left = (QPF.Order)_this;
                QPF.Order right = (QPF.Order)obj;
                if (LanguagePrimitives.GenericEqualityER(left._choices, right._choices)) {
                    return LanguagePrimitives.GenericEqualityER(left._numberValid, right._numberValid);
                }
                return false;
            }

            case QPF.Tags.MCfGeneral: {
                QPF.MCfGeneral left = (QPF.MCfGeneral)_this;
                QPF.MCfGeneral right = (QPF.MCfGeneral)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    if (LanguagePrimitives.GenericEqualityER(left._conditions, right._conditions)) {
                        if (LanguagePrimitives.GenericEqualityER(left.item3, right.item3)) {
                            return left._randomize == right._randomize;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.MCsGeneral: {
                QPF.MCsGeneral left = (QPF.MCsGeneral)_this;
                QPF.MCsGeneral right = (QPF.MCsGeneral)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    return left._randomize == right._randomize;
                }
                return false;
            }

            case QPF.Tags.ѪFaEqualPlusCond: {
                QPF.ѪFaEqualPlusCond left = (QPF.ѪFaEqualPlusCond)_this;
                QPF.ѪFaEqualPlusCond right = (QPF.ѪFaEqualPlusCond)obj;
                if (left.item1.Equals(right.item1)) {
                    if (left.item2.Equals(right.item2)) {
                        if (LanguagePrimitives.GenericEqualityER(left.item3, right.item3)) {
                            // item4 here uses GenericEqualityER, whereas StructurallyEquals calls
                            // its Equals(comp). The remaining five comparisons keep the same
                            // order.
                            if (LanguagePrimitives.GenericEqualityER(left.item4, right.item4)) {
                                if (left.item5.Equals(right.item5)) {
                                    return LanguagePrimitives.GenericEqualityER(left._context, right._context);
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.FormulaCondition: {
                QPF.FormulaCondition left = (QPF.FormulaCondition)_this;
                QPF.FormulaCondition right = (QPF.FormulaCondition)obj;
                if (left.item1.Equals(right.item1)) {
                    if (left._anAns.Equals(right._anAns)) {
                        return LanguagePrimitives.GenericEqualityER(left.item3, right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.FaSetCond: {
                QPF.FaSetCond left = (QPF.FaSetCond)_this;
                QPF.FaSetCond right = (QPF.FaSetCond)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    return left._revealNumber == right._revealNumber;
                }
                return false;
            }

            case QPF.Tags.Intervals: {
                QPF.Intervals left = (QPF.Intervals)_this;
                QPF.Intervals right = (QPF.Intervals)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    if (left._revealNumber == right._revealNumber) {
                        // _rangeInputType is compared with its parameterless Equals as the final
                        // check.
                        return left._rangeInputType.Equals(right._rangeInputType);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.Graph: {
                QPF.Graph left = (QPF.Graph)_this;
                QPF.Graph right = (QPF.Graph)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    if (left.item2.Equals(right.item2)) {
                        return LanguagePrimitives.GenericEqualityER(left._aRightAnswer, right._aRightAnswer);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.Str: {
                QPF.Str left = (QPF.Str)_this;
                QPF.Str right = (QPF.Str)obj;
                // Null-safe string comparison as in StructurallyEquals; two nulls are equal.
                return string.Equals(left.item, right.item);
            }

            case QPF.Tags.Equation: {
                QPF.Equation left = (QPF.Equation)_this;
                QPF.Equation right = (QPF.Equation)obj;
                return LanguagePrimitives.GenericEqualityER(left.item, right.item);
            }

            case QPF.Tags.SolveSingle: {
                QPF.SolveSingle left = (QPF.SolveSingle)_this;
                QPF.SolveSingle right = (QPF.SolveSingle)obj;
                if (left._var == right._var) {
                    if (LanguagePrimitives.GenericEqualityER(left.item2, right.item2)) {
                        return left.item3.Equals(right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.SolveMany: {
                QPF.SolveMany left = (QPF.SolveMany)_this;
                QPF.SolveMany right = (QPF.SolveMany)obj;
                // A char mismatch ends the check at once, before any formula comparison.
                if (left._var == right._var) {
                    if (LanguagePrimitives.GenericEqualityER(left.item2, right.item2)) {
                        if (left.item3.Equals(right.item3)) {
                            return left._revealNumber == right._revealNumber;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.Ratio: {
                QPF.Ratio left = (QPF.Ratio)_this;
                QPF.Ratio right = (QPF.Ratio)obj;
                if (left.item1.Equals(right.item1)) {
                    return left.item2.Equals(right.item2);
                }
                return false;
            }

            case QPF.Tags.SetMatFl: {
                QPF.SetMatFl left = (QPF.SetMatFl)_this;
                QPF.SetMatFl right = (QPF.SetMatFl)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    if (left._revealNumber == right._revealNumber) {
                        if (left.item3.Equals(right.item3)) {
                            return LanguagePrimitives.GenericEqualityER(left.item4, right.item4);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.SetMatFa: {
                QPF.SetMatFa left = (QPF.SetMatFa)_this;
                QPF.SetMatFa right = (QPF.SetMatFa)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    if (left._revealNumber == right._revealNumber) {
                        return LanguagePrimitives.GenericEqualityER(left.item3, right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.SetCoordsFl: {
                QPF.SetCoordsFl left = (QPF.SetCoordsFl)_this;
                QPF.SetCoordsFl right = (QPF.SetCoordsFl)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    if (left._revealNumber == right._revealNumber) {
                        return left.item3.Equals(right.item3);
                    }
                    return false;
                }
                return false;
            }

            case QPF.Tags.SetCoordsFa: {
                QPF.SetCoordsFa left = (QPF.SetCoordsFa)_this;
                QPF.SetCoordsFa right = (QPF.SetCoordsFa)obj;
                if (LanguagePrimitives.GenericEqualityER(left.item1, right.item1)) {
                    return left._revealNumber == right._revealNumber;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Picks one question from t at random, weighted by t.cumulative, and returns it paired with
    /// replacements made for it. t.cumulative and t.rqs must line up index for index, and
    /// t.cumulative must be non-decreasing for the weights to hold.
    /// </summary>
    internal static Tuple<RandomQuestion, Replacements> PickWeightedRandomQuestion(RandomQuestionList t, Unit unitVar0) {
        // NextDouble returns a value in [0, 1), so the draw never equals 1.
        double draw = FSUtils.Misc.random.NextDouble();
        // Finds the first cumulative value at or above the draw. For example, with cumulative
        // [0.2; 0.5; 1.0], a draw of 0.37 fails at 0.2 and passes at 0.5, giving index 1. If no
        // entry reaches the draw (say, a last value just under 1 from rounding),
        // ListModule.FindIndex throws.
        int index = ListModule.FindIndex<double>(new ThresholdTest(draw), t.cumulative);
        // The index chosen in the weight list selects the question at the same position in rqs.
        RandomQuestion rq = t.rqs[index];
        // The list's code and the chosen index are passed on, so the replacements are made for
        // this particular pick.
        return new Tuple<RandomQuestion, Replacements>(rq, rq.GenerateValidReplacements(t.code, index));
    }

    /// <summary>
    /// Closure that substitutes subs into a formula and then lightly simplifies it. The result is
    /// ValueNone whenever Simplify.simplify cannot produce a formula, so callers must handle that
    /// case.
    /// </summary>
    [Serializable]
    internal sealed class SubstituteAndSimplify : FSharpFunc<Formula, FSharpValueOption<Formula>> {
        public Substitutions subs;

        internal SubstituteAndSimplify(Substitutions subs) {
            this.subs = subs;
        }

        public override FSharpValueOption<Formula> Invoke(Formula f) {
            return Simplify.simplify(SimplificationLevel.Light, Sub.Formula.replace(subs, f));
        }
    }

    /// <summary>
    /// Substitution only, with no simplification. A formula that simplification would reject still
    /// comes back as a formula here.
    /// </summary>
    [Serializable]
    internal sealed class SubstituteFormula : FSharpFunc<Formula, Formula> {
        public Substitutions subs;

        internal SubstituteFormula(Substitutions subs) {
            this.subs = subs;
        }

        public override Formula Invoke(Formula t) {
            return Sub.Formula.replace(subs, t);
        }
    }

    /// <summary>
    /// Builds an ѪInt case from a formula. subs is applied to the stored context on every call, and
    /// the formula itself and VarCondition are passed through unchanged.
    /// </summary>
    [Serializable]
    internal sealed class IntQpfFactory : FSharpFunc<Formula, QPF> {
        public Substitutions subs;
        public NamedVarCond VarCondition;
        public Substitutions context;

        internal IntQpfFactory(Substitutions subs, NamedVarCond varCondition, Substitutions context) {
            this.subs = subs;
            VarCondition = varCondition;
            this.context = context;
        }

        /// <summary>
        /// The context replacement happens per call, so each ѪInt built gets its own substituted
        /// context while the captured context stays as given.
        /// </summary>
        public override QPF Invoke(Formula i) {
            return QPF.NewѪInt(i, VarCondition, Sub.SubstitutionsModule.replace(subs, context));
        }
    }

    /// <summary>
    /// Same pattern as IntQpfFactory for the float-with-precision case. Precision, Units and
    /// VarCondition pass through and only context is substituted. The argument order to NewѪFlPrec
    /// is formula, precision, units, condition, context.
    /// </summary>
    [Serializable]
    internal sealed class FlPrecQpfFactory : FSharpFunc<Formula, QPF> {
        public Substitutions subs;
        public FSharpOption<Units> Units;
        public NamedVarCond VarCondition;
        public FloatPrecision Precision;
        public Substitutions context;

        internal FlPrecQpfFactory(Substitutions subs, FSharpOption<Units> units, NamedVarCond varCondition, FloatPrecision precision, Substitutions context) {
            this.subs = subs;
            Units = units;
            VarCondition = varCondition;
            Precision = precision;
            this.context = context;
        }

        public override QPF Invoke(Formula a) {
            return QPF.NewѪFlPrec(a, Precision, Units, VarCondition, Sub.SubstitutionsModule.replace(subs, context));
        }
    }

    /// <summary>
    /// Builds an ѪMat case from a formula grid with the captured decimal count and units; no
    /// substitution is applied here.
    /// </summary>
    [Serializable]
    internal sealed class MatQpfFactory : FSharpFunc<Formula[,], QPF> {
        public FSharpOption<Units> Units;
        public int Decimals;

        internal MatQpfFactory(FSharpOption<Units> units, int decimals) {
            Units = units;
            Decimals = decimals;
        }

        public override QPF Invoke(Formula[,] a) {
            return QPF.NewѪMat(a, Decimals, Units);
        }
    }

    /// <summary>
    /// Builds an ѪMatFormulas case. Property is passed as captured, not substituted; the pair form
    /// ReplaceMatrixPair substitutes properties for the matrix-with-property case.
    /// </summary>
    [Serializable]
    internal sealed class MatFormulasQpfFactory : FSharpFunc<Formula[,], QPF> {
        public FSharpOption<Units> Units;
        public FormulaProperty Property;

        internal MatFormulasQpfFactory(FSharpOption<Units> units, FormulaProperty property) {
            Units = units;
            Property = property;
        }

        public override QPF Invoke(Formula[,] a) {
            return QPF.NewѪMatFormulas(a, Property, Units);
        }
    }

    /// <summary>
    /// Wraps a coordinate list with a fixed precision. The list is used as given.
    /// </summary>
    [Serializable]
    internal sealed class CoordsFlQpfFactory : FSharpFunc<FSharpList<Formula>, QPF> {
        public FloatPrecision Precision;

        internal CoordsFlQpfFactory(FloatPrecision precision) {
            Precision = precision;
        }

        public override QPF Invoke(FSharpList<Formula> f) {
            return QPF.NewCoordsFl(f, Precision);
        }
    }

    /// <summary>
    /// Builds CoordsFormulas, substituting subs into Property on each call. The coordinate list
    /// itself is used as given.
    /// </summary>
    [Serializable]
    internal sealed class CoordsFormulasQpfFactory : FSharpFunc<FSharpList<Formula>, QPF> {
        public Substitutions subs;
        public FormulaProperty Property;

        internal CoordsFormulasQpfFactory(Substitutions subs, FormulaProperty property) {
            this.subs = subs;
            Property = property;
        }

        public override QPF Invoke(FSharpList<Formula> a) {
            return QPF.NewCoordsFormulas(a, Sub.FormulaProperty.replace(subs, Property));
        }
    }

    /// <summary>
    /// Substitutes into the text of a (text, flag) pair and keeps the flag as is. The
    /// multiple-choice factories map this over their choice lists.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceTextAndFlag : FSharpFunc<Tuple<FormulaTerm, bool>, Tuple<FormulaTerm, bool>> {
        public Substitutions subs;

        internal ReplaceTextAndFlag(Substitutions subs) {
            this.subs = subs;
        }

        public override Tuple<FormulaTerm, bool> Invoke(Tuple<FormulaTerm, bool> tupledArg) {
            FormulaTerm text = tupledArg.Item1;
            bool flag = tupledArg.Item2;
            return new Tuple<FormulaTerm, bool>(text.Replace(subs), flag);
        }
    }

    /// <summary>
    /// Applies subs to one Statement; MCfGeneralFactory maps it over its condition list.
    /// </summary>
    [Serializable]
    internal sealed class StatementReplacer : FSharpFunc<Statement, Statement> {
        public Substitutions subs;

        internal StatementReplacer(Substitutions subs) {
            this.subs = subs;
        }

        public override Statement Invoke(Statement c) {
            return Sub.Statement.replace(subs, c);
        }
    }

    /// <summary>
    /// Builds an MCfGeneral case. Each call substitutes subs into every choice text and every
    /// condition, while the optional formula argument and randomize pass through. The captured
    /// Choices and conditions lists are not changed; each call returns new mapped lists.
    /// </summary>
    [Serializable]
    internal sealed class MCfGeneralFactory : FSharpFunc<FSharpOption<Formula>, QPF> {
        public Substitutions subs;
        public bool randomize;
        public FSharpList<Tuple<FormulaTerm, bool>> Choices;
        public FSharpList<Statement> conditions;

        internal MCfGeneralFactory(Substitutions subs, bool randomize, FSharpList<Tuple<FormulaTerm, bool>> choices, FSharpList<Statement> conditions) {
            this.subs = subs;
            this.randomize = randomize;
            Choices = choices;
            this.conditions = conditions;
        }

        /// <summary>
        /// Both ListModule.Map calls allocate fresh closures over subs, so the captured lists are
        /// walked once per invocation.
        /// </summary>
        public override QPF Invoke(FSharpOption<Formula> a) {
            return QPF.NewMCfGeneral(ListModule.Map<Tuple<FormulaTerm, bool>, Tuple<FormulaTerm, bool>>(new ReplaceTextAndFlag(subs), Choices), ListModule.Map<Statement, Statement>(new StatementReplacer(subs), conditions), a, randomize);
        }
    }

    /// <summary>
    /// Substitutes into both halves of a (text, statement) pair, unlike ReplaceTextAndFlag, which
    /// leaves its second half alone.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceTextAndStatement : FSharpFunc<Tuple<FormulaTerm, Statement>, Tuple<FormulaTerm, Statement>> {
        public Substitutions subs;

        internal ReplaceTextAndStatement(Substitutions subs) {
            this.subs = subs;
        }

        public override Tuple<FormulaTerm, Statement> Invoke(Tuple<FormulaTerm, Statement> tupledArg) {
            FormulaTerm text = tupledArg.Item1;
            Statement statement = tupledArg.Item2;
            return new Tuple<FormulaTerm, Statement>(text.Replace(subs), Sub.Statement.replace(subs, statement));
        }
    }

    /// <summary>
    /// Substitutes subs into a whole QPF and unwraps the result. If qpf.Replace yields ValueNone,
    /// reading Value throws, so this suits only values whose replacement is expected to succeed.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceQpf : FSharpFunc<QPF, QPF> {
        public Substitutions subs;

        internal ReplaceQpf(Substitutions subs) {
            this.subs = subs;
        }

        public override QPF Invoke(QPF qpf) {
            FSharpValueOption<QPF> replaced = qpf.Replace(subs);
            return replaced.Value;
        }
    }

    /// <summary>
    /// Substitutes into the text and, when a QPF is present, into that QPF through ReplaceQpf. A
    /// None second half stays None because OptionModule.Map skips it.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceOptionalQpfPair : FSharpFunc<Tuple<FormulaTerm, FSharpOption<QPF>>, Tuple<FormulaTerm, FSharpOption<QPF>>> {
        public Substitutions subs;

        internal ReplaceOptionalQpfPair(Substitutions subs) {
            this.subs = subs;
        }

        public override Tuple<FormulaTerm, FSharpOption<QPF>> Invoke(Tuple<FormulaTerm, FSharpOption<QPF>> tupledArg) {
            FormulaTerm text = tupledArg.Item1;
            FSharpOption<QPF> qpf = tupledArg.Item2;
            return new Tuple<FormulaTerm, FSharpOption<QPF>>(text.Replace(subs), OptionModule.Map<QPF, QPF>(new ReplaceQpf(subs), qpf));
        }
    }

    /// <summary>
    /// Builds ѪFaEqualPlusCond. Property and context are substituted on each call, while Units,
    /// VarCondition and the ftrans list are passed as captured.
    /// </summary>
    [Serializable]
    internal sealed class FaEqualPlusCondFactory : FSharpFunc<Formula, QPF> {
        public Substitutions subs;
        public FSharpOption<Units> Units;
        public NamedVarCond VarCondition;
        public FSharpList<FTran> ftrans;
        public FormulaProperty Property;
        public Substitutions context;

        internal FaEqualPlusCondFactory(Substitutions subs, FSharpOption<Units> units, NamedVarCond varCondition, FSharpList<FTran> ftrans, FormulaProperty property, Substitutions context) {
            this.subs = subs;
            Units = units;
            VarCondition = varCondition;
            this.ftrans = ftrans;
            Property = property;
            this.context = context;
        }

        public override QPF Invoke(Formula a) {
            // Argument order is formula, substituted property, units, ftrans, condition,
            // substituted context. It differs from FaEqualPlusQpFactory, which takes no ftrans.
            return QPF.NewѪFaEqualPlusCond(a, Sub.FormulaProperty.replace(subs, Property), Units, ftrans, VarCondition, Sub.SubstitutionsModule.replace(subs, context));
        }
    }

    /// <summary>
    /// Keeps the char name and substitutes only into the paired formula.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceCharFormulaPair : FSharpFunc<Tuple<char, Formula>, Tuple<char, Formula>> {
        public Substitutions subs;

        internal ReplaceCharFormulaPair(Substitutions subs) {
            this.subs = subs;
        }

        public override Tuple<char, Formula> Invoke(Tuple<char, Formula> tupledArg) {
            char name = tupledArg.Item1;
            Formula formula = tupledArg.Item2;
            return new Tuple<char, Formula>(name, Sub.Formula.replace(subs, formula));
        }
    }

    /// <summary>
    /// Substitutes into both the property and the formula of the pair.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceFormulaPropertyPair : FSharpFunc<Tuple<FormulaProperty, Formula>, Tuple<FormulaProperty, Formula>> {
        public Substitutions subs;

        internal ReplaceFormulaPropertyPair(Substitutions subs) {
            this.subs = subs;
        }

        public override Tuple<FormulaProperty, Formula> Invoke(Tuple<FormulaProperty, Formula> tupledArg) {
            FormulaProperty property = tupledArg.Item1;
            Formula formula = tupledArg.Item2;
            return new Tuple<FormulaProperty, Formula>(Sub.FormulaProperty.replace(subs, property), Sub.Formula.replace(subs, formula));
        }
    }

    /// <summary>
    /// Stateless wrapper that tags an equation as the Equation case. The shared Instance avoids
    /// allocating per use.
    /// </summary>
    [Serializable]
    internal sealed class EquationQpfFactory : FSharpFunc<Equation, QPF> {
        internal EquationQpfFactory() {
        }

        public override QPF Invoke(Equation arg0) {
            return QPF.NewEquation(arg0);
        }

        internal static readonly EquationQpfFactory Instance = new EquationQpfFactory();
    }

    /// <summary>
    /// Delegates substitution to Interval.Replace for each interval in a mapped collection.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceInterval : FSharpFunc<Interval, Interval> {
        public Substitutions subs;

        internal ReplaceInterval(Substitutions subs) {
            this.subs = subs;
        }

        public override Interval Invoke(Interval i) {
            return i.Replace(subs);
        }
    }

    /// <summary>
    /// Builds SolveSingle with the captured variable and solution type around each equation it is
    /// given.
    /// </summary>
    [Serializable]
    internal sealed class SolveSingleFactory : FSharpFunc<Equation, QPF> {
        public char @var;
        public SolutionType SolutionType;

        internal SolveSingleFactory(char @var, SolutionType solutionType) {
            this.@var = @var;
            SolutionType = solutionType;
        }

        public override QPF Invoke(Equation a) {
            return QPF.NewSolveSingle(@var, a, SolutionType);
        }
    }

    /// <summary>
    /// Like SolveSingleFactory, with the extra reveal flag stored as SolveMany's last field.
    /// </summary>
    [Serializable]
    internal sealed class SolveManyFactory : FSharpFunc<Equation, QPF> {
        public char @var;
        public SolutionType SolutionType;
        public bool reveal;

        internal SolveManyFactory(char @var, SolutionType solutionType, bool reveal) {
            this.@var = @var;
            SolutionType = solutionType;
            this.reveal = reveal;
        }

        public override QPF Invoke(Equation a) {
            return QPF.NewSolveMany(@var, a, SolutionType, reveal);
        }
    }

    /// <summary>
    /// Applies the caller-supplied per-formula function rUnsimp to every cell of a 2-D grid.
    /// Array2DModule.Map keeps the grid's dimensions, so a 2x3 matrix stays 2x3.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceMatrix : FSharpFunc<Formula[,], Formula[,]> {
        public FSharpFunc<Formula, Formula> rUnsimp;

        internal ReplaceMatrix(FSharpFunc<Formula, Formula> rUnsimp) {
            this.rUnsimp = rUnsimp;
        }

        public override Formula[,] Invoke(Formula[,] array) {
            return Array2DModule.Map<Formula, Formula>(rUnsimp, array);
        }
    }

    /// <summary>
    /// Maps rUnsimp over the matrix cells and substitutes subs into the paired property. The
    /// formulas go through the given function and the property through Sub.FormulaProperty.replace.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceMatrixPair : FSharpFunc<Tuple<Formula[,], FormulaProperty>, Tuple<Formula[,], FormulaProperty>> {
        public Substitutions subs;
        public FSharpFunc<Formula, Formula> rUnsimp;

        internal ReplaceMatrixPair(Substitutions subs, FSharpFunc<Formula, Formula> rUnsimp) {
            this.subs = subs;
            this.rUnsimp = rUnsimp;
        }

        public override Tuple<Formula[,], FormulaProperty> Invoke(Tuple<Formula[,], FormulaProperty> tupledArg) {
            Formula[,] matrix = tupledArg.Item1;
            FormulaProperty property = tupledArg.Item2;
            return new Tuple<Formula[,], FormulaProperty>(Array2DModule.Map<Formula, Formula>(rUnsimp, matrix), Sub.FormulaProperty.replace(subs, property));
        }
    }

    /// <summary>
    /// List version of ReplaceMatrix; the coordinate count and order are preserved.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceCoordinates : FSharpFunc<FSharpList<Formula>, FSharpList<Formula>> {
        public FSharpFunc<Formula, Formula> rUnsimp;

        internal ReplaceCoordinates(FSharpFunc<Formula, Formula> rUnsimp) {
            this.rUnsimp = rUnsimp;
        }

        public override FSharpList<Formula> Invoke(FSharpList<Formula> coord) {
            return ListModule.Map<Formula, Formula>(rUnsimp, coord);
        }
    }

    /// <summary>
    /// Coordinates go through rUnsimp and the property gets direct substitution, as in
    /// ReplaceMatrixPair.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceCoordinatesPair : FSharpFunc<Tuple<FSharpList<Formula>, FormulaProperty>, Tuple<FSharpList<Formula>, FormulaProperty>> {
        public Substitutions subs;
        public FSharpFunc<Formula, Formula> rUnsimp;

        internal ReplaceCoordinatesPair(Substitutions subs, FSharpFunc<Formula, Formula> rUnsimp) {
            this.subs = subs;
            this.rUnsimp = rUnsimp;
        }

        public override Tuple<FSharpList<Formula>, FormulaProperty> Invoke(Tuple<FSharpList<Formula>, FormulaProperty> tupledArg) {
            FSharpList<Formula> coords = tupledArg.Item1;
            FormulaProperty property = tupledArg.Item2;
            return new Tuple<FSharpList<Formula>, FormulaProperty>(ListModule.Map<Formula, Formula>(rUnsimp, coords), Sub.FormulaProperty.replace(subs, property));
        }
    }

    /// <summary>
    /// Function-object form of QPF.ToQP for use in maps. The result is ValueNone when the field
    /// cannot become a Question2.
    /// </summary>
    [Serializable]
    internal sealed class ToQpConverter : FSharpFunc<QPF, FSharpValueOption<Question2>> {
        internal ToQpConverter() {
        }

        public override FSharpValueOption<Question2> Invoke(QPF arg00) {
            return QPF.ToQP(arg00);
        }

        internal static readonly ToQpConverter Instance = new ToQpConverter();
    }

    /// <summary>
    /// Builds a numeric CoordsFl question from already evaluated coordinates with the captured
    /// precision.
    /// </summary>
    [Serializable]
    internal sealed class CoordsFlQpFactory : FSharpFunc<FSharpList<double>, Question2> {
        public FloatPrecision Precision;

        internal CoordsFlQpFactory(FloatPrecision precision) {
            Precision = precision;
        }

        public override Question2 Invoke(FSharpList<double> f) {
            return Question2.NewCoordsFl(f, Precision);
        }
    }

    /// <summary>
    /// Tries to evaluate a formula to a double; ValueNone means it has no numeric value.
    /// TryToFloatFormula, TryToFloatMaybe and TryToFloatEach run the same call.
    /// </summary>
    [Serializable]
    internal sealed class TryToFloat : FSharpFunc<Formula, FSharpValueOption<double>> {
        internal TryToFloat() {
        }

        public override FSharpValueOption<double> Invoke(Formula f) {
            return Eval.Formula.tryToFl(f);
        }

        internal static readonly TryToFloat Instance = new TryToFloat();
    }

    /// <summary>
    /// Builds an ѪFlPrec question from an evaluated double. context is used as captured, with no
    /// substitution, unlike FlPrecQpfFactory.
    /// </summary>
    [Serializable]
    internal sealed class FlPrecQpFactory : FSharpFunc<double, Question2> {
        public FSharpOption<Units> Units;
        public NamedVarCond VarCondition;
        public FloatPrecision Precision;
        public Substitutions context;

        internal FlPrecQpFactory(FSharpOption<Units> units, NamedVarCond varCondition, FloatPrecision precision, Substitutions context) {
            Units = units;
            VarCondition = varCondition;
            Precision = precision;
            this.context = context;
        }

        public override Question2 Invoke(double fl) {
            return Question2.NewѪFlPrec(fl, Precision, Units, VarCondition, context);
        }
    }

    /// <summary>
    /// Builds an ѪInt question from an int with the captured condition and context, used unchanged.
    /// </summary>
    [Serializable]
    internal sealed class IntQpFactory : FSharpFunc<int, Question2> {
        public NamedVarCond VarCondition;
        public Substitutions context;

        internal IntQpFactory(NamedVarCond varCondition, Substitutions context) {
            VarCondition = varCondition;
            this.context = context;
        }

        public override Question2 Invoke(int i) {
            return Question2.NewѪInt(i, VarCondition, context);
        }
    }

    /// <summary>
    /// Identity predicate. MCfQpFactory uses it to find the first true entry in a bool list.
    /// </summary>
    [Serializable]
    internal sealed class IdentityBool : FSharpFunc<bool, bool> {
        internal IdentityBool() {
        }

        public override bool Invoke(bool x) {
            return x;
        }

        internal static readonly IdentityBool Instance = new IdentityBool();
    }

    /// <summary>
    /// Renders a choice's text as TeX with light simplification and the default float display,
    /// keeping the flag alongside the string.
    /// </summary>
    [Serializable]
    internal sealed class TeXPairFormatter : FSharpFunc<Tuple<FormulaTerm, bool>, Tuple<string, bool>> {
        internal TeXPairFormatter() {
        }

        public override Tuple<string, bool> Invoke(Tuple<FormulaTerm, bool> tupledArg) {
            FormulaTerm text = tupledArg.Item1;
            bool flag = tupledArg.Item2;
            // The null last argument is F#'s representation of None for FSharpOption<bool>.
            return new Tuple<string, bool>(text.GetTeX(FSharpList<FTran>.Cons(FTran.LightSimplify, FSharpList<FTran>.Empty), FloatDisplay.DefaultFloatDisplay, null), flag);
        }

        internal static readonly TeXPairFormatter Instance = new TeXPairFormatter();
    }

    /// <summary>
    /// Builds an ѪMCf question. The answer index is the position of the first true entry in bs, and
    /// the choices are rendered to TeX.
    /// </summary>
    [Serializable]
    internal sealed class MCfQpFactory : FSharpFunc<FSharpList<bool>, Question2> {
        public FSharpList<Tuple<FormulaTerm, bool>> Choices;
        public FSharpOption<Formula> OptionalFormula;
        public bool ShowFlag;

        internal MCfQpFactory(FSharpList<Tuple<FormulaTerm, bool>> choices, FSharpOption<Formula> optionalFormula, bool showFlag) {
            Choices = choices;
            OptionalFormula = optionalFormula;
            ShowFlag = showFlag;
        }

        public override Question2 Invoke(FSharpList<bool> bs) {
            // TryFindIndex returns None when no entry is true.
            FSharpOption<int> firstTrue = ListModule.TryFindIndex<bool>(IdentityBool.Instance, bs);
            // When nothing is true the answer defaults to bs.Length, one past the last valid
            // index. For example, [false; true; true] gives 1, and [false; false] gives 2.
            int answer = Operators.DefaultArg<int>(firstTrue, bs.Length);
            return Question2.NewѪMCf(ListModule.Map<Tuple<FormulaTerm, bool>, Tuple<string, bool>>(TeXPairFormatter.Instance, Choices), answer, OptionalFormula, ShowFlag);
        }
    }

    /// <summary>
    /// Evaluates a statement with no substitutions; ValueNone means it could not be decided.
    /// </summary>
    [Serializable]
    internal sealed class EvaluateStatement : FSharpFunc<Statement, FSharpValueOption<bool>> {
        internal EvaluateStatement() {
        }

        public override FSharpValueOption<bool> Invoke(Statement s) {
            return Eval.Statement.evaluateWithoutSubs(s);
        }

        internal static readonly EvaluateStatement Instance = new EvaluateStatement();
    }

    /// <summary>
    /// Pairs a choice's TeX text with the evaluation of its statement. The evaluation may be
    /// ValueNone, which IsSomeTrue can filter out before UnwrapValueSome.
    /// </summary>
    [Serializable]
    internal sealed class TeXEvaluatePair : FSharpFunc<Tuple<FormulaTerm, Statement>, Tuple<string, FSharpValueOption<bool>>> {
        internal TeXEvaluatePair() {
        }

        public override Tuple<string, FSharpValueOption<bool>> Invoke(Tuple<FormulaTerm, Statement> tupledArg) {
            FormulaTerm text = tupledArg.Item1;
            Statement statement = tupledArg.Item2;
            return new Tuple<string, FSharpValueOption<bool>>(text.GetTeX(FSharpList<FTran>.Cons(FTran.LightSimplify, FSharpList<FTran>.Empty), FloatDisplay.DefaultFloatDisplay, null), Eval.Statement.evaluateWithoutSubs(statement));
        }

        internal static readonly TeXEvaluatePair Instance = new TeXEvaluatePair();
    }

    /// <summary>
    /// Despite the name, this returns true whenever the evaluation produced a value, true or false;
    /// only ValueNone (Tag 0) gives false.
    /// </summary>
    [Serializable]
    internal sealed class IsSomeTrue : FSharpFunc<Tuple<string, FSharpValueOption<bool>>, bool> {
        internal IsSomeTrue() {
        }

        public override bool Invoke(Tuple<string, FSharpValueOption<bool>> tupledArg) {
            FSharpValueOption<bool> result = tupledArg.Item2;
            return result.Tag == 1;
        }

        internal static readonly IsSomeTrue Instance = new IsSomeTrue();
    }

    /// <summary>
    /// Reads Value from the evaluation, which throws on ValueNone. It suits lists already filtered
    /// with IsSomeTrue.
    /// </summary>
    [Serializable]
    internal sealed class UnwrapValueSome : FSharpFunc<Tuple<string, FSharpValueOption<bool>>, Tuple<string, bool>> {
        internal UnwrapValueSome() {
        }

        public override Tuple<string, bool> Invoke(Tuple<string, FSharpValueOption<bool>> tupledArg) {
            string text = tupledArg.Item1;
            FSharpValueOption<bool> result = tupledArg.Item2;
            return new Tuple<string, bool>(text, result.Value);
        }

        internal static readonly UnwrapValueSome Instance = new UnwrapValueSome();
    }

    /// <summary>
    /// Builds an ѪMat question from an evaluated double grid with the captured decimals and units.
    /// </summary>
    [Serializable]
    internal sealed class MatQpFactory : FSharpFunc<double[,], Question2> {
        public FSharpOption<Units> Units;
        public int Decimals;

        internal MatQpFactory(FSharpOption<Units> units, int decimals) {
            Units = units;
            Decimals = decimals;
        }

        public override Question2 Invoke(double[,] fs) {
            return Question2.NewѪMat(fs, Decimals, Units);
        }
    }

    [Serializable]
    internal sealed class TryToFloatFormula : FSharpFunc<Formula, FSharpValueOption<double>> {
        internal TryToFloatFormula() {
        }

        public override FSharpValueOption<double> Invoke(Formula f) {
            return Eval.Formula.tryToFl(f);
        }

        internal static readonly TryToFloatFormula Instance = new TryToFloatFormula();
    }

    /// <summary>
    /// Same call as ToQpConverter, kept as a separate singleton for use inside TeXOptionalQpf.
    /// </summary>
    [Serializable]
    internal sealed class ToQpOption : FSharpFunc<QPF, FSharpValueOption<Question2>> {
        internal ToQpOption() {
        }

        public override FSharpValueOption<Question2> Invoke(QPF arg00) {
            return QPF.ToQP(arg00);
        }

        internal static readonly ToQpOption Instance = new ToQpOption();
    }

    /// <summary>
    /// Renders the text to TeX and converts any attached QPF to a Question2. The nested result
    /// separates three states: None (no QPF), Some(ValueNone) (the conversion failed) and
    /// Some(ValueSome q).
    /// </summary>
    [Serializable]
    internal sealed class TeXOptionalQpf : FSharpFunc<Tuple<FormulaTerm, FSharpOption<QPF>>, Tuple<string, FSharpOption<FSharpValueOption<Question2>>>> {
        internal TeXOptionalQpf() {
        }

        public override Tuple<string, FSharpOption<FSharpValueOption<Question2>>> Invoke(Tuple<FormulaTerm, FSharpOption<QPF>> tupledArg) {
            FormulaTerm text = tupledArg.Item1;
            FSharpOption<QPF> qpf = tupledArg.Item2;
            return new Tuple<string, FSharpOption<FSharpValueOption<Question2>>>(text.GetTeX(FSharpList<FTran>.Cons(FTran.LightSimplify, FSharpList<FTran>.Empty), FloatDisplay.DefaultFloatDisplay, null), OptionModule.Map<QPF, FSharpValueOption<Question2>>(ToQpOption.Instance, qpf));
        }

        internal static readonly TeXOptionalQpf Instance = new TeXOptionalQpf();
    }

    /// <summary>
    /// Returns true exactly when the pair's second half is Some wrapping ValueNone, meaning a QPF
    /// was present but did not convert. None and Some(ValueSome q) both give false.
    /// </summary>
    [Serializable]
    internal sealed class IsNotNoneCheck : FSharpFunc<Tuple<string, FSharpOption<FSharpValueOption<Question2>>>, bool> {
        internal IsNotNoneCheck() {
        }

        public override bool Invoke(Tuple<string, FSharpOption<FSharpValueOption<Question2>>> tupledArg) {
            FSharpOption<FSharpValueOption<Question2>> converted = tupledArg.Item2;
            FSharpValueOption<Question2> none = FSharpValueOption<Question2>.ValueNone;
            // Generic structural equality against a freshly built Some(ValueNone) performs the
            // three-way test in one call.
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<FSharpValueOption<Question2>>>(converted, FSharpOption<FSharpValueOption<Question2>>.Some(none));
        }

        internal static readonly IsNotNoneCheck Instance = new IsNotNoneCheck();
    }

    /// <summary>
    /// Unwraps a value option, throwing on ValueNone; MapOptionValue applies it inside an option.
    /// </summary>
    [Serializable]
    internal sealed class UnwrapOptionValue : FSharpFunc<FSharpValueOption<Question2>, Question2> {
        internal UnwrapOptionValue() {
        }

        public override Question2 Invoke(FSharpValueOption<Question2> voption) {
            return ValueOption.GetValue<Question2>(voption);
        }

        internal static readonly UnwrapOptionValue Instance = new UnwrapOptionValue();
    }

    [Serializable]
    internal sealed class MapOptionValue : FSharpFunc<Tuple<string, FSharpOption<FSharpValueOption<Question2>>>, Tuple<string, FSharpOption<Question2>>> {
        internal MapOptionValue() {
        }

        /// <summary>
        /// A None second half stays None. Some(ValueSome q) becomes Some q, and Some(ValueNone)
        /// would throw in UnwrapOptionValue.
        /// </summary>
        public override Tuple<string, FSharpOption<Question2>> Invoke(Tuple<string, FSharpOption<FSharpValueOption<Question2>>> tupledArg) {
            string text = tupledArg.Item1;
            FSharpOption<FSharpValueOption<Question2>> converted = tupledArg.Item2;
            return new Tuple<string, FSharpOption<Question2>>(text, OptionModule.Map<FSharpValueOption<Question2>, Question2>(UnwrapOptionValue.Instance, converted));
        }

        internal static readonly MapOptionValue Instance = new MapOptionValue();
    }

    /// <summary>
    /// Builds an ѪFaEqualPlusCond question. Property, Units, condition and context are used as
    /// captured, with no substitution and no ftrans.
    /// </summary>
    [Serializable]
    internal sealed class FaEqualPlusQpFactory : FSharpFunc<Formula, Question2> {
        public FSharpOption<Units> Units;
        public NamedVarCond VarCondition;
        public FormulaProperty Property;
        public Substitutions context;

        internal FaEqualPlusQpFactory(FSharpOption<Units> units, NamedVarCond varCondition, FormulaProperty property, Substitutions context) {
            Units = units;
            VarCondition = varCondition;
            Property = property;
            this.context = context;
        }

        public override Question2 Invoke(Formula a) {
            return Question2.NewѪFaEqualPlusCond(a, Property, Units, VarCondition, context);
        }
    }

    /// <summary>
    /// Keeps the variable name and tries to evaluate its formula to a float.
    /// </summary>
    [Serializable]
    internal sealed class CharFormulaToFloat : FSharpFunc<Tuple<char, Formula>, Tuple<char, FSharpValueOption<double>>> {
        internal CharFormulaToFloat() {
        }

        public override Tuple<char, FSharpValueOption<double>> Invoke(Tuple<char, Formula> tupledArg) {
            char name = tupledArg.Item1;
            Formula formula = tupledArg.Item2;
            return new Tuple<char, FSharpValueOption<double>>(name, Eval.Formula.tryToFl(formula));
        }

        internal static readonly CharFormulaToFloat Instance = new CharFormulaToFloat();
    }

    /// <summary>
    /// Despite the name, returns true when the float evaluation succeeded (Tag 1 is ValueSome).
    /// Used as a filter, it keeps pairs that CharFloatPair can unwrap.
    /// </summary>
    [Serializable]
    internal sealed class IsNoneFloat : FSharpFunc<Tuple<char, FSharpValueOption<double>>, bool> {
        internal IsNoneFloat() {
        }

        public override bool Invoke(Tuple<char, FSharpValueOption<double>> tupledArg) {
            FSharpValueOption<double> value = tupledArg.Item2;
            return value.Tag == 1;
        }

        internal static readonly IsNoneFloat Instance = new IsNoneFloat();
    }

    /// <summary>
    /// Unwraps the float with Value, which throws on ValueNone, so inputs must already have passed
    /// IsNoneFloat.
    /// </summary>
    [Serializable]
    internal sealed class CharFloatPair : FSharpFunc<Tuple<char, FSharpValueOption<double>>, Tuple<char, double>> {
        internal CharFloatPair() {
        }

        public override Tuple<char, double> Invoke(Tuple<char, FSharpValueOption<double>> tupledArg) {
            char name = tupledArg.Item1;
            FSharpValueOption<double> value = tupledArg.Item2;
            return new Tuple<char, double>(name, value.Value);
        }

        internal static readonly CharFloatPair Instance = new CharFloatPair();
    }

    [Serializable]
    internal sealed class TryToFloatMaybe : FSharpFunc<Formula, FSharpValueOption<double>> {
        internal TryToFloatMaybe() {
        }

        public override FSharpValueOption<double> Invoke(Formula f) {
            return Eval.Formula.tryToFl(f);
        }

        internal static readonly TryToFloatMaybe Instance = new TryToFloatMaybe();
    }

    /// <summary>
    /// Evaluates every cell of the formula grid to a value option. The whole grid of results then
    /// goes to FSUtils.ValueOption.ofArray2D, which combines it into one optional double grid.
    /// </summary>
    [Serializable]
    internal sealed class MatToFloatArray : FSharpFunc<Formula[,], FSharpValueOption<double[,]>> {
        internal MatToFloatArray() {
        }

        public override FSharpValueOption<double[,]> Invoke(Formula[,] mat) {
            return FSUtils.ValueOption.ofArray2D<double>(Array2DModule.Map<Formula, FSharpValueOption<double>>(TryToFloatMaybe.Instance, mat));
        }

        internal static readonly MatToFloatArray Instance = new MatToFloatArray();
    }

    [Serializable]
    internal sealed class TryToFloatEach : FSharpFunc<Formula, FSharpValueOption<double>> {
        internal TryToFloatEach() {
        }

        public override FSharpValueOption<double> Invoke(Formula f) {
            return Eval.Formula.tryToFl(f);
        }

        internal static readonly TryToFloatEach Instance = new TryToFloatEach();
    }

    /// <summary>
    /// Evaluates each coordinate and hands the list of results to FSUtils.ValueOption.ofList to
    /// combine into an optional float list.
    /// </summary>
    [Serializable]
    internal sealed class ListToFloatList : FSharpFunc<FSharpList<Formula>, FSharpValueOption<FSharpList<double>>> {
        internal ListToFloatList() {
        }

        public override FSharpValueOption<FSharpList<double>> Invoke(FSharpList<Formula> coords) {
            return FSUtils.ValueOption.ofList<double>(ListModule.Map<Formula, FSharpValueOption<double>>(TryToFloatEach.Instance, coords));
        }

        internal static readonly ListToFloatList Instance = new ListToFloatList();
    }

    /// <summary>
    /// Substitutes into a text term and renders it as TeX with light simplification, the default
    /// float display and a None option.
    /// </summary>
    [Serializable]
    internal sealed class TeXReplaceText : FSharpFunc<FormulaTerm, string> {
        public Substitutions subs;

        internal TeXReplaceText(Substitutions subs) {
            this.subs = subs;
        }

        public override string Invoke(FormulaTerm ft) {
            FSharpList<FTran> transforms = FSharpList<FTran>.Cons(FTran.LightSimplify, FSharpList<FTran>.Empty);
            FloatDisplay display = FloatDisplay.DefaultFloatDisplay;
            FSharpOption<bool> option = null;
            return ft.Replace(subs).GetTeX(transforms, display, option);
        }
    }

    /// <summary>
    /// Applies subs to one SS entry; BuildQPart maps it over a part's solutions.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceSimplifiedSs : FSharpFunc<SS, SS> {
        public Substitutions subs;

        internal ReplaceSimplifiedSs(Substitutions subs) {
            this.subs = subs;
        }

        public override SS Invoke(SS ss) {
            return ss.Replace(subs);
        }
    }

    /// <summary>
    /// Wraps a simplified answer field as a question part. It renders the part's text with subs
    /// applied and maps subs over Part.solutions. Part.partMarks is always wrapped in Some.
    /// </summary>
    [Serializable]
    internal sealed class BuildQPart : FSharpFunc<Question2, QPart> {
        public RQPart Part;
        public Substitutions subs;
        public FSharpOption<string> Auxiliary;

        internal BuildQPart(RQPart part, Substitutions subs, FSharpOption<string> auxiliary) {
            Part = part;
            this.subs = subs;
            Auxiliary = auxiliary;
        }

        /// <summary>
        /// Auxiliary passes through unchanged, while the part's text and solutions are rebuilt from
        /// Part with subs on every call.
        /// </summary>
        public override QPart Invoke(Question2 simplifiedQP) {
            FormulaTerm text = Part.ft;
            FSharpList<FTran> transforms = FSharpList<FTran>.Cons(FTran.LightSimplify, FSharpList<FTran>.Empty);
            FloatDisplay display = FloatDisplay.DefaultFloatDisplay;
            FSharpOption<bool> option = null;
            // Argument order: rendered TeX text, the simplified question, auxiliary text,
            // substituted solutions and part marks.
            return new QPart(text.Replace(subs).GetTeX(transforms, display, option), simplifiedQP, Auxiliary, FSharpOption<FSharpList<SS>>.Some(ListModule.Map<SS, SS>(new ReplaceSimplifiedSs(subs), Part.solutions)), FSharpOption<double>.Some(Part.partMarks));
        }
    }

    [Serializable]
    internal sealed class TryBuildQPart : FSharpFunc<Question2, FSharpValueOption<QPart>> {
        public RQPart Part;
        public Substitutions subs;
        public FSharpOption<string> Auxiliary;

        internal TryBuildQPart(RQPart part, Substitutions subs, FSharpOption<string> auxiliary) {
            Part = part;
            this.subs = subs;
            Auxiliary = auxiliary;
        }

        /// <summary>
        /// If simplification with Part.simplification fails, no part is produced.
        /// </summary>
        public override FSharpValueOption<QPart> Invoke(Question2 qp) {
            // ValueOption.Map runs BuildQPart only on a ValueSome from simplification, so a
            // ValueNone passes straight through.
            return ValueOption.Map<Question2, QPart>(new BuildQPart(Part, subs, Auxiliary), qp.Simplify(Part.simplification));
        }
    }

    /// <summary>
    /// Reads the optional hint term from a part. OptionFtSequence then keeps only the present ones.
    /// </summary>
    [Serializable]
    internal sealed class GetFtOption : FSharpFunc<RQPart, FSharpOption<FormulaTerm>> {
        internal GetFtOption() {
        }

        public override FSharpOption<FormulaTerm> Invoke(RQPart qpart) {
            return qpart.hintOption;
        }

        internal static readonly GetFtOption Instance = new GetFtOption();
    }

    /// <summary>
    /// Hand-written enumerator over hOpts that yields the term inside each Some and skips every
    /// None. For example, [Some a; None; Some b] yields a then b. State is 0 before the first call,
    /// 1 once the inner enumerator exists, 2 after an item has been yielded, and 3 when finished.
    /// </summary>
    [Serializable]
    internal sealed class OptionFtSequence : GeneratedSequenceBase<FormulaTerm> {
        public FSharpList<FSharpOption<FormulaTerm>> hOpts;
        public IEnumerator<FSharpOption<FormulaTerm>> enumerator;
        public int State;
        public FormulaTerm current;

        public OptionFtSequence(FSharpList<FSharpOption<FormulaTerm>> hOpts, IEnumerator<FSharpOption<FormulaTerm>> enumerator, int state, FormulaTerm current) {
            this.hOpts = hOpts;
            this.enumerator = enumerator;
            State = state;
            this.current = current;
        }

        /// <summary>
        /// Returns 1 when current holds a new item and 0 when the sequence has ended; next is never
        /// set.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<FormulaTerm> next) {
            if (State == 0) {
                // The inner enumerator is created lazily on the first call, so building the object
                // costs nothing until enumeration starts.
                enumerator = ((IEnumerable<FSharpOption<FormulaTerm>>)hOpts).GetEnumerator();
                State = 1;
            }
            if (State == 1 || State == 2) {
                // The while loop lets one call skip any run of None entries, so a list of only
                // Nones ends on the first call.
                while (enumerator.MoveNext()) {
                    FSharpOption<FormulaTerm> option = enumerator.Current;
                    // An FSharpOption None is represented as null, so a non-null entry is a Some.
                    if (option != null) {
                        State = 2;
                        current = option.Value;
                        return 1;
                    }
                }
                // State moves to 3 before disposal, and the enumerator is set to null, so a later
                // Close finds nothing left to release.
                State = 3;
                if (enumerator != null) {
                    enumerator.Dispose();
                }
                enumerator = null;
            }
            current = null;
            return 0;
        }

        /// <summary>
        /// Disposes the inner enumerator if enumeration was started but not finished. State becomes
        /// 3 before Dispose runs, so a throwing Dispose still ends the loop after one pass. The
        /// exception is kept and rethrown once the loop exits.
        /// </summary>
        public override void Close() {
            Exception error = null;
            while (State != 3) {
                try {
                    if (State == 1 || State == 2) {
                        State = 3;
                        if (enumerator != null) {
                            enumerator.Dispose();
                        }
                    }
                    State = 3;
                    current = null;
                }
                catch (Exception e) {
                    error = e;
                }
            }
            if (error != null) {
                throw error;
            }
        }

        /// <summary>
        /// True only while the inner enumerator is live, which tells the base class that Close has
        /// work to do.
        /// </summary>
        public override bool CheckClose {
            get { return State == 1 || State == 2; }
        }

        public override FormulaTerm LastGenerated {
            get { return current; }
        }

        /// <summary>
        /// Each fresh enumerator starts at state 0 over the same hOpts, so the sequence can be
        /// enumerated more than once from the start.
        /// </summary>
        public override IEnumerator<FormulaTerm> GetFreshEnumerator() {
            return new OptionFtSequence(hOpts, null, 0, null);
        }
    }

    /// <summary>
    /// Builds a part with subs and unwraps it; Value throws when GetQPart yields ValueNone.
    /// </summary>
    [Serializable]
    internal sealed class GetQPartFromRq : FSharpFunc<RQPart, QPart> {
        public Substitutions subs;

        internal GetQPartFromRq(Substitutions subs) {
            this.subs = subs;
        }

        public override QPart Invoke(RQPart rqpart) {
            FSharpValueOption<QPart> qpart = rqpart.GetQPart(subs);
            return qpart.Value;
        }
    }

    /// <summary>
    /// Applies subs to one graph panel through GPanel.Replace.
    /// </summary>
    [Serializable]
    internal sealed class ReplaceGPanel : FSharpFunc<GPanel, GPanel> {
        public Substitutions subs;

        internal ReplaceGPanel(Substitutions subs) {
            this.subs = subs;
        }

        public override GPanel Invoke(GPanel gp) {
            return gp.Replace(subs);
        }
    }

    /// <summary>
    /// True when the part's QPF, after substitution and evaluation, produces a Question2; ValueNone
    /// gives false. This predicate can test whether a set of substitutions makes every part
    /// answerable.
    /// </summary>
    [Serializable]
    internal sealed class HasEvaluatedResult : FSharpFunc<RQPart, bool> {
        public Substitutions Substitutions;

        internal HasEvaluatedResult(Substitutions substitutions) {
            Substitutions = substitutions;
        }

        public override bool Invoke(RQPart rqp) {
            FSharpValueOption<Question2> evaluated = rqp.qpf.ReplaceAndEval(Substitutions);
            return evaluated.Tag == 1;
        }
    }

    /// <summary>
    /// Extracts the weight from a (weight, question) pair.
    /// </summary>
    [Serializable]
    internal sealed class FirstOfPair : FSharpFunc<Tuple<double, RandomQuestion>, double> {
        internal FirstOfPair() {
        }

        public override double Invoke(Tuple<double, RandomQuestion> tupledArg) {
            return tupledArg.Item1;
        }

        internal static readonly FirstOfPair Instance = new FirstOfPair();
    }

    /// <summary>
    /// Yields running sums of floats, each divided by total, kept in the shared Accumulator cell.
    /// If total is the sum of floats, the last value is 1 up to rounding, which suits the threshold
    /// search in PickWeightedRandomQuestion. A total of 0 gives infinities or NaN by IEEE division.
    /// </summary>
    [Serializable]
    internal sealed class CumulativeSumSequence : GeneratedSequenceBase<double> {
        public FSharpList<double> floats;
        public double total;
        public FSharpRef<double> Accumulator;
        public IEnumerator<double> enumerator;
        public int State;
        public double current;

        public CumulativeSumSequence(FSharpList<double> floats, double total, FSharpRef<double> accumulator, IEnumerator<double> enumerator, int state, double current) {
            this.floats = floats;
            this.total = total;
            Accumulator = accumulator;
            this.enumerator = enumerator;
            State = state;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<double> next) {
            if (State == 0) {
                enumerator = ((IEnumerable<double>)floats).GetEnumerator();
                State = 1;
            }
            if (State == 1 || State == 2) {
                if (enumerator.MoveNext()) {
                    double value = enumerator.Current;
                    // Each item adds its share to the running value. For example, with Accumulator
                    // at 0, floats [1; 3] and total 4 yield 0.25 and then 1.0.
                    Accumulator.contents = Accumulator.contents + value / total;
                    State = 2;
                    current = Accumulator.contents;
                    return 1;
                }
                // When the list is exhausted, the state moves to 3 and the inner enumerator is
                // disposed and cleared, as in OptionFtSequence.
                State = 3;
                if (enumerator != null) {
                    enumerator.Dispose();
                }
                enumerator = null;
            }
            current = 0d;
            return 0;
        }

        /// <summary>
        /// Same disposal pattern as OptionFtSequence.Close: one pass, with any Dispose exception
        /// rethrown afterwards.
        /// </summary>
        public override void Close() {
            Exception error = null;
            while (State != 3) {
                try {
                    if (State == 1 || State == 2) {
                        State = 3;
                        if (enumerator != null) {
                            enumerator.Dispose();
                        }
                    }
                    State = 3;
                    current = 0d;
                }
                catch (Exception e) {
                    error = e;
                }
            }
            if (error != null) {
                throw error;
            }
        }

        public override bool CheckClose {
            get { return State == 1 || State == 2; }
        }

        public override double LastGenerated {
            get { return current; }
        }

        /// <summary>
        /// The new enumerator restarts at state 0 over floats and total and receives this
        /// instance's Accumulator cell.
        /// </summary>
        public override IEnumerator<double> GetFreshEnumerator() {
            return new CumulativeSumSequence(floats, total, Accumulator, null, 0, 0d);
        }
    }

    /// <summary>
    /// Extracts the question from a (weight, question) pair.
    /// </summary>
    [Serializable]
    internal sealed class SecondOfPair : FSharpFunc<Tuple<double, RandomQuestion>, RandomQuestion> {
        internal SecondOfPair() {
        }

        public override RandomQuestion Invoke(Tuple<double, RandomQuestion> tupledArg) {
            return tupledArg.Item2;
        }

        internal static readonly SecondOfPair Instance = new SecondOfPair();
    }

    /// <summary>
    /// Reads a question's tag list.
    /// </summary>
    [Serializable]
    internal sealed class TagsOfQuestion : FSharpFunc<RandomQuestion, FSharpList<EduTypes.Tag>> {
        internal TagsOfQuestion() {
        }

        public override FSharpList<EduTypes.Tag> Invoke(RandomQuestion rq) {
            return rq.tags;
        }

        internal static readonly TagsOfQuestion Instance = new TagsOfQuestion();
    }

    /// <summary>
    /// Predicate for PickWeightedRandomQuestion. It is true for a cumulative value at or above the
    /// drawn threshold, so ties select the earlier entry.
    /// </summary>
    [Serializable]
    internal sealed class ThresholdTest : FSharpFunc<double, bool> {
        public double Threshold;

        internal ThresholdTest(double threshold) {
            Threshold = threshold;
        }

        /// <summary>
        /// The comparison is &gt;= rather than &gt;. A draw exactly equal to a cumulative value,
        /// such as 0.5 against [0.2; 0.5; 1.0], picks index 1, not index 2.
        /// </summary>
        public override bool Invoke(double x) {
            return x >= Threshold;
        }
    }

    /// <summary>
    /// Yields the weight from each pair in Questions.rqsFreq in order, ignoring the questions. The
    /// state machine follows the same 0-to-3 scheme as the other sequences.
    /// </summary>
    [Serializable]
    internal sealed class FrequencySequence : GeneratedSequenceBase<double> {
        public RandomQuestionList Questions;
        public IEnumerator<Tuple<double, RandomQuestion>> enumerator;
        public int State;
        public double current;

        public FrequencySequence(RandomQuestionList questions, IEnumerator<Tuple<double, RandomQuestion>> enumerator, int state, double current) {
            Questions = questions;
            this.enumerator = enumerator;
            State = state;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<double> next) {
            if (State == 0) {
                enumerator = ((IEnumerable<Tuple<double, RandomQuestion>>)Questions.rqsFreq).GetEnumerator();
                State = 1;
            }
            if (State == 1 || State == 2) {
                if (enumerator.MoveNext()) {
                    Tuple<double, RandomQuestion> entry = enumerator.Current;
                    State = 2;
                    // Only Item1 of each entry is kept, so the output has one weight per question
                    // in rqsFreq order.
                    current = entry.Item1;
                    return 1;
                }
                State = 3;
                if (enumerator != null) {
                    enumerator.Dispose();
                }
                enumerator = null;
            }
            current = 0d;
            return 0;
        }

        public override void Close() {
            Exception error = null;
            while (State != 3) {
                try {
                    if (State == 1 || State == 2) {
                        State = 3;
                        if (enumerator != null) {
                            enumerator.Dispose();
                        }
                    }
                    State = 3;
                    current = 0d;
                }
                catch (Exception e) {
                    error = e;
                }
            }
            if (error != null) {
                throw error;
            }
        }

        public override bool CheckClose {
            get { return State == 1 || State == 2; }
        }

        public override double LastGenerated {
            get { return current; }
        }

        /// <summary>
        /// The fresh enumerator starts at state 0 over the same question list, so repeated
        /// enumeration reads rqsFreq again from the start.
        /// </summary>
        public override IEnumerator<double> GetFreshEnumerator() {
            return new FrequencySequence(Questions, null, 0, 0d);
        }
    }

    /// <summary>
    /// Reads a question's difficulty.
    /// </summary>
    [Serializable]
    internal sealed class DifficultyOfQuestion : FSharpFunc<RandomQuestion, EduTypes.Difficulty> {
        internal DifficultyOfQuestion() {
        }

        public override EduTypes.Difficulty Invoke(RandomQuestion rq) {
            return rq.difficulty;
        }

        internal static readonly DifficultyOfQuestion Instance = new DifficultyOfQuestion();
    }
}
}
