/*
 * Builds the view models for a question and for several kinds of answer input. QuestionVMDU stands
 * for one of two cases: a live interaction or a read-only view of past attempts. Its properties
 * switch on the case, so QuestionVM can expose the question, its part view models, the access flag
 * and the evaluation signal the same way for both. OrderVM, SimplifyingInputVM and MCfVM turn raw
 * UI input (selection flags with thunks, TeX strings, a chosen index with optional TeX) into
 * results. Missing input gives QPAnsError.Empty and failed parsing gives CouldNotParse. Previous
 * answers are read back to prefill the inputs.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Immutable;
using System.Linq;
using TeX;
using static TeX.Parse;
using static FSUtils.Misc;
using Gj = Gjallarhorn;
using Questions;
using AnsResult = Microsoft.FSharp.Core.FSharpResult<Questions.QPAns, Questions.QPAnsError>;
using PartAnsResult = Microsoft.FSharp.Core.FSharpResult<System.Tuple<int, Microsoft.FSharp.Core.FSharpOption<Questions.QPAns>>, Questions.QPAnsError>;

namespace ViewModel.Question
{
    using QP = Questions.Question2;
    /// <summary>
    /// Works as a closed union: each property switches on the two nested cases and throws for any
    /// other subclass.
    /// </summary>
    [Serializable()]
    public abstract class QuestionVMDU
    {
        /// <summary>
        /// The internal constructor means only code in this assembly can derive new cases.
        /// </summary>
        internal QuestionVMDU() { }

        public static QuestionVMDU NewInteraction(QuestionInteractionVM item) => new Interaction(item);
        public static QuestionVMDU NewViewAttempts(QuestionViewAttemptsVM item) => new ViewAttempts(item);

        public Questions.QorSampledRQL Q
        {
            get
            {
                switch (this)
                {
                    case ViewAttempts qqvma:
                        var x2 = qqvma.item;
                        return x2.Attempts.QorSampledRQL;
                    case Interaction qqvmi:
                        return qqvmi.item.SampledQuestion;
                    default: throw new Exception("Invalid QDU");
                }
            }
        }

        public ImmutableArray<QPVM> QPVMs
        {
            get
            {
                switch (this)
                {
                    case ViewAttempts qqvma:
                        var x1 = qqvma.item;
                        return x1.QuestionViewModels;
                    case Interaction qqvmi:
                        return qqvmi.item.QuestionPartViewModels;
                    default: throw new Exception("Invalid QDU");
                }
            }
        }

        /// <summary>
        /// Past attempts are always shown with full access, while an interaction uses its own flag.
        /// </summary>
        public bool FullAccess
        {
            get
            {
                switch (this)
                {
                    case ViewAttempts v:
                        return true;
                    case Interaction qqvmi:
                        return qqvmi.item.fullAccess;
                    default: throw new Exception("Invalid QDU");
                }
            }
        }

        /// <summary>
        /// A set of past attempts does not change, so its evaluation is wrapped in a constant
        /// signal rather than a live one.
        /// </summary>
        public Gj.ISignal<QorSampledRQLEvaluation> QEval
        {
            get
            {
                switch (this)
                {
                    case ViewAttempts qqvma:
                        var x1 = qqvma.item;
                        return Gj.SignalModule.constant(QorSampledRQLEvaluation.FromQuestionAttempts(x1.Attempts));
                    case Interaction qqvmi:
                        return qqvmi.item.QEval;
                    default: throw new Exception("Invalid QDU");
                }
            }
        }

        [Serializable()]
        public class Interaction : QuestionVMDU
        {
            internal readonly QuestionInteractionVM item;
            internal Interaction(QuestionInteractionVM item) { this.item = item; }
        }
        [Serializable()]
        public class ViewAttempts : QuestionVMDU
        {
            internal readonly QuestionViewAttemptsVM item;
            internal ViewAttempts(QuestionViewAttemptsVM item) { this.item = item; }
        }
    }

    [Serializable()]
    public partial class QuestionVM
    {
        internal FSharpOption<int> samplingNumber;
        internal QuestionVMDU qvmdu;
        internal FSharpOption<int> qNumber;
        internal Questions.QorSampledRQL q;
        internal int nParts;
        internal FSharpOption<string> questionNumberStr;

        public Questions.QorSampledRQL Q { get => q; }
        public ImmutableArray<QPVM> QPVMs => qvmdu.QPVMs;

        public bool FullAccess => qvmdu.FullAccess;

        public int NParts => nParts;

        /// <summary>
        /// Merges the parsing context of every part in q.QData.QPs into one context for the whole
        /// question.
        /// </summary>
        public ParsingContext CalcParsingContext => ParsingContext.Combine(FSUtils.ImmArray.map(FuncConvert.FromFunc<QP, ParsingContext>(x => x.ParsingContext), q.QData.QPs));

        /// <summary>
        /// A null questionNumberStr is F# None, so no prefix is added. With Some "3" the result is
        /// "\teal{Q3:} " followed by MainTeX, and TitleBarTex gives "Question 3".
        /// </summary>
        public string QuestionTex => (questionNumberStr == null ? "" : $@"\teal{{Q{questionNumberStr.Value}:}} ") + q.QData.MainTeX;

        public string TitleBarTex => "Question" + (questionNumberStr == null ? "" : $@" {questionNumberStr.Value}");

        public Gj.ISignal<QorSampledRQLEvaluation> QEval => qvmdu.QEval;
    }

    [Serializable()]
    public partial class OrderVM
    {
        /// <summary>
        /// A null prevAns means there is no previous answer. n is the part count, and order maps a
        /// shown position to a part index.
        /// </summary>
        internal FSharpOption<QPAns> prevAns;
        internal int n;
        internal Tuple<string, FSharpOption<QP>>[] avi;
        internal int[] order;

        public int[] Order { get => order; }

        /// <summary>
        /// The array is indexed by part, not by shown position. With a previous Order answer each
        /// part 0..n-1 is looked up in it; otherwise every entry is None.
        /// </summary>
        public FSharpOption<QPAns>[] PrevSubAns
        {
            get
            {
                if (prevAns != null)
                {
                    var prevAnsA = prevAns.Value;
                    if (prevAnsA is QPAns.Order prevAnsB)
                        return Enumerable.Range(0, n).Select(index => GraphRendering.Functions.FindAnswerByPart(prevAnsB.Item, index)).ToArray();
                }
                return Enumerable.Repeat((FSharpOption<QPAns>)null, n).ToArray();
            }
        }
        /// <summary>
        /// When there is no previous Order answer, every part starts selected. Otherwise only the
        /// parts that were answered before are selected.
        /// </summary>
        public bool[] InitSelected
        {
            get
            {
                if (prevAns != null)
                {
                    var prevAnsA = prevAns.Value;
                    if (prevAnsA is QPAns.Order prevAnsB)
                        return Enumerable.Range(0, n).Select(index => GraphRendering.Functions.HasAnswerForPart(prevAnsB.Item, index)).ToArray();
                }
                return Enumerable.Repeat(true, n).ToArray();
            }
        }

        public Tuple<string, FSharpOption<QP>>[] L { get => avi; }
        public int N { get => n; }

        /// <summary>
        /// itemVs is indexed by part index, and each entry pairs a selected flag with a thunk for
        /// that part's optional answer. Example: with n=3, order=[2,0,1] and flags
        /// [true,false,true], the result holds part 2 and then part 0.
        /// </summary>
        public AnsResult GetAns(Tuple<bool, FSharpFunc<Unit, FSharpOption<AnsResult>>>[] itemVs)
        {
            // A thunk that returns None still counts as Ok with no answer for that part. Only an
            // Error result from the thunk makes the part fail.
            PartAnsResult PartResult(int index, FSharpOption<AnsResult> ans) =>
                ans == null
                    ? PartAnsResult.NewOk(Tuple.Create(index, FSharpOption<QPAns>.None))
                    : ans.Value.IsOk
                        ? PartAnsResult.NewOk(Tuple.Create(index, FSharpOption<QPAns>.Some(ans.Value.ResultValue)))
                        : PartAnsResult.NewError(ans.Value.ErrorValue);
            // The selected parts in the order shown (order maps a shown position to a part), each
            // with its part's index; a selected one whose thunk returns None has no answer, and an
            // unselected part is left out.
            var x = from pos in Enumerable.Range(0, n)
                 let index = order[pos]
                 let itemV = itemVs[index]
                 let itemVval = itemV.Item2
                 let tag = itemV.Item1
                 where tag
                 select PartResult(index, itemVval.Invoke(null));
            // Materialised once, because the query is lazy. Without this, All and First would each
            // run the selected thunks again.
            var y = x.ToArray();
            // If nothing is selected, y is empty, All returns true and the answer is an empty
            // Order.
            if (y.All(r => r.IsOk))
                return AnsResult.NewOk(QPAns.NewOrder(y.Select(r => FSUtils.Extensions.UnwrapOk(r)).ToArray()));
            // When several parts fail, the error of the first one shown is reported.
            return AnsResult.NewError(FSUtils.Extensions.UnwrapError(y.First(r => r.IsError)));
        }

        /// <summary>
        /// Keeps the given prefix a and then appends every index in 0..n-1 that is missing from a,
        /// in an order taken from randomPermutation(count). Example: a=[2], n=4 gives
        /// remaining=[0,1,3]; a permutation [1,2,0] then gives [2,1,3,0].
        /// </summary>
        internal static int[] extendPermutationRandomly(int[] a, int n)
        {
            var count = n - a.Length;
            var remaining = Enumerable.Range(0, n).Where(i => !a.Contains(i)).ToArray();
            var permutation = randomPermutation(count);
            var shuffled = Enumerable.Range(0, count).Select(i => remaining[permutation[i]]).ToArray();
            return a.Concat(shuffled).ToArray();
        }

    }

    [Serializable()]
    public partial class SimplifyingInputVM
    {
        /// <summary>
        /// The parser is chosen by the factory methods below, and each one wraps its own parsed
        /// value as a QPAns case.
        /// </summary>
        internal FSharpFunc<string, FSharpResult<QPAns, FParseFail>> parse;
        internal SimplifyingInputVM(FSharpFunc<string, FSharpResult<QPAns, FParseFail>> parse_) { this.parse = parse_; }
        /// <summary>
        /// Null or empty text returns Empty before the parser runs. Every parser failure becomes
        /// CouldNotParse, so the FParseFail detail is dropped.
        /// </summary>
        public AnsResult Parse(string tex)
        {
            if (string.IsNullOrEmpty(tex))
                return AnsResult.NewError(QPAnsError.Empty);
            var parsed = parse.Invoke(tex);
            return parsed.IsError
                ? AnsResult.NewError(QPAnsError.CouldNotParse)
                : AnsResult.NewOk(parsed.ResultValue);
        }

        /// <summary>
        /// Turns a previous answer back into text for the input box. Floats use ToTex, integers use
        /// the invariant culture so locale separators never appear, and formulas use the default
        /// display. Any other case is logged as an error and gives an empty string.
        /// </summary>
        public static string InitTex(FSharpOption<QPAns> prevAns)
        {
            if (prevAns == null)
                return "";
            switch (prevAns.Value)
            {
                case QPAns.Fl v2:
                    return v2.Item.ToTex;
                case QPAns.Int v1:
                    var i = v1.Item;
                    return i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case QPAns.Fa fa:
                    return Display.formulaDefault.Invoke(fa.Item);
                default:
                    Log.Error("Invalid prevAns for SimplifyingInputVM");
                    return "";
            }
        }

        public static SimplifyingInputVM Formula(ParsingContext settings)
        { 
            FSharpResult<QPAns,FParseFail> wrapped(FSharpResult<Formulas.Formula, FParseFail> x) => x.convert(QPAns.NewFa); return new SimplifyingInputVM(FuncConvert.FromFunc<string, FSharpResult<QPAns, FParseFail>>(_ => wrapped(parseFormula(settings, _))));
        }
        /// <summary>
        /// Float text is read with parseMixedFraction and wrapped as Fl. The Int and Complex inputs
        /// below need no parsing context.
        /// </summary>
        public static SimplifyingInputVM Float(ParsingContext settings) => new SimplifyingInputVM(FuncConvert.FromFunc<string, FSharpResult<QPAns, FParseFail>>(x => parseMixedFraction(settings, x).convert(QPAns.NewFl)));
        public static SimplifyingInputVM Int => new SimplifyingInputVM(FuncConvert.FromFunc<string, FSharpResult<QPAns, FParseFail>>(x => x.parseInt().convert(QPAns.NewInt)));
        public static SimplifyingInputVM Complex => new SimplifyingInputVM(FuncConvert.FromFunc<string, FSharpResult<QPAns, FParseFail>>(x => x.parseComplex().convert(QPAns.NewComplex)));

        /// <summary>
        /// Same Empty and CouldNotParse handling as Parse, but the Ok value keeps whether a float
        /// or a formula was parsed.
        /// </summary>
        public static FSharpResult<FSharpChoice<EduTypes.FloatProperties, Formulas.Formula>, QPAnsError> ParseToFloatOrFormula(string tex, ParsingContext settings)
        {
            if (string.IsNullOrEmpty(tex))
                return FSharpResult<FSharpChoice<EduTypes.FloatProperties, Formulas.Formula>, QPAnsError>.NewError(QPAnsError.Empty);
            var parsed = GraphRendering.Functions.ParseAnswerOrFormula(settings, tex);
            return parsed.IsError
                ? FSharpResult<FSharpChoice<EduTypes.FloatProperties, Formulas.Formula>, QPAnsError>.NewError(QPAnsError.CouldNotParse)
                : FSharpResult<FSharpChoice<EduTypes.FloatProperties, Formulas.Formula>, QPAnsError>.NewOk(parsed.ResultValue);
        }
     }

    [Serializable()]
    public partial class MCfVM
    {
        /// <summary>
        /// l lists the choices as (text, flag) pairs, and p maps a displayed position to an index
        /// into l.
        /// </summary>
        internal ParsingContext settings;
        internal FSharpList<Tuple<string, bool>> l;
        internal int[] p;

        public FSharpList<Tuple<string, bool>> ScrambledL => scrambledL;
        public FSharpOption<Tuple<int, FSharpOption<Formulas.Formula>>> PrevMCfAns => prevMCfAns;

        #region LocalState
        /// <summary>
        /// Set up with the view model and read through ScrambledL and PrevMCfAns.
        /// </summary>
        internal FSharpList<Tuple<string, bool>> scrambledL;
        internal FSharpOption<Tuple<int, FSharpOption<Formulas.Formula>>> prevMCfAns;
        #endregion

        /// <summary>
        /// item is the displayed position that was chosen, and it is mapped through p to the choice
        /// index n that goes into the answer. A formula is read only when tex is given and the
        /// choice's flag is true. Example: with p=[2,0,1], item Some 0 and tex "x+1", if l[2] is
        /// flagged the result is Choice(2, Some formula); if not, tex is ignored and the result is
        /// Choice(2, None).
        /// </summary>
        public AnsResult GetAns(FSharpOption<int> item, FSharpOption<string> tex)
        {
            if (item != null)
            {
                var pn = item.Value;
                var n = p[pn];
                var m = l[n].Item2;
                if (tex != null && m)
                {
                    var ff = tex.Value;
                    return
                        string.IsNullOrEmpty(ff)
                            ? AnsResult.NewError(QPAnsError.Empty)
                            : parseFormula(settings, ff) is var parsed && parsed.IsOk
                                ? AnsResult.NewOk(QPAns.NewChoice(n, FSharpOption<Formulas.Formula>.Some(parsed.ResultValue)))
                                : AnsResult.NewError(QPAnsError.CouldNotParse);
                }
                else
                    return AnsResult.NewOk(QPAns.NewChoice(n, null));
            }

            // Reached only when no choice was made.
            return AnsResult.NewError(QPAnsError.Empty);
        }
    }
}
