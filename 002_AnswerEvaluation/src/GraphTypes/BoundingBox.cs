/*
 * Combines the x and y AxisSettings and optional colours into the description of a graph's drawing
 * area. When a colour is not set, its property falls back to a default: white background, gray
 * axes and a light gray (230, 230, 230) grid. Variables merges the variable sets of both axes.
 * Replace rebuilds the box from axis settings that have had substitutions applied.
 */
using System;
using System.Drawing;
using Microsoft.FSharp.Core;
using Formulas;
using static Microsoft.FSharp.Core.Operators;

namespace GraphTypes
{
    /// <summary>
    /// Class which holds all the information that drawing a graph requires.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public partial class BoundingBox
    {
        public char XVar
        {
            get { return xVar; }
        }

        public char YVar
        {
            get { return yVar; }
        }

        /// <summary>
        /// Reads the x bounds straight from the internal fields of the x AxisSettings rather than
        /// through its properties.
        /// </summary>
        public Formula XMin
        {
            get { return xSettings.min; }
        }

        public Formula XMax
        {
            get { return xSettings.max; }
        }

        /// <summary>
        /// DefaultArg returns the contained colour when bgCol is Some, and white when it is None.
        /// </summary>
        public Color BackgroundCol
        {
            get { return DefaultArg(bgCol, Color.White); }
        }

        public AxisSettings XAxisSettings
        {
            get { return xSettings; }
        }

        public AxisSettings YAxisSettings
        {
            get { return ySettings; }
        }

        public string XLabelTex
        {
            get { return xLabelTex; }
        }

        public string YLabelTex
        {
            get { return yLabelTex; }
        }

        public Color AxisCol
        {
            get { return DefaultArg(axisCol, Color.Gray); }
        }

        public Color GridCol
        {
            // The fallback grid colour is opaque RGB (230, 230, 230), which is used when gridCol
            // is None.
            get { return DefaultArg(gridCol, Color.FromArgb(230, 230, 230)); }
        }

        /// <summary>
        /// Union of the x and y axis variable sets, so a parameter shared by both axes appears
        /// once.
        /// </summary>
        public Microsoft.FSharp.Collections.FSharpSet<char> Variables
        {
            get { return xSettings.Variables + ySettings.Variables; }
        }

        /// <summary>
        /// Each axis is substituted through AxisSettings.Replace, and bgCol and gridCol are handed
        /// to the constructor unchanged.
        /// </summary>
        public BoundingBox Replace(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            return new BoundingBox(xSettings.Replace(subs), ySettings.Replace(subs), bgCol, null, gridCol);
        }

        /// <summary>
        /// The colours are stored as options so the colour getters can supply a default when a
        /// colour is unset.
        /// </summary>
        internal AxisSettings ySettings;
        internal AxisSettings xSettings;
        internal FSharpOption<Color> gridCol;
        internal FSharpOption<Color> bgCol;
        internal FSharpOption<Color> axisCol;
        internal char xVar;
        internal char yVar;
        internal string xLabelTex;
        internal string yLabelTex;
    }
}
