/*
 * Represents the result of checking one answer part against its question part. The result is one
 * of four cases: Right, Wrong with a reason, GaveUp, or RightButNotFinal with what is still
 * missing. An integer tag on the base instance identifies the case; Wrong and RightButNotFinal are
 * nested subclasses that add a payload, while Right and GaveUp are shared instances. Equality,
 * hashing and ordering compare tags first and only then payloads. EvaluateQPAns matches the answer
 * kind, then the question kind, and hands most checks to AnswerEvaluator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Formulas;
using EduTypes;
using AnswerEvaluation;

namespace Questions
{
    [Serializable]
    public partial class QPAttemptEval : IEquatable<QPAttemptEval>, IStructuralEquatable, IComparable<QPAttemptEval>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tag values fix the case order used by CompareTo: Right (0) sorts before Wrong (1),
        /// GaveUp (2) and RightButNotFinal (3).
        /// </summary>
        private const int RightTag = 0;
        private const int WrongTag = 1;
        private const int GaveUpTag = 2;
        private const int RightButNotFinalTag = 3;

        /// <summary>
        /// Identifies the case; the subclass constructors pass their own tag constant, so a Wrong
        /// instance always carries tag 1 and a RightButNotFinal instance tag 3.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// Right and GaveUp carry no data, so one instance of each is shared. Equality works by
        /// tag, not reference, so another instance built with tag 0 through the internal
        /// constructor still equals Right.
        /// </summary>
        internal static readonly QPAttemptEval _unique_Right = new QPAttemptEval(RightTag);
        internal static readonly QPAttemptEval _unique_GaveUp = new QPAttemptEval(GaveUpTag);

        /// <summary>
        /// Internal, so code outside the assembly creates cases only through Right, GaveUp and the
        /// New factories, which keeps tag and subclass in step.
        /// </summary>
        internal QPAttemptEval(int tag)
        {
            _tag = tag;
        }

        public static QPAttemptEval Right
        {
            get { return _unique_Right; }
        }

        /// <summary>
        /// Each call allocates a new Wrong; two Wrong values with equal reasons are equal by Equals
        /// but not by reference.
        /// </summary>
        public static QPAttemptEval NewWrong(Mathematics.QPWrongReason item)
        {
            return new Wrong(item);
        }

        public static QPAttemptEval GaveUp
        {
            get { return _unique_GaveUp; }
        }

        public static QPAttemptEval NewRightButNotFinal(QPIncompleteness item)
        {
            return new RightButNotFinal(item);
        }

        public int Tag
        {
            get { return _tag; }
        }

        /// <summary>
        /// True for Right and RightButNotFinal, so a correct but unfinished answer counts as
        /// acceptable; Wrong and GaveUp give false.
        /// </summary>
        public bool IsOk
        {
            get { return _tag == RightTag || _tag == RightButNotFinalTag; }
        }

        public int CompareTo(QPAttemptEval obj)
        {
            // Uses the F# generic comparer for payloads, the same default that GetHashCode and
            // Equals rely on.
            return CompareTo(obj, LanguagePrimitives.GenericComparer);
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is not a QPAttemptEval; a null obj
            // passes through and ends as 1.
            return CompareTo((QPAttemptEval)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // Orders first by tag difference, so Right against GaveUp gives 0 - 2 = -2. Payloads
            // are compared only when tags are equal, which is why casting other to the same
            // subclass cannot fail. Two payload-free cases with equal tags compare as 0.
            QPAttemptEval other = (QPAttemptEval)obj;
            // Any value sorts after null.
            if (other == null)
                return 1;
            if (_tag != other._tag)
                return _tag - other._tag;
            if (this is Wrong wrong)
                return wrong.item.CompareTo(((Wrong)other).item, comp);
            if (this is RightButNotFinal rightButNotFinal)
                return rightButNotFinal.item.CompareTo(((RightButNotFinal)other).item, comp);
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // unchecked lets the sums wrap on overflow instead of throwing.
            unchecked
            {
                if (this is Wrong wrong)
                {
                    // Mixes the tag into the payload hash: for Wrong, hash is 1, so (1 << 6) + (1
                    // >> 2) = 64 + 0 = 64 is added to the reason's hash before the fixed offset.
                    int hash = WrongTag;
                    return -1640531527 + (wrong.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                }
                if (this is RightButNotFinal rightButNotFinal)
                {
                    // Same mixing with tag 3: (3 << 6) + (3 >> 2) = 192 + 0 = 192.
                    int hash = RightButNotFinalTag;
                    return -1640531527 + (rightButNotFinal.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                }
                // Payload-free cases hash to their tag, 0 for Right and 2 for GaveUp, consistent
                // with Equals treating all instances with those tags as equal.
                return _tag;
            }
        }

        /// <summary>
        /// Sealed so subclasses cannot replace the tag-and-payload equality defined here.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Same structure as the typed Equals but passes comp down to the payload comparison;
            // an obj that is null or of another type gives false.
            QPAttemptEval other = obj as QPAttemptEval;
            if (other == null || _tag != other._tag)
                return false;
            if (this is Wrong wrong)
                return wrong.item.Equals(((Wrong)other).item, comp);
            if (this is RightButNotFinal rightButNotFinal)
                return rightButNotFinal.item.Equals(((RightButNotFinal)other).item, comp);
            return true;
        }

        public bool Equals(QPAttemptEval obj)
        {
            // Payload equality here uses the payload's own Equals rather than a supplied comparer.
            if (obj == null || _tag != obj._tag)
                return false;
            if (this is Wrong wrong)
                return wrong.item.Equals(((Wrong)obj).item);
            if (this is RightButNotFinal rightButNotFinal)
                return rightButNotFinal.item.Equals(((RightButNotFinal)obj).item);
            return true;
        }

        public sealed override bool Equals(object obj)
        {
            // Null or non-QPAttemptEval arguments give false instead of throwing.
            QPAttemptEval other = obj as QPAttemptEval;
            if (other != null)
                return Equals(other);
            return false;
        }

        /// <summary>
        /// The result depends on how answer and question fit. A checkable pair gives ValueSome with
        /// the verdict. A listed answer kind meeting a question kind it has no branch for gives
        /// ValueNone. An answer kind not listed in the switch gives GaveUp. Whatever result is
        /// reached goes, with the answer and question, to AnswerEvaluator.LogInvalidAnswer, and its
        /// return value is what the caller receives.
        /// </summary>
        public static FSharpValueOption<QPAttemptEval> EvaluateQPAns(Question2 qp, QuestionAnswer qpAns)
        {
            // Only the Map answer branch uses this converter, to turn an optional bool into an
            // optional verdict.
            FSharpFunc<bool, QPAttemptEval> boolToEval = AnswerEvaluator.BoolToAttemptEval.Instance;
            // Starts as ValueNone, so every branch that finds no matching question kind leaves the
            // result empty.
            FSharpValueOption<QPAttemptEval> result = FSharpValueOption<QPAttemptEval>.ValueNone;
            switch (qpAns)
            {
                case QuestionAnswer.Fa formulaAnswer:
                {
                    // A formula typed where a number is expected is judged by its value. If it is
                    // already correct, only the number form is missing. If it is correct after
                    // substituting the question's context, the variables still need replacing.
                    // Otherwise the formula is wrong.
                    Formula formula = formulaAnswer.item;
                    if (qp is Question2.ѪInt intQuestion)
                    {
                        int exactInt = intQuestion.item1;
                        // Integer questions are checked to 10 decimal places.
                        FloatPrecision intPrecision = FloatPrecision.NewDP(10);
                        QPAttemptEval intEvaluation;
                        // The direct check runs first, so a formula correct without substitution
                        // reports IntNeeded. Only after that is the context substituted in and
                        // checked again, and SubstitutionNeeded lists the variables of the formula
                        // as typed, not of the substituted one.
                        if (AnswerEvaluator.IsFloatFormulaCorrect(exactInt, intPrecision, formula))
                            intEvaluation = NewRightButNotFinal(QPIncompleteness.IntNeeded);
                        else if (AnswerEvaluator.IsFloatFormulaCorrect(exactInt, intPrecision, Mathematics.SymbolicAlgebra.Substitution.Formula.substituteMany(intQuestion._context, formula)))
                            intEvaluation = NewRightButNotFinal(QPIncompleteness.NewSubstitutionNeeded(formula.Variables));
                        else
                            intEvaluation = NewWrong(Mathematics.QPWrongReason.WrongFormula);
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(intEvaluation);
                    }
                    else if (qp is Question2.ѪFlPrec floatQuestion)
                    {
                        // Same three-step check as the integer branch, but with the question's own
                        // precision and exact float, and FloatNeeded when no substitution was
                        // needed.
                        FloatPrecision floatPrecision = floatQuestion.item2;
                        double exactFloat = floatQuestion._exactAns;
                        QPAttemptEval floatEvaluation;
                        if (AnswerEvaluator.IsFloatFormulaCorrect(exactFloat, floatPrecision, formula))
                            floatEvaluation = NewRightButNotFinal(QPIncompleteness.FloatNeeded);
                        else if (AnswerEvaluator.IsFloatFormulaCorrect(exactFloat, floatPrecision, Mathematics.SymbolicAlgebra.Substitution.Formula.substituteMany(floatQuestion._context, formula)))
                            floatEvaluation = NewRightButNotFinal(QPIncompleteness.NewSubstitutionNeeded(formula.Variables));
                        else
                            floatEvaluation = NewWrong(Mathematics.QPWrongReason.WrongFormula);
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(floatEvaluation);
                    }
                    else if (qp is Question2.ѪFaEqualPlusCond equalQuestion)
                    {
                        // Formula-against-formula questions are judged entirely by
                        // EvaluateFormulaAnswer, which also receives the question's second item
                        // and context.
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateFormulaAnswer(equalQuestion.item1, equalQuestion.item2, equalQuestion._context, formula));
                    }
                    else if (qp is Question2.FormulaCondition conditionQuestion)
                    {
                        // isSatisfiedBy returns an F# Result; its error value becomes the reason
                        // of the Wrong case so the unmet property is kept, and success gives
                        // Right.
                        FSharpResult<Unit, Mathematics.FPNotSatisfiedReason> satisfied = Formulas.FormulaProperties.isSatisfiedBy(formula, conditionQuestion.item1);
                        QPAttemptEval conditionEvaluation;
                        if (satisfied.IsError)
                            conditionEvaluation = NewWrong(Mathematics.QPWrongReason.NewFPNotSatisfied(satisfied.ErrorValue));
                        else
                            conditionEvaluation = Right;
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(conditionEvaluation);
                    }
                    break;
                }
                case QuestionAnswer.Complex complexAnswer:
                {
                    // Complex answers are checked only against Complex questions, using the
                    // question's precision.
                    if (qp is Question2.Complex complexQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateComplexAnswer(complexQuestion.item1, complexQuestion._precision, complexAnswer.item));
                    break;
                }
                case QuestionAnswer.Int intAnswer:
                {
                    if (qp is Question2.ѪInt intQuestion)
                    {
                        QPAttemptEval intEvaluation;
                        // Integer answers must match exactly; a mismatch gives Wrong with the
                        // Empty reason, which carries no further detail.
                        if (intQuestion.item1 == intAnswer.item)
                            intEvaluation = Right;
                        else
                            intEvaluation = NewWrong(Mathematics.QPWrongReason.Empty);
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(intEvaluation);
                    }
                    break;
                }
                case QuestionAnswer.Equation equationAnswer:
                {
                    Equation equation = equationAnswer.item;
                    if (qp is Question2.ѪInt intQuestion)
                    {
                        // EvaluateSingleFreeVariable gets the expected value both as a correctness
                        // check and as a formula. The integer is wrapped as the rational
                        // exactInt/1, so 7 becomes 7/1, and it is checked to 10 decimal places.
                        int exactInt = intQuestion.item1;
                        FloatPrecision intPrecision = FloatPrecision.NewDP(10);
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateSingleFreeVariable(SetModule.Empty<char>(), equation, new AnswerEvaluator.FloatCorrectnessCheck(exactInt, intPrecision), Formula.NewResult(Mathematics.Results.Result.NewRA(new Mathematics.Results.Rational(exactInt, 1))), intQuestion._context));
                    }
                    else if (qp is Question2.ѪFlPrec floatQuestion)
                    {
                        // FloatCorrectnessCheckSwapped takes precision before the exact value, the
                        // reverse of FloatCorrectnessCheck in the integer branch; the expected
                        // formula is the plain float.
                        FloatPrecision floatPrecision = floatQuestion.item2;
                        double exactFloat = floatQuestion._exactAns;
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateSingleFreeVariable(SetModule.Empty<char>(), equation, new AnswerEvaluator.FloatCorrectnessCheckSwapped(floatPrecision, exactFloat), Formula.NewResult(Mathematics.Results.Result.NewFL(exactFloat)), floatQuestion._context));
                    }
                    else if (qp is Question2.ѪFaEqualPlusCond equalQuestion)
                    {
                        // Unlike the numeric branches, which pass an empty char set, this passes
                        // the expected formula's variables as the first argument and compares by
                        // formula equality instead of numeric closeness.
                        Formula expected = equalQuestion.item1;
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateSingleFreeVariable(expected.Variables, equation, new AnswerEvaluator.FormulaEqualityTest(expected), expected, equalQuestion._context));
                    }
                    else if (qp is Question2.Equation equationQuestion)
                    {
                        Equation expectedEquation = equationQuestion.item;
                        QPAttemptEval equationEvaluation;
                        // Equivalence is checked before simplicity. A non-equivalent equation is
                        // WrongEq however simple it is. An equivalent one is Right only when
                        // isNotSimplest, given the expected equation, returns false; otherwise it
                        // is RightButNotFinal with Unsimplified.
                        if (Mathematics.SymbolicAlgebra.Solver.equationEquivalence(expectedEquation, equation))
                        {
                            if (Simplification.Equation.isNotSimplest(equation, FSharpOption<Equation>.Some(expectedEquation)))
                                equationEvaluation = NewRightButNotFinal(QPIncompleteness.Unsimplified);
                            else
                                equationEvaluation = Right;
                        }
                        else
                        {
                            equationEvaluation = NewWrong(Mathematics.QPWrongReason.WrongEq);
                        }
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(equationEvaluation);
                    }
                    break;
                }
                case QuestionAnswer.Fl floatAnswer:
                {
                    // Float answers fit only float questions; precision is the question's second
                    // item.
                    if (qp is Question2.ѪFlPrec floatQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateFloatAnswer(floatQuestion._exactAns, floatQuestion.item2, floatAnswer.item));
                    break;
                }
                case QuestionAnswer.Str stringAnswer:
                {
                    // string.Equals on two strings is ordinal and case-sensitive, so any
                    // difference in case or spacing makes the answer wrong.
                    if (qp is Question2.Str stringQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateBool(string.Equals(stringAnswer.item, stringQuestion.item)));
                    break;
                }
                case QuestionAnswer.MatFl floatMatrixAnswer:
                {
                    // The matrix precision is built from the question's decimalPlaces.
                    if (qp is Question2.ѪMat matrixQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateFloatMatrices(matrixQuestion.item1, FloatPrecision.NewDP(matrixQuestion.decimalPlaces), floatMatrixAnswer.item));
                    break;
                }
                case QuestionAnswer.MatFormulas formulaMatrixAnswer:
                {
                    // Formula matrices are checked together with the question's additional global
                    // requirement.
                    if (qp is Question2.ѪMatFormulas formulaMatrixQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateFormulaMatrices(formulaMatrixQuestion.item1, formulaMatrixQuestion._additionalGlobalRequirement, formulaMatrixAnswer.item));
                    break;
                }
                case QuestionAnswer.Choice choiceAnswer:
                {
                    if (qp is Question2.ѪMCf choiceQuestion)
                    {
                        FSharpOption<Formula> givenFormula = choiceAnswer.item2;
                        FSharpOption<Formula> correctFormula = choiceQuestion._correctFormula;
                        // The option number is checked first, and an attached formula matters only
                        // when that number is correct. An answer with no formula (F# None, held as
                        // null) is Right on the option alone.
                        if (choiceAnswer.item1 != choiceQuestion._correctOptionNumber)
                        {
                            result = FSharpValueOption<QPAttemptEval>.NewValueSome(NewWrong(Mathematics.QPWrongReason.WrongOption));
                        }
                        else if (givenFormula == null)
                        {
                            result = FSharpValueOption<QPAttemptEval>.NewValueSome(Right);
                        }
                        else if (correctFormula != null)
                        {
                            // tryHybridEqualityTest may give no verdict, and DefaultValue turns
                            // that into false. When the answer has a formula but the question has
                            // none, no branch sets the result and it stays ValueNone.
                            result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateBool(ValueOption.DefaultValue<bool>(false, Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(correctFormula.Value, givenFormula.Value))));
                        }
                    }
                    break;
                }
                case QuestionAnswer.Choices choicesAnswer:
                {
                    if (qp is Question2.ѪMCs choicesQuestion)
                    {
                        // The expected selection is computed as one bool per choice from the
                        // question's first item; the extra constructor arguments are passed as
                        // they stand.
                        bool[] expectedFlags = SeqModule.ToArray<bool>(new AnswerEvaluator.SatisfiedFlagsSequence(choicesQuestion.item1, null, 0, false));
                        // GenericEqualityIntrinsic compares arrays structurally, so lengths and
                        // every flag must match; expected [true,false,true] against given
                        // [true,true,true] is wrong.
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateBool(LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<bool[]>(expectedFlags, choicesAnswer.item)));
                    }
                    break;
                }
                case QuestionAnswer.Order orderAnswer:
                {
                    if (qp is Question2.Order orderQuestion)
                    {
                        Tuple<int, FSharpOption<QuestionAnswer>>[] answers = orderAnswer.item;
                        FSharpOption<int> numberValid = orderQuestion._numberValid;
                        // Keeps only the optional sub-question from each choice pair, dropping its
                        // label, so each answer can be evaluated against it by position.
                        FSharpList<FSharpOption<Question2>> subQuestions = ListModule.Map<Tuple<string, FSharpOption<Question2>>, FSharpOption<Question2>>(AnswerEvaluator.OptionSecondItemSelector.Instance, orderQuestion._choices);
                        // When the question fixes how many entries are valid, a different count is
                        // wrong before any entry is evaluated; without that limit any count goes
                        // on.
                        if (numberValid != null && answers.Length != numberValid.Value)
                        {
                            result = FSharpValueOption<QPAttemptEval>.NewValueSome(NewWrong(Mathematics.QPWrongReason.WrongNumOptions));
                        }
                        else
                        {
                            // Each answer is evaluated with its index against the sub-questions.
                            // Entries that yield None are dropped by Choose, so they neither help
                            // nor block the verdict below.
                            QPAttemptEval[] evaluations = ArrayModule.Choose<FSharpOption<QPAttemptEval>, QPAttemptEval>(AnswerEvaluator.OptionIdentity.Instance, ArrayModule.MapIndexed<Tuple<int, FSharpOption<QuestionAnswer>>, FSharpOption<QPAttemptEval>>(new AnswerEvaluator.OrderAnswerEvaluator(subQuestions), answers));
                            QPAttemptEval orderEvaluation;
                            // ForAll is true on an empty array, so when no entry produced an
                            // evaluation the order answer is Right.
                            if (ArrayModule.ForAll<QPAttemptEval>(new AnswerEvaluator.AttemptEquals(Right), evaluations))
                            {
                                orderEvaluation = Right;
                            }
                            else if (ArrayModule.Exists<QPAttemptEval>(AnswerEvaluator.IsPartialAttempt.Instance, evaluations))
                            {
                                // Reached when some evaluation matches IsPartialAttempt; the whole
                                // answer is then wrong with no detail.
                                orderEvaluation = NewWrong(Mathematics.QPWrongReason.Empty);
                            }
                            else
                            {
                                // The RightButNotFinal reasons are collected in answer order. If
                                // every one is Unsimplified, that is reported; otherwise the first
                                // reason is used, so [FloatNeeded, Unsimplified] gives
                                // FloatNeeded.
                                QPIncompleteness[] incompleteness = ArrayModule.Choose<QPAttemptEval, QPIncompleteness>(AnswerEvaluator.RightButNotFinalIncompleteness.Instance, evaluations);
                                QPIncompleteness reason;
                                if (ArrayModule.ForAll<QPIncompleteness>(new AnswerEvaluator.IncompletenessEquals(QPIncompleteness.Unsimplified), incompleteness))
                                    reason = QPIncompleteness.Unsimplified;
                                else
                                    reason = ArrayModule.Head<QPIncompleteness>(incompleteness);
                                orderEvaluation = NewRightButNotFinal(reason);
                            }
                            result = FSharpValueOption<QPAttemptEval>.NewValueSome(orderEvaluation);
                        }
                    }
                    break;
                }
                case QuestionAnswer.Coords coordsAnswer:
                {
                    // Both coordinate lists are turned into immutable arrays and compared using
                    // the question's second item.
                    if (qp is Question2.CoordsFl coordsQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateFloatLists(coordsQuestion.item1.ToImmutableArray(), coordsQuestion.item2, coordsAnswer.item.ToImmutableArray()));
                    break;
                }
                case QuestionAnswer.FaList formulaListAnswer:
                {
                    if (qp is Question2.CoordsFormulas coordsFormulasQuestion)
                    {
                        // The same formula-list answer is checked as coordinates for
                        // CoordsFormulas questions, but pairwise through EvaluateListPairs against
                        // property and formula pairs for FaSetCond questions.
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateFormulaLists(coordsFormulasQuestion.item1.ToImmutableArray(), coordsFormulasQuestion._globalRequirement, formulaListAnswer.item.ToImmutableArray()));
                    }
                    else if (qp is Question2.FaSetCond formulaSetQuestion)
                    {
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateListPairs<Tuple<FormulaProperty, Formula>, Formula>(formulaSetQuestion.item1, formulaListAnswer.item, AnswerEvaluator.FormulaSatisfiedAttemptEval.Instance));
                    }
                    break;
                }
                case QuestionAnswer.ListCoordsFl floatCoordsListAnswer:
                {
                    // The list answers below all use EvaluateListPairs and differ only in the
                    // per-pair evaluator; the float variants build it from the question's third
                    // item.
                    if (qp is Question2.SetCoordsFl floatCoordsSetQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateListPairs<FSharpList<double>, FSharpList<FloatProperties>>(floatCoordsSetQuestion.item1, floatCoordsListAnswer.item, new AnswerEvaluator.FloatListAttemptEval(floatCoordsSetQuestion.item3)));
                    break;
                }
                case QuestionAnswer.ListCoordsFa formulaCoordsListAnswer:
                {
                    if (qp is Question2.SetCoordsFa formulaCoordsSetQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateListPairs<Tuple<FSharpList<Formula>, FormulaProperty>, FSharpList<Formula>>(formulaCoordsSetQuestion.item1, formulaCoordsListAnswer.item, AnswerEvaluator.FormulaListAttemptEval.Instance));
                    break;
                }
                case QuestionAnswer.ListMatFl floatMatrixListAnswer:
                {
                    if (qp is Question2.SetMatFl floatMatrixSetQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateListPairs<double[,], FloatProperties[,]>(floatMatrixSetQuestion.item1, floatMatrixListAnswer.item, new AnswerEvaluator.FloatMatrixAttemptEval(floatMatrixSetQuestion.item3)));
                    break;
                }
                case QuestionAnswer.ListMatFa formulaMatrixListAnswer:
                {
                    if (qp is Question2.SetMatFa formulaMatrixSetQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateListPairs<Tuple<Formula[,], FormulaProperty>, Formula[,]>(formulaMatrixSetQuestion.item1, formulaMatrixListAnswer.item, AnswerEvaluator.FormulaMatrixAttemptEval.Instance));
                    break;
                }
                case QuestionAnswer.Map mapAnswer:
                {
                    if (qp is Question2.Graph graphQuestion)
                    {
                        Statement requirement = graphQuestion._requirement;
                        ImmutableArray<ValueTuple<char, double>> points = mapAnswer.item;
                        // The map answer gives a number per letter; each pair becomes a letter and
                        // formula pair so it can serve as a substitution.
                        ImmutableArray<Tuple<char, Formula>> pointFormulas = FSUtils.ImmArray.map<ValueTuple<char, double>, Tuple<char, Formula>>(AnswerEvaluator.CharFloatToFormulaPair.Instance, points);
                        // The substitution set gets an empty collection of univariate data, so
                        // only the answer's points are substituted into the requirement.
                        Mathematics.SymbolicAlgebra.Substitution.Substitutions substitutions = new Mathematics.SymbolicAlgebra.Substitution.Substitutions(pointFormulas, FSharpOption<IReadOnlyCollection<Tuple<char, UnivariateDataF>>>.Some(ImmutableArray.Create<Tuple<char, UnivariateDataF>>()));
                        // The requirement with the answer's values substituted is evaluated. If it
                        // cannot be reduced to a bool the result is ValueNone; otherwise the bool
                        // is mapped through BoolToAttemptEval.
                        result = ValueOption.Map<bool, QPAttemptEval>(boolToEval, Mathematics.SymbolicAlgebra.Evaluation.Statement.evaluateWithoutSubs(Mathematics.SymbolicAlgebra.Substitution.Statement.replace(substitutions, requirement)));
                    }
                    break;
                }
                case QuestionAnswer.FlList floatListAnswer:
                {
                    if (qp is Question2.FlSet floatSetQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateListPairs<double, FSharpChoice<FloatProperties, Formula>>(floatSetQuestion._exactAnswers, floatListAnswer.item, new AnswerEvaluator.FloatOrFormulaAttemptEval(floatSetQuestion.item3)));
                    break;
                }
                case QuestionAnswer.ComplexList complexListAnswer:
                {
                    if (qp is Question2.ComplexSet complexSetQuestion)
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(AnswerEvaluator.EvaluateListPairs<Complex, Complex>(complexSetQuestion._exactAnswers, complexListAnswer.item, new AnswerEvaluator.ComplexEqualityAttemptEval(complexSetQuestion._precision)));
                    break;
                }
                case QuestionAnswer.Intervals intervalsAnswer:
                {
                    if (qp is Question2.Intervals intervalsQuestion)
                    {
                        FSharpList<Intervals.Interval> expectedIntervals = intervalsQuestion.item1;
                        FSharpList<Intervals.Interval> givenIntervals = intervalsAnswer.item1;
                        QPAttemptEval intervalsEvaluation;
                        // A different number of intervals is wrong at once, before any interval is
                        // compared.
                        if (expectedIntervals.Length != givenIntervals.Length)
                        {
                            intervalsEvaluation = NewWrong(Mathematics.QPWrongReason.WrongNumAnswers);
                        }
                        else
                        {
                            int count = expectedIntervals.Length;
                            Intervals.Interval[] givenArray = ListModule.ToArray<Intervals.Interval>(givenIntervals);
                            Intervals.Interval[] expectedArray = ListModule.ToArray<Intervals.Interval>(expectedIntervals);
                            // Builds a count × count table of IntervalContainmentTest results over
                            // the given and expected arrays, used as the edges of a bipartite
                            // graph.
                            bool[,] matches = Array2DModule.InitializeBased<bool>(0, 0, count, count, new AnswerEvaluator.IntervalContainmentTest(givenArray, expectedArray));
                            // A maximum matching pairs each interval with at most one partner, so
                            // one correct interval cannot count twice; with 3 intervals and a
                            // matching of 2 the verdict is Wrong reporting 2 right answers.
                            int matched = Mathematics.GraphTheory.maxBipartiteMatching(matches);
                            if (matched >= count)
                                intervalsEvaluation = Right;
                            else
                                intervalsEvaluation = NewWrong(Mathematics.QPWrongReason.NewNanswersAreRight(matched));
                        }
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(intervalsEvaluation);
                    }
                    break;
                }
                case QuestionAnswer.Ratio ratioAnswer:
                {
                    if (qp is Question2.Ratio ratioQuestion)
                    {
                        Formula givenSecond = ratioAnswer.item2;
                        Formula expectedSecond = ratioQuestion.item2;
                        Formula givenFirst = ratioAnswer.item1;
                        Formula expectedFirst = ratioQuestion.item1;
                        // Ratios are compared as second divided by first, so 2:4 and 1:2 give 4/2
                        // and 2/1, equal in value. Only then does EvaluateFractionEquivalence look
                        // at the individual parts; unequal quotients give WrongRatio.
                        Formula expectedRatio = Formula.NewF2(Mathematics.Results.Bivariate.Divide, expectedSecond, expectedFirst);
                        Formula givenRatio = Formula.NewF2(Mathematics.Results.Bivariate.Divide, givenSecond, givenFirst);
                        QPAttemptEval ratioEvaluation;
                        // A hybrid test with no verdict counts as unequal.
                        if (ValueOption.DefaultValue<bool>(false, Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(expectedRatio, givenRatio)))
                            ratioEvaluation = AnswerEvaluator.EvaluateFractionEquivalence(givenSecond, expectedSecond, givenFirst, expectedFirst, null);
                        else
                            ratioEvaluation = NewWrong(Mathematics.QPWrongReason.WrongRatio);
                        result = FSharpValueOption<QPAttemptEval>.NewValueSome(ratioEvaluation);
                    }
                    break;
                }
                default:
                    // Any answer kind not handled above counts as giving up, whatever the question
                    // is.
                    result = FSharpValueOption<QPAttemptEval>.NewValueSome(GaveUp);
                    break;
            }
            return AnswerEvaluator.LogInvalidAnswer(qpAns, qp, result);
        }

        /// <summary>
        /// Wrong case: carries the reason the answer failed; its constructor is internal, so
        /// outside the assembly it comes only from NewWrong.
        /// </summary>
        [Serializable]
        public class Wrong : QPAttemptEval
        {
            internal readonly Mathematics.QPWrongReason item;

            internal Wrong(Mathematics.QPWrongReason item) : base(WrongTag)
            {
                this.item = item;
            }
        }

        /// <summary>
        /// Correct-but-unfinished case: carries what the answer still lacks, such as IntNeeded or
        /// Unsimplified as set in EvaluateQPAns, and IsOk counts it as acceptable.
        /// </summary>
        [Serializable]
        public class RightButNotFinal : QPAttemptEval
        {
            internal readonly QPIncompleteness item;

            internal RightButNotFinal(QPIncompleteness item) : base(RightButNotFinalTag)
            {
                this.item = item;
            }
        }
    }
}
