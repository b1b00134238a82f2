using System;
using CSharpMath.Atom;
using CSharpMath.Editor;
using Microsoft.FSharp.Collections;

namespace ViewModel.FormulaInput
{
    public partial class FormulaInputVM
    {
        /// <summary>
        /// The typed-word replacements are set up with the keypad's keys.
        /// </summary>
        static FormulaInputVM()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GraphRendering.KeypadSetup).TypeHandle);
        }

        /// <summary>
        /// Replaces the formula with the one the LaTeX gives and puts the caret at its end. TeX
        /// that cannot be read is logged and leaves the editor empty.
        /// </summary>
        internal void setTex(string tex)
        {
            var fallback = new GraphRendering.KeypadSetup.TexParseFallback(tex);
            MathList list = LaTeXParser.MathListFromLaTeX(tex ?? "").Match<MathList>(GraphRendering.KeypadSetup.IdentityFunc.Invoke, fallback.Invoke);
            keyboard.Clear();
            SeqModule.Iterate(new GraphRendering.KeypadSetup.AtomAppender(keyboard.MathList), list);
            keyboard.InsertionIndex = MathListIndex.Level0Index(keyboard.MathList.Count);
            triggerTexChanged();
        }
    }
}
