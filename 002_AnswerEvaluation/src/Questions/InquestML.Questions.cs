/*
 * Represents answer specifications as twenty-four cases, tags 0 to 23, in the F#
 * discriminated-union layout: an abstract base holding an integer tag, one nested subclass per
 * case, and a static New method per case. Replace pushes a set of substitutions into the formulas,
 * equations, statements or nested values of whichever case it holds and rebuilds that case. It
 * returns ValueNone where a substitution or simplification step it depends on returns ValueNone.
 * ToQP then turns a substituted value into a Question2, evaluating formulas to int, float or
 * complex values for the numeric cases, and ReplaceAndEval chains the two. Equality and hashing
 * compare tags first and hand the rest to AnswerEvaluation.ClosureHelpers.
 */
namespace Questions
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class QPF : IEquatable<QPF>, IStructuralEquatable
    {
        /// <summary>
        /// Case number from 0 to 23, fixed by each nested subclass's constructor and equal to the
        /// UnionCase index on the matching New method. Replace and ToQP switch on it and then cast
        /// to the subclass, so a tag that disagreed with the runtime type would make those casts
        /// throw InvalidCastException.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal, so only subclasses inside this assembly can set a tag; each nested case class
        /// passes its own constant, for example SetCoordsFa passes 23.
        /// </summary>
        [DebuggerNonUserCode]
        internal QPF(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Tag 0. Replace substitutes into the formula and simplifies it at Light level, keeping
        /// the NamedVarCond and context as given; ToQP needs tryToInt to produce an int from the
        /// formula.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static QPF NewѪInt(Formulas.Formula item1, NamedVarCond item2, Mathematics.SymbolicAlgebra.Substitution.Substitutions _context)
        {
            return new QPF.ѪInt(item1, item2, _context);
        }

        /// <summary>
        /// Tag 1. Replace substitutes and lightly simplifies the formula, while precision, optional
        /// units, NamedVarCond and context go unchanged to the factory; ToQP needs tryToFl to
        /// produce a double.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static QPF NewѪFlPrec(Formulas.Formula item1, EduTypes.FloatPrecision item2, FSharpOption<EduTypes.Units> item3, NamedVarCond item4, Mathematics.SymbolicAlgebra.Substitution.Substitutions _context)
        {
            return new QPF.ѪFlPrec(item1, item2, item3, item4, _context);
        }

        /// <summary>
        /// Tag 2. Value and precision are both formulas, so Replace must simplify each one to a
        /// value, and ToQP evaluates the value to a complex number and the precision to a double.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static QPF NewComplex(Formulas.Formula item1, Formulas.Formula _precision)
        {
            return new QPF.Complex(item1, _precision);
        }

        /// <summary>
        /// Tag 3. decimalPlaces is an int rather than a formula, so substitution never changes it;
        /// only the cells of the two-dimensional formula array are substituted, and in ToQP
        /// converted to doubles.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static QPF NewѪMat(Formulas.Formula[,] item1, int decimalPlaces, FSharpOption<EduTypes.Units> item3)
        {
            return new QPF.ѪMat(item1, decimalPlaces, item3);
        }

        /// <summary>
        /// Tag 4. Replace substitutes every cell, but its factory receives only the units and the
        /// global FormulaProperty, not the substitutions; ToQP forwards cells, requirement and
        /// units without evaluating them.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static QPF NewѪMatFormulas(Formulas.Formula[,] item1, Formulas.FormulaProperty _additionalGlobalRequirement, FSharpOption<EduTypes.Units> item3)
        {
            return new QPF.ѪMatFormulas(item1, _additionalGlobalRequirement, item3);
        }

        /// <summary>
        /// Tag 5, which is also the branch ToQP takes for a tag without its own label. Each
        /// coordinate is substituted in Replace and converted to a double in ToQP.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static QPF NewCoordsFl(FSharpList<Formulas.Formula> item1, EduTypes.FloatPrecision item2)
        {
            return new QPF.CoordsFl(item1, item2);
        }

        /// <summary>
        /// Tag 6. Unlike tag 4, Replace hands the substitutions to the factory together with the
        /// requirement, and ToQP keeps the coordinates as formulas.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        public static QPF NewCoordsFormulas(FSharpList<Formulas.Formula> item1, Formulas.FormulaProperty _globalRequirement)
        {
            return new QPF.CoordsFormulas(item1, _globalRequirement);
        }

        /// <summary>
        /// Tag 7. Each choice pairs a FormulaTerm with an optional nested QPF, and Replace and ToQP
        /// process every pair through helper closures; numberValid is carried along unchanged.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
        public static QPF NewOrder(FSharpList<Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>> _choices, FSharpOption<int> _numberValid)
        {
            return new QPF.Order(_choices, _numberValid);
        }

        /// <summary>
        /// Tag 8. In Replace only the optional formula can lead to ValueNone; ToQP evaluates every
        /// condition Statement to a bool and feeds that bool list, with the term list, optional
        /// formula and randomize flag, into its factory.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
        public static QPF NewMCfGeneral(FSharpList<Tuple<EduTypes.FormulaTerm, bool>> item1, FSharpList<Formulas.Statement> _conditions, FSharpOption<Formulas.Formula> item3, bool _randomize)
        {
            return new QPF.MCfGeneral(item1, _conditions, item3, _randomize);
        }

        /// <summary>
        /// Tag 9. Replace always returns ValueSome for this case; ToQP builds a result only when
        /// the IsSomeTrue check holds for every evaluated pair.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
        public static QPF NewMCsGeneral(FSharpList<Tuple<EduTypes.FormulaTerm, Formulas.Statement>> item1, bool _randomize)
        {
            return new QPF.MCsGeneral(item1, _randomize);
        }

        /// <summary>
        /// Tag 10. Holds a formula, a property, optional units, a list of FTran transforms, a
        /// NamedVarCond and a context; ToQP applies the transforms to the formula first and returns
        /// ValueNone if FTransform.transform does.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
        public static QPF NewѪFaEqualPlusCond(Formulas.Formula item1, Formulas.FormulaProperty item2, FSharpOption<EduTypes.Units> item3, FSharpList<Formulas.FTran> item4, NamedVarCond item5, Mathematics.SymbolicAlgebra.Substitution.Substitutions _context)
        {
            return new QPF.ѪFaEqualPlusCond(item1, item2, item3, item4, item5, _context);
        }

        /// <summary>
        /// Tag 11. Replace substitutes into both the property and the answer formula and requires
        /// both Light simplifications to return a value; ToQP forwards them without evaluation.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
        public static QPF NewFormulaCondition(Formulas.FormulaProperty item1, Formulas.Formula _anAns, FSharpOption<EduTypes.Units> item3)
        {
            return new QPF.FormulaCondition(item1, _anAns, item3);
        }

        /// <summary>
        /// Tag 12. Each property and formula pair goes through ReplaceFormulaPropertyPair and the
        /// revealNumber flag is kept; both Replace and ToQP always return ValueSome for this case.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
        public static QPF NewFaSetCond(FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> item1, bool _revealNumber)
        {
            return new QPF.FaSetCond(item1, _revealNumber);
        }

        /// <summary>
        /// Tag 13. The parameter types carry global:: because the nested case class is also named
        /// Intervals and would otherwise hide the namespace that declares Interval and
        /// RangeInputType.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
        public static QPF NewIntervals(FSharpList<global::Intervals.Interval> item1, bool _revealNumber, global::Intervals.RangeInputType _rangeInputType)
        {
            return new QPF.Intervals(item1, _revealNumber, _rangeInputType);
        }

        /// <summary>
        /// Tag 14. Replace rewrites the panel, the statement and every pair in the right-answer
        /// list; ToQP converts that list with CharFormulaToFloat and builds a result only when the
        /// IsNoneFloat check holds for every converted pair.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
        public static QPF NewGraph(GraphTypes.GPanel item1, Formulas.Statement item2, FSharpList<Tuple<char, Formulas.Formula>> _aRightAnswer)
        {
            return new QPF.Graph(item1, item2, _aRightAnswer);
        }

        /// <summary>
        /// Tag 15. Text carries no formulas, so Replace returns a fresh Str with the same string
        /// and ToQP wraps the string directly.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
        public static QPF NewStr(string item)
        {
            return new QPF.Str(item);
        }

        /// <summary>
        /// Tag 16. Replace runs the equation through ClosureHelpers.SimplifyEquation with the
        /// substitutions and can get ValueNone from there; ToQP forwards the equation unchanged.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
        public static QPF NewEquation(Formulas.Equation item)
        {
            return new QPF.Equation(item);
        }

        /// <summary>
        /// Tag 17. The variable character and the SolutionType are untouched by substitution; only
        /// the equation goes through SimplifyEquation, as for tag 16.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
        public static QPF NewSolveSingle(char _var, Formulas.Equation item2, SolutionType item3)
        {
            return new QPF.SolveSingle(_var, item2, item3);
        }

        /// <summary>
        /// Tag 18. Handled like tag 17, with the extra revealNumber flag carried into both the
        /// rebuilt value and the ToQP result.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
        public static QPF NewSolveMany(char _var, Formulas.Equation item2, SolutionType item3, bool _revealNumber)
        {
            return new QPF.SolveMany(_var, item2, item3, _revealNumber);
        }

        /// <summary>
        /// Tag 19. Replace substitutes both formulas with Formula.replace and no simplify step, so
        /// this case always comes back as ValueSome there.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 19)]
        public static QPF NewRatio(Formulas.Formula item1, Formulas.Formula item2)
        {
            return new QPF.Ratio(item1, item2);
        }

        /// <summary>
        /// Tag 20. A list of formula matrices sharing one precision and optional units; Replace
        /// rewrites each matrix with the plain replace function, which yields a Formula rather than
        /// a value option, while ToQP converts each matrix to doubles and returns ValueNone when
        /// the combined list is ValueNone.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
        public static QPF NewSetMatFl(FSharpList<Formulas.Formula[,]> item1, bool _revealNumber, EduTypes.FloatPrecision item3, FSharpOption<EduTypes.Units> item4)
        {
            return new QPF.SetMatFl(item1, _revealNumber, item3, item4);
        }

        /// <summary>
        /// Tag 21. Each matrix is paired with its own FormulaProperty; ReplaceMatrixPair is given
        /// both the substitutions and the plain replace function, and ToQP forwards the pairs
        /// unevaluated.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 21)]
        public static QPF NewSetMatFa(FSharpList<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>> item1, bool _revealNumber, FSharpOption<EduTypes.Units> item3)
        {
            return new QPF.SetMatFa(item1, _revealNumber, item3);
        }

        /// <summary>
        /// Tag 22. A list of coordinate lists; ToQP converts each inner list through
        /// ListToFloatList and returns ValueNone when the combined outer result is ValueNone.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 22)]
        public static QPF NewSetCoordsFl(FSharpList<FSharpList<Formulas.Formula>> item1, bool _revealNumber, EduTypes.FloatPrecision item3)
        {
            return new QPF.SetCoordsFl(item1, _revealNumber, item3);
        }

        /// <summary>
        /// Tag 23. Like tag 22 but each coordinate list keeps a FormulaProperty, so ToQP forwards
        /// the formulas instead of converting them.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 23)]
        public static QPF NewSetCoordsFa(FSharpList<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>> item1, bool _revealNumber)
        {
            return new QPF.SetCoordsFa(item1, _revealNumber);
        }

        /// <summary>
        /// Public read of the case number that Replace and ToQP switch on; its values match the
        /// constants passed by the nested constructors, 0 for ѪInt through 23 for SetCoordsFa.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get { return this._tag; }
        }

        /// <summary>
        /// Uses F# "%A"-style printing (FSUtils.ToStr.anyToString) of the whole value, nested lists and options
        /// included. The text can therefore get long for matrix and set cases.
        /// </summary>
        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Passes the caller's comparer straight to ComputeHash, so structural hashing and
        /// Equals(object, IEqualityComparer) can work with the same comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            return AnswerEvaluation.ClosureHelpers.ComputeHash(comp, this, null);
        }

        /// <summary>
        /// Sealed so no case subclass can override it; it routes through the comparer overload with
        /// F#'s GenericEqualityComparer, so both hash entry points end in ComputeHash.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality for IStructuralEquatable: a null or non-QPF argument gives false
        /// through the as-cast, values of different cases give false without calling the helper,
        /// and only same-tag pairs reach StructurallyEquals with the given comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
                return obj == null;
            QPF left = obj as QPF;
            if (left == null)
                return false;
            // Comparing tags first means, for example, a Str (tag 15) and an Equation (tag 16) are
            // unequal before any of their fields is read.
            int tag1 = this._tag;
            int tag2 = left._tag;
            if (tag1 == tag2)
                return AnswerEvaluation.ClosureHelpers.StructurallyEquals(this, left, comp, null);
            else
                return false;
        }

        /// <summary>
        /// Applies substitutions to the fields of whichever case this is and rebuilds the same
        /// case. Scalar cases use Formula.replace followed by a Light simplify; matrix and
        /// coordinate cases map a failing-capable substitution over every element; list-of-pairs
        /// and set cases use closures that return plain values, so those branches always give
        /// ValueSome. Flags, precision, units, decimalPlaces and contexts are handed to the
        /// factories or constructors without change by this method.
        /// </summary>
        public FSharpValueOption<QPF> Replace(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            // Per-formula substitution that returns a value option, so callers must combine the
            // results for a whole matrix or coordinate list before rebuilding a case.
            FSharpFunc<Formulas.Formula, FSharpValueOption<Formulas.Formula>> trySubstitute = new AnswerEvaluation.ClosureHelpers.SubstituteAndSimplify(subs);
            // Per-formula substitution that returns a Formula directly; the set-of-matrices and
            // set-of-coordinates branches use it and therefore return ValueSome unconditionally.
            FSharpFunc<Formulas.Formula, Formulas.Formula> replace = new AnswerEvaluation.ClosureHelpers.SubstituteFormula(subs);
            // Branch order here does not follow tag order; each branch casts this to the subclass
            // that owns its tag.
            switch (this.Tag)
            {
                case 0:
                // The default label shares the tag-0 branch, so any tag without its own label is
                // treated as ѪInt and cast accordingly.
                default:
                {
                    QPF.ѪInt ѪInt = (QPF.ѪInt)this;
                    NamedVarCond varCond = ѪInt.item2;
                    Formulas.Formula item1 = ѪInt.item1;
                    Mathematics.SymbolicAlgebra.Substitution.Substitutions context = ѪInt._context;
                    // Formula.replace substitutes, simplify at Light level returns a value option,
                    // and ValueOption.Map calls IntQpfFactory only on ValueSome. If replace turns
                    // the formula into 2+3 and simplify returns ValueSome of its result, the
                    // factory rebuilds a tag-0 value with the original NamedVarCond and context; a
                    // ValueNone from simplify makes the whole result ValueNone.
                    return ValueOption.Map<Formulas.Formula, QPF>(new AnswerEvaluation.ClosureHelpers.IntQpfFactory(subs, varCond, context), Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Light, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, item1)));
                }
                case 1:
                {
                    QPF.ѪFlPrec ѪFlPrec = (QPF.ѪFlPrec)this;
                    FSharpOption<EduTypes.Units> units = ѪFlPrec.item3;
                    NamedVarCond varCond = ѪFlPrec.item4;
                    EduTypes.FloatPrecision precision = ѪFlPrec.item2;
                    Formulas.Formula item1 = ѪFlPrec.item1;
                    Mathematics.SymbolicAlgebra.Substitution.Substitutions context = ѪFlPrec._context;
                    // Same pipeline as tag 0; the precision, units, NamedVarCond and context are
                    // captured by FlPrecQpfFactory together with subs and used to rebuild the
                    // case.
                    return ValueOption.Map<Formulas.Formula, QPF>(new AnswerEvaluation.ClosureHelpers.FlPrecQpfFactory(subs, units, varCond, precision, context), Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Light, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, item1)));
                }
                case 3:
                {
                    QPF.ѪMat ѪMat = (QPF.ѪMat)this;
                    FSharpOption<EduTypes.Units> units = ѪMat.item3;
                    Formulas.Formula[,] item = ѪMat.item1;
                    int decimals = ѪMat.decimalPlaces;
                    // Array2DModule.Map produces a same-shaped array of value options, six of them
                    // for a 2×3 matrix, and FSUtils.ValueOption.ofArray2D turns that into one
                    // value option; only on ValueSome does MatQpfFactory rebuild the case with the
                    // original units and decimals.
                    return ValueOption.Map<Formulas.Formula[,], QPF>(new AnswerEvaluation.ClosureHelpers.MatQpfFactory(units, decimals), FSUtils.ValueOption.ofArray2D<Formulas.Formula>(Array2DModule.Map<Formulas.Formula, FSharpValueOption<Formulas.Formula>>(trySubstitute, item)));
                }
                case 4:
                {
                    QPF.ѪMatFormulas ѪMatFormulas = (QPF.ѪMatFormulas)this;
                    FSharpOption<EduTypes.Units> units = ѪMatFormulas.item3;
                    Formulas.FormulaProperty requirement = ѪMatFormulas._additionalGlobalRequirement;
                    Formulas.Formula[,] item = ѪMatFormulas.item1;
                    // Same cell handling as tag 3; the global requirement reaches
                    // MatFormulasQpfFactory without the substitutions.
                    return ValueOption.Map<Formulas.Formula[,], QPF>(new AnswerEvaluation.ClosureHelpers.MatFormulasQpfFactory(units, requirement), FSUtils.ValueOption.ofArray2D<Formulas.Formula>(Array2DModule.Map<Formulas.Formula, FSharpValueOption<Formulas.Formula>>(trySubstitute, item)));
                }
                case 5:
                {
                    QPF.CoordsFl coordsFl = (QPF.CoordsFl)this;
                    FSharpList<Formulas.Formula> coords = coordsFl.item1;
                    EduTypes.FloatPrecision precision = coordsFl.item2;
                    // A list version of the matrix pipeline: ListModule.Map applies trySubstitute
                    // to each coordinate, FSUtils.ValueOption.ofList combines the results, and
                    // CoordsFlQpfFactory rebuilds the case with the same precision.
                    return ValueOption.Map<FSharpList<Formulas.Formula>, QPF>(new AnswerEvaluation.ClosureHelpers.CoordsFlQpfFactory(precision), FSUtils.ValueOption.ofList<Formulas.Formula>(ListModule.Map<Formulas.Formula, FSharpValueOption<Formulas.Formula>>(trySubstitute, coords)));
                }
                case 6:
                {
                    QPF.CoordsFormulas coordsFormulas = (QPF.CoordsFormulas)this;
                    Formulas.FormulaProperty requirement = coordsFormulas._globalRequirement;
                    FSharpList<Formulas.Formula> coords = coordsFormulas.item1;
                    // Here the factory is also given subs, whereas the tag-4 factory receives only
                    // units and requirement.
                    return ValueOption.Map<FSharpList<Formulas.Formula>, QPF>(new AnswerEvaluation.ClosureHelpers.CoordsFormulasQpfFactory(subs, requirement), FSUtils.ValueOption.ofList<Formulas.Formula>(ListModule.Map<Formulas.Formula, FSharpValueOption<Formulas.Formula>>(trySubstitute, coords)));
                }
                case 8:
                {
                    QPF.MCfGeneral mCfGeneral = (QPF.MCfGeneral)this;
                    bool randomize = mCfGeneral._randomize;
                    FSharpList<Tuple<EduTypes.FormulaTerm, bool>> statementStudentStudentKnowsList = mCfGeneral.item1;
                    FSharpOption<Formulas.Formula> anAns = mCfGeneral.item3;
                    FSharpList<Formulas.Statement> conditions = mCfGeneral._conditions;
                    // The factory captures subs, the randomize flag, the term list and the
                    // conditions; only the optional formula is substituted in this branch before
                    // the factory is applied.
                    AnswerEvaluation.ClosureHelpers.MCfGeneralFactory factory = new AnswerEvaluation.ClosureHelpers.MCfGeneralFactory(subs, randomize, statementStudentStudentKnowsList, conditions);
                    // OptionModule.Map leaves None as None and turns Some f into Some of
                    // trySubstitute f, giving an option of a value option that is flattened below.
                    FSharpOption<FSharpValueOption<Formulas.Formula>> option1 = OptionModule.Map<Formulas.Formula, FSharpValueOption<Formulas.Formula>>(trySubstitute, anAns);
                    FSharpValueOption<FSharpOption<Formulas.Formula>> valueOption1;
                    // F# represents None as null. A missing formula is not a failure here: it
                    // becomes ValueSome None, so the factory still runs.
                    if (option1 == null)
                    {
                        valueOption1 = FSharpValueOption<FSharpOption<Formulas.Formula>>.NewValueSome(null);
                    }
                    else
                    {
                        FSharpValueOption<Formulas.Formula> vOption = option1.Value;
                        // Tag 1 of a value option is ValueSome: a successful substitution becomes
                        // ValueSome (Some f'), while a ValueNone from the substitution makes the
                        // whole branch return ValueNone.
                        if (vOption.Tag == 1)
                            valueOption1 = FSharpValueOption<FSharpOption<Formulas.Formula>>.NewValueSome(FSharpOption<Formulas.Formula>.Some(vOption.Item));
                        else
                            valueOption1 = FSharpValueOption<FSharpOption<Formulas.Formula>>.ValueNone;
                    }
                    // Three outcomes: no formula gives a rebuilt case with None, a substituted
                    // formula gives a rebuilt case with Some of it, and a failed substitution
                    // gives ValueNone.
                    return ValueOption.Map<FSharpOption<Formulas.Formula>, QPF>(factory, valueOption1);
                }
                case 9:
                {
                    QPF.MCsGeneral mCsGeneral = (QPF.MCsGeneral)this;
                    bool randomize = mCsGeneral._randomize;
                    FSharpList<Tuple<EduTypes.FormulaTerm, Formulas.Statement>> statementStudentStudentKnowsList1 = mCsGeneral.item1;
                    // Every term and statement pair is rewritten by ReplaceTextAndStatement;
                    // nothing here produces a value option, so this case always returns ValueSome
                    // with the randomize flag preserved.
                    return FSharpValueOption<QPF>.NewValueSome(NewMCsGeneral(ListModule.Map<Tuple<EduTypes.FormulaTerm, Formulas.Statement>, Tuple<EduTypes.FormulaTerm, Formulas.Statement>>(new AnswerEvaluation.ClosureHelpers.ReplaceTextAndStatement(subs), statementStudentStudentKnowsList1), randomize));
                }
                case 7:
                {
                    QPF.Order order = (QPF.Order)this;
                    FSharpOption<int> _nVal = order._numberValid;
                    FSharpList<Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>> choices1 = order._choices;
                    // Each choice is rewritten by ReplaceOptionalQpfPair, which receives subs;
                    // ListModule.Map keeps the original order and length of the choices.
                    FSharpList<Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>> replacedChoices = ListModule.Map<Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>, Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>>(new AnswerEvaluation.ClosureHelpers.ReplaceOptionalQpfPair(subs), choices1);
                    return FSharpValueOption<QPF>.NewValueSome(NewOrder(replacedChoices, _nVal));
                }
                case 10:
                {
                    QPF.ѪFaEqualPlusCond faEqual = (QPF.ѪFaEqualPlusCond)this;
                    FSharpOption<EduTypes.Units> units = faEqual.item3;
                    NamedVarCond varCond = faEqual.item5;
                    FSharpList<Formulas.FTran> transforms = faEqual.item4;
                    Formulas.FormulaProperty input = faEqual.item2;
                    Formulas.Formula item1 = faEqual.item1;
                    Mathematics.SymbolicAlgebra.Substitution.Substitutions context = faEqual._context;
                    // Same formula pipeline as tag 0, with transforms, property, units,
                    // NamedVarCond and context all handed to FaEqualPlusCondFactory; the
                    // transforms are applied later by ToQP, not here.
                    return ValueOption.Map<Formulas.Formula, QPF>(new AnswerEvaluation.ClosureHelpers.FaEqualPlusCondFactory(subs, units, varCond, transforms, input, context), Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Light, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, item1)));
                }
                case 11:
                {
                    QPF.FormulaCondition formulaCondition = (QPF.FormulaCondition)this;
                    FSharpOption<EduTypes.Units> units = formulaCondition.item3;
                    Formulas.FormulaProperty property = formulaCondition.item1;
                    Formulas.Formula anAns = formulaCondition._anAns;
                    // Property and answer are each substituted and lightly simplified on their
                    // own, and both results are computed before either is checked.
                    FSharpValueOption<Formulas.FormulaProperty> simplifiedProperty = Simplification.FormulaProperty.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Light, Mathematics.SymbolicAlgebra.Substitution.FormulaProperty.replace(subs, property));
                    FSharpValueOption<Formulas.Formula> simplifiedAnswer = Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Light, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, anAns));
                    // Both must be ValueSome, tag 1, for the case to be rebuilt; if either is
                    // ValueNone the whole result is ValueNone, and units pass through unchanged.
                    return simplifiedProperty.Tag == 1 && simplifiedAnswer.Tag == 1 ? FSharpValueOption<QPF>.NewValueSome(NewFormulaCondition(simplifiedProperty.Item, simplifiedAnswer.Item, units)) : FSharpValueOption<QPF>.ValueNone;
                }
                case 14:
                {
                    QPF.Graph graph = (QPF.Graph)this;
                    Formulas.Statement statement = graph.item2;
                    GraphTypes.GPanel panel = graph.item1;
                    FSharpList<Tuple<char, Formulas.Formula>> aRightAnswer = graph._aRightAnswer;
                    // The panel substitutes through GPanel.Replace, the statement through
                    // Statement.replace and each character and formula pair through
                    // ReplaceCharFormulaPair; none of these return value options here, so the
                    // result is always ValueSome.
                    return FSharpValueOption<QPF>.NewValueSome(NewGraph(panel.Replace(subs), Mathematics.SymbolicAlgebra.Substitution.Statement.replace(subs, statement), ListModule.Map<Tuple<char, Formulas.Formula>, Tuple<char, Formulas.Formula>>(new AnswerEvaluation.ClosureHelpers.ReplaceCharFormulaPair(subs), aRightAnswer)));
                }
                case 12:
                {
                    QPF.FaSetCond faSetCond = (QPF.FaSetCond)this;
                    bool revealNumber = faSetCond._revealNumber;
                    FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> item1_1 = faSetCond.item1;
                    // Pairs are rewritten one by one with ReplaceFormulaPropertyPair and the
                    // revealNumber flag is kept; this branch always returns ValueSome.
                    return FSharpValueOption<QPF>.NewValueSome(NewFaSetCond(ListModule.Map<Tuple<Formulas.FormulaProperty, Formulas.Formula>, Tuple<Formulas.FormulaProperty, Formulas.Formula>>(new AnswerEvaluation.ClosureHelpers.ReplaceFormulaPropertyPair(subs), item1_1), revealNumber));
                }
                case 15:
                {
                    string strItem = ((QPF.Str)this).item;
                    // Text carries nothing to substitute, so a new Str with the same string is
                    // returned as ValueSome.
                    return FSharpValueOption<QPF>.NewValueSome(NewStr(strItem));
                }
                case 16:
                {
                    Formulas.Equation equationItem = ((QPF.Equation)this).item;
                    // SimplifyEquation combines substitution and simplification for an equation
                    // and returns a value option; EquationQpfFactory needs no case data, so its
                    // shared Instance is used.
                    return ValueOption.Map<Formulas.Equation, QPF>(AnswerEvaluation.ClosureHelpers.EquationQpfFactory.Instance, AnswerEvaluation.ClosureHelpers.SimplifyEquation(subs, equationItem));
                }
                case 13:
                {
                    QPF.Intervals intervals = (QPF.Intervals)this;
                    bool flag = intervals._revealNumber;
                    global::Intervals.RangeInputType rangeInputType = intervals._rangeInputType;
                    FSharpList<global::Intervals.Interval> item1_2 = intervals.item1;
                    // Intervals are mapped through ReplaceInterval with subs while revealNumber
                    // and rangeInputType are kept; the result is always ValueSome.
                    return FSharpValueOption<QPF>.NewValueSome(NewIntervals(ListModule.Map<global::Intervals.Interval, global::Intervals.Interval>(new AnswerEvaluation.ClosureHelpers.ReplaceInterval(subs), item1_2), flag, rangeInputType));
                }
                case 17:
                {
                    QPF.SolveSingle solveSingle = (QPF.SolveSingle)this;
                    char variable = solveSingle._var;
                    SolutionType type = solveSingle.item3;
                    Formulas.Equation equationItem1 = solveSingle.item2;
                    // Only the equation passes through SimplifyEquation; the variable and
                    // SolutionType are captured by SolveSingleFactory, so a ValueNone from the
                    // simplification is the only way this branch returns ValueNone.
                    return ValueOption.Map<Formulas.Equation, QPF>(new AnswerEvaluation.ClosureHelpers.SolveSingleFactory(variable, type), AnswerEvaluation.ClosureHelpers.SimplifyEquation(subs, equationItem1));
                }
                case 18:
                {
                    QPF.SolveMany solveMany = (QPF.SolveMany)this;
                    char variable = solveMany._var;
                    SolutionType type = solveMany.item3;
                    bool revealNumber = solveMany._revealNumber;
                    Formulas.Equation equationItem2 = solveMany.item2;
                    // As for tag 17, with revealNumber also captured by SolveManyFactory.
                    return ValueOption.Map<Formulas.Equation, QPF>(new AnswerEvaluation.ClosureHelpers.SolveManyFactory(variable, type, revealNumber), AnswerEvaluation.ClosureHelpers.SimplifyEquation(subs, equationItem2));
                }
                case 19:
                {
                    QPF.Ratio ratio = (QPF.Ratio)this;
                    Formulas.Formula simplest = ratio.item2;
                    Formulas.Formula Item1 = ratio.item1;
                    // Both formulas get plain substitution with no simplify step, so a ratio keeps
                    // whatever form replace produces; the local named simplest holds the second
                    // field and is passed second.
                    return FSharpValueOption<QPF>.NewValueSome(NewRatio(Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, Item1), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, simplest)));
                }
                case 2:
                {
                    QPF.Complex complex = (QPF.Complex)this;
                    Formulas.Formula precision = complex._precision;
                    Formulas.Formula item1_3 = complex.item1;
                    // Value and precision are each substituted and simplified at Light level
                    // before either result is examined.
                    FSharpValueOption<Formulas.Formula> value = Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Light, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, item1_3));
                    FSharpValueOption<Formulas.Formula> simplifiedPrecision = Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Light, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, precision));
                    // Both must be ValueSome; if, say, the precision simplifies but the value does
                    // not, the result is ValueNone.
                    return value.Tag == 1 && simplifiedPrecision.Tag == 1 ? FSharpValueOption<QPF>.NewValueSome(NewComplex(value.Item, simplifiedPrecision.Item)) : FSharpValueOption<QPF>.ValueNone;
                }
                case 20:
                {
                    QPF.SetMatFl setMatFl = (QPF.SetMatFl)this;
                    FSharpOption<EduTypes.Units> units = setMatFl.item4;
                    bool flag1 = setMatFl._revealNumber;
                    EduTypes.FloatPrecision fp = setMatFl.item3;
                    FSharpList<Formulas.Formula[,]> formulauS = setMatFl.item1;
                    // ReplaceMatrix wraps the plain replace function and is applied to each matrix
                    // in the list; with no value option involved, this branch always returns
                    // ValueSome, keeping revealNumber, precision and units.
                    return FSharpValueOption<QPF>.NewValueSome(NewSetMatFl(ListModule.Map<Formulas.Formula[,], Formulas.Formula[,]>(new AnswerEvaluation.ClosureHelpers.ReplaceMatrix(replace), formulauS), flag1, fp, units));
                }
                case 21:
                {
                    QPF.SetMatFa setMatFa = (QPF.SetMatFa)this;
                    FSharpOption<EduTypes.Units> units1 = setMatFa.item3;
                    bool flag2 = setMatFa._revealNumber;
                    FSharpList<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>> formulauSwithAnswers = setMatFa.item1;
                    // ReplaceMatrixPair is given both subs and the plain replace function; the
                    // result is always ValueSome with revealNumber and units kept.
                    return FSharpValueOption<QPF>.NewValueSome(NewSetMatFa(ListModule.Map<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>, Tuple<Formulas.Formula[,], Formulas.FormulaProperty>>(new AnswerEvaluation.ClosureHelpers.ReplaceMatrixPair(subs, replace), formulauSwithAnswers), flag2, units1));
                }
                case 22:
                {
                    QPF.SetCoordsFl setCoordsFl = (QPF.SetCoordsFl)this;
                    bool flag3 = setCoordsFl._revealNumber;
                    EduTypes.FloatPrecision fp1 = setCoordsFl.item3;
                    FSharpList<FSharpList<Formulas.Formula>> coords = setCoordsFl.item1;
                    // Each inner coordinate list goes through ReplaceCoordinates built on replace;
                    // the outer list keeps its length and order and the branch always returns
                    // ValueSome.
                    return FSharpValueOption<QPF>.NewValueSome(NewSetCoordsFl(ListModule.Map<FSharpList<Formulas.Formula>, FSharpList<Formulas.Formula>>(new AnswerEvaluation.ClosureHelpers.ReplaceCoordinates(replace), coords), flag3, fp1));
                }
                case 23:
                {
                    QPF.SetCoordsFa setCoordsFa = (QPF.SetCoordsFa)this;
                    bool revealNumber1 = setCoordsFa._revealNumber;
                    FSharpList<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>> coordsList = setCoordsFa.item1;
                    // Like tag 22, but each element is a pair of coordinates and FormulaProperty,
                    // and ReplaceCoordinatesPair receives subs as well as replace.
                    return FSharpValueOption<QPF>.NewValueSome(NewSetCoordsFa(ListModule.Map<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>, Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>>(new AnswerEvaluation.ClosureHelpers.ReplaceCoordinatesPair(subs, replace), coordsList), revealNumber1));
                }
            }
        }

        /// <summary>
        /// Substitutes and converts in one call: a ValueNone from Replace stops the chain, because
        /// ValueOption.Bind only invokes ToQpConverter on ValueSome, and the converter's own value
        /// option is returned as is.
        /// </summary>
        public FSharpValueOption<Question2> ReplaceAndEval(Mathematics.SymbolicAlgebra.Substitution.Substitutions m)
        {
            QPF qpF = this;
            return ValueOption.Bind<QPF, Question2>(AnswerEvaluation.ClosureHelpers.ToQpConverter.Instance, qpF.Replace(m));
        }

        /// <summary>
        /// Turns an already substituted QPF into a Question2. Numeric cases evaluate their formulas
        /// with tryToInt, tryToFl, per-element or per-cell float conversions, or full evaluation
        /// for complex values, and return ValueNone when that evaluation returns ValueNone; cases
        /// that keep formulas, properties, equations or text move their fields into the matching
        /// Question2 constructor and always succeed.
        /// </summary>
        public static FSharpValueOption<Question2> ToQP(QPF qpf)
        {
            switch (qpf.Tag)
            {
                case 5:
                // The default label shares the tag-5 branch, so any tag without its own label is
                // cast to CoordsFl.
                default:
                {
                    QPF.CoordsFl coordsFl = (QPF.CoordsFl)qpf;
                    FSharpList<Formulas.Formula> _coords = coordsFl.item1;
                    EduTypes.FloatPrecision _precision = coordsFl.item2;
                    // Each coordinate formula is converted by TryToFloat.Instance, the per-element
                    // value options are combined by ofList, and CoordsFlQpFactory builds the
                    // result with the stored precision only when ofList gives ValueSome.
                    return ValueOption.Map<FSharpList<double>, Question2>(new AnswerEvaluation.ClosureHelpers.CoordsFlQpFactory(_precision), FSUtils.ValueOption.ofList<double>(ListModule.Map<Formulas.Formula, FSharpValueOption<double>>(AnswerEvaluation.ClosureHelpers.TryToFloat.Instance, _coords)));
                }
                case 6:
                {
                    QPF.CoordsFormulas coordsFormulas = (QPF.CoordsFormulas)qpf;
                    Formulas.FormulaProperty requirement = coordsFormulas._globalRequirement;
                    FSharpList<Formulas.Formula> coords = coordsFormulas.item1;
                    // No evaluation happens here: coordinates and requirement are forwarded, so
                    // this case always succeeds.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewCoordsFormulas(coords, requirement));
                }
                case 1:
                {
                    QPF.ѪFlPrec ѪFlPrec = (QPF.ѪFlPrec)qpf;
                    FSharpOption<EduTypes.Units> ѪFlUnits = ѪFlPrec.item3;
                    NamedVarCond ѪFl = ѪFlPrec.item4;
                    EduTypes.FloatPrecision precision = ѪFlPrec.item2;
                    Formulas.Formula item = ѪFlPrec.item1;
                    Mathematics.SymbolicAlgebra.Substitution.Substitutions _context = ѪFlPrec._context;
                    // tryToFl must produce a double; units, NamedVarCond, precision and context
                    // are captured by FlPrecQpFactory, which is invoked only when it does.
                    return ValueOption.Map<double, Question2>(new AnswerEvaluation.ClosureHelpers.FlPrecQpFactory(ѪFlUnits, ѪFl, precision, _context), Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(item));
                }
                case 0:
                {
                    QPF.ѪInt ѪInt = (QPF.ѪInt)qpf;
                    NamedVarCond varCond = ѪInt.item2;
                    Formulas.Formula item1 = ѪInt.item1;
                    Mathematics.SymbolicAlgebra.Substitution.Substitutions _context = ѪInt._context;
                    // The int from tryToInt is the only step that can fail; IntQpFactory carries
                    // the NamedVarCond and context into the result.
                    return ValueOption.Map<int, Question2>(new AnswerEvaluation.ClosureHelpers.IntQpFactory(varCond, _context), Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToInt(item1));
                }
                case 8:
                {
                    QPF.MCfGeneral mCfGeneral = (QPF.MCfGeneral)qpf;
                    FSharpList<Formulas.Statement> conditions = mCfGeneral._conditions;
                    FSharpList<Tuple<EduTypes.FormulaTerm, bool>> conditionsThatSholdBeFalse = mCfGeneral.item1;
                    FSharpOption<Formulas.Formula> anAns = mCfGeneral.item3;
                    bool randomize = mCfGeneral._randomize;
                    // Each condition Statement is evaluated by EvaluateStatement into a value
                    // option of bool; ofList combines them, and MCfQpFactory receives the bool
                    // list along with the term list, optional formula and randomize flag.
                    return ValueOption.Map<FSharpList<bool>, Question2>(new AnswerEvaluation.ClosureHelpers.MCfQpFactory(conditionsThatSholdBeFalse, anAns, randomize), FSUtils.ValueOption.ofList<bool>(ListModule.Map<Formulas.Statement, FSharpValueOption<bool>>(AnswerEvaluation.ClosureHelpers.EvaluateStatement.Instance, conditions)));
                }
                case 9:
                {
                    QPF.MCsGeneral mCsGeneral = (QPF.MCsGeneral)qpf;
                    FSharpList<Tuple<EduTypes.FormulaTerm, Formulas.Statement>> conditionsThatShouldBeFalse = mCsGeneral.item1;
                    bool _randomize1 = mCsGeneral._randomize;
                    // TeXEvaluatePair turns each term and statement into a pair of a string and a
                    // value option of bool.
                    FSharpList<Tuple<string, FSharpValueOption<bool>>> valueOptionStatements = ListModule.Map<Tuple<EduTypes.FormulaTerm, Formulas.Statement>, Tuple<string, FSharpValueOption<bool>>>(AnswerEvaluation.ClosureHelpers.TeXEvaluatePair.Instance, conditionsThatShouldBeFalse);
                    // IsSomeTrue must hold for every pair before UnwrapValueSome strips the value
                    // options and NewѪMCs is called; otherwise the result is ValueNone. An empty
                    // list passes ForAll and yields an empty choice list.
                    return ListModule.ForAll<Tuple<string, FSharpValueOption<bool>>>(AnswerEvaluation.ClosureHelpers.IsSomeTrue.Instance, valueOptionStatements) ? FSharpValueOption<Question2>.NewValueSome(Question2.NewѪMCs(ListModule.Map<Tuple<string, FSharpValueOption<bool>>, Tuple<string, bool>>(AnswerEvaluation.ClosureHelpers.UnwrapValueSome.Instance, valueOptionStatements), _randomize1)) : FSharpValueOption<Question2>.ValueNone;
                }
                case 3:
                {
                    QPF.ѪMat ѪMat = (QPF.ѪMat)qpf;
                    FSharpOption<EduTypes.Units> _units = ѪMat.item3;
                    Formulas.Formula[,] item = ѪMat.item1;
                    int decimals = ѪMat.decimalPlaces;
                    // Same cell-wise pattern as in Replace, but TryToFloatFormula produces
                    // doubles, so MatQpFactory receives a double[,] together with units and
                    // decimals.
                    return ValueOption.Map<double[,], Question2>(new AnswerEvaluation.ClosureHelpers.MatQpFactory(_units, decimals), FSUtils.ValueOption.ofArray2D<double>(Array2DModule.Map<Formulas.Formula, FSharpValueOption<double>>(AnswerEvaluation.ClosureHelpers.TryToFloatFormula.Instance, item)));
                }
                case 4:
                {
                    QPF.ѪMatFormulas ѪMatFormulas = (QPF.ѪMatFormulas)qpf;
                    FSharpOption<EduTypes.Units> _units = ѪMatFormulas.item3;
                    Formulas.FormulaProperty _additionalGlobalRequirement = ѪMatFormulas._additionalGlobalRequirement;
                    Formulas.Formula[,] item = ѪMatFormulas.item1;
                    // Cells, requirement and units are forwarded unconverted, so this case always
                    // succeeds.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewѪMatFormulas(item, _additionalGlobalRequirement, _units));
                }
                case 7:
                {
                    QPF.Order order = (QPF.Order)qpf;
                    FSharpOption<int> _nVal = order._numberValid;
                    FSharpList<Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>> choices = order._choices;
                    // TeXOptionalQpf turns each choice into a string paired with an option of a
                    // value option of Question2.
                    FSharpList<Tuple<string, FSharpOption<FSharpValueOption<Question2>>>> valueOptions = ListModule.Map<Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>, Tuple<string, FSharpOption<FSharpValueOption<Question2>>>>(AnswerEvaluation.ClosureHelpers.TeXOptionalQpf.Instance, choices);
                    // If IsNotNoneCheck holds for any choice the whole order is rejected with
                    // ValueNone; with an empty choice list Exists is false and the order is built.
                    if (ListModule.Exists<Tuple<string, FSharpOption<FSharpValueOption<Question2>>>>(AnswerEvaluation.ClosureHelpers.IsNotNoneCheck.Instance, valueOptions))
                        return FSharpValueOption<Question2>.ValueNone;
                    // MapOptionValue reduces each option of a value option to a plain option of
                    // Question2 before NewOrder; numberValid is passed through.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewOrder(ListModule.Map<Tuple<string, FSharpOption<FSharpValueOption<Question2>>>, Tuple<string, FSharpOption<Question2>>>(AnswerEvaluation.ClosureHelpers.MapOptionValue.Instance, valueOptions), _nVal));
                }
                case 10:
                {
                    QPF.ѪFaEqualPlusCond faEqual = (QPF.ѪFaEqualPlusCond)qpf;
                    FSharpOption<EduTypes.Units> ѪFaUnits = faEqual.item3;
                    NamedVarCond varCond = faEqual.item5;
                    Formulas.FormulaProperty input = faEqual.item2;
                    FSharpList<Formulas.FTran> transforms = faEqual.item4;
                    Formulas.Formula formula = faEqual.item1;
                    Mathematics.SymbolicAlgebra.Substitution.Substitutions _context = faEqual._context;
                    // FTransform.transform applies the stored FTran list to the formula and
                    // returns a value option that gates FaEqualPlusQpFactory; the transform list
                    // itself is not handed on.
                    return ValueOption.Map<Formulas.Formula, Question2>(new AnswerEvaluation.ClosureHelpers.FaEqualPlusQpFactory(ѪFaUnits, varCond, input, _context), Formulas.FTransform.transform(transforms, formula));
                }
                case 11:
                {
                    QPF.FormulaCondition formulaCondition = (QPF.FormulaCondition)qpf;
                    FSharpOption<EduTypes.Units> units = formulaCondition.item3;
                    Formulas.FormulaProperty property = formulaCondition.item1;
                    Formulas.Formula _anAns = formulaCondition._anAns;
                    // Property, answer and units are forwarded unevaluated, so this case always
                    // returns ValueSome.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewFormulaCondition(property, _anAns, units));
                }
                case 15:
                {
                    string item = ((QPF.Str)qpf).item;
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewStr(item));
                }
                case 12:
                {
                    QPF.FaSetCond faSetCond = (QPF.FaSetCond)qpf;
                    FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> _propertiesAnswers = faSetCond.item1;
                    bool revealNumber = faSetCond._revealNumber;
                    // The property and formula pairs and revealNumber are forwarded unchanged.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewFaSetCond(_propertiesAnswers, revealNumber));
                }
                case 14:
                {
                    QPF.Graph graph = (QPF.Graph)qpf;
                    Formulas.Statement _statementStudent = graph.item2;
                    FSharpList<Tuple<char, Formulas.Formula>> aRightAnswer1 = graph._aRightAnswer;
                    GraphTypes.GPanel _currentPanel = graph.item1;
                    // CharFormulaToFloat turns each character and formula pair into the character
                    // with a value option of double.
                    FSharpList<Tuple<char, FSharpValueOption<double>>> tupleCharOption = ListModule.Map<Tuple<char, Formulas.Formula>, Tuple<char, FSharpValueOption<double>>>(AnswerEvaluation.ClosureHelpers.CharFormulaToFloat.Instance, aRightAnswer1);
                    // Only when IsNoneFloat holds for every pair are the pairs unwrapped by
                    // CharFloatPair and the graph built; an empty answer list satisfies ForAll.
                    if (ListModule.ForAll<Tuple<char, FSharpValueOption<double>>>(AnswerEvaluation.ClosureHelpers.IsNoneFloat.Instance, tupleCharOption))
                    {
                        FSharpList<Tuple<char, double>> _aRightAnswer = ListModule.Map<Tuple<char, FSharpValueOption<double>>, Tuple<char, double>>(AnswerEvaluation.ClosureHelpers.CharFloatPair.Instance, tupleCharOption);
                        return FSharpValueOption<Question2>.NewValueSome(Question2.NewGraph(_currentPanel, _statementStudent, _aRightAnswer));
                    }
                    // Reached when any pair fails the IsNoneFloat check.
                    return FSharpValueOption<Question2>.ValueNone;
                }
                case 16:
                {
                    Formulas.Equation item = ((QPF.Equation)qpf).item;
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewEquation(item));
                }
                case 13:
                {
                    QPF.Intervals intervals = (QPF.Intervals)qpf;
                    global::Intervals.RangeInputType solvetype = intervals._rangeInputType;
                    FSharpList<global::Intervals.Interval> aRightAnswer = intervals.item1;
                    bool addNumberToName = intervals._revealNumber;
                    // Local names differ from the field names; the values are passed as the
                    // interval list, then revealNumber, then rangeInputType.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewIntervals(aRightAnswer, addNumberToName, solvetype));
                }
                case 17:
                {
                    QPF.SolveSingle solveSingle = (QPF.SolveSingle)qpf;
                    char _var = solveSingle._var;
                    SolutionType _type = solveSingle.item3;
                    Formulas.Equation item1_3 = solveSingle.item2;
                    // Variable, equation and SolutionType are forwarded without evaluation, so
                    // this case always succeeds, as does tag 18 below.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.SolveSingle(_var, item1_3, _type));
                }
                case 18:
                {
                    QPF.SolveMany solveMany = (QPF.SolveMany)qpf;
                    char _var = solveMany._var;
                    SolutionType _type1 = solveMany.item3;
                    bool revealNumber = solveMany._revealNumber;
                    Formulas.Equation item1_4 = solveMany.item2;
                    return FSharpValueOption<Question2>.NewValueSome(Question2.SolveMany(_var, item1_4, _type1, revealNumber));
                }
                case 19:
                {
                    QPF.Ratio ratio = (QPF.Ratio)qpf;
                    Formulas.Formula item1_5 = ratio.item2;
                    Formulas.Formula item2 = ratio.item1;
                    // The locals are named in reverse, but the first field is still passed first
                    // and the second field second, so the order of the ratio is kept.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewRatio(item2, item1_5));
                }
                case 2:
                {
                    QPF.Complex complex = (QPF.Complex)qpf;
                    Formulas.Formula _precision = complex._precision;
                    Formulas.Formula item = complex.item1;
                    // evalWithoutInputs is an F# function value invoked directly; its Result is
                    // read through AsComplex only when both it and the precision conversion are
                    // ValueSome.
                    FSharpValueOption<Mathematics.Results.Result> evaluated = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(item);
                    FSharpValueOption<double> precisionValue = Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(_precision);
                    // For example, a value that evaluates but a precision formula that tryToFl
                    // cannot convert gives ValueNone.
                    return evaluated.Tag == 1 && precisionValue.Tag == 1 ? FSharpValueOption<Question2>.NewValueSome(Question2.NewComplex(evaluated.Item.AsComplex, precisionValue.Item)) : FSharpValueOption<Question2>.ValueNone;
                }
                case 20:
                {
                    QPF.SetMatFl setMatFl = (QPF.SetMatFl)qpf;
                    FSharpOption<EduTypes.Units> units = setMatFl.item4;
                    bool flag = setMatFl._revealNumber;
                    FSharpList<Formulas.Formula[,]> formulauS = setMatFl.item1;
                    EduTypes.FloatPrecision floatPrecision = setMatFl.item3;
                    // Each formula matrix is converted by MatToFloatArray and the list of value
                    // options is combined by ofList.
                    FSharpValueOption<FSharpList<double[,]>> fSharpValueOption1 = FSUtils.ValueOption.ofList<double[,]>(ListModule.Map<Formulas.Formula[,], FSharpValueOption<double[,]>>(AnswerEvaluation.ClosureHelpers.MatToFloatArray.Instance, formulauS));
                    // Tag 0 is ValueNone, so a combined ValueNone ends the case here; otherwise
                    // the double matrices, flag, precision and units form the result.
                    if (fSharpValueOption1.Tag == 0)
                        return FSharpValueOption<Question2>.ValueNone;
                    FSharpList<double[,]> fSharpList1 = fSharpValueOption1.Item;
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewSetMatFl(fSharpList1, flag, floatPrecision, units));
                }
                case 21:
                {
                    QPF.SetMatFa setMatFa = (QPF.SetMatFa)qpf;
                    FSharpOption<EduTypes.Units> units = setMatFa.item3;
                    bool flag = setMatFa._revealNumber;
                    FSharpList<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>> formulauSwithAnswers = setMatFa.item1;
                    // Matrices with their properties are forwarded unevaluated together with
                    // revealNumber and units.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewSetMatFa(formulauSwithAnswers, flag, units));
                }
                case 22:
                {
                    QPF.SetCoordsFl setCoordsFl = (QPF.SetCoordsFl)qpf;
                    bool revealNumber = setCoordsFl._revealNumber;
                    EduTypes.FloatPrecision floatPrecision = setCoordsFl.item3;
                    FSharpList<FSharpList<Formulas.Formula>> coords = setCoordsFl.item1;
                    // Same pattern one level deeper: ListToFloatList converts each inner
                    // coordinate list and ofList combines the outer list.
                    FSharpValueOption<FSharpList<FSharpList<double>>> fSharpValueOption2 = FSUtils.ValueOption.ofList<FSharpList<double>>(ListModule.Map<FSharpList<Formulas.Formula>, FSharpValueOption<FSharpList<double>>>(AnswerEvaluation.ClosureHelpers.ListToFloatList.Instance, coords));
                    // A combined ValueNone stops here; otherwise the double lists keep their
                    // nesting and go to NewSetCoordsFl with flag and precision.
                    if (fSharpValueOption2.Tag == 0)
                        return FSharpValueOption<Question2>.ValueNone;
                    FSharpList<FSharpList<double>> xss = fSharpValueOption2.Item;
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewSetCoordsFl(xss, revealNumber, floatPrecision));
                }
                case 23:
                {
                    QPF.SetCoordsFa setCoordsFa = (QPF.SetCoordsFa)qpf;
                    bool flag = setCoordsFa._revealNumber;
                    FSharpList<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>> formulauSwithAnswers = setCoordsFa.item1;
                    // Coordinate lists with their properties are forwarded unevaluated.
                    return FSharpValueOption<Question2>.NewValueSome(Question2.NewSetCoordsFa(formulauSwithAnswers, flag));
                }
            }
        }

        /// <summary>
        /// Typed equality used by Equals(object): a null argument gives false, and tags must match
        /// before EqualsWithoutComparer compares the two values.
        /// </summary>
        public bool Equals(QPF obj)
        {
            if (this == null)
                return obj == null;
            if (obj == null)
                return false;
            int tag1 = this._tag;
            int tag2 = obj._tag;
            if (tag1 == tag2)
                return AnswerEvaluation.ClosureHelpers.EqualsWithoutComparer(this, obj, null);
            else
                return false;
        }

        /// <summary>
        /// Sealed so every case shares this entry point; a null or non-QPF argument fails the
        /// as-cast and gives false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            QPF other = obj as QPF;
            if (other != null)
                return this.Equals(other);
            return false;
        }

        /// <summary>
        /// Case 0. Its fields are readonly and set only by the internal constructor, and the Item1,
        /// Item2 and context properties expose them at the field indices 0, 1 and 2 named in their
        /// CompilationMapping attributes.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪInt : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly NamedVarCond item2;
            /// <summary>
            /// Substitutions stored with the case; Replace hands this stored value to the factory
            /// alongside the new subs rather than merging them itself, and ToQP passes it to
            /// IntQpFactory.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Mathematics.SymbolicAlgebra.Substitution.Substitutions _context;

            [DebuggerNonUserCode]
            internal ѪInt(Formulas.Formula item1, NamedVarCond item2, Mathematics.SymbolicAlgebra.Substitution.Substitutions _context) : base(0)
            {
                this.item1 = item1;
                this.item2 = item2;
                this._context = _context;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
            public Formulas.Formula Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
            public NamedVarCond Item2 { get { return item2; } }

            [CompilationMapping(SourceConstructFlags.Field, 0, 2), DebuggerNonUserCode]
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions context { get { return _context; } }
        }

        /// <summary>
        /// Case 1, with five readonly fields exposed by Item1 to Item4 and context in the same
        /// order as the New method's parameters.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪFlPrec : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly EduTypes.FloatPrecision item2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.Units> item3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly NamedVarCond item4;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Mathematics.SymbolicAlgebra.Substitution.Substitutions _context;

            [DebuggerNonUserCode]
            internal ѪFlPrec(Formulas.Formula item1, EduTypes.FloatPrecision item2, FSharpOption<EduTypes.Units> item3, NamedVarCond item4, Mathematics.SymbolicAlgebra.Substitution.Substitutions _context) : base(1)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
                this.item4 = item4;
                this._context = _context;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            public Formulas.Formula Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
            public EduTypes.FloatPrecision Item2 { get { return item2; } }

            [CompilationMapping(SourceConstructFlags.Field, 1, 2), DebuggerNonUserCode]
            public FSharpOption<EduTypes.Units> Item3 { get { return item3; } }

            [CompilationMapping(SourceConstructFlags.Field, 1, 3), DebuggerNonUserCode]
            public NamedVarCond Item4 { get { return item4; } }

            [CompilationMapping(SourceConstructFlags.Field, 1, 4), DebuggerNonUserCode]
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions context { get { return _context; } }
        }

        /// <summary>
        /// Case 2; both fields are formulas, and the precision is exposed under the lowercase
        /// property name precision.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Complex : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula _precision;

            [DebuggerNonUserCode]
            internal Complex(Formulas.Formula item1, Formulas.Formula _precision) : base(2)
            {
                this.item1 = item1;
                this._precision = _precision;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
            public Formulas.Formula Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1), DebuggerNonUserCode]
            public Formulas.Formula precision { get { return _precision; } }
        }

        /// <summary>
        /// Case 3, holding a two-dimensional formula array, an int number of decimal places and
        /// optional units.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪMat : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula[,] item1;
            /// <summary>
            /// A plain int, not a formula; Replace and ToQP pass it unchanged to MatQpfFactory and
            /// MatQpFactory.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int decimalPlaces;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.Units> item3;

            [DebuggerNonUserCode]
            internal ѪMat(Formulas.Formula[,] item1, int decimalPlaces, FSharpOption<EduTypes.Units> item3) : base(3)
            {
                this.item1 = item1;
                this.decimalPlaces = decimalPlaces;
                this.item3 = item3;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
            public Formulas.Formula[,] Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 3, 1), DebuggerNonUserCode]
            public int DecimalPlaces { get { return decimalPlaces; } }

            [CompilationMapping(SourceConstructFlags.Field, 3, 2), DebuggerNonUserCode]
            public FSharpOption<EduTypes.Units> Item3 { get { return item3; } }
        }

        /// <summary>
        /// Case 4; the additional global requirement is exposed under the lowercase property
        /// additionalGlobalRequirement.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪMatFormulas : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula[,] item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.FormulaProperty _additionalGlobalRequirement;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.Units> item3;

            [DebuggerNonUserCode]
            internal ѪMatFormulas(Formulas.Formula[,] item1, Formulas.FormulaProperty _additionalGlobalRequirement, FSharpOption<EduTypes.Units> item3) : base(4)
            {
                this.item1 = item1;
                this._additionalGlobalRequirement = _additionalGlobalRequirement;
                this.item3 = item3;
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 0), DebuggerNonUserCode]
            public Formulas.Formula[,] Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 4, 1), DebuggerNonUserCode]
            public Formulas.FormulaProperty additionalGlobalRequirement { get { return _additionalGlobalRequirement; } }

            [CompilationMapping(SourceConstructFlags.Field, 4, 2), DebuggerNonUserCode]
            public FSharpOption<EduTypes.Units> Item3 { get { return item3; } }
        }

        /// <summary>
        /// Case 5, a coordinate list with one shared FloatPrecision; ToQP also uses its branch for
        /// unlisted tags.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class CoordsFl : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Formulas.Formula> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly EduTypes.FloatPrecision item2;

            [DebuggerNonUserCode]
            internal CoordsFl(FSharpList<Formulas.Formula> item1, EduTypes.FloatPrecision item2) : base(5)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 5, 0), DebuggerNonUserCode]
            public FSharpList<Formulas.Formula> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 5, 1), DebuggerNonUserCode]
            public EduTypes.FloatPrecision Item2 { get { return item2; } }
        }

        /// <summary>
        /// Case 6, the same coordinate list shape as case 5 but with a FormulaProperty instead of a
        /// precision.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class CoordsFormulas : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Formulas.Formula> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.FormulaProperty _globalRequirement;

            [DebuggerNonUserCode]
            internal CoordsFormulas(FSharpList<Formulas.Formula> item1, Formulas.FormulaProperty _globalRequirement) : base(6)
            {
                this.item1 = item1;
                this._globalRequirement = _globalRequirement;
            }

            [CompilationMapping(SourceConstructFlags.Field, 6, 0), DebuggerNonUserCode]
            public FSharpList<Formulas.Formula> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 6, 1), DebuggerNonUserCode]
            public Formulas.FormulaProperty globalRequirement { get { return _globalRequirement; } }
        }

        /// <summary>
        /// Case 7. Its choices may hold nested QPF values, which makes it the only case whose
        /// fields contain the type itself.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Order : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>> _choices;
            /// <summary>
            /// Optional count in which F# None is null; Replace and ToQP carry it into the rebuilt
            /// value and the Question2 without reading it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<int> _numberValid;

            [DebuggerNonUserCode]
            internal Order(FSharpList<Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>> _choices, FSharpOption<int> _numberValid) : base(7)
            {
                this._choices = _choices;
                this._numberValid = _numberValid;
            }

            [CompilationMapping(SourceConstructFlags.Field, 7, 0), DebuggerNonUserCode]
            public FSharpList<Tuple<EduTypes.FormulaTerm, FSharpOption<QPF>>> choices { get { return _choices; } }

            [CompilationMapping(SourceConstructFlags.Field, 7, 1), DebuggerNonUserCode]
            public FSharpOption<int> numberValid { get { return _numberValid; } }
        }

        /// <summary>
        /// Case 8, with a term and bool list, condition statements, an optional formula and a
        /// randomize flag.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class MCfGeneral : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<EduTypes.FormulaTerm, bool>> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Formulas.Statement> _conditions;
            /// <summary>
            /// A null here is F# None; Replace treats it as a missing formula rather than a failure
            /// and still rebuilds the case.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<Formulas.Formula> item3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _randomize;

            [DebuggerNonUserCode]
            internal MCfGeneral(FSharpList<Tuple<EduTypes.FormulaTerm, bool>> item1, FSharpList<Formulas.Statement> _conditions, FSharpOption<Formulas.Formula> item3, bool _randomize) : base(8)
            {
                this.item1 = item1;
                this._conditions = _conditions;
                this.item3 = item3;
                this._randomize = _randomize;
            }

            [CompilationMapping(SourceConstructFlags.Field, 8, 0), DebuggerNonUserCode]
            public FSharpList<Tuple<EduTypes.FormulaTerm, bool>> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 8, 1), DebuggerNonUserCode]
            public FSharpList<Formulas.Statement> conditions { get { return _conditions; } }

            [CompilationMapping(SourceConstructFlags.Field, 8, 2), DebuggerNonUserCode]
            public FSharpOption<Formulas.Formula> Item3 { get { return item3; } }

            [CompilationMapping(SourceConstructFlags.Field, 8, 3), DebuggerNonUserCode]
            public bool randomize { get { return _randomize; } }
        }

        /// <summary>
        /// Case 9, pairing each FormulaTerm with its own Statement, plus a randomize flag.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class MCsGeneral : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<EduTypes.FormulaTerm, Formulas.Statement>> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _randomize;

            [DebuggerNonUserCode]
            internal MCsGeneral(FSharpList<Tuple<EduTypes.FormulaTerm, Formulas.Statement>> item1, bool _randomize) : base(9)
            {
                this.item1 = item1;
                this._randomize = _randomize;
            }

            [CompilationMapping(SourceConstructFlags.Field, 9, 0), DebuggerNonUserCode]
            public FSharpList<Tuple<EduTypes.FormulaTerm, Formulas.Statement>> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 9, 1), DebuggerNonUserCode]
            public bool randomize { get { return _randomize; } }
        }

        /// <summary>
        /// Case 10, the case with the most fields, six, exposed as Item1 to Item5 and context.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪFaEqualPlusCond : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.FormulaProperty item2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.Units> item3;
            /// <summary>
            /// Applied only by ToQP through FTransform.transform; Replace passes the list to its
            /// factory untouched.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Formulas.FTran> item4;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly NamedVarCond item5;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Mathematics.SymbolicAlgebra.Substitution.Substitutions _context;

            [DebuggerNonUserCode]
            internal ѪFaEqualPlusCond(Formulas.Formula item1, Formulas.FormulaProperty item2, FSharpOption<EduTypes.Units> item3, FSharpList<Formulas.FTran> item4, NamedVarCond item5, Mathematics.SymbolicAlgebra.Substitution.Substitutions _context) : base(10)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
                this.item4 = item4;
                this.item5 = item5;
                this._context = _context;
            }

            [CompilationMapping(SourceConstructFlags.Field, 10, 0), DebuggerNonUserCode]
            public Formulas.Formula Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 10, 1), DebuggerNonUserCode]
            public Formulas.FormulaProperty Item2 { get { return item2; } }

            [CompilationMapping(SourceConstructFlags.Field, 10, 2), DebuggerNonUserCode]
            public FSharpOption<EduTypes.Units> Item3 { get { return item3; } }

            [CompilationMapping(SourceConstructFlags.Field, 10, 3), DebuggerNonUserCode]
            public FSharpList<Formulas.FTran> Item4 { get { return item4; } }

            [CompilationMapping(SourceConstructFlags.Field, 10, 4), DebuggerNonUserCode]
            public NamedVarCond Item5 { get { return item5; } }

            [CompilationMapping(SourceConstructFlags.Field, 10, 5), DebuggerNonUserCode]
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions context { get { return _context; } }
        }

        /// <summary>
        /// Case 11, a property, an answer formula exposed as anAns, and optional units.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class FormulaCondition : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.FormulaProperty item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula _anAns;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.Units> item3;

            [DebuggerNonUserCode]
            internal FormulaCondition(Formulas.FormulaProperty item1, Formulas.Formula _anAns, FSharpOption<EduTypes.Units> item3) : base(11)
            {
                this.item1 = item1;
                this._anAns = _anAns;
                this.item3 = item3;
            }

            [CompilationMapping(SourceConstructFlags.Field, 11, 0), DebuggerNonUserCode]
            public Formulas.FormulaProperty Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 11, 1), DebuggerNonUserCode]
            public Formulas.Formula anAns { get { return _anAns; } }

            [CompilationMapping(SourceConstructFlags.Field, 11, 2), DebuggerNonUserCode]
            public FSharpOption<EduTypes.Units> Item3 { get { return item3; } }
        }

        /// <summary>
        /// Case 12, a list of property and formula pairs with a revealNumber flag.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class FaSetCond : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            [DebuggerNonUserCode]
            internal FaSetCond(FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> item1, bool _revealNumber) : base(12)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
            }

            [CompilationMapping(SourceConstructFlags.Field, 12, 0), DebuggerNonUserCode]
            public FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 12, 1), DebuggerNonUserCode]
            public bool revealNumber { get { return _revealNumber; } }
        }

        /// <summary>
        /// Case 13. The global:: prefixes are needed because this nested class shares its name with
        /// the Intervals namespace that declares Interval and RangeInputType.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Intervals : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<global::Intervals.Interval> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Intervals.RangeInputType _rangeInputType;

            [DebuggerNonUserCode]
            internal Intervals(FSharpList<global::Intervals.Interval> item1, bool _revealNumber, global::Intervals.RangeInputType _rangeInputType) : base(13)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
                this._rangeInputType = _rangeInputType;
            }

            [CompilationMapping(SourceConstructFlags.Field, 13, 0), DebuggerNonUserCode]
            public FSharpList<global::Intervals.Interval> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 13, 1), DebuggerNonUserCode]
            public bool revealNumber { get { return _revealNumber; } }

            [CompilationMapping(SourceConstructFlags.Field, 13, 2), DebuggerNonUserCode]
            public global::Intervals.RangeInputType rangeInputType { get { return _rangeInputType; } }
        }

        /// <summary>
        /// Case 14, holding a panel, a statement and a list of character and formula pairs exposed
        /// as aRightAnswer.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Graph : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.GPanel item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Statement item2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<char, Formulas.Formula>> _aRightAnswer;

            [DebuggerNonUserCode]
            internal Graph(GraphTypes.GPanel item1, Formulas.Statement item2, FSharpList<Tuple<char, Formulas.Formula>> _aRightAnswer) : base(14)
            {
                this.item1 = item1;
                this.item2 = item2;
                this._aRightAnswer = _aRightAnswer;
            }

            [CompilationMapping(SourceConstructFlags.Field, 14, 0), DebuggerNonUserCode]
            public GraphTypes.GPanel Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 14, 1), DebuggerNonUserCode]
            public Formulas.Statement Item2 { get { return item2; } }

            [CompilationMapping(SourceConstructFlags.Field, 14, 2), DebuggerNonUserCode]
            public FSharpList<Tuple<char, Formulas.Formula>> aRightAnswer { get { return _aRightAnswer; } }
        }

        /// <summary>
        /// Case 15, a single string with nothing to substitute or evaluate.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Str : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string item;

            [DebuggerNonUserCode]
            internal Str(string item) : base(15)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 15, 0), DebuggerNonUserCode]
            public string Item { get { return item; } }
        }

        /// <summary>
        /// Case 16; inside QPF the nested name Equation hides Formulas.Equation, hence the
        /// qualified field type.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Equation : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Equation item;

            [DebuggerNonUserCode]
            internal Equation(Formulas.Equation item) : base(16)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 16, 0), DebuggerNonUserCode]
            public Formulas.Equation Item { get { return item; } }
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SolveSingle : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _var;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Equation item2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly SolutionType item3;

            [DebuggerNonUserCode]
            internal SolveSingle(char _var, Formulas.Equation item2, SolutionType item3) : base(17)
            {
                this._var = _var;
                this.item2 = item2;
                this.item3 = item3;
            }

            [CompilationMapping(SourceConstructFlags.Field, 17, 0), DebuggerNonUserCode]
            public char @var { get { return _var; } }

            [CompilationMapping(SourceConstructFlags.Field, 17, 1), DebuggerNonUserCode]
            public Formulas.Equation Item2 { get { return item2; } }

            [CompilationMapping(SourceConstructFlags.Field, 17, 2), DebuggerNonUserCode]
            public SolutionType Item3 { get { return item3; } }
        }

        /// <summary>
        /// Case 18, carrying the fields of case 17 plus revealNumber.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SolveMany : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _var;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Equation item2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly SolutionType item3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            [DebuggerNonUserCode]
            internal SolveMany(char _var, Formulas.Equation item2, SolutionType item3, bool _revealNumber) : base(18)
            {
                this._var = _var;
                this.item2 = item2;
                this.item3 = item3;
                this._revealNumber = _revealNumber;
            }

            [CompilationMapping(SourceConstructFlags.Field, 18, 0), DebuggerNonUserCode]
            public char @var { get { return _var; } }

            [CompilationMapping(SourceConstructFlags.Field, 18, 1), DebuggerNonUserCode]
            public Formulas.Equation Item2 { get { return item2; } }

            [CompilationMapping(SourceConstructFlags.Field, 18, 2), DebuggerNonUserCode]
            public SolutionType Item3 { get { return item3; } }

            [CompilationMapping(SourceConstructFlags.Field, 18, 3), DebuggerNonUserCode]
            public bool revealNumber { get { return _revealNumber; } }
        }

        /// <summary>
        /// Case 19, two formulas that Replace substitutes without simplification and ToQP forwards
        /// in the same order.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Ratio : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula item2;

            [DebuggerNonUserCode]
            internal Ratio(Formulas.Formula item1, Formulas.Formula item2) : base(19)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 19, 0), DebuggerNonUserCode]
            public Formulas.Formula Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 19, 1), DebuggerNonUserCode]
            public Formulas.Formula Item2 { get { return item2; } }
        }

        /// <summary>
        /// Case 20, a list of formula matrices with revealNumber, precision and optional units.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetMatFl : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Formulas.Formula[,]> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly EduTypes.FloatPrecision item3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.Units> item4;

            [DebuggerNonUserCode]
            internal SetMatFl(FSharpList<Formulas.Formula[,]> item1, bool _revealNumber, EduTypes.FloatPrecision item3, FSharpOption<EduTypes.Units> item4) : base(20)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
                this.item3 = item3;
                this.item4 = item4;
            }

            [CompilationMapping(SourceConstructFlags.Field, 20, 0), DebuggerNonUserCode]
            public FSharpList<Formulas.Formula[,]> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 20, 1), DebuggerNonUserCode]
            public bool revealNumber { get { return _revealNumber; } }

            [CompilationMapping(SourceConstructFlags.Field, 20, 2), DebuggerNonUserCode]
            public EduTypes.FloatPrecision Item3 { get { return item3; } }

            [CompilationMapping(SourceConstructFlags.Field, 20, 3), DebuggerNonUserCode]
            public FSharpOption<EduTypes.Units> Item4 { get { return item4; } }
        }

        /// <summary>
        /// Case 21, pairing each matrix with a FormulaProperty, plus revealNumber and optional
        /// units.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetMatFa : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.Units> item3;

            [DebuggerNonUserCode]
            internal SetMatFa(FSharpList<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>> item1, bool _revealNumber, FSharpOption<EduTypes.Units> item3) : base(21)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
                this.item3 = item3;
            }

            [CompilationMapping(SourceConstructFlags.Field, 21, 0), DebuggerNonUserCode]
            public FSharpList<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 21, 1), DebuggerNonUserCode]
            public bool revealNumber { get { return _revealNumber; } }

            [CompilationMapping(SourceConstructFlags.Field, 21, 2), DebuggerNonUserCode]
            public FSharpOption<EduTypes.Units> Item3 { get { return item3; } }
        }

        /// <summary>
        /// Case 22, a list of coordinate lists with revealNumber and one shared precision.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetCoordsFl : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<FSharpList<Formulas.Formula>> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly EduTypes.FloatPrecision item3;

            [DebuggerNonUserCode]
            internal SetCoordsFl(FSharpList<FSharpList<Formulas.Formula>> item1, bool _revealNumber, EduTypes.FloatPrecision item3) : base(22)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
                this.item3 = item3;
            }

            [CompilationMapping(SourceConstructFlags.Field, 22, 0), DebuggerNonUserCode]
            public FSharpList<FSharpList<Formulas.Formula>> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 22, 1), DebuggerNonUserCode]
            public bool revealNumber { get { return _revealNumber; } }

            [CompilationMapping(SourceConstructFlags.Field, 22, 2), DebuggerNonUserCode]
            public EduTypes.FloatPrecision Item3 { get { return item3; } }
        }

        /// <summary>
        /// Case 23, the highest tag, pairing each coordinate list with a FormulaProperty, plus
        /// revealNumber.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetCoordsFa : QPF
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            [DebuggerNonUserCode]
            internal SetCoordsFa(FSharpList<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>> item1, bool _revealNumber) : base(23)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
            }

            [CompilationMapping(SourceConstructFlags.Field, 23, 0), DebuggerNonUserCode]
            public FSharpList<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>> Item1 { get { return item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 23, 1), DebuggerNonUserCode]
            public bool revealNumber { get { return _revealNumber; } }
        }
    }
}
