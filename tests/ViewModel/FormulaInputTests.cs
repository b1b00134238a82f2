using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using CSharpMath.Editor;
using global::ViewModel.FormulaInput;
using static Tests.ViewModels.Build;

namespace Tests.ViewModels
{
    /// <summary>The formula editor as the keypad and the keyboard type into it.</summary>
    public class FormulaInputTests
    {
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

            // A previous answer is shown and typing goes on at its end.
            var again = new Keypad(settings);
            again.Input.SetTex("2x");
            Assert.Equal("2x+2", again.Press("+", "2").LaTeX);
        }
    }
}
