/*
 * Builds a correct answer for a question stored as a tagged union, and a simplified copy of the
 * question. ARightAnswer switches on Tag, casts this to the matching case and turns its stored
 * exact data into the QuestionAnswer case of the same shape. Along the way, raw doubles are
 * wrapped as float properties by precision or decimal places through QuizHelpers mappers. Simplify
 * builds formula and property simplifiers from one simplification level and rebuilds only the
 * cases holding formulas, equations, intervals or nested questions, passing ValueNone through from
 * the simplifiers. Other cases come back unchanged inside ValueSome, and neither member modifies
 * this.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Questions
{
    public abstract partial class Question2 : IEquatable<Question2>, IStructuralEquatable
    {
        /// <summary>
        /// Computed on each read from the current case's fields; nothing is cached, so two reads
        /// build two separate QuestionAnswer values.
        /// </summary>
        public QuestionAnswer ARightAnswer
        {
            get
            {
                // The Tag number selects the union case, and the cast on each branch relies on Tag
                // matching the runtime type.
                switch (this.Tag)
                {
                    case 1:
                        var floatPrecisionCase = (Question2.ѪFlPrec)this;
                        // The exact double is paired with the case's precision (item2) so that
                        // later comparison can allow that tolerance rather than require equality.
                        return QuestionAnswer.NewFl(EduTypes.FloatPropertiesModule.FromPrecision(floatPrecisionCase.exactAns, floatPrecisionCase.item2));
                    case 2:
                        return QuestionAnswer.NewComplex(((Question2.Complex)this).item1);
                    case 3:
                        return QuestionAnswer.NewStr(((Question2.Str)this).item);
                    case 4:
                        var matrixCase = (Question2.ѪMat)this;
                        // Every cell of the double matrix is wrapped with the same DecimalPlaces
                        // setting, giving a matrix of float properties with identical dimensions.
                        return QuestionAnswer.NewMatFl(Microsoft.FSharp.Collections.Array2DModule.Map<double, EduTypes.FloatProperties>(new AnswerEvaluation.QuizHelpers.FloatFromDecimalPlaces(matrixCase.DecimalPlaces), matrixCase.item1));
                    case 5:
                        return QuestionAnswer.NewMatFormulas(((Question2.ѪMatFormulas)this).item1);
                    case 6:
                        var coordsCase = (Question2.CoordsFl)this;
                        // Coordinates get the same per-value wrapping as case 4, but by precision
                        // (item2) and over a list instead of a 2D array.
                        return QuestionAnswer.NewCoords(Microsoft.FSharp.Collections.ListModule.Map<double, EduTypes.FloatProperties>(new AnswerEvaluation.QuizHelpers.FloatFromPrecision(coordsCase.item2), coordsCase.item1));
                    case 7:
                        return QuestionAnswer.NewFaList(((Question2.CoordsFormulas)this).item1);
                    case 8:
                        var choiceCase = (Question2.ѪMCf)this;
                        int correctOption = choiceCase.correctOptionNumber;
                        // Checks whether the option at correctOptionNumber is flagged false. With
                        // options [("a",true),("b",false)] and number 1, TryItem gives
                        // Some(("b",false)), the mapper gives Some(false), and the test is true.
                        // An out-of-range number gives None, which does not equal Some(false), so
                        // the test is false.
                        bool correctOptionIsWrong = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<bool>>(Microsoft.FSharp.Core.OptionModule.Map<Tuple<String, bool>, bool>(AnswerEvaluation.QuizHelpers.TupleSecondBool.Instance, Microsoft.FSharp.Collections.ListModule.TryItem<Tuple<String, bool>>(correctOption, choiceCase.item1)), FSharpOption<bool>.Some(false));
                        // When the chosen option is flagged false the formula is dropped and null
                        // (an F# None) is passed; otherwise correctFormula is kept, which may
                        // itself be null.
                        return QuestionAnswer.NewChoice(correctOption, correctOptionIsWrong ? null : choiceCase.correctFormula);
                    case 9:
                        var choicesCase = (Question2.ѪMCs)this;
                        // The option list is turned into a flat bool array, one entry per answer
                        // option, in list order.
                        return QuestionAnswer.NewChoices(Microsoft.FSharp.Collections.SeqModule.ToArray<bool>(new AnswerEvaluation.QuizHelpers.BoolSequenceFromPairs(choicesCase.item1, null, 0, false)));
                    case 10:
                        var orderCase = (Question2.Order)this;
                        // A null numberValid is F# None and keeps every choice. Some n keeps only
                        // the first n; F# List.take throws when the list has fewer than n items,
                        // so n must not exceed the number of choices.
                        var validChoices = orderCase.numberValid == null ? orderCase.choices : Microsoft.FSharp.Collections.ListModule.Take<Tuple<String, FSharpOption<Question2>>>(orderCase.numberValid.Value, orderCase.choices);
                        var orderedQuestions = Microsoft.FSharp.Collections.ListModule.Map<Tuple<String, FSharpOption<Question2>>, FSharpOption<Question2>>(AnswerEvaluation.QuizHelpers.TupleOptionSecond.Instance, validChoices);
                        // MapIndexed gives IndexedAnswerMapper each nested question with its
                        // zero-based position. For two kept choices the positions are 0 and 1, and
                        // the resulting list is copied into an array.
                        return QuestionAnswer.NewOrder(Microsoft.FSharp.Collections.ArrayModule.OfList<Tuple<int, FSharpOption<QuestionAnswer>>>(Microsoft.FSharp.Collections.ListModule.MapIndexed<FSharpOption<Question2>, Tuple<int, FSharpOption<QuestionAnswer>>>(AnswerEvaluation.QuizHelpers.IndexedAnswerMapper.Instance, orderedQuestions)));
                    case 11:
                        return QuestionAnswer.NewFa(((Question2.ѪFaEqualPlusCond)this).item1);
                    case 12:
                        // Only the stored example is returned, because a formula-with-condition
                        // question accepts any formula meeting the condition and exampleRight is
                        // one such formula.
                        return QuestionAnswer.NewFa(((Question2.FormulaCondition)this).exampleRight);
                    case 13:
                        return QuestionAnswer.NewMap(FSUtils.ImmArray.map<Tuple<char, double>, ValueTuple<char, double>>(AnswerEvaluation.QuizHelpers.TupleToValueTuple.Instance, ((Question2.Graph)this).aRightAnswer));
                    case 14:
                        // Each (property, formula) pair contributes its formula, so the property
                        // that qualifies each set member is not part of the answer.
                        return QuestionAnswer.NewFaList(Microsoft.FSharp.Collections.ListModule.Map<Tuple<Formulas.FormulaProperty, Formulas.Formula>, Formulas.Formula>(AnswerEvaluation.QuizHelpers.TupleSecondFormulaProperty.Instance, ((Question2.FaSetCond)this).item1));
                    case 15:
                        var floatSetCase = (Question2.FlSet)this;
                        // Every exact double becomes a choice value built with the shared setting
                        // item3, so one tolerance applies to the whole set.
                        return QuestionAnswer.NewFlList(Microsoft.FSharp.Collections.ListModule.Map<double, Microsoft.FSharp.Core.FSharpChoice<EduTypes.FloatProperties, Formulas.Formula>>(new AnswerEvaluation.QuizHelpers.FloatToChoice(floatSetCase.item3), floatSetCase.exactAnswers));
                    case 16:
                        var setMatFlCase = (Question2.SetMatFl)this;
                        // The element mapper is built once and shared by the matrix mapper, so
                        // every cell of every matrix in the set uses the same item3 setting.
                        FSharpFunc<double, EduTypes.FloatProperties> matrixFloatMapper = new AnswerEvaluation.QuizHelpers.FloatMapper(setMatFlCase.item3);
                        return QuestionAnswer.NewListMatFl(Microsoft.FSharp.Collections.ListModule.Map<double[,], EduTypes.FloatProperties[,]>(new AnswerEvaluation.QuizHelpers.FloatMatrixMapper(matrixFloatMapper), setMatFlCase.item1));
                    case 17:
                        return QuestionAnswer.NewListMatFa(Microsoft.FSharp.Collections.ListModule.Map<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>, Formulas.Formula[,]>(AnswerEvaluation.QuizHelpers.MatrixFromTuple.Instance, ((Question2.SetMatFa)this).item1));
                    case 18:
                        var setCoordsFlCase = (Question2.SetCoordsFl)this;
                        // Same layering as case 16: one precision mapper, reused for every
                        // coordinate inside every coordinate list.
                        FSharpFunc<double, EduTypes.FloatProperties> coordsFloatMapper = new AnswerEvaluation.QuizHelpers.FloatPrecisionMapper(setCoordsFlCase.item3);
                        return QuestionAnswer.NewListCoordsFl(Microsoft.FSharp.Collections.ListModule.Map<FSharpList<double>, FSharpList<EduTypes.FloatProperties>>(new AnswerEvaluation.QuizHelpers.FloatListMapper(coordsFloatMapper), setCoordsFlCase.item1));
                    case 19:
                        return QuestionAnswer.NewListCoordsFa(Microsoft.FSharp.Collections.ListModule.Map<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>, FSharpList<Formulas.Formula>>(AnswerEvaluation.QuizHelpers.FormulaListFromTuple.Instance, ((Question2.SetCoordsFa)this).item1));
                    case 20:
                        return QuestionAnswer.NewComplexList(((Question2.ComplexSet)this).exactAnswers);
                    case 21:
                        return QuestionAnswer.NewEquation(((Question2.Equation)this).item);
                    case 22:
                        var intervalsCase = (Question2.Intervals)this;
                        // The answer keeps the intervals as stored and converts the input kind
                        // into the matching display kind.
                        return QuestionAnswer.NewIntervals(intervalsCase.item1, intervalsCase.rangeInputType.ToRangeDisplayType);
                    case 23:
                        var ratioCase = (Question2.Ratio)this;
                        return QuestionAnswer.NewRatio(ratioCase.item1, ratioCase.item2);
                    // Tag 0 and any unlisted tag both land here, so a value reaching this branch
                    // must actually be the integer case for the cast to succeed.
                    case 0:
                    default:
                        return QuestionAnswer.NewInt(((Question2.ѪInt)this).item1);
                }
            }
        }

        /// <summary>
        /// Returns a new question built from simplified parts, or ValueNone when a required
        /// simplification produces nothing. Cases without symbolic content return this itself, not
        /// a copy.
        /// </summary>
        public FSharpValueOption<Question2> Simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel sl)
        {
            // These four function objects are created on every call, whatever the tag. The two
            // pair mappers compose the single formula and property simplifiers, so all four use
            // the same level sl.
            FSharpFunc<Formulas.Formula, FSharpValueOption<Formulas.Formula>> simplifyFormula = new AnswerEvaluation.QuizHelpers.SimplifyFormulaMapper(sl);
            FSharpFunc<Formulas.FormulaProperty, FSharpValueOption<Formulas.FormulaProperty>> simplifyProperty = new AnswerEvaluation.QuizHelpers.SimplifyFormulaPropertyMapper(sl);
            FSharpFunc<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>, FSharpValueOption<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>>> simplifyListPair = new AnswerEvaluation.QuizHelpers.TrySimplifyFormulaListPairMapper(simplifyFormula, simplifyProperty);
            FSharpFunc<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>, FSharpValueOption<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>>> simplifyMatrixPair = new AnswerEvaluation.QuizHelpers.TrySimplifyFormulaMatrixPairMapper(simplifyFormula, simplifyProperty);
            // Only the tags listed below are rebuilt, and every other tag reaches the default
            // branch.
            switch (this.Tag)
            {
                case 5:
                    var matFormulas = (Question2.ѪMatFormulas)this;
                    // The matrix and its global requirement are simplified together as one pair. A
                    // result is rebuilt into a new matrix-of-formulas case carrying the original
                    // item3, while ValueNone passes straight through Map.
                    return Microsoft.FSharp.Core.ValueOption.Map<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>, Question2>(new AnswerEvaluation.QuizHelpers.MatFormulasQPFactory(matFormulas.item3), AnswerEvaluation.QuizHelpers.TrySimplifyFormulaMatrixPair(simplifyFormula, simplifyProperty, new Tuple<Formulas.Formula[,], Formulas.FormulaProperty>(matFormulas.item1, matFormulas.additionalGlobalRequirement)));
                case 7:
                    var coordsFormulas = (Question2.CoordsFormulas)this;
                    return Microsoft.FSharp.Core.ValueOption.Map<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>, Question2>(AnswerEvaluation.QuizHelpers.CoordsFormulasQPFactory.Instance, AnswerEvaluation.QuizHelpers.TrySimplifyFormulaListPair(simplifyFormula, simplifyProperty, new Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>(coordsFormulas.item1, coordsFormulas.globalRequirement)));
                case 8:
                    var multipleChoice = (Question2.ѪMCf)this;
                    // A null correctFormula is F# None and has nothing to simplify, so the case is
                    // rebuilt from its existing fields and always succeeds.
                    if (multipleChoice.correctFormula == null)
                    {
                        return FSharpValueOption<Question2>.NewValueSome(NewѪMCf(multipleChoice.item1, multipleChoice.correctOptionNumber, null, multipleChoice.randomize));
                    }
                    // Only the correct formula is simplified; the option list, option number and
                    // randomize flag are reused unchanged in the rebuilt case.
                    return Microsoft.FSharp.Core.ValueOption.Map<Formulas.Formula, Question2>(new AnswerEvaluation.QuizHelpers.MCfQPFactory(multipleChoice.item1, multipleChoice.correctOptionNumber, multipleChoice.randomize), Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(sl, multipleChoice.correctFormula.Value));
                case 10:
                    var order = (Question2.Order)this;
                    // Each (label, nested question) choice is simplified with sl.
                    // FSUtils.ValueOption.ofList combines the per-choice results into one optional
                    // list, which the factory rebuilds into an order question with the same
                    // numberValid.
                    return Microsoft.FSharp.Core.ValueOption.Map<FSharpList<Tuple<String, FSharpOption<Question2>>>, Question2>(new AnswerEvaluation.QuizHelpers.OrderQPFactory(order.numberValid), FSUtils.ValueOption.ofList<Tuple<String, FSharpOption<Question2>>>(Microsoft.FSharp.Collections.ListModule.Map<Tuple<String, FSharpOption<Question2>>, FSharpValueOption<Tuple<String, FSharpOption<Question2>>>>(new AnswerEvaluation.QuizHelpers.SimplifyPairQPMapper(sl), order.choices)));
                case 11:
                    var faEqualPlusCond = (Question2.ѪFaEqualPlusCond)this;
                    // Bind is used instead of Map because the factory receives sl as well and can
                    // itself return ValueNone after the pair simplification succeeds.
                    return Microsoft.FSharp.Core.ValueOption.Bind<Tuple<Formulas.FormulaProperty, Formulas.Formula>, Question2>(new AnswerEvaluation.QuizHelpers.FaEqualPlusCondQPFactory(sl, faEqualPlusCond.item3, faEqualPlusCond.item4, faEqualPlusCond.context), AnswerEvaluation.QuizHelpers.TrySimplifyPair(simplifyFormula, simplifyProperty, faEqualPlusCond.item1, faEqualPlusCond.item2));
                case 12:
                    var formulaCondition = (Question2.FormulaCondition)this;
                    // The formula (exampleRight) goes first and the property second, matching the
                    // argument order used for case 11.
                    return Microsoft.FSharp.Core.ValueOption.Map<Tuple<Formulas.FormulaProperty, Formulas.Formula>, Question2>(new AnswerEvaluation.QuizHelpers.FormulaConditionQPFactory(formulaCondition.item3), AnswerEvaluation.QuizHelpers.TrySimplifyPair(simplifyFormula, simplifyProperty, formulaCondition.exampleRight, formulaCondition.item1));
                case 14:
                    var faSetCond = (Question2.FaSetCond)this;
                    // Each (property, formula) member is simplified separately, then combined by
                    // ofList, and the factory keeps revealNumber.
                    return Microsoft.FSharp.Core.ValueOption.Map<FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>>, Question2>(new AnswerEvaluation.QuizHelpers.FaSetCondQPFactory(faSetCond.revealNumber), FSUtils.ValueOption.ofList<Tuple<Formulas.FormulaProperty, Formulas.Formula>>(Microsoft.FSharp.Collections.ListModule.Map<Tuple<Formulas.FormulaProperty, Formulas.Formula>, FSharpValueOption<Tuple<Formulas.FormulaProperty, Formulas.Formula>>>(new AnswerEvaluation.QuizHelpers.TrySimplifyPairMapper(simplifyFormula, simplifyProperty), faSetCond.item1)));
                case 17:
                    var setMatFa = (Question2.SetMatFa)this;
                    // Uses the prebuilt simplifyMatrixPair on every (matrix, requirement) member;
                    // item3 and revealNumber are carried over unchanged.
                    return Microsoft.FSharp.Core.ValueOption.Map<FSharpList<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>>, Question2>(new AnswerEvaluation.QuizHelpers.SetMatFaQPFactory(setMatFa.item3, setMatFa.revealNumber), FSUtils.ValueOption.ofList<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>>(Microsoft.FSharp.Collections.ListModule.Map<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>, FSharpValueOption<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>>>(simplifyMatrixPair, setMatFa.item1)));
                case 19:
                    var setCoordsFa = (Question2.SetCoordsFa)this;
                    return Microsoft.FSharp.Core.ValueOption.Map<FSharpList<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>>, Question2>(new AnswerEvaluation.QuizHelpers.SetCoordsFaQPFactory(setCoordsFa.revealNumber), FSUtils.ValueOption.ofList<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>>(Microsoft.FSharp.Collections.ListModule.Map<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>, FSharpValueOption<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>>>(simplifyListPair, setCoordsFa.item1)));
                case 21:
                    var equation = (Question2.Equation)this;
                    // The equation is simplified as a whole by the equation simplifier, not side
                    // by side through simplifyFormula.
                    return Microsoft.FSharp.Core.ValueOption.Map<Formulas.Equation, Question2>(AnswerEvaluation.QuizHelpers.EquationQPFactory.Instance, Simplification.Equation.simplify(sl, equation.item));
                case 22:
                    var intervals = (Question2.Intervals)this;
                    // Each interval is simplified on its own with sl; revealNumber and
                    // rangeInputType are carried into the rebuilt case.
                    return Microsoft.FSharp.Core.ValueOption.Map<FSharpList<global::Intervals.Interval>, Question2>(new AnswerEvaluation.QuizHelpers.IntervalsQPFactory(intervals.revealNumber, intervals.rangeInputType), FSUtils.ValueOption.ofList<global::Intervals.Interval>(Microsoft.FSharp.Collections.ListModule.Map<global::Intervals.Interval, FSharpValueOption<global::Intervals.Interval>>(new AnswerEvaluation.QuizHelpers.SimplifyIntervalMapper(sl), intervals.item1)));
                case 23:
                    var ratio = (Question2.Ratio)this;
                    var simplifiedFirst = Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(sl, ratio.item1);
                    var simplifiedSecond = Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(sl, ratio.item2);
                    // For FSharpValueOption, Tag 1 is ValueSome. Both sides must simplify: if the
                    // first gives a value but the second gives ValueNone, the whole ratio becomes
                    // ValueNone.
                    if (simplifiedFirst.Tag == 1 && simplifiedSecond.Tag == 1)
                    {
                        return FSharpValueOption<Question2>.NewValueSome(NewRatio(simplifiedFirst.Item, simplifiedSecond.Item));
                    }
                    return FSharpValueOption<Question2>.ValueNone;
                default:
                    // Cases with no formulas, such as integers, floats and strings, need no
                    // simplification and are returned as they are.
                    return FSharpValueOption<Question2>.NewValueSome(this);
            }
        }
    }
}
