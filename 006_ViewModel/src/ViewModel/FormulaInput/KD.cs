using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using CSharpMath.Editor;

namespace ViewModel.FormulaInput
{
    /// <summary>
    /// The record's constructor (what a key shows, its colours and font, and the inputs one press
    /// injects; a key starts enabled) and the accessors of what it shows and injects.
    /// </summary>
    public partial class KD
    {
        public KD(string displayString, ButtonColoring coloring, KDFontStyle fontStyle, FSharpList<MathKeyboardInput> injections, FSharpOption<KDFontSize> size)
        {
            this.displayString = displayString;
            this.coloring = coloring;
            this.fontStyle = fontStyle;
            this.injections = injections;
            this.size = size;
            this.enabled = true;
        }

        public string DisplayString => displayString;
        public FSharpList<MathKeyboardInput> Injections => injections;
    }
}
