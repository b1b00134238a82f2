using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using TeX;
using K = CSharpMath.Editor.MathKeyboardInput;

namespace ViewModel.FormulaInput
{
    public partial class FormulaInputKeypadVM
    {
        /// <summary>
        /// The keys shared by every keypad are made with the keypad set-up.
        /// </summary>
        static FormulaInputKeypadVM()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GraphRendering.KeypadSetup).TypeHandle);
        }

        /// <summary>
        /// A keypad for answers read with the given parsing context: one key for each variable the
        /// context needs (the rest of the top row empty), an equals key only when an equation may
        /// be the answer, and two grids sharing the digits and arithmetic keys: the normal one with
        /// powers, roots, constants and logarithms, the other with the trigonometric and
        /// hyperbolic functions.
        /// </summary>
        public FormulaInputKeypadVM(ParsingContext settings)
        {
            var normalRow0 = ListModule.OfArray(new[] { POW, SQUARED, SqrtKey });
            var normalRow1 = ListModule.OfArray(new[] { PiKey, EulerKey, LnKey });
            var normalRow2 = ListModule.OfArray(new[] { MOD, FACT, LOGBASE });
            var fnRow0 = ListModule.OfArray(new[] { SIN, COS, TAN });
            var fnRow1 = ListModule.OfArray(new[] { ASIN, ACOS, ATAN });
            var fnRow2 = ListModule.OfArray(new[] { HSIN, HCOS, HTAN });
            // The top row holds the variables and the two cursor keys, as many keys as the other
            // rows: five more variable slots than the extra keys of a row.
            int varSlots = normalRow0.Length + 5;
            vars = ListModule.Initialize(varSlots, FuncConvert.FromFunc<int, FSharpOption<KD>>(n => GraphRendering.KeypadSetup.FindVariableKey(settings, n)));
            EQUALS = settings.EquationIsPossibleAnswer ? FSharpOption<KD>.Some(arithWhite("=", K.Equals)) : null;
            normalInputData = standardRowsTemplate(normalRow0, normalRow1, normalRow2);
            fnInputData = standardRowsTemplate(fnRow0, fnRow1, fnRow2);
        }
    }
}
