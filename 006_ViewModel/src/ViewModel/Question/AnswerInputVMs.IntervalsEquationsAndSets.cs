/*
 * Turns user input from interval, inequality, equation and set answer boxes into parsed answer
 * values or errors, and supplies the text shown in their bound pickers. Interval bounds are parsed
 * by mapping a settings-bound TeX parser over an optional string, and then combined with the
 * chosen bound kind. Equation input parses both sides into an equation. It then checks the
 * named-variable conditions, and may reduce the equation to its right side when the left side
 * defines a new variable. Set input is built from per-item results and succeeds only when every
 * item succeeded.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FSUtils;

using Mathematics.SymbolicAlgebra.Substitution;
using Questions;
using Formulas;
using TeX;
using Equation = Formulas.Equation;
using Formula = Formulas.Formula;

namespace ViewModel.Question{
    /// <summary>
    /// Static helpers for interval and inequality pickers, which map bound kinds to display text
    /// and to parsed bounds.
    /// </summary>
    public static class IntervalsAndInequalitiesVM{
        /// <summary>
        /// Recomputed on each access from the rendering module; the index of each item here matches
        /// the index in intervalItems.
        /// </summary>
        public static Intervals.IntervalBoundEnum[] allIntervalBoundEnums
            => GraphRendering.Functions.IntervalBoundValues;

        /// <summary>
        /// Returns a formatter fixed to one side of the interval, so the same enum value yields a
        /// left or right bracket.
        /// </summary>
        internal static FSharpFunc<Intervals.IntervalBoundEnum,string> CreateBoundTextFormatter(bool start)
            => new BoundTextFormatter(start)
            ;

        /// <summary>
        /// returns array
        /// </summary>
        public static string[] intervalItems(bool isStart)
        {
            // Builds one label per bound kind, in the same order as allIntervalBoundEnums. For
            // example, Closed gives "[" when isStart is true.
            FSharpFunc<Intervals.IntervalBoundEnum, string> f = CreateBoundTextFormatter(isStart);
            if (allIntervalBoundEnums == null)
                throw new ArgumentNullException("array");
            var array = new string[allIntervalBoundEnums.Length];
            for (int i = 0; i < array.Length; i += 1)
            {
                array[i] = f.Invoke(allIntervalBoundEnums[i]);
            }
            return array;
        }



        public static string[] inequalityItems
            => GraphRendering.Functions.IntervalBoundNames;

        /// <summary>
        /// Gives the inequality sign for a bound kind: "&lt;" for open, "≤" for closed, and
        /// "(none)" when the side is unbounded. Any other enum value throws.
        /// </summary>
        internal static string IntervalBoundSymbol(Intervals.IntervalBoundEnum ibe)
        {
            return
                ibe == Intervals.IntervalBoundEnum.Infinite
                    ? "(none)"
                : ibe == Intervals.IntervalBoundEnum.OpenBounded
                    ? "<"
                : ibe == Intervals.IntervalBoundEnum.Closed
                    ? "≤"
                : throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\QuestionVM.fs",609,18);
        }

        internal static Intervals.IntervalBoundEnum[] AllowedIntervalBounds
            => GraphRendering.Functions.AllIntervalBoundValues
            ;

        internal static string[] IntervalBoundLabels
            => GraphRendering.Functions.IntervalBoundDisplayNames;

        /// <summary>
        /// Combines the chosen bound kind with optional TeX into a bound. Infinite ignores the
        /// text. Closed and OpenBounded need text that parses; otherwise they return "Invalid
        /// interval combination" or "Invalid formula".
        /// </summary>
        public static FSharpResult<Intervals.IntervalBound,string> getIntervalBound(Intervals.IntervalBoundEnum ibe, FSharpOption<string> tex, ParsingContext settings){
            // Option.map yields null for None, so r == null below means no text was supplied. The
            // text is parsed before the switch, even when the kind is Infinite.
            var r = Microsoft.FSharp.Core.OptionModule.Map(new FormulaParser(settings), tex);
            switch(ibe){
                case Intervals.IntervalBoundEnum.Infinite:
                    return FSharpResult<Intervals.IntervalBound,string>.NewOk(Intervals.IntervalBound.Infinite);
                case Intervals.IntervalBoundEnum.Closed:
                    // A bounded side with no text is logged and rejected.
                    if(r==null){
                        Log.Error("Invalid interval combination");
                        return FSharpResult<Intervals.IntervalBound,string>.NewError("Invalid interval combination");
                        }
                    else
                        if(r.Value.IsError){
                            // Parse failures are reported with a fixed message; the parser's
                            // failure detail is dropped and nothing is logged.
                            return FSharpResult<Intervals.IntervalBound,string>.NewError("Invalid formula");
                        }
                        else{
                            var f = r.Value.ResultValue;
                            return FSharpResult<Intervals.IntervalBound,string>.NewOk(Intervals.IntervalBound.NewClosed(f));
                            }
                case Intervals.IntervalBoundEnum.OpenBounded:
                    if(r==null){
                        Log.Error("Invalid interval combination");
                        return FSharpResult<Intervals.IntervalBound,string>.NewError("Invalid interval combination");
                        }
                    else
                        if(r.Value.IsError){
                            return FSharpResult<Intervals.IntervalBound,string>.NewError("Invalid formula");
                        }
                        else{
                            var f = r.Value.ResultValue;
                            return FSharpResult<Intervals.IntervalBound,string>.NewOk(Intervals.IntervalBound.NewOpenBounded(f));
                            }
                // Catches enum values outside the three handled kinds.
                default:
                    Log.Error("Invalid interval combination");
                    return FSharpResult<Intervals.IntervalBound,string>.NewError("Invalid interval combination");
                }
            }

        /// <summary>
        /// Function object that renders a bound kind as an opening or closing bracket, with
        /// infinity shown for unbounded sides. For example, Infinite gives "(-∞" when start is true
        /// and "∞)" when it is false.
        /// </summary>
        internal sealed class BoundTextFormatter : FSharpFunc<Intervals.IntervalBoundEnum,string>{
            public bool start;
            public override string Invoke(Intervals.IntervalBoundEnum ibe){
                return
                    ibe == Intervals.IntervalBoundEnum.Infinite
                        ? start
                            ? "(-∞"
                            : "∞)"
                    : ibe == Intervals.IntervalBoundEnum.OpenBounded
                        ? start
                            ? "("
                            : ")"
                    : ibe == Intervals.IntervalBoundEnum.Closed
                        ? start
                            ? "["
                            : "]"
                    : throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\QuestionVM.fs",598,18);
                }
            internal BoundTextFormatter(bool start){
                this.start = start;
                }
            }

        /// <summary>
        /// Wraps parseFormula with fixed settings, so it can be passed where a one-argument F#
        /// function is expected, such as Option.map.
        /// </summary>
        internal sealed class FormulaParser :
              FSharpFunc<string,FSharpResult<Formulas.Formula,TeX.Parse.FParseFail>>{
            public ParsingContext settings;
            internal FormulaParser(ParsingContext settings){this.settings=settings;}
            override public FSharpResult<Formulas.Formula,TeX.Parse.FParseFail> Invoke(string s){
                return TeX.Parse.parseFormula(settings,s);
                }
            }
        }
    /// <summary>Encapsulated methods and values only for EquationOrOtherTexInputVM</summary>
    [RequireQualifiedAccess]
    public static class EquationOrOtherTexInputVM{
        /// <summary>
        /// In eqMode, treats lOrMainTex and rTex as the two sides of an equation; otherwise vm
        /// parses lOrMainTex on its own.
        /// </summary>
        public static FSharpResult<QPAns,QPAnsError> getAns(
                                                                                              bool eqMode
                                                                    , FSharpSet<char>   varsInAnswer
                                                                    , FSharpOption<char> alreadyUsedFreeVar
                                                                    , NamedVarCond nvc
                                                                    , Substitutions context
                                                                    , SimplifyingInputVM vm
                                                                    , string lOrMainTex
                                                                    , string rTex
                                                                    , ParsingContext settings
                                                                    ){

            if(eqMode){
                // Variables the answer may already use: the allowed answer variables plus those
                // bound by the substitution context.
                var realVarsInAnswer
                    = varsInAnswer + context.Variables
                    ;
                FSharpResult<Equation,QPAnsError> eq;
                    {
                    var r = EquationInputVM.getEqAns(lOrMainTex,rTex,settings);
                    if(r.IsError) eq = FSharpResult<Equation,QPAnsError>.NewError(r.ErrorValue);
                    else{
                        var qf = r.ResultValue;

                        // The named-variable check runs only after both sides parse; its failure
                        // is wrapped as NamedVarCondError.
                        var nvcKnown = nvc.ValidateFromEq(qf, realVarsInAnswer, alreadyUsedFreeVar, context);
                        eq
                            = nvcKnown.IsError
                                ? FSharpResult<Equation,QPAnsError>.NewError(QPAnsError.NewNamedVarCondError(nvcKnown.ErrorValue))
                            : FSharpResult<Equation,QPAnsError>.NewOk(qf)
                            ;
                        }
                    }
                if(eq.IsError) return FSharpResult<QPAns,QPAnsError>.NewError(eq.ErrorValue);

                else{
                    var validEq = eq.ResultValue;
                    var lhs = validEq.LHS;
                    // An equation such as y = 2a, where y is not a known variable and the right
                    // side uses only known ones, is a definition. So only the right side is parsed
                    // as the answer. With known set {a}, "y = 2a" goes to vm.Parse("2a"), but "a =
                    // 3" stays an equation because a is known.
                    if(lhs.IsVar
                        && !realVarsInAnswer.Contains(((Formula.Var)lhs).Item)
                        && validEq.RHS.Variables.IsSubsetOf(realVarsInAnswer)
                            ){
                        return
                            vm.Parse(rTex);
                        }
                    else
                        return FSharpResult<QPAns,QPAnsError>.NewOk(QPAns.NewEquation(validEq));
                     }
                }
            else return vm.Parse(lOrMainTex);
            }
        }
    /// <summary>Encapsulated methods and values only for [Equation or inequation or other TeX input]Vm (vm)</summary>
    [RequireQualifiedAccess]
    public static class EquationInputVM{

        /// <summary>
        /// Returns Empty if either side is null or empty. Otherwise both sides are parsed, and any
        /// parse failure becomes CouldNotParse without detail.
        /// </summary>
        public static FSharpResult<Equation,QPAnsError> getEqAns(string lTex, string rTex, ParsingContext settings){
            return
                string.IsNullOrEmpty(lTex)
                    ? FSharpResult<Equation,QPAnsError>.NewError(QPAnsError.Empty)
                : string.IsNullOrEmpty(rTex)
                    ? FSharpResult<Equation,QPAnsError>.NewError(QPAnsError.Empty)
                : TeX.Parse.parseFormula(settings,lTex) is var l
                    && TeX.Parse.parseFormula(settings,rTex) is var r && l.IsOk && r.IsOk
                    ? FSharpResult<Equation,QPAnsError>.NewOk(new Equation(l.ResultValue,r.ResultValue))
                : FSharpResult<Equation,QPAnsError>.NewError(QPAnsError.CouldNotParse);
            }
        }
    /// <summary>Encapsulated methods and values only for [Set expression]Vm (vm) with List input</summary>
    [RequireQualifiedAccess]
    public static class SetVM{
        /// <summary>
        /// Returns mapIfAllOk applied to the unwrapped values when every item is Ok. Otherwise it
        /// returns the first error in list order. For example, [Ok 1; Error e1; Error e2] gives
        /// Error e1. An empty list counts as all Ok, so mapIfAllOk receives an empty list.
        /// </summary>
        public static FSharpResult<QPAns,QPAnsError> getAns<a>(FSharpFunc<FSharpList<a>,QPAns> mapIfAllOk, FSharpList<FSharpResult<a,QPAnsError>> individualResults){
            return
                ListModule.ForAll(IsOkPredicate<a>.Instance, individualResults)
                    ? FSharpResult<QPAns,QPAnsError>.NewOk(mapIfAllOk.Invoke(ListModule.Map(ResultValueSelector<a>.Instance, individualResults)))
                    : FSharpResult<QPAns,QPAnsError>.NewError(FSUtils.Extensions.UnwrapError<a,QPAnsError>(ListModule.Find(IsErrorPredicate<a>.Instance, individualResults)))
                    ;
            }

        /// <summary>
        /// Shared stateless instances, one per element type, used as the predicates and selector
        /// for the list functions above.
        /// </summary>
        internal sealed class IsOkPredicate<a> : FSharpFunc<FSharpResult<a,QPAnsError>,bool>{
            internal static readonly IsOkPredicate<a> Instance = new IsOkPredicate<a>();
            internal IsOkPredicate(){}
            public override bool Invoke(FSharpResult<a,QPAnsError> arg00){
                return !arg00.IsError;
                }
            }

        /// <summary>
        /// Used only after ForAll has confirmed every item is Ok, so unwrapping here is reached
        /// only with Ok values.
        /// </summary>
        internal sealed class ResultValueSelector<a> : FSharpFunc<FSharpResult<a,QPAnsError>,a>{
            internal static readonly ResultValueSelector<a> Instance = new ResultValueSelector<a>();
            internal ResultValueSelector(){}
            public override a Invoke(FSharpResult<a,QPAnsError> arg00){
                return FSUtils.Extensions.UnwrapOk<a,QPAnsError>(arg00);
                }
            }

        /// <summary>
        /// Finds the first failing item; Find is reached only when ForAll has returned false, so a
        /// match exists.
        /// </summary>
        internal sealed class IsErrorPredicate<a> : FSharpFunc<FSharpResult<a,QPAnsError>,bool>{
            internal static readonly IsErrorPredicate<a> Instance = new IsErrorPredicate<a>();
            internal IsErrorPredicate(){}
            public override bool Invoke(FSharpResult<a,QPAnsError> arg00){
                return arg00.IsError;
                }
            }
        }
    }
