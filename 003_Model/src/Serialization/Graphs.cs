/*
 * Converts the graph model (plots, shapes, labels, draggable points, transformations, axes, styles
 * and appearance rules) to and from CBOR arrays. The σ methods encode and the δ methods decode.
 * Union-like types are written as arrays whose element 0 is an integer tag naming the case,
 * followed by that case's fields in a fixed order. The matching decoder switches on the tag and
 * reads the same positions back, so any change to one side must be made on the other. The static
 * FSharpFunc fields wrap converters so they can be passed to the generic option, list and array
 * helpers. σGraph at the end builds a whole graph from the per-part encoders.
 */
namespace Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using Microsoft.FSharp.Core;
    using PeterO.Cbor;
    using FormulaText=EduTypes.FormulaTerm;
    using FSUtils;
    using static Core;

    using static Mathematics;
    using P=GraphTypes.Point;
    using Graph=GraphTypes.Graph;

    internal static partial class Graphs
    {
        /// <summary>
        /// Encodes a char by boxing it for CBORObject.FromObject. δChar reads it back with AsInt32,
        /// so the stored form must be an integer code; for example 120 decodes to 'x'.
        /// </summary>
        private static readonly FSharpFunc<char, CBORObject> σChar =
            FSharpFunc<char, CBORObject>.FromConverter(c => CBORObject.FromObject((object) c));

        /// <summary>
        /// Narrows the 32-bit integer read from CBOR to a single UTF-16 code unit.
        /// </summary>
        private static readonly FSharpFunc<CBORObject, char> δChar =
            FSharpFunc<CBORObject, char>.FromConverter(cb => (char) cb.AsInt32());

        private static readonly FSharpFunc<double, CBORObject> σDouble =
            FSharpFunc<double, CBORObject>.FromConverter(f => CBORObject.FromObject(f));

        private static readonly FSharpFunc<CBORObject, double> δDouble =
            FSharpFunc<CBORObject, double>.FromConverter(cb => cb.AsDouble());

        private static readonly FSharpFunc<int, CBORObject> σInt =
            FSharpFunc<int, CBORObject>.FromConverter(i => CBORObject.FromObject(i));

        private static readonly FSharpFunc<CBORObject, int> δInt =
            FSharpFunc<CBORObject, int>.FromConverter(cb => cb.AsInt32());

        private static readonly FSharpFunc<string, CBORObject> σString =
            FSharpFunc<string, CBORObject>.FromConverter(s => CBORObject.FromObject(s));

        private static readonly FSharpFunc<CBORObject, string> δString =
            FSharpFunc<CBORObject, string>.FromConverter(cb => cb.AsString());

        /// <summary>
        /// A colour is stored as one signed 32-bit ARGB integer. Opaque red (A=255, R=255, G=0,
        /// B=0) becomes 0xFFFF0000, which is -65536 as an int. δColor rebuilds it with FromArgb,
        /// which gives an unnamed colour, so Equals against Color.Red returns false even though
        /// ToArgb matches.
        /// </summary>
        private static readonly FSharpFunc<System.Drawing.Color, CBORObject> σColor =
            FSharpFunc<System.Drawing.Color, CBORObject>.FromConverter(c => CBORObject.FromObject(c.ToArgb()));

        private static readonly FSharpFunc<CBORObject, System.Drawing.Color> δColor =
            FSharpFunc<CBORObject, System.Drawing.Color>.FromConverter(cb => System.Drawing.Color.FromArgb(cb.AsInt32()));

        /// <summary>
        /// A pair of doubles becomes the two-element array [Item1, Item2]. δDoublePair reads
        /// indexes 0 and 1 and ignores any further elements.
        /// </summary>
        private static readonly FSharpFunc<Tuple<double, double>, CBORObject> σDoublePair =
            FSharpFunc<Tuple<double, double>, CBORObject>.FromConverter(t => CBORObject.FromObject(new CBORObject[]
                                                                                                    {
                                                                                                        CBORObject.FromObject(t.Item1),
                                                                                                        CBORObject.FromObject(t.Item2)
                                                                                                    }));

        private static readonly FSharpFunc<CBORObject, Tuple<double, double>> δDoublePair =
            FSharpFunc<CBORObject, Tuple<double, double>>.FromConverter(cb => new Tuple<double, double>(cb[0].AsDouble(), cb[1].AsDouble()));

        /// <summary>
        /// From here on the fields wrap this class's encoder and decoder methods as FSharpFunc
        /// values, because the option, list and array helpers take F# functions. Static readonly
        /// fields are initialised before they are first read, so recursive encoders such as
        /// σTransformation and σG can use σTransformationFn and σGFn.
        /// </summary>
        private static readonly FSharpFunc<Formulas.Formula, CBORObject> σFormulaFn =
            FSharpFunc<Formulas.Formula, CBORObject>.FromConverter(σFormula);

        private static readonly FSharpFunc<CBORObject, Formulas.Formula> δFormulaFn =
            FSharpFunc<CBORObject, Formulas.Formula>.FromConverter(δFormula);

        private static readonly FSharpFunc<FormulaText, CBORObject> σFTFn =
            FSharpFunc<FormulaText, CBORObject>.FromConverter(σFT);

        private static readonly FSharpFunc<CBORObject, FormulaText> δFTFn =
            FSharpFunc<CBORObject, FormulaText>.FromConverter(δFT);

        private static readonly FSharpFunc<EduTypes.Units, CBORObject> σUnitsFn =
            FSharpFunc<EduTypes.Units, CBORObject>.FromConverter(σUnits);

        private static readonly FSharpFunc<CBORObject, EduTypes.Units> δUnitsFn =
            FSharpFunc<CBORObject, EduTypes.Units>.FromConverter(δUnits);

        private static readonly FSharpFunc<P, CBORObject> σPFn =
            FSharpFunc<P, CBORObject>.FromConverter(σP);

        private static readonly FSharpFunc<CBORObject, P> δPFn =
            FSharpFunc<CBORObject, P>.FromConverter(δP);

        private static readonly FSharpFunc<GraphTypes.Label, CBORObject> σLabelFn =
            FSharpFunc<GraphTypes.Label, CBORObject>.FromConverter(σLabel);

        private static readonly FSharpFunc<CBORObject, GraphTypes.Label> δLabelFn =
            FSharpFunc<CBORObject, GraphTypes.Label>.FromConverter(δLabel);

        private static readonly FSharpFunc<GraphTypes.Graph2, CBORObject> σGFn =
            FSharpFunc<GraphTypes.Graph2, CBORObject>.FromConverter(σG);

        private static readonly FSharpFunc<CBORObject, GraphTypes.Graph2> δGFn =
            FSharpFunc<CBORObject, GraphTypes.Graph2>.FromConverter(δG);

        private static readonly FSharpFunc<GraphTypes.Transformation, CBORObject> σTransformationFn =
            FSharpFunc<GraphTypes.Transformation, CBORObject>.FromConverter(σTransformation);

        private static readonly FSharpFunc<CBORObject, GraphTypes.Transformation> δTransformationFn =
            FSharpFunc<CBORObject, GraphTypes.Transformation>.FromConverter(δTransformation);

        /// <summary>
        /// LineDecoration is stored as its underlying integer. Casting back accepts any integer,
        /// including one that matches no named member.
        /// </summary>
        private static readonly FSharpFunc<GraphTypes.LineDecoration, CBORObject> σLineDecorationFn =
            FSharpFunc<GraphTypes.LineDecoration, CBORObject>.FromConverter(o => CBORObject.FromObject((int) o));

        private static readonly FSharpFunc<CBORObject, GraphTypes.LineDecoration> δLineDecorationFn =
            FSharpFunc<CBORObject, GraphTypes.LineDecoration>.FromConverter(cb => (GraphTypes.LineDecoration) cb.AsInt32());

        /// <summary>
        /// A Vector2D is stored as [X, Y] using plain numbers, unlike σP, whose coordinates are
        /// formulas.
        /// </summary>
        internal static CBORObject σV2D(GraphTypes.Vector2D v2d) =>
            CBORObject.FromObject
                (new CBORObject[]
                     {CBORObject.FromObject(v2d.X), CBORObject.FromObject(v2d.Y)});

        /// <summary>
        /// Each coordinate of a point is a formula encoded by σFormula, giving the two-element
        /// array [x, y].
        /// </summary>
        internal static CBORObject σP(P p) =>
            CBORObject.FromObject(new CBORObject[] {σFormula(p.X), σFormula(p.Y)});

        /// <summary>
        /// Encodes a drag option as [tag, fields...], with tag 0 for Normal, 1 for Constraint and 2
        /// for Function. δDragOptions reads the same positions, so fields must not be reordered on
        /// one side only.
        /// </summary>
        internal static CBORObject σDragOptions(GraphTypes.DragOptions d)
        {
            // The tag is computed before the switch: anything that is neither Constraint nor
            // Function gets 0. The switch below still throws for any value outside the three
            // handled cases.
            var tag = CBORObject.FromObject(d is GraphTypes.DragOptions.Constraint ? 1
                                            : d is GraphTypes.DragOptions.Function ? 2 : 0);
            switch (d)
            {
                case GraphTypes.DragOptions.Normal n:
                {
                    // Normal writes xVar before yVar even though the tuple lists yVar first,
                    // giving [0, xVar?, yVar?, snap?]. Each of the three fields is optional and is
                    // written through σOpt.
                    var (yVar, xVar, snap) = (n.yVar, n.xVar, n.snap);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {tag, σOpt(σChar, xVar), σOpt(σChar, yVar), σOpt(σDouble, snap)});
                }
                case GraphTypes.DragOptions.Constraint c:
                {
                    // Constraint layout is [1, xVar, yVar, parametric point, parameter, initial,
                    // final, xSnap?, ySnap?]. The three char fields are required and written as
                    // boxed chars; the two snaps are optional.
                    var (yVar, xVar, xSnap, ySnap, parametric, parameter, initial, final) =
                        (c.yVar, c.xVar, c.xSnap, c.ySnap, c.parametric, c.parameter, c.initial, c.final);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         tag, CBORObject.FromObject((object) xVar), CBORObject.FromObject((object) yVar),
                                                         σP(parametric), CBORObject.FromObject((object) parameter),
                                                         σFormula(initial), σFormula(final), σOpt(σDouble, xSnap),
                                                         σOpt(σDouble, ySnap)
                                                     });
                }
                case GraphTypes.DragOptions.Function f:
                {
                    // Function layout is [2, xVar, yVar, formula, xSnap?]. The formula comes from
                    // the unnamed third field, Item3.
                    var (yVar, xVar, xSnap, formula) = (f.yVar, f.xVar, f.xSnap, f.Item3);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         tag, CBORObject.FromObject((object) xVar), CBORObject.FromObject((object) yVar),
                                                         σFormula(formula), σOpt(σDouble, xSnap)
                                                     });
                }

                // Any DragOptions value other than Normal, Constraint or Function ends here and
                // throws.
                default:
                    throw new Exception("matching error");
            }
        }

        /// <summary>
        /// Reverses σDragOptions by switching on element 0. For example, [2, 120, 121, f, s]
        /// decodes to a Function drag with x variable 'x', y variable 'y', formula δFormula(f) and
        /// optional snap δOpt(δDouble, s).
        /// </summary>
        internal static GraphTypes.DragOptions δDragOptions(CBORObject a)
        {
            var tag = a[0];
            switch (tag.AsInt32())
            {
                case 0: return GraphTypes.DragOptions.NewNormal(δOpt(δChar, a[1]),
                    δOpt(δChar, a[2]), δOpt(δDouble, a[3]));
                case 1:
                    // The tag variable is reused to hold each char element in turn. Each one is
                    // read with AsInt32 and narrowed to char, in the order xVar, yVar, then the
                    // parameter.
                    tag = a[1];
                    var xVar = (char) tag.AsInt32();
                    tag = a[2];
                    var yVar = (char) tag.AsInt32();
                    var parametric = δP(a[3]);
                    tag = a[4];
                    var param = (char) tag.AsInt32();
                    return GraphTypes.DragOptions.NewConstraint(xVar, yVar, parametric, param, δFormula(a[5]),
                        δFormula(a[6]), δOpt(δDouble, a[7]), δOpt(δDouble, a[8]));
                case 2:
                    tag = a[1];
                    var xVar1 = (char) tag.AsInt32();
                    tag = a[2];
                    var yVar1 = (char) tag.AsInt32();
                    return GraphTypes.DragOptions.NewFunction(xVar1, yVar1, δFormula(a[3]),
                        δOpt(δDouble, a[4]));
                // A tag outside 0–2 raises MatchFailureException instead of returning a default.
                default: throw new MatchFailureException(@"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 35,
                    14);
            }
        }

        /// <summary>
        /// Label positions are stored as a one-element array holding tag 0–5 (Start, End, Left,
        /// Right, Above, Below, as δLPos maps them). AtAngle is the only case with data and becomes
        /// [6, θ].
        /// </summary>
        internal static CBORObject σLPos(GraphTypes.LPos lPos)
        {
            switch (lPos.Tag)
            {
                case 0: return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(0)});
                case 1: return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(1)});
                case 2: return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(2)});
                case 3: return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(3)});
                case 4: return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(4)});
                case 5: return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(5)});
                case 6:
                    // Only tag 6 is cast to AtAngle to reach θ; the other tags carry no payload.
                    var θ = ((GraphTypes.LPos.AtAngle) lPos).θ;
                    return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(6), CBORObject.FromObject(θ)});
                default: throw new Exception("Match failed");
            }
        }

        /// <summary>
        /// For example, [6, 1.57] decodes to AtAngle 1.57 and [4] gives Above. The angle is read as
        /// a plain double, not as a formula.
        /// </summary>
        internal static GraphTypes.LPos δLPos(CBORObject a)
        {
            var tag = a[0];
            switch (tag.AsInt32())
            {
                case 0: return GraphTypes.LPos.Start;
                case 1: return GraphTypes.LPos.End;
                case 2: return GraphTypes.LPos.Left;
                case 3: return GraphTypes.LPos.Right;
                case 4: return GraphTypes.LPos.Above;
                case 5: return GraphTypes.LPos.Below;
                case 6: return GraphTypes.LPos.NewAtAngle(a[1].AsDouble());
                default: throw new MatchFailureException(
                             @"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 63, 14);
            }
        }

        /// <summary>
        /// A label is an untagged array [formula text, position, offset vector], so its length and
        /// order are fixed.
        /// </summary>
        internal static CBORObject σLabel(GraphTypes.Label l) =>
            CBORObject.FromObject(new CBORObject[] {σFT(l.FT), σLPos(l.LPos), σV2D(l.Offset)});

        /// <summary>
        /// Transformation tags are 0 Rotate [0, angle formula, centre point], 1 Translate [1,
        /// point], 2 Compose [2, list of transformations] and 3 Matrix [3, a00, a01, a10, a11].
        /// Compose encodes each element through σTransformationFn, so nesting recurses.
        /// </summary>
        internal static CBORObject σTransformation(GraphTypes.Transformation t)
        {
            switch (t)
            {
                case GraphTypes.Transformation.Rotate r:
                    var (θ, p) = (r.θ, r.Center);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(0), σFormula(θ), σP(p)});
                case GraphTypes.Transformation.Translate tr:
                    // Reuses the p declared in the Rotate case. C# switch sections share one
                    // scope, so a later case cannot declare p again.
                    p = tr.Item;
                    return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(1), σP(p)});
                case GraphTypes.Transformation.Compose co:
                    var ls = co.Item;
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(2), σFromList(σTransformationFn, ls)});
                case GraphTypes.Transformation.Matrix m:
                    // The matrix entries are written row by row: 00, 01, then 10, 11.
                    var (a00, a01, a10, a11) = (m.Entry00, m.Entry01, m.Entry10, m.Entry11);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(3), σFormula(a00), σFormula(a01),
                                                         σFormula(a10), σFormula(a11)
                                                     });
                default: throw new Exception("Match failed");
            }
        }

        /// <summary>
        /// Mirrors σTransformation. Compose decodes its list through δTransformationFn, so
        /// compositions nested to any depth come back with the same structure.
        /// </summary>
        internal static GraphTypes.Transformation δTransformation(CBORObject a)
        {
            var tag = a[0];
            switch (tag.AsInt32())
            {
                case 0: return GraphTypes.Transformation.NewRotate(δFormula(a[1]), δP(a[2]));
                case 1: return GraphTypes.Transformation.NewTranslate(δP(a[1]));
                case 2: return GraphTypes.Transformation.NewCompose(δToList(δTransformationFn, a[1]));
                case 3:
                    return GraphTypes.Transformation.NewMatrix(δFormula(a[1]), δFormula(a[2]), δFormula(a[3]),
                        δFormula(a[4]));
                default: throw new MatchFailureException(
                             @"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 101, 14);
            }
        }

        /// <summary>
        /// Shape tags are 0 Circle [centre, radius], 1 Ellipse [point, a, b, rotation], 2 Polygon
        /// [list of points], 3 PolygonFa [point, index char, n], 4 HalfPlane [p1, p2] and 5 Point
        /// [point, size]. In every case except Polygon, the first field after the tag is a point.
        /// </summary>
        internal static CBORObject σShape(GraphTypes.Shape s)
        {
            switch (s)
            {
                case GraphTypes.Shape.Circle c:
                    // The tuple reads radius before center, but the array writes the centre first.
                    // δShape takes element 1 as the point and element 2 as the radius.
                    var (radius, center) = (c.radius, c.center);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(0), σP(center), σFormula(radius)});
                case GraphTypes.Shape.Ellipse e:
                    var (a, b, rotation, point) = (e.a, e.b, e.rotation, e.point);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(1), σP(point), σFormula(a), σFormula(b),
                                                         σFormula(rotation)
                                                     });
                case GraphTypes.Shape.Polygon po:
                    var points = po.points;
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(2), σFromList(σPFn, points)});
                case GraphTypes.Shape.PolygonFa po:
                    // PolygonFa stores i as a char and n as a formula, in the order [3, point, i,
                    // n].
                    var (n, pointi, i) = (po.n, po.pointi, po.i);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(3), σP(pointi), CBORObject.FromObject((object) i),
                                                         σFormula(n)
                                                     });
                case GraphTypes.Shape.HalfPlane hp:
                    var (p1, p2) = (hp.p1, hp.p2);
                    return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(4), σP(p1), σP(p2)});
                case GraphTypes.Shape.Point pt:
                    var size = pt.size;
                    // The point shape's size is written as a raw number rather than a formula.
                    var p = pt.Item1;
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(5), σP(p), CBORObject.FromObject(size)});
                default: throw new Exception("Match failed");
            }
        }

        /// <summary>
        /// Mirrors σShape by position. The Point case reads its size with AsDouble rather than as a
        /// formula.
        /// </summary>
        internal static GraphTypes.Shape δShape(CBORObject a)
        {
            var tag = a[0];
            switch (tag.AsInt32())
            {
                case 0: return GraphTypes.Shape.NewCircle(δP(a[1]), δFormula(a[2]));
                case 1: return GraphTypes.Shape.NewEllipse(δP(a[1]), δFormula(a[2]), δFormula(a[3]), δFormula(a[4]));
                case 2: return GraphTypes.Shape.NewPolygon(δToList(δPFn, a[1]));
                case 3:
                    // The anchor point is decoded before the index char, matching the order σShape
                    // writes them.
                    var _p = δP(a[1]);
                    tag = a[2];
                    var i = (char) tag.AsInt32();
                    return GraphTypes.Shape.NewPolygonFa(_p, i, δFormula(a[3]));
                case 4: return GraphTypes.Shape.NewHalfPlane(δP(a[1]), δP(a[2]));
                case 5: return GraphTypes.Shape.NewPoint(δP(a[1]), a[2].AsDouble());
                default: throw new MatchFailureException(
                             @"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 133, 14);
            }
        }

        /// <summary>
        /// A draggable point is an untagged five-element array [initial point, drag options, x
        /// drag-with chars, y drag-with chars, optional label]. The char lists go through σFromList
        /// with σChar.
        /// </summary>
        internal static CBORObject σDraggablePoint(GraphTypes.DraggablePoint dp) =>
            CBORObject.FromObject(new CBORObject[]
                                      {
                                          σP(dp.Init), σDragOptions(dp.DragOptions),
                                          σFromList(σChar, dp.XDragWith),
                                          σFromList(σChar, dp.YDragWith),
                                          σOpt(σFTFn, dp.Label)
                                      });

        /// <summary>
        /// Reads the five positions written by σDraggablePoint. Tags 13 and 25 in δG both rely on
        /// this reader.
        /// </summary>
        internal static GraphTypes.DraggablePoint δDraggablePoint(CBORObject a) =>
            new GraphTypes.DraggablePoint(δP(a[0]), δDragOptions(a[1]), δToList(δChar, a[2]),
                δToList(δChar, a[3]), δOpt(δFTFn, a[4]));

        /// <summary>
        /// Histogram dividers use tag 0 Heterogeneous [list of doubles], 1 Uniform [three formulas]
        /// and 2 Infinite [one formula]. Any other tag throws.
        /// </summary>
        internal static GraphTypes.HistogramDividers δHistogramDividers(CBORObject a)
        {
            var tag = a[0];
            switch (tag.AsInt32())
            {
                case 0: return GraphTypes.HistogramDividers.NewHeterogeneous(δToList(δDouble, a[1]));
                case 1:
                    return GraphTypes.HistogramDividers.NewUniform(δFormula(a[1]), δFormula(a[2]), δFormula(a[3]));
                case 2: return GraphTypes.HistogramDividers.NewInfinite(δFormula(a[1]));
                default: throw new MatchFailureException(
                             @"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 169, 14);
            }
        }

        /// <summary>
        /// Encodes a Graph2 node as an array whose element 0 is a case tag from 0 to 28. Every
        /// number in that range is used once, but the tags do not follow the order of the cases
        /// here. Nested graphs in For, ForFromTo, Conditional, Seq and Transform are encoded by
        /// calling σG again, so a tree of any depth becomes nested arrays.
        /// </summary>
        internal static CBORObject σG(GraphTypes.Graph2 g)
        {
            switch (g)
            {
                case GraphTypes.Graph2.Contour c:
                {
                    // A contour stores its equation as the two formulas [7, LHS, RHS]. δG rebuilds
                    // a Formulas.Equation from them.
                    var equation = c.Item;
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(7), σFormula(equation.LHS),
                                                         σFormula(equation.RHS)
                                                     });
                }
                case GraphTypes.Graph2.ѪPlot p:
                {
                    // Plot layout is [0, formula, left limit?, right limit?]. The tuple names r
                    // before l, but the array writes the left limit first.
                    var (r, l, f) = (p.RightLimit, p.LeftLimit, p.Formula);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(0), σFormula(f), σOpt(σFormulaFn, l),
                                                         σOpt(σFormulaFn, r)
                                                     });
                }
                case GraphTypes.Graph2.ѪBetween ѪB:
                {
                    // Between layout is [1, first formula, second formula, left?, right?,
                    // colour?]. The optional colour is gBelowFCol.
                    var (r, l, f1, g1, gBelowFCol) = (ѪB.RightLimit, ѪB.LeftLimit, ѪB.FirstFormula, ѪB.SecondFormula, ѪB.gBelowFCol);
                    return CBORObject.FromObject
                        (new CBORObject[]
                             {
                                 CBORObject.FromObject(1), σFormula(f1), σFormula(g1), σOpt(σFormulaFn, l), σOpt(σFormulaFn, r)
                               , σOpt(σColor, gBelowFCol)
                             });
                }
                case GraphTypes.Graph2.ѪParametric pa:
                {
                    // Parametric layout is [2, point ρ, parameter char, initial, final, fill
                    // flag]. The fill flag is written as a bool and read back with AsBoolean.
                    var (ρ, initial, final, fill, parameter) = (pa.Item1, pa.initial, pa.final, pa.fill, pa.parameter);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(2), σP(ρ), CBORObject.FromObject((object) parameter),
                                                         σFormula(initial), σFormula(final), CBORObject.FromObject(fill)
                                                     });
                }
                case GraphTypes.Graph2.ѪPoint p:
                {
                    // Point layout is [3, point, size, label?]. The size is a plain number and the
                    // optional label goes through σLabelFn.
                    var (_p, size, label) = (p.Item1, p.size, p.label);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(3), σP(_p), CBORObject.FromObject(size), σOpt(σLabelFn, label)});
                }
                case GraphTypes.Graph2.ѪLineGeneral l:
                {
                    // Line layout is [4, p1, p2, p1End, p2End, decoration?, label?]. The two line
                    // ends are enums cast to int, and δG casts them back to LineEnd.
                    var (p1, p2, p1End, p2End, decoration, label1) = (l.p1, l.p2, l.p1End, l.p2End, l.Item5, l.label);
                    return CBORObject.FromObject(new[]
                                                     {
                                                         CBORObject.FromObject(4), σP(p1), σP(p2),
                                                         CBORObject.FromObject((int) p1End),
                                                         CBORObject.FromObject((int) p2End), σOpt(σLineDecorationFn, decoration),
                                                         σOpt(σFTFn, label1)
                                                     });
                }
                case GraphTypes.Graph2.ѪLabelRel lₛ:
                {
                    // Relative label layout is [6, anchor point, label, size]. The absolute label
                    // below uses tag 26 and a Vector2D position instead of a formula point.
                    var (size, p, l1) = (lₛ.size, lₛ.Item1, lₛ.Item2);
                    return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(6), σP(p), σLabel(l1), CBORObject.FromObject(size)});
                }
                case GraphTypes.Graph2.ѪLabelAbs la:
                {
                    var (p1, ft) = (la.Item1, la.Item2);
                    return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(26), σV2D(p1), σFT(ft), CBORObject.FromObject(la.size)});
                }
                case GraphTypes.Graph2.ѪBars ѪB:
                {
                    // Bars layout is [10, variable char, height, nBars, left, width, fat flag,
                    // fill colour?]. The four numeric fields are formulas; the fat flag is a bool.
                    var (varname, height, nBars, left, width, _fat, _fill) =
                        (ѪB.varname, ѪB.height, ѪB.nBars, ѪB.left, ѪB.width, ѪB.fat, ѪB.fill);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(10), CBORObject.FromObject((object) varname),
                                                         σFormula(height), σFormula(nBars), σFormula(left),
                                                         σFormula(width), CBORObject.FromObject(_fat),
                                                         σOpt(σColor, _fill)
                                                     });
                }
                case GraphTypes.Graph2.ContinuousDataBars cdbs:
                {
                    // Both double arrays are mapped element by element with σDouble into CBOR
                    // arrays, giving [11, observations, dividers]. An empty array becomes an empty
                    // CBOR array.
                    var (no, dividers) = (cdbs.numbersOfObbservations, cdbs.dividers);
                    return CBORObject.FromObject(new CBORObject[]
                        {
                            CBORObject.FromObject(11)
                            , CBORObject.FromObject(ImmArray.map(σDouble, no).ToArray())
                            , CBORObject.FromObject(ImmArray.map(σDouble, dividers).ToArray())
                        });
                }
                case GraphTypes.Graph2.ѪDataXY dₛₚ:
                {
                    // Each (x, y) pair becomes a two-element array, giving [12, [[x, y], ...],
                    // lines flag, size]. For example, points (1, 2) and (3, 4) become [[1, 2], [3,
                    // 4]].
                    var (xy, size1, lines) = (dₛₚ.xy, dₛₚ.size, dₛₚ.lines);
                    // Local iterator. The sequence is only walked when ToArray runs in the return
                    // statement below.
                    IEnumerable<CBORObject> seqToCbor(IEnumerable<Tuple<double, double>> ts)
                    {
                        foreach (var t in ts)
                        {
                            yield return CBORObject.FromObject(new[] { CBORObject.FromObject(t.Item1), CBORObject.FromObject(t.Item2) });
                        }
                    }
                    return CBORObject.FromObject(new[]
                                                 {
                                                     CBORObject.FromObject(12),
                                                     CBORObject.FromObject(seqToCbor(xy).ToArray()),
                                                     CBORObject.FromObject(lines),
                                                     CBORObject.FromObject(size1)
                                                 });
                }
                case GraphTypes.Graph2.DraggablePointGeneral d:
                {
                    // Layout is [13, draggable point]; all of the point's data sits in the nested
                    // five-element array.
                    var dp = d.Item;
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(13), σDraggablePoint(dp)});
                }
                case GraphTypes.Graph2.OpenClosedDraggable oc:
                {
                    // Layout is [25, draggable point, toggle variable char, initially-closed
                    // flag]. The draggable point uses the same five-element form as tag 13.
                    var (dp, toggleVar, initClosed) = (oc.Item1, oc.toggleVar, oc.initClosed);
                    return CBORObject.FromObject
                        (new CBORObject[]
                             {CBORObject.FromObject(25), σDraggablePoint(dp), CBORObject.FromObject((object) toggleVar), CBORObject.FromObject(initClosed)});
                }
                case GraphTypes.Graph2.ClickToToggle c:
                {
                    // ClickToToggle stores the variable, its initial value and the clickable
                    // region as a statement: [18, var, init, region]. The shape variant below uses
                    // tag 24 with a shape instead.
                    var (_var1, zone, init) = (c.@var, c.region, c.init);
                    return CBORObject.FromObject
                        (new CBORObject[]
                             {CBORObject.FromObject(18), CBORObject.FromObject((object) _var1), CBORObject.FromObject(init), σStatement(zone)});
                }
                case GraphTypes.Graph2.ClickToToggleShape c:
                {
                    var (var1, shape, init) = (c.@var, c.Item3, c.init);
                    return CBORObject.FromObject
                        (new CBORObject[]
                             {
                                 CBORObject.FromObject(24), CBORObject.FromObject((object) var1),
                                 CBORObject.FromObject(init), σShape(shape)
                             });
                }
                case GraphTypes.Graph2.ѪAngle a:
                {
                    // Angle layout is [14, first point, vertex, second point, radius, label?]. The
                    // tuple names do not follow the array order, so check the array when changing
                    // either.
                    var (radius, q, pNode, oNode, label3) = (a.radius, a.SecondPoint, a.FirstPoint, a.Vertex, a.label);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(14), σP(pNode), σP(oNode), σP(q), σFormula(radius), σOpt(σFTFn, label3)
                                                     });
                }
                case GraphTypes.Graph2.RightAngle ra:
                {
                    // Right-angle layout is [15, origin, target, length], with the origin written
                    // before the target.
                    var (pNode, oNode, length) = (ra.Target, ra.Origin, ra.length);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(15), σP(oNode), σP(pNode), σFormula(length)});
                }
                case GraphTypes.Graph2.FixedBars fb:
                {
                    // FixedBars layout is [16, array of (value, height) pairs, width]. Each pair
                    // goes through σDoublePair and the width is a plain number.
                    var (width1, vh) = (fb.width, fb.valuesAndHeights);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(16),
                                                         σFromArray(σDoublePair, vh), CBORObject.FromObject(width1)
                                                     });
                }
                case GraphTypes.Graph2.For f:
                {
                    // For layout is [17, variable char, count formula n, body graph]. The body is
                    // one Graph2, encoded recursively.
                    var (v, n, list) = (f.@var, f.n, f.Item3);
                    return CBORObject.FromObject(new CBORObject[]
                        {CBORObject.FromObject(17), CBORObject.FromObject((object) v), σFormula(n), σG(list)});
                }
                case GraphTypes.Graph2.ForFromTo f:
                {
                    // ForFromTo layout is [8, variable, from, step, goesTo, body]. The three
                    // bounds are formulas and the body is encoded recursively.
                    var (var0, start, step, goesTo, list) = (f.@var, f.from, f.step, f.goesTo, f.Item5);
                    return CBORObject.FromObject
                        (new CBORObject[]
                             {
                                 CBORObject.FromObject(8), CBORObject.FromObject((object) var0), σFormula(start),
                                 σFormula(step), σFormula(goesTo), σG(list)
                             });
                }
                case GraphTypes.Graph2.Conditional cond:
                {
                    // Conditional layout is [19, [[statement, graph], ...], else graph]. Each
                    // branch pairs a condition with its graph, and the else graph is always
                    // present.
                    var (ilg, elseG) = (cond.Item1, cond.elseG);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(19),
                                                         σFromList(FSharpFunc<Tuple<Formulas.Statement, GraphTypes.Graph2>, CBORObject>.FromConverter(
                                                                       x => CBORObject.FromObject(new CBORObject[]
                                                                                                  {
                                                                                                      σStatement(x.Item1), σG(x.Item2)
                                                                                                  })),
                                                             ilg), σG(elseG)
                                                     });
                }
                case GraphTypes.Graph2.ArcOrSector ch:
                {
                    // Arc-or-sector layout is [20, centre, θ0, θ1, radius, fill flag]. The two
                    // angles and the radius are formulas.
                    var (_p1, theta, theta1, radius1, fill1) = (ch.Center, ch.θ0, ch.θ1, ch.Radius, ch.fill);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(20),
                                                         σP(_p1), σFormula(theta), σFormula(theta1),
                                                         σFormula(radius1), CBORObject.FromObject(fill1)
                                                     });
                }
                case GraphTypes.Graph2.PieChart pie:
                {
                    // Pie chart layout is [21, [[value formula, ARGB int], ...], origin, radius].
                    // Slice colours are written inline with ToArgb rather than through σColor,
                    // which yields the same integer.
                    var (slices, origin, radius) = (pie.Item1, pie.origin, pie.radius);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {
                                                         CBORObject.FromObject(21),
                                                         σFromList(FSharpFunc<Tuple<Formulas.Formula, System.Drawing.Color>, CBORObject>.FromConverter(
                                                                       t => CBORObject.FromObject(new CBORObject[]
                                                                                                  {
                                                                                                      σFormula(t.Item1),
                                                                                                      CBORObject.FromObject(t.Item2.ToArgb())
                                                                                                  })),
                                                             slices), σP(origin), σFormula(radius)
                                                     });
                }
                case GraphTypes.Graph2.Seq s:
                {
                    // Seq layout is [22, list of graphs], with each element encoded through σGFn.
                    var gs = s.Item;
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(22), σFromList(σGFn, gs)});
                }
                case GraphTypes.Graph2.Transform tr:
                {
                    // Transform layout is [23, transformation, graph]. The transformation is
                    // encoded before the graph it applies to.
                    var (tsn, gg) = (tr.Item1, tr.Item2);
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(23), σTransformation(tsn), σG(gg)});
                }
                case GraphTypes.Graph2.Shape sh:
                {
                    // Shape layout is [5, shape, fill flag], with the shape in its own tagged
                    // array from σShape.
                    var (shape, fill) = (sh.Item1, sh.fill);
                    return CBORObject.FromObject
                        (new CBORObject[] {CBORObject.FromObject(5), σShape(shape), CBORObject.FromObject(fill)});
                }
                case GraphTypes.Graph2.Segments se:
                {
                    // Segments layout is [9, list of points], each point encoded through σPFn.
                    var l2 = se.Item;
                    return CBORObject.FromObject(new CBORObject[]
                                                     {CBORObject.FromObject(9), σFromList(σPFn, l2)});
                }
                case GraphTypes.Graph2.DiscreteHistogram dh:
                {
                    // The discrete histogram is written as four elements: [27, data, fill colour?,
                    // probability-scale flag]. δG also accepts a three-element form with no colour
                    // slot.
                    var (data, w, _fill) = (dh.data, dh.probabilityScale, dh.fill);
                    return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(27), σUnivariateDataF(data), σOpt(σColor, _fill), CBORObject.FromObject(w)});
                }
                case GraphTypes.Graph2.ContinuousHistogram ch:
                {
                    // Continuous histogram layout is [28, data, dividers, fill colour?,
                    // probability-scale flag].
                    var (data, w, divs, _fill) = (ch.data, ch.probabilityScale, ch.dividers, ch.fill);
                    return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(28), σUnivariateDataF(data), σHistogramDividers(divs), σOpt(σColor, _fill), CBORObject.FromObject(w)});
                }
                default: throw new MatchFailureException(@"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 268, 14);
            }
        }

        /// <summary>
        /// Decodes by the tag in element 0 and reads fields by fixed index. A missing element or an
        /// element of the wrong CBOR type makes the call throw, and an unknown tag raises
        /// MatchFailureException. Tags 8, 17, 19, 22 and 23 call δG again for their nested graphs.
        /// </summary>
        internal static GraphTypes.Graph2 δG(CBORObject a)
        {
            var tag = a[0];
            switch (tag.AsInt32())
            {
                case 0: return GraphTypes.Graph2.NewѪPlot(δFormula(a[1]), δOpt(δFormulaFn, a[2]), δOpt(δFormulaFn, a[3]));
                case 1:
                    return GraphTypes.Graph2.NewѪBetween(δFormula(a[1]), δFormula(a[2]), δOpt(δFormulaFn, a[3]),
                        δOpt(δFormulaFn, a[4]), δOpt(δColor, a[5]));
                case 2:
                    // Reads the point, then narrows element 2 to the parameter char. The remaining
                    // elements are initial, final and the fill flag.
                    var p = δP(a[1]);
                    tag = a[2];
                    var param = (char) tag.AsInt32();
                    return GraphTypes.Graph2.NewѪParametric(p, param, δFormula(a[3]), δFormula(a[4]), a[5].AsBoolean());
                case 3: return GraphTypes.Graph2.NewѪPoint(δP(a[1]), a[2].AsDouble(), δOpt(δLabelFn, a[3]));
                case 4:
                    var p1 = δP(a[1]);
                    var p2 = δP(a[2]);
                    tag = a[3];
                    // The line ends come back as ints and are cast to GraphTypes.LineEnd, matching
                    // the int cast in σG.
                    var p1End = tag.AsInt32();
                    tag = a[4];
                    var p2End = tag.AsInt32();
                    return GraphTypes.Graph2.NewѪLineGeneral(p1, p2, (GraphTypes.LineEnd)p1End, (GraphTypes.LineEnd)p2End, δOpt(δLineDecorationFn, a[5]), δOpt(δFTFn, a[6]));
                case 5: return GraphTypes.Graph2.NewShape(δShape(a[1]), a[2].AsBoolean());
                case 6: return GraphTypes.Graph2.NewѪLabelRel(δP(a[1]), δLabel(a[2]), a[3].AsDouble());
                case 7:
                    return GraphTypes.Graph2.NewContour(new Formulas.Equation(δFormula(a[1]), δFormula(a[2])));
                case 8:
                    tag = a[1];
                    return GraphTypes.Graph2.NewForFromTo((char)tag.AsInt32(), δFormula(a[2]), δFormula(a[3]), δFormula(a[4]), δG(a[5]));
                case 9:
                    return GraphTypes.Graph2.NewSegments(δToList(δPFn, a[1]));
                case 10:
                    tag = a[1];
                    return GraphTypes.Graph2.NewѪBars((char) tag.AsInt32(),
                        δFormula(a[2]), δFormula(a[3]), δFormula(a[4]), δFormula(a[5]), a[6].AsBoolean(),
                        δOpt(δColor, a[7]));
                case 11:
                    tag = a[1];
                    // For each of the two arrays, the elements are taken through Values, copied
                    // into an ImmutableArray and mapped with δDouble.
                    return GraphTypes.Graph2.NewContinuousDataBars
                        (ImmArray.map(δDouble, tag.Values.ToArray().ToImmutableArray())
                        , ImmArray.map(δDouble, a[2].Values.ToArray().ToImmutableArray()));
                case 12:
                    tag = a[1];
                    // Element 1 holds the pairs, each decoded with δDoublePair. Element 2 is the
                    // lines flag and element 3 the size, mirroring σG.
                    return GraphTypes.Graph2.NewѪDataXY(ImmArray.map(
                        δDoublePair,
                        tag.Values.ToImmutableArray()), a[2].AsBoolean(), a[3].AsDouble());
                case 13:
                    return GraphTypes.Graph2.NewDraggablePointGeneral(δDraggablePoint(a[1]));
                case 14:
                    return GraphTypes.Graph2.NewѪAngle(δP(a[1]), δP(a[2]), δP(a[3]), δFormula(a[4]), δOpt(δFTFn, a[5]));
                case 15:
                    return GraphTypes.Graph2.NewRightAngle(δP(a[1]), δP(a[2]), δFormula(a[3]));
                case 16:
                    return GraphTypes.Graph2.NewFixedBars(δToArray(δDoublePair, a[1]), a[2].AsDouble());
                case 17:
                    tag = a[1];
                    // Element 2 is the count formula and element 3 the body, which is decoded
                    // recursively.
                    return GraphTypes.Graph2.NewFor((char)tag.AsInt32(),
                        δFormula(a[2]), δG(a[3]));
                case 18:
                    tag = a[1];
                    return GraphTypes.Graph2.NewClickToToggle((char)tag.AsInt32(), a[2].AsBoolean(), δStatement(a[3]));
case 19:
                    // Each branch is a two-element array decoded into a (statement, graph) tuple.
                    // The else graph follows in element 2.
                    return GraphTypes.Graph2.NewConditional(δToList(FSharpFunc<CBORObject, Tuple<Formulas.Statement, GraphTypes.Graph2>>.FromConverter(
                            inner => new Tuple<Formulas.Statement, GraphTypes.Graph2>(δStatement(inner[0]), δG(inner[1]))), a[1]),
                        δG(a[2]));
                case 20:
                    return GraphTypes.Graph2.NewArcOrSector(δP(a[1]), δFormula(a[2]),
                        δFormula(a[3]), δFormula(a[4]), a[5].AsBoolean());
                case 21:
                    // Slice colours are read back as ARGB integers with Color.FromArgb, reversing
                    // the ToArgb in σG.
                    return GraphTypes.Graph2.NewPieChart(δToList(FSharpFunc<CBORObject, Tuple<Formulas.Formula, System.Drawing.Color>>.FromConverter(inner =>
                        {
                            var formula = δFormula(inner[0]);
                            var innerVariable = inner[1];
                            return new Tuple<Formulas.Formula, System.Drawing.Color>(formula, System.Drawing.Color.FromArgb(innerVariable.AsInt32()));
                        }), a[1])
                    , δP(a[2]), δFormula(a[3]));
                case 22: return GraphTypes.Graph2.NewSeq(δToList(δGFn, a[1]));
                case 23: return GraphTypes.Graph2.NewTransform(δTransformation(a[1]), δG(a[2]));
                case 24:
tag = a[1];
                    return GraphTypes.Graph2.NewClickToToggleShape((char)tag.AsInt32(), a[2].AsBoolean(), δShape(a[3]));
                case 25:
// The draggable point in element 1 is read with the same five-position reader used for tag 13. The
// toggle char and closed flag follow.
var dp = δDraggablePoint(a[1]);
                tag = a[2];
                    return GraphTypes.Graph2.NewOpenClosedDraggable(dp, (char)tag.AsInt32(), a[3].AsBoolean());
                // Element 1 holds the vector position written by σV2D. It is followed by the
                // formula text and the size.
                case 26: return GraphTypes.Graph2.NewѪLabelAbs(δV2D(a[1]), δFT(a[2]), a[3].AsDouble());
                // With exactly three elements, the fill colour is absent (null, which is F#'s None
                // for an option) and element 2 is the flag. Otherwise the colour is element 2 and
                // the flag is element 3. For example, [27, d, true] gives no colour and flag true.
                case 27: return a.Count == 3 ? GraphTypes.Graph2.NewDiscreteHistogram(δUnivariateDataF(a[1]), null, a[2].AsBoolean()) : GraphTypes.Graph2.NewDiscreteHistogram(δUnivariateDataF(a[1]), δOpt(δColor, a[2]), a[3].AsBoolean());
                case 28: return GraphTypes.Graph2.NewContinuousHistogram(δUnivariateDataF(a[1]), δHistogramDividers(a[2]), δOpt(δColor, a[3]), a[4].AsBoolean());
                default: throw new MatchFailureException(
                             @"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 268, 14);
            }
        }

        /// <summary>
        /// Appearance is [0] for Always, [1, index] for From and [2, [indexes...]] for At. The tag
        /// is computed first, and a value that is neither From nor At falls to the default branch,
        /// producing [0].
        /// </summary>
        internal static CBORObject σGAppear(GraphTypes.GAppear ga)
        {
            var tag = CBORObject.FromObject(ga is GraphTypes.GAppear.From ? 1
                                            : ga is GraphTypes.GAppear.At ? 2 : 0);
            switch (ga)
            {
                case GraphTypes.GAppear.At a:
                    var indexes = a.Item;
                    return CBORObject.FromObject(new[]
                                                     {tag, σFromList(σInt, indexes)});
                case GraphTypes.GAppear.From f:
                    var index = f.Item;
                    return CBORObject.FromObject(new[] {tag, CBORObject.FromObject(index)});
                default: return CBORObject.FromObject(new[] {tag});
            }
        }

        /// <summary>
        /// For example, [1, 3] decodes to From 3 and [2, [0, 2]] to At with indexes 0 and 2.
        /// </summary>
        internal static GraphTypes.GAppear δGAppear(CBORObject a)
        {
            var tag = a[0];
            switch (tag.AsInt32())
            {
                case 0: return GraphTypes.GAppear.Always;
                case 1: return GraphTypes.GAppear.NewFrom(a[1].AsInt32());
                case 2: return GraphTypes.GAppear.NewAt(δToList(δInt, a[1]));
                default: throw new MatchFailureException(
                             @"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 356, 14);
            }
        }

        /// <summary>
        /// Axis numbering uses 0 Adaptive, 1 Hidden and 2 Fixed, with the formula in element 1. Any
        /// other tag throws.
        /// </summary>
        internal static GraphTypes.AxisNums δAxisNums(CBORObject a)
        {
            var tag = a[0];
            switch (tag.AsInt32())
            {
                case 0: return GraphTypes.AxisNums.Adaptive;
                case 1: return GraphTypes.AxisNums.Hidden;
                case 2: return GraphTypes.AxisNums.NewFixed(δFormula(a[1]));
                default: throw new MatchFailureException(
                             @"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 372, 14);
            }
        }

        /// <summary>
        /// Uses the same tag scheme as δAxisNums: 0 Adaptive, 1 Hidden, 2 Fixed spacing formula.
        /// </summary>
        internal static GraphTypes.GridSep δGridSep(CBORObject a)
        {
            var tag = a[0];
            switch (tag.AsInt32())
            {
                case 0: return GraphTypes.GridSep.Adaptive;
                case 1: return GraphTypes.GridSep.Hidden;
                case 2: return GraphTypes.GridSep.NewFixed(δFormula(a[1]));
                default: throw new MatchFailureException(
                             @"D:\a\1\s\Models\Serialization\SerializationGraphics.fs", 383, 14);
            }
        }

        /// <summary>
        /// Axis settings are an untagged eight-element array [min, max, variable?, axis-in-graph,
        /// numbering, TeX label?, grid spacing, unit?]. δAxisSettings reads these positions.
        /// </summary>
        internal static CBORObject σAxisSettings(GraphTypes.AxisSettings a)
        {
            return CBORObject.FromObject(new CBORObject[]
                                             {
                                                 σFormula(a.Min), σFormula(a.Max), σOpt(σChar, a.Var),
                                                 CBORObject.FromObject(a.AxisInGraph), σAxisNums(a.AxisNums),
                                                 σOpt(σString, a.LabelTex), σGridSep(a.GridSep), σOpt(σUnitsFn, a.Unit)
                                             });
        }

        /// <summary>
        /// Elements 3, 4 and 6 are always wrapped in Some, so the decoded settings always have
        /// those three options set.
        /// </summary>
        internal static GraphTypes.AxisSettings δAxisSettings(CBORObject a) =>
            new GraphTypes.AxisSettings(
                δFormula(a[0]), δFormula(a[1]), δOpt(δChar, a[2]),
                FSharpOption<bool>.Some(a[3].AsBoolean()),
                FSharpOption<GraphTypes.AxisNums>.Some(δAxisNums(a[4])), δOpt(δString, a[5]),
                FSharpOption<GraphTypes.GridSep>.Some(δGridSep(a[6])), δOpt(δUnitsFn, a[7]));

        /// <summary>
        /// A bounding box is [x-axis settings, y-axis settings, background, axis colour, grid
        /// colour], with the colours as ARGB integers.
        /// </summary>
        internal static CBORObject σBoundingBox(GraphTypes.BoundingBox bb) =>
            CBORObject.FromObject(new CBORObject[]
                {
                    σAxisSettings(bb.XAxisSettings), σAxisSettings(bb.YAxisSettings),
                    CBORObject.FromObject(bb.BackgroundCol.ToArgb()), CBORObject.FromObject(bb.AxisCol.ToArgb()),
                    CBORObject.FromObject(bb.GridCol.ToArgb())
                });

        /// <summary>
        /// Tries the five-element layout written by σBoundingBox first. If any step there throws,
        /// the catch block reads a flat layout of at least twenty elements instead. On both paths
        /// the three colours are wrapped in Some.
        /// </summary>
        internal static GraphTypes.BoundingBox δBoundingBox(CBORObject a)
        {
            try
            {
                var yA = δAxisSettings(a[0]);
                var xA = δAxisSettings(a[1]);
                var cb = a[2];
                var bg = FSharpOption<System.Drawing.Color>.Some(System.Drawing.Color.FromArgb(cb.AsInt32()));
                cb = a[3];
                var ac = FSharpOption<System.Drawing.Color>.Some(System.Drawing.Color.FromArgb(cb.AsInt32()));
                cb = a[4];
                var gc = FSharpOption<System.Drawing.Color>.Some(System.Drawing.Color.FromArgb(cb.AsInt32()));
                return new GraphTypes.BoundingBox(yA, xA, bg, ac, gc);
            }
            catch (Exception)
            {
                // The flat layout is: 0–3 x min, x max, y min, y max; 4–5 the variable chars; 6
                // background; 7–8 axis-in-graph flags; 9 grid flag; 10–11 number flags; 12–13 TeX
                // labels; 14–15 grid spacings; 16–17 units; 18 axis colour; 19 grid colour.
                var ndig = a[9].AsBoolean();
                var xmin = δFormula(a[0]);
                var xmax = δFormula(a[1]);
                var cb = a[4];
                FSharpOption<char> xVariable = FSharpOption<char>.Some((char) cb.AsInt32());
                var xT = FSharpOption<bool>.Some(a[7].AsBoolean());
                // True gives Adaptive numbering and false gives Hidden; the flat form cannot
                // express Fixed numbering.
                var naxesx = FSharpOption<GraphTypes.AxisNums>.Some(a[10].AsBoolean() ? GraphTypes.AxisNums.Adaptive : GraphTypes.AxisNums.Hidden);
                var xLaT = FSharpOption<string>.Some(a[12].AsString());
                // When the grid flag in element 9 is true, the spacing is the double in element 14
                // passed to Formulas.Formula.Fl. Otherwise the grid is Hidden and element 14 is
                // not read. For example, a flag of true and a[14] = 0.5 gives Fixed(Fl 0.5).
                var xgrid = FSharpOption<GraphTypes.GridSep>.Some(ndig ? GraphTypes.GridSep.NewFixed(Formulas.Formula.Fl(a[14].AsDouble())) :GraphTypes.GridSep.Hidden);
                GraphTypes.AxisSettings XAxisSettings = new GraphTypes.AxisSettings(xmin, xmax, xVariable, xT
                                                    , naxesx, xLaT, xgrid, δOpt(δUnitsFn, a[16]));
                var ymin = δFormula(a[2]);
                var ymax = δFormula(a[3]);
                cb = a[5];
                FSharpOption<char> yVariable = FSharpOption<char>.Some((char) cb.AsInt32());
                var yT = FSharpOption<bool>.Some(a[8].AsBoolean());
                var naxesy = FSharpOption<GraphTypes.AxisNums>.Some(a[11].AsBoolean() ? GraphTypes.AxisNums.Adaptive : GraphTypes.AxisNums.Hidden);
                var yLaT = FSharpOption<string>.Some(a[13].AsString());
                // Applies the same rule to the y grid, using element 15 and the shared flag in
                // element 9.
                var ygrid = FSharpOption<GraphTypes.GridSep>.Some(ndig ? GraphTypes.GridSep.NewFixed(Formulas.Formula.Fl(a[15].AsDouble())) : GraphTypes.GridSep.Hidden);
                GraphTypes.AxisSettings YAxisSettings = new GraphTypes.AxisSettings(ymin, ymax, yVariable, yT
                                                    , naxesy, yLaT, ygrid, δOpt(δUnitsFn, a[17]));
                cb = a[6];
                var bg = FSharpOption<System.Drawing.Color>.Some(System.Drawing.Color.FromArgb(cb.AsInt32()));
                cb = a[18];
                var ac = FSharpOption<System.Drawing.Color>.Some(System.Drawing.Color.FromArgb(cb.AsInt32()));
                cb = a[19];
                var gc = FSharpOption<System.Drawing.Color>.Some(System.Drawing.Color.FromArgb(cb.AsInt32()));
                // The settings built from the flat fields go to the constructor x first, then y,
                // followed by the three colours.
                return new GraphTypes.BoundingBox(XAxisSettings, YAxisSettings, bg, ac, gc);
            }
        }

        /// <summary>
        /// A style is [colour?, line style?, line weight?]. The two enums are stored as their int
        /// values inside the optional wrappers.
        /// </summary>
        internal static CBORObject σGStyle(GraphTypes.GStyle s)
        {
            return CBORObject.FromObject(new[]
                                             {
                                                 σOpt(σColor, s.Color),
                                                 σOpt(FSharpFunc<GraphTypes.LineStyle, CBORObject>.FromConverter(cb => CBORObject.FromObject((int) cb)), s.LineStyle),
                                                 σOpt(FSharpFunc<GraphTypes.LineWeight, CBORObject>.FromConverter(cb => CBORObject.FromObject((int) cb)), s.LineWeight)
                                             });
        }

        /// <summary>
        /// Reverses σGStyle by position, casting the ints back to LineStyle and LineWeight.
        /// </summary>
        internal static GraphTypes.GStyle δGStyle(CBORObject a)
        {
            return new GraphTypes.GStyle(δOpt(δColor, a[0]),
                δOpt(FSharpFunc<CBORObject, GraphTypes.LineStyle>.FromConverter(v => (GraphTypes.LineStyle) v.AsInt32()), a[1]),
                δOpt(FSharpFunc<CBORObject, GraphTypes.LineWeight>.FromConverter(v => (GraphTypes.LineWeight) v.AsInt32()), a[2]));
        }

        /// <summary>
        /// The top-level graph is [[[graph, style, appearance], ...], bounding box, width, height,
        /// caption?]. Each drawn item keeps its own style and appearance rule beside its σG
        /// encoding, and the width and height are formulas.
        /// </summary>
        internal static CBORObject σGraph(Graph g)
        {
            return CBORObject.FromObject(new CBORObject[]
                {
                    σFromSeq(FSharpFunc<Tuple<GraphTypes.Graph2, GraphTypes.GStyle, GraphTypes.GAppear>, CBORObject>.FromConverter(
                                 t => CBORObject.FromObject(new CBORObject[] {σG(t.Item1), σGStyle(t.Item2), σGAppear(t.Item3)})),
                             g.GraphsAppearing), σBoundingBox(g.BB),
                    σFormula(g.WidthF), σFormula(g.HeightF), σOpt(σFTFn, g.Caption)
                });
        }
    }
}
