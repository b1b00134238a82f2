using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using CSharpMath.Editor;

namespace ViewModel.FormulaInput
{
    /// <summary>
    /// The record's constructor and field accessors: what a key shows, its colours and font, and
    /// the inputs one press injects. A key starts enabled.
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
        public ButtonColoring Coloring => coloring;
        public KDFontStyle FontStyle => fontStyle;
        public FSharpList<MathKeyboardInput> Injections => injections;
        public bool Enabled => enabled;
    }
}
