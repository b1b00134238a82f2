/*
 * Turns a submitted answer into TeX text for display, and gives each question the instruction text
 * shown to students and a flag for simplifying-step questions. TeX first maps the answer case to a
 * pair of text and a flag that says whether the text is math-mode TeX. It then reads optional
 * units from the question's own variant and wraps the result in dollar signs as that flag
 * requires. Instruction and IsSimplifyingSteps read only the question's type, Tag and fields, and
 * keep no state between calls.
 */
using Intervals;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using AnswerEvaluation;
using EduTypes;
using Formulas;
using Mathematics;
using Display = TeX.Display;
namespace Questions
{
  public abstract partial class Question2 : IEquatable<Question2>, IStructuralEquatable
  {
    /// <summary>
    /// The switch builds a (text, inMath) pair for each answer case. Only inMath decides whether
    /// the final string gets "$...$" wrapping, so plain-text cases must return false. Those cases
    /// include strings, choice labels and intervals, which embed their own "$" spans. Units from
    /// the question are then added inside or after that math span.
    /// </summary>
    public string TeX(QuestionAnswer ans)
    {
      Tuple<string, bool> tuple;
      switch (ans)
      {
        case QuestionAnswer.Int intAnswer:
          {
            // Invariant culture keeps the digits and minus sign the same whatever the server
            // locale is.
            tuple = new Tuple<string, bool>(intAnswer.item.ToString(CultureInfo.InvariantCulture), true);
            break;
          }
        case QuestionAnswer.Complex complex:
          {
            System.Numerics.Complex value = complex.item;
            // The complex value is wrapped as a Result formula so the usual formula display
            // formats it with the default float settings.
            tuple = new Tuple<string, bool>(Display.formula(FloatDisplay.DefaultFloatDisplay).Invoke(Formula.NewResult(Mathematics.Results.Result.NewCX(value))), true);
            break;
          }
        case QuestionAnswer.ComplexList complexList:
          {
            FSharpList<string> items = ListModule.Map<System.Numerics.Complex, string>(QuizHelpers.ComplexToTex.Instance, complexList.item);
            // The values are joined with commas inside escaped braces: two values give "\{a,b\}",
            // and an empty list gives "\{\}".
            tuple = new Tuple<string, bool>("\\{" + StringModule.Concat(",", items) + "\\}", true);
            break;
          }
        case QuestionAnswer.Fl floatAnswer:
          {
            tuple = new Tuple<string, bool>(floatAnswer.item.ToTex, true);
            break;
          }
        case QuestionAnswer.Str str:
          {
            // A free-text answer is shown verbatim, so inMath is false and no dollar signs are
            // added around it.
            tuple = new Tuple<string, bool>(str.item, false);
            break;
          }
        case QuestionAnswer.MatFl matFl:
          {
            // Each cell is converted to TeX on its own first, then matrixToTeX lays out the whole
            // grid.
            tuple = new Tuple<string, bool>(Display.matrixToTeX(Array2DModule.Map<FloatProperties, string>(QuizHelpers.FloatPropertiesToTex.Instance, matFl.item)), true);
            break;
          }
        case QuestionAnswer.MatFormulas matFormulas:
          {
            FloatDisplay floatDisplay = FloatDisplay.DefaultFloatDisplay;
            tuple = new Tuple<string, bool>(Display.matrixToTeX(Array2DModule.Map<Formula, string>(new QuizHelpers.FormulaToTexMapper(floatDisplay), matFormulas.item)), true);
            break;
          }
        case QuestionAnswer.Coords coords:
          {
            // Coordinates become a parenthesised tuple, for example two values give
            // "\left(x,y\right)".
            FSharpList<string> items = ListModule.Map<FloatProperties, string>(QuizHelpers.FloatPropertiesToTexAlt.Instance, coords.item);
            tuple = new Tuple<string, bool>("\\left(" + StringModule.Concat(",", items) + "\\right)", true);
            break;
          }
        case QuestionAnswer.FaList faList:
          {
            FSharpList<Formula> formulas = faList.item;
            // The question's own Tag picks the layout. A FaList question shows the formulas as one
            // parenthesised tuple, and any other question shows one formula per line.
            if (Tag == Tags.FaList)
            {
              FSharpList<string> items = ListModule.Map<Formula, string>(Display.formulaDefault, formulas);
              tuple = new Tuple<string, bool>("\\left(" + StringModule.Concat(",", items) + "\\right)", true);
            }
            else if (formulas.TailOrNull == null)
            {
              // A null TailOrNull marks the empty F# list. "{}" is an empty TeX group, so nothing
              // visible is rendered.
              tuple = new Tuple<string, bool>("{}", true);
            }
            else
            {
              FSharpList<string> items = ListModule.Map<Formula, string>(Display.formulaDefault, formulas);
              // The C# literal "\\\\" is the TeX row break "\\", which puts each formula on its
              // own line. A one-element list yields just that formula with no break.
              tuple = new Tuple<string, bool>(StringModule.Concat("\\\\", items), true);
            }
            break;
          }
        case QuestionAnswer.FlList flList:
          {
            FSharpList<FSharpChoice<FloatProperties, Formula>> values = flList.item;
            if (values.TailOrNull == null)
            {
              tuple = new Tuple<string, bool>("{}", true);
            }
            else
            {
              // Each element is either float properties or a formula, and ChoiceToTex converts
              // whichever side is present.
              FSharpList<string> items = ListModule.Map<FSharpChoice<FloatProperties, Formula>, string>(QuizHelpers.ChoiceToTex.Instance, values);
              tuple = new Tuple<string, bool>(StringModule.Concat("\\\\", items), true);
            }
            break;
          }
        case QuestionAnswer.ListCoordsFl listCoordsFl:
          {
            // This case and the three list cases after it follow the same pattern: "{}" for an
            // empty list, otherwise each element converted and stacked with TeX row breaks.
            FSharpList<FSharpList<FloatProperties>> values = listCoordsFl.item;
            if (values.TailOrNull == null)
            {
              tuple = new Tuple<string, bool>("{}", true);
            }
            else
            {
              FSharpList<string> items = ListModule.Map<FSharpList<FloatProperties>, string>(QuizHelpers.FloatListToTex.Instance, values);
              tuple = new Tuple<string, bool>(StringModule.Concat("\\\\", items), true);
            }
            break;
          }
        case QuestionAnswer.ListCoordsFa listCoordsFa:
          {
            FSharpList<FSharpList<Formula>> values = listCoordsFa.item;
            if (values.TailOrNull == null)
            {
              tuple = new Tuple<string, bool>("{}", true);
            }
            else
            {
              FSharpList<string> items = ListModule.Map<FSharpList<Formula>, string>(QuizHelpers.FormulaListToTex.Instance, values);
              tuple = new Tuple<string, bool>(StringModule.Concat("\\\\", items), true);
            }
            break;
          }
        case QuestionAnswer.ListMatFa listMatFa:
          {
            FSharpList<Formula[,]> values = listMatFa.item;
            if (values.TailOrNull == null)
            {
              tuple = new Tuple<string, bool>("{}", true);
            }
            else
            {
              FSharpList<string> items = ListModule.Map<Formula[,], string>(QuizHelpers.FormulaMatrixToTex.Instance, values);
              tuple = new Tuple<string, bool>(StringModule.Concat("\\\\", items), true);
            }
            break;
          }
        case QuestionAnswer.ListMatFl listMatFl:
          {
            FSharpList<FloatProperties[,]> values = listMatFl.item;
            if (values.TailOrNull == null)
            {
              tuple = new Tuple<string, bool>("{}", true);
            }
            else
            {
              FSharpList<string> items = ListModule.Map<FloatProperties[,], string>(QuizHelpers.FloatMatrixToTex.Instance, values);
              tuple = new Tuple<string, bool>(StringModule.Concat("\\\\", items), true);
            }
            break;
          }
        case QuestionAnswer.Fa formulaAnswer:
          {
            tuple = new Tuple<string, bool>(Display.formulaDefault.Invoke(formulaAnswer.item), true);
            break;
          }
        case QuestionAnswer.Equation equation:
          {
            tuple = new Tuple<string, bool>(Display.equation(FloatDisplay.DefaultFloatDisplay, equation.item), true);
            break;
          }
        case QuestionAnswer.Choice choice:
          {
            // Only a ѪMCf question carries the option texts. choice.item1 indexes its item1 array,
            // and Item1 of that entry is the label. The optional figure formula gets its own
            // "$...$" because the whole result is plain text.
            if (this is ѪMCf multipleChoice)
            {
              FSharpOption<Formula> figure = choice.item2;
              string figureText = figure == null ? "" : "$" + Display.formulaDefault.Invoke(figure.Value) + "$";
              tuple = new Tuple<string, bool>(multipleChoice.item1[choice.item1].Item1 + figureText, false);
            }
            else
            {
              // Any other question type paired with a Choice answer gets an explanatory message
              // instead of a rendering.
              tuple = new Tuple<string, bool>(QuizHelpers.IncompatibleAnswerMessage(this, ans, null), false);
            }
            break;
          }
        case QuestionAnswer.Choices choices:
          {
            if (this is ѪMCs multipleChoices)
            {
              // Map2 pairs each (text, bool) option of the question with the answer's bool at the
              // same position, and PairToString formats each pair.
              IEnumerable<string> items = SeqModule.Map2<Tuple<string, bool>, bool, string>(QuizHelpers.PairToString.Instance, multipleChoices.item1, choices.item);
              tuple = new Tuple<string, bool>(StringModule.Concat("\\\\", items), false);
            }
            else
            {
              tuple = new Tuple<string, bool>(QuizHelpers.IncompatibleAnswerMessage(this, ans, null), false);
            }
            break;
          }
        case QuestionAnswer.Order orderAnswer:
          {
            if (this is Order orderQuestion)
            {
              // MapIndexed passes each answer entry its position, so the mapper can number the
              // items using the question's _choices.
              string[] items = ArrayModule.MapIndexed<Tuple<int, FSharpOption<QuestionAnswer>>, string>(new QuizHelpers.NumberedItemToString(this, ans, orderQuestion._choices), orderAnswer.item);
              tuple = new Tuple<string, bool>(StringModule.Concat("\\\\", items), false);
            }
            else
            {
              tuple = new Tuple<string, bool>(QuizHelpers.IncompatibleAnswerMessage(this, ans, null), false);
            }
            break;
          }
        case QuestionAnswer.Intervals intervalsAnswer:
          {
            RangeDisplayType displayType = intervalsAnswer._displayType;
            FSharpList<Interval> intervalList = intervalsAnswer.item1;
            if (intervalList.TailOrNull == null)
            {
              // No intervals means the empty set, and the display type supplies its own TeX for
              // it.
              tuple = new Tuple<string, bool>(displayType.EmptySetTeX, false);
            }
            else if (displayType is RangeDisplayType.Inequality)
            {
              FSharpList<string> items = ListModule.Map<Interval, string>(new QuizHelpers.IntervalToTex(displayType), intervalList);
              // In inequality style, each interval becomes an inequality and they are joined by
              // the plain word " OR ".
              tuple = new Tuple<string, bool>(StringModule.Concat(" OR ", items), false);
            }
            else
            {
              FSharpList<string> items = ListModule.Map<Interval, string>(new QuizHelpers.IntervalToTexAlt(displayType), intervalList);
              // In interval style, the pieces are joined by a union sign in its own "$...$", since
              // the outer flag is false.
              tuple = new Tuple<string, bool>(StringModule.Concat("$\\cup$", items), false);
            }
            break;
          }
        case QuestionAnswer.Ratio ratio:
          {
            // Both sides are rendered with the default formula display and separated by a colon,
            // for example "1:2".
            tuple = new Tuple<string, bool>(Display.formulaDefault.Invoke(ratio.item1) + ":" + Display.formulaDefault.Invoke(ratio.item2), true);
            break;
          }
        default:
          {
            // This covers Gave_Up and every answer case not matched above. It yields "Gave up" or
            // an empty string, never math-wrapped.
            tuple = new Tuple<string, bool>(ans.Tag == QuestionAnswer.Tags.Gave_Up ? "Gave up" : "", false);
            break;
          }
      }

      string text = tuple.Item1;
      bool inMath = tuple.Item2;

      FSharpOption<Units> units;
      // Units sit in different fields depending on the question variant (item3 for some, item4 for
      // others). Variants not listed here have no units.
      switch (this)
      {
        case ѪFlPrec flPrec:
          units = flPrec.item3;
          break;
        case FlSet flSet:
          units = flSet.item4;
          break;
        case ѪMat mat:
          units = mat.item3;
          break;
        case ѪMatFormulas matFormulas:
          units = matFormulas.item3;
          break;
        case ѪFaEqualPlusCond faEqualPlusCond:
          units = faEqualPlusCond.item3;
          break;
        case FormulaCondition formulaCondition:
          units = formulaCondition.item3;
          break;
        case SetMatFl setMatFl:
          units = setMatFl.item4;
          break;
        case SetMatFa setMatFa:
          units = setMatFa.item3;
          break;
        default:
          units = null;
          break;
      }
      if (ans is QuestionAnswer.Equation)
      {
        // Equation answers never show units, even when the question defines them.
        units = null;
      }

      if (units != null)
      {
        Units value = units.Value;
        if (inMath)
        {
          // Math text keeps the units inside the same math span after a thin space, giving "$" +
          // text + " \;" + units + "$".
          return "$" + text + " \\;" + value.TeX + "$";
        }
        // Plain text gets the units as a separate math span after a space.
        return text + " $" + value.TeX + "$";
      }
      if (inMath)
      {
        return "$" + text + "$";
      }
      return text;
    }
    /// <summary>
    /// Wording is chosen by question variant, and the first matching case wins. Null is the F#
    /// None, meaning no instruction.
    /// </summary>
    public FSharpOption<string> Instruction {
     get {
      switch (this)
      {
        case Complex complex:
          {
            double precision = complex._precision;
            // The tolerance is printed with invariant culture, so 0.01 always appears as "0.01" in
            // the sentence.
            return FSharpOption<string>.Some("Your answer should be at most " + precision.ToString(CultureInfo.InvariantCulture) + " away from the true value.");
          }
        case ComplexSet complexSet:
          {
            double precision = complexSet._precision;
            return FSharpOption<string>.Some("Your answers should be at most " + precision.ToString(CultureInfo.InvariantCulture) + " away from the true value.");
          }
        case ѪFaEqualPlusCond _:
          {
            return FSharpOption<string>.Some("Give a line of working or a final answer.");
          }
        case ѪMat mat:
          {
            int dp = mat.decimalPlaces;
            // The matrix's decimal-place count is turned into a DP precision so FloatPrecision can
            // word the instruction itself.
            return FSharpOption<string>.Some(FloatPrecision.NewDP(dp).Instruction(true));
          }
        case ѪFlPrec flPrec:
          {
            FloatPrecision fp = flPrec.item2;
            // ѪFlPrec passes false to FloatPrecision.Instruction, while the set and matrix cases
            // pass true.
            return FSharpOption<string>.Some("Give a line of working or a final answer. " + fp.Instruction(false));
          }
        case FlSet flSet:
          {
            FloatPrecision fp = flSet.item3;
            return FSharpOption<string>.Some("Enter your answer(s) below. " + fp.Instruction(true));
          }
        case SetMatFl setMatFl:
          {
            FloatPrecision fp = setMatFl.item3;
            return FSharpOption<string>.Some("Enter your answer(s) below. " + fp.Instruction(true));
          }
        case SetCoordsFl setCoordsFl:
          {
            FloatPrecision fp = setCoordsFl.item3;
            return FSharpOption<string>.Some("Enter your answer(s) below. " + fp.Instruction(true));
          }
        case Order order:
          {
            // A non-null _numberValid asks the student to choose a subset as well as order it.
            if (order._numberValid != null)
            {
              return FSharpOption<string>.Some("Select and order these items.");
            }
            return FSharpOption<string>.Some("Order these items.");
          }
        case Intervals intervals:
          {
            // When revealNumber is set, the expected interval count changes the wording. Zero
            // gives a fixed sentence, and one gives singular wording chosen by input type.
            // Otherwise, or when the count stays hidden, plural wording is used according to the
            // input type.
            bool revealNumber = intervals._revealNumber;
            int length = intervals.item1.Length;
            RangeInputType rangeInputType = intervals._rangeInputType;
            string text;
            if (revealNumber && length == 0)
            {
              text = "You don't have any choice.";
            }
            else if (revealNumber && length == 1)
            {
              if (rangeInputType is RangeInputType.IntervalOrInequality)
                text = "Give the interval or inequality.";
              else if (rangeInputType is RangeInputType.Inequality)
                text = "Give the inequality.";
              else
                text = "Give the interval.";
            }
            else if (rangeInputType is RangeInputType.IntervalOrInequality)
            {
              text = "Write the set as disjoint intervals or inequalities.";
            }
            else if (rangeInputType is RangeInputType.Inequality)
            {
              text = "Write your answer as inequalities that do not overlap.";
            }
            else
            {
              text = "Write the set as disjoint intervals.";
            }
            return FSharpOption<string>.Some(text);
          }
      }
      // These two tags are checked only after no type case matched. Any other question has no
      // instruction.
      if (Tag == Tags.FlStandard || Tag == Tags.ComplexList)
      {
        return FSharpOption<string>.Some("Give a line of working or a final answer.");
      }
      return null;
     }
    }
    /// <summary>
    /// This is true for FlStandard and ComplexList tags and for ѪFlPrec, ѪFaEqualPlusCond and
    /// FormulaCondition. All but FormulaCondition also get the "line of working" instruction above.
    /// </summary>
    public bool IsSimplifyingSteps {
     get {
      return Tag == Tags.FlStandard
          || Tag == Tags.ComplexList
          || this is ѪFlPrec
          || this is ѪFaEqualPlusCond
          || this is FormulaCondition;
     }
    }
  }
}
