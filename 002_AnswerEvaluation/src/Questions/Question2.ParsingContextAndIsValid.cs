/*
 * Works out, for each kind of question, the parsing context its answers are read with, and checks
 * whether an answer's kind fits the question's kind. ParsingContextInternal switches on the
 * question's Tag and casts to the matching case. It collects the formulas, formula properties,
 * conditions or variable sets that case holds and merges them with ParsingContext.Combine;
 * question kinds it does not list get ParsingContext.Default. The public ParsingContext property
 * calls it with topLevel set to true, which lets some cases with needed variables accept equations
 * too. IsValid works separately from parsing: it pairs each QuestionAnswer tag with the question
 * tags it accepts and logs any mismatch.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using AnswerEvaluation;
using Formulas;
using TeX;

namespace Questions
{
    public abstract partial class Question2 : IEquatable<Question2>, IStructuralEquatable
    {
        /// <summary>
        /// Builds the context from this question's own data; topLevel only affects the ѪInt,
        /// ѪFaEqualPlusCond and ѪFlPrec cases, where false keeps the result from being widened by
        /// AllowEquations.
        /// </summary>
        internal ParsingContext ParsingContextInternal(bool topLevel)
        {
            Question2 qp = this;
            // Each case casts qp to the subclass that matches its Tag, so a Tag and runtime type
            // that disagree would throw InvalidCastException here.
            switch (qp.Tag)
            {
                // The condition item2 and the stored _context are passed together to
                // QuizHelpers.CreateParsingContext, which yields the context plus the variables
                // the answer must supply.
                case Tags.ѪInt:
                    var l = (Question2.ѪInt)qp;
                    var cond = l.item2;
                    var context = l._context;
                    var vs = QuizHelpers.CreateParsingContext(cond, context);

                    // An answer to a top-level question with needed variables may be written as an
                    // equation, e.g. x = 3, so equations are enabled; with no needed variables, or
                    // when not top-level, the context is returned unchanged.
                    if (topLevel && vs.VariablesNeeded.Count() != 0)
                        return ParsingContext.AllowEquations(vs);
                    return vs;
                // A multiple-choice question takes its context only from its correct formula, if
                // it has one.
                case Tags.ѪMCf:
                    var r = (ѪMCf)qp;
                    // An F# None option is represented as null, so a missing correct formula falls
                    // back to the default context instead of reaching .Value.
                    if (r._correctFormula == null)
                        return ParsingContext.Default;

                    var cr = r._correctFormula.Value;
                    return ParsingContext.FromTargetFormula(cr);

                // Matrix questions merge the context of the global requirement with the context of
                // every cell formula.
                case Tags.ѪMatFormulas:
                    var s = (ѪMatFormulas)qp;
                    var fpr = s._additionalGlobalRequirement;
                    // The two-dimensional formula array is flattened into one sequence, so all
                    // cells count equally, whatever their position.
                    var ss2 = FSUtils.Array2D.toSeq(s.item1);
                    var ssc = ParsingContext.FromFormulas(ss2);

                    // Builds a two-element F# list, property context first and cell-formula
                    // context second, which Combine then merges.
                    var arr = FSharpList<ParsingContext>.Cons(ParsingContext.FromFormulaProperty(fpr),
                        FSharpList<ParsingContext>.Cons(ssc, FSharpList<ParsingContext>.Empty));

                    return ParsingContext.Combine(arr);

                case Tags.FaBook:
                case Tags.GradingOne:
                case Tags.Complex:
                case Tags.ComplexSet:
                    // No symbols come from the question here. The character set is left empty and
                    // only the first flag is set (i is the imaginary unit, so the keypad has an i
                    // key), whereas Intervals sets only the set.
                    return new ParsingContext(SetModule.Empty<char>(), true, false, false);

                // Ordering questions nest questions inside their choices, so their context is the
                // union of the choices' contexts.
                case Tags.Order:
                    var mcs9 = ((Question2.Order)qp)._choices;

                    // Choose keeps only the choices whose second tuple element yields a value;
                    // choices without a nested question add nothing to the result.
                    var choiceQPs = ListModule.Choose(QuizHelpers.TupleSecondOption.Instance, mcs9);
                    var choiceContexts = ListModule.Map(QuizHelpers.QPParsingContext.Instance, choiceQPs);
                    return ParsingContext.Combine(choiceContexts);
                // Equation questions take symbols from both sides of the expected equation.
                case Tags.Equation:
                    var equation = (Question2.Equation)qp;
                    var eq__ = equation.item;
                    var frs30 = FSharpList<Formula>.Cons(eq__.lhs, FSharpList<Formula>.Cons(eq__.rhs, FSharpList<Formula>.Empty));
                    // Unlike the ѪInt, ѪFlPrec and ѪFaEqualPlusCond cases, equations are enabled
                    // here whatever topLevel is.
                    return ParsingContext.AllowEquations(ParsingContext.FromFormulas(frs30));
                // Coordinate questions merge the global requirement's context with that of the
                // listed formulas, in that order.
                case Tags.CoordsFormulas:
                    var tt4 = (CoordsFormulas)qp;
                    var frs = tt4.item1;
                    var gfp = tt4._globalRequirement;
                    var frs3 = FSharpList<ParsingContext>.Cons(ParsingContext.FromFormulaProperty(gfp),
                        FSharpList<ParsingContext>.Cons(ParsingContext.FromFormulas(frs), FSharpList<ParsingContext>.Empty));
                    return ParsingContext.Combine(frs3);
                // Each item of item1 yields both a property context and a formula, so the list is
                // mapped twice over the same items.
                case Tags.FaSetCond:
                    var tt7 = ((FaSetCond)qp).item1;
                    var fpsm = ListModule.Map(QuizHelpers.ParsingContextFromProperty.Instance, tt7);
                    var fsm = ListModule.Map(QuizHelpers.TupleSecondFormula.Instance, tt7);
                    var fssm = ParsingContext.FromFormulas(fsm);
                    // The context of all the formulas is put at the head of the per-item property
                    // contexts, and the whole list is merged.
                    return ParsingContext.Combine(FSharpList<ParsingContext>.Cons(fssm, fpsm));
                // Interval answers only need the variables named by the intervals, taken as the
                // union of each interval's variable set.
                case Tags.Intervals:
                    var tt8 = ((Question2.Intervals)qp).item1;
                    var fpsm2 = ListModule.Map(QuizHelpers.IntervalVariables.Instance, tt8);
                    var sc = SetModule.UnionMany(fpsm2);
                    // Only the character set is filled in and all three flags are false, the
                    // reverse of the Complex case above.
                    return new ParsingContext(sc, false, false, false);
                // Ratio questions take symbols from both parts of the ratio; item1 is listed
                // before item2.
                case Tags.Ratio:
                    var tr4 = (Question2.Ratio)qp;
                    var f4 = tr4.item2;
                    var f5 = tr4.item1;

                    // The list is built as item1 followed by item2, the reverse of the order in
                    // which they are read above.
                    var frs2 = FSharpList<Formula>.Cons(f5, FSharpList<Formula>.Cons(f4, FSharpList<Formula>.Empty));
                    return ParsingContext.FromFormulas(frs2);
                // Combines three sources: the target formula item1, the property item2, and the
                // context made from condition item4 with _context.
                case Tags.ѪFaEqualPlusCond:

                    var eqPlusCond = (Question2.ѪFaEqualPlusCond)qp;
                    var fc = eqPlusCond.item4;
                    var fp = eqPlusCond.item2;
                    var ff = eqPlusCond.item1;
                    var c_ = eqPlusCond._context;

                    var pc = QuizHelpers.CreateParsingContext(fc, c_);

                    // Merges, in this order, the target-formula context, the property context and
                    // the condition context pc.
                    var pc2 = ParsingContext.Combine(FSharpList<ParsingContext>.Cons(
                        ParsingContext.FromTargetFormula(ff), 
                        FSharpList<ParsingContext>.Cons(ParsingContext.FromFormulaProperty(fp),
                        FSharpList<ParsingContext>.Cons(pc, FSharpList<ParsingContext>.Empty))));

                    // The test looks at pc, the condition context, not at the merged pc2, so only
                    // variables needed by the condition decide whether equations are enabled; the
                    // merged context pc2 is what gets widened.
                    if (topLevel && !pc.VariablesNeeded.IsEmpty)
                        return ParsingContext.AllowEquations(pc2);
                    return pc2;

                // Same pattern as ѪInt, reading the condition from item4; emptiness is tested with
                // IsEmpty here instead of Count().
                case Tags.ѪFlPrec:
                    var flp = (Question2.ѪFlPrec)qp;
                    var fc2 = flp.item4;
                    var context2 = flp._context;
                    var pc3 = QuizHelpers.CreateParsingContext(fc2, context2);

                    // At top level with needed variables, equations are enabled, as in the ѪInt
                    // case.
                    if (topLevel && !pc3.VariablesNeeded.IsEmpty)
                        return ParsingContext.AllowEquations(pc3);
                    return pc3;

                // Each entry of item1 contributes a property context and a formula context; the
                // two mapped lists are appended, properties first, and merged.
                case Tags.SetMatFa:
                    var i = (SetMatFa)qp;
                    var item1 = i.item1;
                    var t1 = ListModule.Map(QuizHelpers.MatrixPropertyContext.Instance, item1);
                    var t2 = ListModule.Map(QuizHelpers.MatrixFormulasContext.Instance, item1);
                    // op_Append is F#'s list concatenation (@), so Combine sees all property
                    // contexts before all formula contexts.
                    var joined = Operators.op_Append(t1, t2);
                    return ParsingContext.Combine(joined);

                // Same structure as SetMatFa, but for lists of coordinate formulas instead of
                // matrices.
                case Tags.SetCoordsFa:
                    var i2 = (SetCoordsFa)qp;
                    var item12 = i2.item1;
                    var t12 = ListModule.Map(QuizHelpers.FormulaListPropertyContext.Instance, item12);
                    var t22 = ListModule.Map(QuizHelpers.FormulaListContext.Instance, item12);

                    var joined2 = Operators.op_Append(t12, t22);
                    return ParsingContext.Combine(joined2);

                // Merges the formula property's context with the context of the example correct
                // answer _exampleRight.
                case Tags.FormulaCondition:
                    var fcond = (FormulaCondition)qp;
                    var fprop = fcond.item1;
                    var exampleRight = fcond._exampleRight;
                    return ParsingContext.Combine(FSharpList<ParsingContext>.Cons(ParsingContext.FromFormulaProperty(fprop),
                        FSharpList<ParsingContext>.Cons(ParsingContext.FromTargetFormula(exampleRight), FSharpList<ParsingContext>.Empty)));

                // Question kinds not listed above, such as FaTuple, FaEqual, FaMat, FaSet,
                // FcCoords and Transformation, use the default context.
                default:
                    return ParsingContext.Default;
            }
        }

        /// <summary>
        /// Public entry point; always evaluates at top level, so eligible cases may accept
        /// equations.
        /// </summary>
        public ParsingContext ParsingContext => this.ParsingContextInternal(true);


        /// <summary>
        /// Returns whether an answer of qpAns's kind can belong to this question. A mismatch is
        /// logged with both values' ToString output and yields false; answer kinds with no case
        /// here yield true.
        /// </summary>
        public bool IsValid(QuestionAnswer qpAns)
        {
            // The check is written as a lambda over the answer and applied straight away to qpAns
            // below; both the lambda parameter and the log messages use that same answer.
            Func<QuestionAnswer, bool> f = pqa =>
            {
                switch (pqa.Tag)
                {
                    // Each answer tag below lists the question tags it fits; for example a
                    // DoubleAns is accepted only by a ѪFlPrec question.
                    case QuestionAnswer.Tags.DoubleAns:
                        switch (this.Tag)
                        {
                            case Tags.ѪFlPrec:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.IntAns:
                        switch (this.Tag)
                        {
                            case Tags.ѪInt:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.StringAns:
                        switch (this.Tag)
                        {
                            case Tags.FaBook:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.MCfAns:
                        switch (this.Tag)
                        {
                            case Tags.ѪMCf:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.FsAns:
                        switch (this.Tag)
                        {
                            case Tags.FaTuple:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.OrderAns:
                        switch (this.Tag)
                        {
                            case Tags.Order:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.FaEqualAns:
                        switch (this.Tag)
                        {
                            case Tags.FaEqual:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.FaMatAns:
                        switch (this.Tag)
                        {
                            case Tags.FaMat:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.MatAns:
                        switch (this.Tag)
                        {
                            case Tags.ѪMatFormulas:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.SetAns:
                        switch (this.Tag)
                        {
                            case Tags.FaSet:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    // A plain formula answer fits several question kinds; for example a
                    // ѪFaEqualPlusCond question gets true here, while an IntAns for the same
                    // question would be logged and rejected above.
                    case QuestionAnswer.Tags.FaAns:
                        switch (this.Tag)
                        {
                            case Tags.ѪInt:
                            case Tags.ѪFlPrec:
                            case Tags.ѪFaEqualPlusCond:
                            case Tags.FormulaCondition:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    // Equation answers are accepted by the three kinds whose context can enable
                    // equations at top level, and by Equation questions.
                    case QuestionAnswer.Tags.EquationAns:
                        switch (this.Tag)
                        {
                            case Tags.ѪInt:
                            case Tags.ѪFlPrec:
                            case Tags.ѪFaEqualPlusCond:
                            case Tags.Equation:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    // One answer kind serves both coordinate-formula questions and
                    // set-with-condition questions.
                    case QuestionAnswer.Tags.FcAns:
                        switch (this.Tag)
                        {
                            case Tags.CoordsFormulas:
                            case Tags.FaSetCond:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.FcCoordsAns:
                        switch (this.Tag)
                        {
                            case Tags.FcCoords:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.FsFsAns:
                        switch (this.Tag)
                        {
                            case Tags.FaNumSetCond:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.SetMatAns:
                        switch (this.Tag)
                        {
                            case Tags.SetMatFa:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.FcPlaneAns:
                        switch (this.Tag)
                        {
                            case Tags.FcPlaneCoords:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.SetCoordsAns:
                        switch (this.Tag)
                        {
                            case Tags.SetCoordsFa:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.GradingOneAns:
                        switch (this.Tag)
                        {
                            case Tags.GradingOne:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.IntervalsAns:
                        switch (this.Tag)
                        {
                            case Tags.Intervals:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    case QuestionAnswer.Tags.TransformationAns:
                        switch (this.Tag)
                        {
                            case Tags.Transformation:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;
                        }
                    // Ratio questions are checked against FtfAns; unlike the other branches, this
                    // one reads the Tag property without this.
                    case QuestionAnswer.Tags.FtfAns:
                        switch (Tag)
                        {
                            case Tags.Ratio:
                                return true;
                            default:
                                Log.Error("qp.IsValid false qp:" + this.ToString() + " qpAns: " + qpAns.ToString());
                                return false;

                        }
                    // A GradingTwoAns is accepted for any question kind, with nothing logged.
                    case QuestionAnswer.Tags.GradingTwoAns:
                        return true;
                }
                // Reached only for answer tags with no case above, which are accepted too.
                return true;
            };
            // The result depends only on the two tags; the answer's content is never looked at.
            return f(qpAns);
        }
    }
}
