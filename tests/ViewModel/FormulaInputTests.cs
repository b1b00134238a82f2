using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using CSharpMath.Editor;
using Questions;
using global::ViewModel.FormulaInput;
using global::ViewModel.Question;
using Tests.LocalDb;
using static Tests.ViewModels.Build;

namespace Tests.ViewModels
{
    /// <summary>
    /// An answer typed on the formula keypad: the keys build the editor's LaTeX, the question part
    /// reads it as its view does and evaluates the submitted answer.
    /// </summary>
    [Collection("General realm")]
    public class FormulaInputTests
    {
        public FormulaInputTests(GeneralRealm realm) { }

        /// <summary>The keypad and the editor it types into, as a formula-input view holds them.</summary>
        sealed class Keypad
        {
            internal readonly FormulaInputKeypadVM Keys;
            internal readonly FormulaInputVM Input = new FormulaInputVM(40.0, FuncConvert.FromFunc<Unit, double>(_ => 1.0));

            internal Keypad(TeX.ParsingContext settings) { Keys = new FormulaInputKeypadVM(settings); }

            /// <summary>Presses the keys showing these labels, as the keypad's buttons inject them.</summary>
            internal Keypad Press(params string[] labels)
            {
                foreach (var label in labels)
                    Input.Inject(Key(Keys.NormalInputData, label).Injections);
                return this;
            }

            internal string LaTeX => Input.Keyboard.LaTeX;
        }

        static KD Key(FSharpOption<KD>[,] grid, string label) =>
            grid.Cast<FSharpOption<KD>>().Where(k => k != null).Select(k => k.Value).Single(k => k.DisplayString == label);

        static bool Has(FSharpOption<KD>[,] grid, string label) =>
            grid.Cast<FSharpOption<KD>>().Any(k => k != null && k.Value.DisplayString == label);

        static QuestionVM Open(Question q) =>
            new QuestionVM(QuestionVMDU.NewInteraction(new QuestionInteractionVM(QorSampledRQL.FromQuestion(q), true, null, FuncConvert.FromAction(() => { }))), FSharpOption<int>.Some(0), null);

        /// <summary>What the part's input view hands to Submit: the typed LaTeX read by the part's reader.</summary>
        static FSharpResult<QPAns, QPAnsError> Read(Keypad pad, SimplifyingInputVM reader, TeX.ParsingContext settings) =>
            EquationOrOtherTexInputVM.getAns(false, SetModule.Empty<char>(), null, NamedVarCond.Default, Mathematics.SymbolicAlgebra.Substitution.Substitutions.Empty, reader, pad.LaTeX, "", settings);

        [Fact]
        public void KeysTypedOnTheKeypadAreTheAnswerThatIsEvaluated()
        {
            var q = Question(7101, FormulaPart("Expand 2(x+1).", "2x+2"), IntPart("What is 6 times 7?", 42));
            var vm = Open(q);
            var formula = vm.QPVMs[0].QPInteractionVM.Value;
            var integer = vm.QPVMs[1].QPInteractionVM.Value;
            var settings = formula.QPart.QP.ParsingContext;
            var pad = new Keypad(settings);

            pad.Press("2", "x", "+", "1");
            formula.Submit.Invoke(Read(pad, SimplifyingInputVM.Formula(settings), settings).ResultValue);
            Assert.True(formula.CurrQPEval.Value.Item.IsWrong);

            pad.Press("AC", "2", "(", "x", "+", "1", ")");
            formula.Submit.Invoke(Read(pad, SimplifyingInputVM.Formula(settings), settings).ResultValue);
            Assert.True(formula.CurrQPEval.Value.Item.IsCorrected);

            pad.Press("AC", "4", "2");
            integer.Submit.Invoke(Read(pad, SimplifyingInputVM.Int, settings).ResultValue);
            Assert.Equal(QPEval.Tags.Right, integer.CurrQPEval.Value.Item.Tag);
            var score = vm.QEval.Value.Score;
            Assert.Equal((1.5, 2.0), (score.Marks, score.MarksAvailable));

            // Opening the question again reads the answers back from the store.
            var again = Open(q);
            Assert.Equal(2, again.QPVMs[0].QPInteractionVM.Value.SubmittedAnsWithEvals.Value.Length);
            Assert.Equal(QPEval.Tags.Right, again.QPVMs[1].QPInteractionVM.Value.CurrQPEval.Value.Item.Tag);
        }

        /// <summary>A vector part's bold i and j keys type unit vectors, not the imaginary unit or plain letters.</summary>
        [Fact]
        public void UnitVectorKeysTypeTheVectorAnswer()
        {
            var vector = FormulaPart("Write the vector.", @"2\mathbf{i}+3\mathbf{j}");
            var parts = Open(Question(7104, vector, vector)).QPVMs;
            var settings = vector.QP.ParsingContext;
            var right = parts[0].QPInteractionVM.Value;
            right.Submit.Invoke(Read(new Keypad(settings).Press("2", "i", "+", "3", "j"), SimplifyingInputVM.Formula(settings), settings).ResultValue);
            Assert.Equal(QPEval.Tags.Right, right.CurrQPEval.Value.Item.Tag);
            var wrong = parts[1].QPInteractionVM.Value;
            wrong.Submit.Invoke(Read(new Keypad(settings).Press("3", "i", "+", "2", "j"), SimplifyingInputVM.Formula(settings), settings).ResultValue);
            Assert.True(wrong.CurrQPEval.Value.Item.IsWrong);
        }

        /// <summary>Each key types what the answer reader takes for the key's meaning.</summary>
        [Theory]
        [InlineData("2 × 3", 6.0)]
        [InlineData("( 1 + 2 ) ∕ 3 \uE82D + 1", 2.0)]
        [InlineData("√ 4 \uE82D − 2 · 5", -0.5)]
        [InlineData("3 𝑥² + 2 𝑥ⁿ 3", 17.0)]
        [InlineData("\uE821 − 2 \uE82D 3 !", 12.0)]
        [InlineData("log 2 \uE82D \uE82D 8", 3.0)]
        [InlineData("ln e 𝑥ⁿ 2", 2.0)]
        [InlineData("cos 𝜋", -1.0)]
        [InlineData("cos⁻¹ 1 \uE82D + tanh 0", 0.0)]
        [InlineData("2 3 DEL 4 \uE82C +", 6.0)]
        public void EachKeyTypesWhatTheReaderTakesItToMean(string keys, double value)
        {
            var settings = TeX.ParsingContext.Default;
            var pad = new Keypad(settings);
            foreach (var label in keys.Split(' '))
                pad.Input.Inject(Key(Has(pad.Keys.NormalInputData, label) ? pad.Keys.NormalInputData : pad.Keys.FnInputData, label).Injections);
            var read = TeX.Parse.parseFormula(settings, pad.LaTeX);
            Assert.True(read.IsOk, pad.LaTeX);
            Assert.Equal(value, Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(read.ResultValue).Value, 9);
        }

        [Fact]
        public void TypedWordsStructureKeysAndAPreviousAnswerEditAsTheyShow()
        {
            var settings = FormulaPart("", "2x+2").QP.ParsingContext;

            // A function name typed letter by letter becomes the function, also at the start.
            var typed = new Keypad(settings);
            foreach (var c in "sinx") typed.Input.SendKey((MathKeyboardInput)c);
            Assert.Equal(@"\sin x", typed.LaTeX);
            var after = new Keypad(settings);
            foreach (var c in "2sqrt") after.Input.SendKey((MathKeyboardInput)c);
            Assert.Equal(@"2\sqrt{}", after.LaTeX);

            // The square key leaves the exponent, so the next key is back on the line.
            Assert.Equal("x^{2}+1", new Keypad(settings).Press("x", "𝑥²", "+", "1").LaTeX);

            // A previous answer is shown and typing goes on at its end.
            var again = new Keypad(settings);
            again.Input.SetTex("2x");
            Assert.Equal("2x+2", again.Press("+", "2").LaTeX);
        }

        [Fact]
        public void AnInputThatCannotBeReadIsNotAnAnswerAndAFinishedPartIsClosed()
        {
            var vm = Open(Question(7102, IntPart("What is 6 times 7?", 42)));
            var part = vm.QPVMs[0].QPInteractionVM.Value;
            var settings = part.QPart.QP.ParsingContext;
            Assert.Equal(QPAnsError.Empty, Read(new Keypad(settings), SimplifyingInputVM.Formula(settings), settings).ErrorValue);
            Assert.Equal(QPAnsError.CouldNotParse, Read(new Keypad(settings).Press("2", "+", ")"), SimplifyingInputVM.Formula(settings), settings).ErrorValue);
            Assert.Equal(QPAnsError.CouldNotParse, Read(new Keypad(settings).Press("4", "·", "5"), SimplifyingInputVM.Int, settings).ErrorValue);

            Assert.True(part.SubmitEnabled.Value);
            part.Submit.Invoke(Read(new Keypad(settings).Press("4", "1"), SimplifyingInputVM.Int, settings).ResultValue);
            Assert.True(part.SubmitEnabled.Value);
            part.Submit.Invoke(Read(new Keypad(settings).Press("4", "2"), SimplifyingInputVM.Int, settings).ResultValue);
            Assert.True(part.CurrQPEval.Value.Item.IsCorrected);
            Assert.False(part.SubmitEnabled.Value);
        }

        [Fact]
        public void TheHintButtonShowsTheHintThenGivesTheSolution()
        {
            var withHint = new QPart("What is 6 times 7?", IntPart("", 42).QP, FSharpOption<string>.Some("Six sevens."), null, null);
            var part = Open(Question(7103, withHint)).QPVMs[0].QPInteractionVM.Value;
            Assert.Equal(HintSolButtonStatus.Hint, part.HintSolButtonStatus.Value);
            part.HintSolButtonClicked();
            Assert.True(part.HintUsed.Value);
            Assert.Equal(HintSolButtonStatus.Sol, part.HintSolButtonStatus.Value);
            part.HintSolButtonClicked();
            Assert.True(part.CurrQPEval.Value.Item.IsGaveUp);
            Assert.Equal(HintSolButtonStatus.Nothing, part.HintSolButtonStatus.Value);
            Assert.False(part.SubmitEnabled.Value);
            Assert.True(part.ExplanationVisible.Value);
        }
    }
}
