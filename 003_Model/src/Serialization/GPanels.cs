/*
 * Converts graphics panels and their parts to and from CBOR arrays. Each σ method writes a
 * positional array, and the matching δ method reads the same positions back. σGPanel encodes a
 * panel's steps, figures and controls through σGSteps, σFigure and σGC, and δGPanel passes each
 * array slot to δGSteps, δFigure and δGC. Figures, controls and steps put an integer tag first so
 * the decoder can switch on a[0], and unknown tags raise MatchFailureException. Encoder and
 * decoder must keep the same field order in every case.
 */
using System;
using PeterO.Cbor;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Linq;

using EduTypes;
using GraphTypes;
using FormulaText = EduTypes.FormulaTerm;


namespace Serialization
{
    /// <summary>
    /// serialisation for graphics panels (GPanels): their figures, controls and steps
    /// </summary>
    public static partial class GPanels
    {

        /// <summary>
        /// Wraps a .NET Converter as an F# function value, so that the Core option and list
        /// helpers, which take FSharpFunc arguments, can be given C# methods and lambdas.
        /// </summary>
        private static FSharpFunc<T, TResult> Fn<T, TResult>(Converter<T, TResult> f) => FSharpFunc<T, TResult>.FromConverter(f);

        /// <summary>
        /// Encodes a figure as [tag, payload...]. Graphs and tables use one payload slot, while
        /// images use three: the image, the optional target width and the optional caption.
        /// </summary>
        public static CBORObject σFigure(Figure f)
        {
            // The tag is chosen by testing IsT and then IsI, falling back to G, and the FigureEnum
            // value is then cast to int.
            var cb = CBORObject.FromObject((int)(f.IsT ? FigureEnum.T : f.IsI ? FigureEnum.I : FigureEnum.G));

            if (f.IsG)
            {
                var g = ((Figure.GraphFigure)f).Item;
                return CBORObject.FromObject(new[] { cb, Serialization.Graphs.σGraph(g) });
            }
            if (f.IsT)
            {
                var t = ((Figure.TableFigure)f).Item;
                return CBORObject.FromObject(new[] { cb, Tables.σTable(t) });
            }
            // A figure that is neither a graph nor a table reaches this point and is cast to
            // ImageFigure.
            var i = (Figure.ImageFigure)f;
            var wid = i.targetWidth;
            var im = i.Item1;
            var cap = i.caption;

            return CBORObject.FromObject(new[] { cb,
                Serialization.Images.σImage(im),
                Core.σOpt(Fn<double, CBORObject>(CBORObject.FromObject), wid),
                Core.σOpt(Fn<FormulaText, CBORObject>(Mathematics.σFT), cap) });
        }

        /// <summary>
        /// Reads a figure by its leading integer: 0 decodes a graph from a[1], 1 decodes a table
        /// from a[1], and 2 decodes an image from a[1] with its width in a[2] and its caption in
        /// a[3].
        /// </summary>
        public static Figure δFigure(CBORObject a)
        {

            var f = a[0]; ;
            switch (f.AsInt32())
            {
                case 0:
                    return Figure.NewG(Serialization.Graphs.δGraph(a[1]));
                case 1:
                    return Figure.NewT(Tables.δTable(a[1]));
                case 2:
                    var im = Images.δImage(a[1]);
                    // δOpt with a number-to-double converter reads back the width written through
                    // σOpt, and the caption slot goes through δOpt in the same way.
                    var wid = Core.δOpt(Fn((CBORObject cb) => cb.AsDouble()), a[2]);
                    var cap = Core.δOpt(Fn<CBORObject, FormulaText>(Mathematics.δFT), a[3]);

                    return Figure.NewI(im, wid, cap);
            }
            // Any other tag value ends here in an exception rather than producing a default
            // figure.
            throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationGraphics.fs", 613, 14);
        }

        /// <summary>
        /// Encodes a control as an array whose first item is 0 for a slider, 1 for an entry, 2 for
        /// sampled data or 3 for a formula input. The remaining items sit at the fixed indexes that
        /// δGC reads.
        /// </summary>
        internal static CBORObject σGC(GraphTypes.GraphControl gc)
        {

            switch (gc.Tag)
            {
                case 0:
                // The default label shares the slider branch, so any tag outside 1 to 3 is cast as
                // a slider.
                default:
                    var s = (GraphTypes.GraphControl.ѪSlider)gc;
                    var sl = s.Item;
                    // Slider layout is [0, variable, min, max, initial, showVar?, animate?, step?,
                    // dp, appear, units?], where each ? slot goes through σOpt. The animation pair
                    // is written as a two-item array holding its double and its bool.
                    return CBORObject.FromObject(new[]{

                        CBORObject.FromObject(0),
                        CBORObject.FromObject(sl.Variable),
                        CBORObject.FromObject(sl.Min),
                        CBORObject.FromObject(sl.Max),
                        CBORObject.FromObject(sl.Initial),
                        Core.σOpt(Fn<string, CBORObject>(CBORObject.FromObject), sl.ShowVar),
                        Core.σOpt(Fn((Tuple<double, bool> anim) => CBORObject.FromObject(new[] { CBORObject.FromObject(anim.Item1), CBORObject.FromObject(anim.Item2) })), sl.Animate),
                        Core.σOpt(Fn<double, CBORObject>(CBORObject.FromObject), sl.Step),
                        CBORObject.FromObject(sl.Dp),
                        Serialization.Graphs.σGAppear(sl.Appear),
                        Core.σOpt(Fn<Units, CBORObject>(Serialization.Mathematics.σUnits), sl.Units)
                    });
                case 1:
                    var e = (GraphTypes.GraphControl.ѪEntry)gc;
                    var en = e.Item;
                    // Entry layout is [1, variable, initial, showVar?, integersOnly, appear,
                    // units?], which is seven items, so units end up at index 6.
                    return CBORObject.FromObject(new[]{
                        CBORObject.FromObject(1),
                        CBORObject.FromObject(en.Variable),
                        CBORObject.FromObject(en.Initial),


                        Core.σOpt(Fn<string, CBORObject>(CBORObject.FromObject), en.ShowVar),
                        CBORObject.FromObject(en.IntegersOnly),
                        Serialization.Graphs.σGAppear(en.Appear),
                        Core.σOpt(Fn<Units, CBORObject>(Serialization.Mathematics.σUnits), en.Units)

                    });

                case 2:
                    var sd = (GraphTypes.GraphControl.ѪSampledData)gc;
                    var sdv = sd.Item;


                    // Sampled data has no optional parts and is written as [2, variable, initN,
                    // distribution, appear].
                    return CBORObject.FromObject(new[]{
                        CBORObject.FromObject(2),
                        CBORObject.FromObject(sdv.Variable),
                        CBORObject.FromObject(sdv.InitN),
                        Mathematics.σDistribution(sdv.Dist),
                        Serialization.Graphs.σGAppear(sdv.Appear)

                    });
                case 3:
                    var fg = (GraphTypes.GraphControl.ѪFormula)gc;
                    var fgv = fg.Item;
                    // Formula input layout is [3, variable, initial formula, showVar?, allowed
                    // variables as a list of characters, appear].
                    return CBORObject.FromObject(new[]{
                        CBORObject.FromObject(3),
                        CBORObject.FromObject(fgv.Variable),
                        Mathematics.σFormula(fgv.InitF),

                        Core.σOpt(Fn<string, CBORObject>(CBORObject.FromObject), fgv.ShowVar),
                        Core.σFromList(Fn((char c) => CBORObject.FromObject(c)), fgv.VarsAllowed),
                        Serialization.Graphs.σGAppear(fgv.Appear)

                                            });

            }

        }

        /// <summary>
        /// Decodes a control array written by σGC, switching on a[0] and reading each field at the
        /// index it was written to.
        /// </summary>
        internal static GraphTypes.GraphControl δGC(CBORObject a)
        {

            var g = a[0];
            switch (g.AsInt32())
            {
                case 0:
                    g = a[1];
                    // The variable is read as an integer and cast to char.
                    var vr = (char)g.AsInt32();
                    var m = a[2].AsDouble(); var mx = a[3].AsDouble(); var iv = a[4].AsDouble();
                    FSharpOption<string> svar = Core.δOpt(Fn((CBORObject cb) => cb.AsString()), a[5]);
                    // When present, the animation slot is a two-item array, read back as the
                    // double at [0] and the bool at [1].
                    FSharpOption<Tuple<double, bool>> a1 = Core.δOpt(Fn((CBORObject cb) => new Tuple<double, bool>(cb[0].AsDouble(), cb[1].AsBoolean())), a[6]);
                    FSharpOption<double> stp = Core.δOpt(Fn((CBORObject cb) => cb.AsDouble()), a[7]);
                    var dp = a[8].AsInt32();
                    var au = Serialization.Graphs.δGAppear(a[9]);
                    // Units sit at index 10, reached through Core.TryItem, which yields an option;
                    // Bind gives None when that option is None, and otherwise δOpt decodes the
                    // stored optional units.
                    var un = OptionModule.Bind(Fn((CBORObject cb) => Core.δOpt(Fn<CBORObject, Units>(Mathematics.δUnits), cb)), Core.TryItem(a, 10));


                    return GraphTypes.GraphControl.NewѪSlider(new SliderData(variable: vr, min: m, max: mx, initial: iv, showVar: svar, animate: a1, step: stp, dp: dp, appear: au, units: un));
                case 1:

                    g = a[1];  vr = (char)g.AsInt32();
                iv = a[2].AsDouble();
                    svar = Core.δOpt(Fn((CBORObject cb) => cb.AsString()), a[3]);
                    var integerOnly = a[4].AsBoolean();
                    au = Serialization.Graphs.δGAppear(a[5]);
                    // This uses the same TryItem and Bind step as the slider, but at index 6, the
                    // last slot of an entry array.
                    un = OptionModule.Bind(Fn((CBORObject cb) => Core.δOpt(Fn<CBORObject, Units>(Mathematics.δUnits), cb)), Core.TryItem(a, 6));

                    return GraphTypes.GraphControl.NewѪEntry(new EntryData(variable: vr, initial: iv, showVar: svar, integersOnly: integerOnly, appear: au, units: un));
                case 2:
                    g = a[1];  vr = (char)g.AsInt32();
                var n = a[2].AsInt32();
                    var d = Serialization.Mathematics.δDistribution(a[3]);
                    au = Serialization.Graphs.δGAppear(a[4]);

                    return GraphTypes.GraphControl.NewѪSampledData(new GraphTypes.GCSampledData(variable: vr, initN: n, dist: d, appear: au));

                case 3:
                    g = a[1];
                    vr = (char)g.AsInt32();
                    var f = Serialization.Mathematics.δFormula(a[2]);
                    svar = Core.δOpt(Fn((CBORObject cb) => cb.AsString()), a[3]);
                    // The allowed variables come back as an F# list of chars, with each item read
                    // as an integer and then cast.
                    var va = Core.δToList(Fn((CBORObject cb) => (char)cb.AsInt32()), a[4]);
                    au = Serialization.Graphs.δGAppear(a[5]);

                    return GraphTypes.GraphControl.NewѪFormula(new GraphTypes.GCFormulaInput(variable: vr, initF: f, showVar: svar, varsAllowed: va, appear: au));

            }
            // Reached for any tag other than 0 to 3.
            throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationGraphics.fs", 663, 14);
        }


        /// <summary>
        /// Writes a transition as a flat six-item array in this order: var, time in seconds, from,
        /// to, sticky before, sticky after.
        /// </summary>
        internal static CBORObject σTransition(Transition t) => CBORObject.FromObject(new[] { CBORObject.FromObject(t.Var), CBORObject.FromObject(t.TimeInSeconds), CBORObject.FromObject(t.From), CBORObject.FromObject(t.To), CBORObject.FromObject(t.StickyBefore), CBORObject.FromObject(t.StickyAfter) });


        /// <summary>
        /// Encodes steps as [0] for GSteps.None, or as [1, list], where each list item pairs the
        /// step's formula text with its optional transition.
        /// </summary>
        internal static CBORObject σGSteps(GSteps gs)
        {
            if (gs.IsNone) { return CBORObject.FromObject(new[] { CBORObject.FromObject(0) }); }
            // Any value other than None is cast to General.
            var g = (GSteps.General)gs;
            var gg = g.Item;
            return CBORObject.FromObject(new[] { CBORObject.FromObject(1), Core.σFromList(Fn((Tuple<FormulaText, FSharpOption<Transition>> step) => CBORObject.FromObject(new[] { Mathematics.σFT(step.Item1), Core.σOpt(Fn<Transition, CBORObject>(σTransition), step.Item2) })), gg) });
        }
        internal static GSteps δGSteps(CBORObject a)
        {
            var b = a[0];
            switch (b.AsInt32())
            {
                case 0: return GSteps.None;
                // Rebuilds each step pair from cb[0] and cb[1] of its list item, passing the
                // transition slot through δOpt with δTransition.
                case 1: var gs = Core.δToList(Fn((CBORObject cb) => new Tuple<FormulaText, FSharpOption<Transition>>(Mathematics.δFT(cb[0]), Core.δOpt(Fn<CBORObject, Transition>(δTransition), cb[1]))), a[1]); ;
                    return GSteps.NewGeneral(gs);
            }
            throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationGraphics.fs", 707, 14);
        }
        /// <summary>
        /// Writes the panel as an eight-item array: code, title, steps, figures, controls, tags,
        /// manipulables condition and vertical-orientation flag. δGPanel reads these back at
        /// indexes 0 to 7.
        /// </summary>
        public static CBORObject σGPanel(GraphTypes.GPanel gp)
        {
            return CBORObject.FromObject(new[] {
                CBORObject.FromObject(gp.Code),
                    CBORObject.FromObject(gp.Title),
                    σGSteps(gp.GSteps),
                    Core.σFromList(Fn<Figure, CBORObject>(σFigure), gp.Figures),
                    Core.σFromSeq(Fn<GraphTypes.GraphControl, CBORObject>(σGC), gp.Controls),
                    Core.σFromList(Fn((Tag tag) => CBORObject.FromObject((int)tag)), gp.Tags),
                    Mathematics.σStatement(gp.ManipulablesCondition),
                    CBORObject.FromObject(gp.VerticallyOriented)
            });
        }

        /// <summary>
        /// Decodes the array produced by σGPanel. Figures, controls and tags are decoded first, and
        /// the panel is then built from the remaining slots by index.
        /// </summary>
        public static GraphTypes.GPanel δGPanel(CBORObject a)
        {
            var dig = Core.δToList(Fn<CBORObject, Figure>(δFigure), a[3]);
            // Controls are decoded into an immutable array through δToImmArray, whereas figures
            // and tags become F# lists.
            var gcs = Core.δToImmArray(Fn<CBORObject, GraphTypes.GraphControl>(δGC), a[4]);
            var tgs = Core.δToList(Fn((CBORObject v) => (Tag)v.AsInt32()), a[5]);


            // Tags, manipulables condition and orientation flag are each wrapped in Some, so a
            // decoded panel always has a value for them even though the constructor accepts
            // options.
            return new GPanel(code: a[0].AsInt32(), title: a[1].AsString(),
                gSteps: δGSteps(a[2]),
                figures: dig,
                controls: gcs,
                tags: FSharpOption<FSharpList<Tag>>.Some(tgs),
                manipulablesCondition: FSharpOption<Formulas.Statement>.Some(Mathematics.δStatement(a[6])),
                verticallyOriented: FSharpOption<bool>.Some((a[7].AsBoolean())));
        }
    }
}
