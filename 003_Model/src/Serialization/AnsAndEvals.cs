/*
 * Converts question-part answers (QPAns) to and from CBOR arrays. Element 0 of each array is an
 * integer tag from QPAnsEnum, and the rest hold the variant's payload. σQpAns picks the tag by
 * matching on the variant and passes each payload to helpers in Core and Mathematics, using the
 * small FSharpFunc classes below as per-item converters. δQpAns reads the tag back and calls the
 * matching helpers with the paired reader classes. The two methods must agree on tags and element
 * positions, and δQpAns also accepts shorter Coords and Intervals arrays and a Mat tag that σQpAns
 * never writes.
 */
using System;
using EduTypes;
using Formulas;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using Questions;

namespace Serialization
{
    public static partial class AnsAndEvals
    {
        /// <summary>
        /// Tag stored as element 0 of every answer array. The numbers, not the names, are what gets
        /// written, so renumbering a member makes δQpAns read earlier output as a different
        /// variant. Values 1, 2, 7 and 8 are not defined, and a cast of one of them in δQpAns
        /// reaches its throwing default.
        /// </summary>
        internal enum QPAnsEnum
        {
            GiveUp = 0,
            Choice = 3,
            Choices = 4,
            Order = 5,
            Coords = 6,
            FaList = 9,
            Map = 10,
            Mat = 11,
            MatFormulas = 12,
            Str = 13,
            Intervals = 14,
            Fl = 15,
            Int = 16,
            Fa = 17,
            Equation = 18,
            Ratio = 19,
            MatFl = 20,
            FlList = 21,
            Complex = 22,
            ComplexList = 23,
            ListCoordsFl = 24,
            ListCoordsFa = 25,
            ListMatFl = 26,
            ListMatFa = 27,
        }

        /// <summary>
        /// Returns a CBOR array of the form [tag, payload...], whose length depends on the variant:
        /// Choice and Coords give three elements, Str gives two and GiveUp gives one. Each case
        /// must put its elements at the positions δQpAns reads them from.
        /// </summary>
        public static CBORObject σQpAns(QPAns p)
        {
            switch (p)
            {
                // Choice is written as [3, index, optional formula]. Core.σOpt receives the
                // optional formula with its converter, and δQpAns reads it back with Core.δOpt at
                // a[2].
                case QPAns.Choice choice:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Choice),
                        CBORObject.FromObject(choice.Item1),
                        Core.σOpt(OptionalFormulaEncoder.Instance, choice.Item2)
                    });
                // Choices keeps one boolean per option in array order, and BoolDecoder reads them
                // back into an array of the same length.
                case QPAns.Choices choices:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Choices),
                        Core.σFromArray(BoolEncoder.Instance, choices.Item)
                    });
                // Each order entry is an (int, optional nested answer) pair, so this case recurses
                // into σQpAns through OrderItemEncoder and QPAnsEncoder.
                case QPAns.Order order:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Order),
                        Core.σFromArray(OrderItemEncoder.Instance, order.Item)
                    });
                // Matrix answers go through Core.σArray2D, which receives the cell converter and
                // the whole 2D array; δQpAns reads them back with Core.δArray2D.
                case QPAns.MatFl matFl:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.MatFl),
                        Core.σArray2D(FloatCellEncoder.Instance, matFl.Item)
                    });
                case QPAns.MatFormulas matFormulas:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.MatFormulas),
                        Core.σArray2D(FormulaCellEncoder.Instance, matFormulas.Item)
                    });
                // Coords writes the same list twice: a[1] holds only each value's Number and a[2]
                // holds the full FloatProperties. δQpAns reads a[2] whenever the array has more
                // than two elements, so a[1] only matters for two-element arrays.
                case QPAns.Coords coords:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Coords),
                        Core.σFromList(FloatNumberEncoder.Instance, coords.Item),
                        Core.σFromList(FloatPropertiesEncoder.Instance, coords.Item)
                    });
                // Each map entry becomes a [char, double] pair through CharDoubleEncoder; δQpAns
                // reads the whole row back with Core.δToImmArray.
                case QPAns.Map map:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Map),
                        Core.σFromRow<(char, double)>(CharDoubleEncoder.Instance, map.Item)
                    });
                case QPAns.Fa fa:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Fa),
                        Mathematics.σFormula(fa.Item)
                    });
                case QPAns.FaList faList:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.FaList),
                        Core.σFromList(FormulaListItemEncoder.Instance, faList.Item)
                    });
                // Each list element is either a FloatProperties or a Formula.
                // FloatOrFormulaChoiceEncoder passes both converters, together with the element,
                // to Core.σChoice.
                case QPAns.FlList flList:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.FlList),
                        Core.σFromList(new FloatOrFormulaChoiceEncoder(FloatItemEncoder.Instance, FormulaChoiceEncoder.Instance), flList.Item)
                    });
                // Ratio puts its two formulas side by side at a[1] and a[2], unlike Equation,
                // which nests its pair in a single element.
                case QPAns.Ratio ratio:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Ratio),
                        Mathematics.σFormula(ratio.Item1),
                        Mathematics.σFormula(ratio.Item2)
                    });
                case QPAns.Str str:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Str),
                        CBORObject.FromObject(str.Item)
                    });
                case QPAns.Int i:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Int),
                        CBORObject.FromObject(i.Item)
                    });
                // A single float answer keeps its full FloatProperties, not just its Number as the
                // a[1] list of Coords does.
                case QPAns.Fl fl:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Fl),
                        Mathematics.σFloatProperties(fl.Item)
                    });
                // Equation wraps LHS and RHS in one inner array, so the answer array has only two
                // elements. δQpAns hands a[1] to δEquation, which has to read this inner pair.
                case QPAns.Equation equation:
                    CBORObject sides = CBORObject.FromObject(new[]
                    {
                        Mathematics.σFormula(equation.Item.LHS),
                        Mathematics.σFormula(equation.Item.RHS)
                    });
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Equation),
                        sides
                    });
                // Intervals always writes three elements: the interval list and the display type.
                // When δQpAns meets a two-element array, it uses the Interval display type in
                // place of the missing one.
                case QPAns.Intervals intervals:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Intervals),
                        Core.σFromList(IntervalEncoder.Instance, intervals.Item1),
                        Mathematics.σRangeDisplayType(intervals.displayType)
                    });
                // A single complex number goes through Core.σComplex, while ComplexList applies
                // the same helper per item through ComplexEncoder.
                case QPAns.Complex complex:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.Complex),
                        Core.σComplex(complex.Item)
                    });
                case QPAns.ComplexList complexList:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.ComplexList),
                        Core.σFromList(ComplexEncoder.Instance, complexList.Item)
                    });
                // The list-of-lists and list-of-matrices variants build a fresh outer converter
                // each call, wrapping a shared singleton that handles the inner cells.
                case QPAns.ListCoordsFl listCoordsFl:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.ListCoordsFl),
                        Core.σFromList(new FloatListEncoder(FloatPropertiesListEncoder.Instance), listCoordsFl.Item)
                    });
                case QPAns.ListCoordsFa listCoordsFa:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.ListCoordsFa),
                        Core.σFromList(new FormulaListEncoder(FormulaEncoder.Instance), listCoordsFa.Item)
                    });
                case QPAns.ListMatFl listMatFl:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.ListMatFl),
                        Core.σFromList(new FloatMatrixEncoder(FloatMatrixCellEncoder.Instance), listMatFl.Item)
                    });
                case QPAns.ListMatFa listMatFa:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.ListMatFa),
                        Core.σFromList(new FormulaMatrixEncoder(FormulaMatrixCellEncoder.Instance), listMatFa.Item)
                    });
                // Any variant not matched above, GiveUp included, is written as the one-element
                // array [0], and δQpAns reads tag 0 back as GiveUp. A new QPAns variant therefore
                // needs its own case here to survive the round trip.
                default:
                    return CBORObject.FromObject(new[]
                    {
                        CBORObject.FromObject((int)QPAnsEnum.GiveUp)
                    });
            }
        }

        /// <summary>
        /// Reads the tag from a[0] and rebuilds the variant from the elements after it, using the
        /// reader classes below for items. The cast to QPAnsEnum accepts any int, so an undefined
        /// tag such as 7 reaches the default branch.
        /// </summary>
        public static QPAns δQpAns(CBORObject a)
        {
            QPAnsEnum t = (QPAnsEnum)a[0].AsInt32();
            switch (t)
            {
                case QPAnsEnum.GiveUp:
                    return QPAns.GiveUp;
                case QPAnsEnum.Choice:
                    // a[1] is the chosen index and a[2] the optional formula, matching the three
                    // elements that σQpAns writes for Choice.
                    return QPAns.NewChoice(a[1].AsInt32(), Core.δOpt(OptionalFormulaDecoder.Instance, a[2]));
                case QPAnsEnum.Choices:
                    return QPAns.NewChoices(Core.δToArray(BoolDecoder.Instance, a[1]));
                case QPAnsEnum.Order:
                    return QPAns.NewOrder(Core.δToArray(OrderItemDecoder.Instance, a[1]));
                // A two-element Coords array carries only bare numbers at a[1], which
                // RoundedFloatDecoder turns into FloatProperties with DP(3) precision. Longer
                // arrays are read from the full properties at a[2], and a[1] is ignored.
                case QPAnsEnum.Coords:
                    if (a.Count == 2)
                    {
                        return QPAns.NewCoords(Core.δToList(RoundedFloatDecoder.Instance, a[1]));
                    }
                    return QPAns.NewCoords(Core.δToList(CoordFloatDecoder.Instance, a[2]));
                case QPAnsEnum.FaList:
                    return QPAns.NewFaList(Core.δToList(FormulaDecoder.Instance, a[1]));
                case QPAnsEnum.Map:
                    return QPAns.NewMap(Core.δToImmArray(CharDoubleDecoder.Instance, a[1]));
                // Tag 11 holds a matrix of plain numbers. Each cell is read as a double, truncated
                // to an int and wrapped as Formula.Int, and the result is returned as a
                // MatFormulas answer. For example, cells 2.0 and 2.7 both become Int 2.
                case QPAnsEnum.Mat:
                {
                    double[,] values = Core.δArray2D(DoubleDecoder.Instance, a[1]);
                    return QPAns.NewMatFormulas(Array2DModule.Map(IntFormulaDecoder.Instance, values));
                }
                case QPAnsEnum.MatFormulas:
                    return QPAns.NewMatFormulas(Core.δArray2D(FormulaCellDecoder.Instance, a[1]));
                case QPAnsEnum.Str:
                    return QPAns.NewStr(a[1].AsString());
                // With no display type stored, the Interval display type is used. The two branches
                // pass IntervalDecoder and RangeIntervalDecoder, which both call
                // Mathematics.δInterval.
                case QPAnsEnum.Intervals:
                    if (a.Count == 2)
                    {
                        return QPAns.NewIntervals(Core.δToList(IntervalDecoder.Instance, a[1]), Intervals.RangeDisplayType.Interval);
                    }
                    return QPAns.NewIntervals(Core.δToList(RangeIntervalDecoder.Instance, a[1]), Mathematics.δRangeDisplayType(a[2]));
                case QPAnsEnum.Fl:
                    return QPAns.NewFl(Mathematics.δFloatProperties(a[1]));
                case QPAnsEnum.Int:
                    return QPAns.NewInt(a[1].AsInt32());
                case QPAnsEnum.Fa:
                    return QPAns.NewFa(Mathematics.δFormula(a[1]));
                case QPAnsEnum.Equation:
                    return QPAns.NewEquation(δEquation(a[1]));
                case QPAnsEnum.Ratio:
                    return QPAns.NewRatio(Mathematics.δFormula(a[1]), Mathematics.δFormula(a[2]));
                case QPAnsEnum.MatFl:
                    return QPAns.NewMatFl(Core.δArray2D(FloatPropertiesDecoder.Instance, a[1]));
                case QPAnsEnum.FlList:
                    return QPAns.NewFlList(Core.δToList(new FloatOrFormulaChoiceDecoder(FloatPropertiesCellDecoder.Instance, FormulaChoiceDecoder.Instance), a[1]));
                // Builds the complex number inline from a two-element [real, imaginary] array, the
                // same layout ComplexDecoder reads for each ComplexList item.
                case QPAnsEnum.Complex:
                {
                    CBORObject c = a[1];
                    return QPAns.NewComplex(new System.Numerics.Complex(c[0].AsDouble(), c[1].AsDouble()));
                }
                case QPAnsEnum.ComplexList:
                    return QPAns.NewComplexList(Core.δToList(ComplexDecoder.Instance, a[1]));
                case QPAnsEnum.ListCoordsFl:
                    return QPAns.NewListCoordsFl(Core.δToList(new FloatListDecoder(FloatCoordsDecoder.Instance), a[1]));
                case QPAnsEnum.ListCoordsFa:
                    return QPAns.NewListCoordsFa(Core.δToList(new FormulaListDecoder(FormulaCoordDecoder.Instance), a[1]));
                case QPAnsEnum.ListMatFl:
                    return QPAns.NewListMatFl(Core.δToList(new FloatMatrixDecoder(FloatMatrixCellDecoder.Instance), a[1]));
                case QPAnsEnum.ListMatFa:
                    return QPAns.NewListMatFa(Core.δToList(new FormulaMatrixDecoder(FormulaMatrixCellDecoder.Instance), a[1]));
                // Reached for any tag without a case above, including ints that are not members of
                // QPAnsEnum, so an unknown tag stops decoding instead of producing an answer.
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationQuestions.fs", 81, 14);
            }
        }

        /// <summary>
        /// Wraps Mathematics.σFormula as an FSharpFunc so Core.σFromList can apply it to each
        /// formula of a FaList. It holds no state, so the one shared Instance serves every call.
        /// </summary>
        internal sealed class FormulaListItemEncoder : FSharpFunc<Formula, CBORObject>
        {
            internal static readonly FormulaListItemEncoder Instance = new FormulaListItemEncoder();

            public override CBORObject Invoke(Formula f)
            {
                return Mathematics.σFormula(f);
            }
        }

        internal sealed class FloatItemEncoder : FSharpFunc<FloatProperties, CBORObject>
        {
            internal static readonly FloatItemEncoder Instance = new FloatItemEncoder();

            public override CBORObject Invoke(FloatProperties fp)
            {
                return Mathematics.σFloatProperties(fp);
            }
        }

        internal sealed class FormulaChoiceEncoder : FSharpFunc<Formula, CBORObject>
        {
            internal static readonly FormulaChoiceEncoder Instance = new FormulaChoiceEncoder();

            public override CBORObject Invoke(Formula f)
            {
                return Mathematics.σFormula(f);
            }
        }

        /// <summary>
        /// Holds the converters for the float side and the formula side of an FSharpChoice and
        /// forwards both, with each element, to Core.σChoice. Unlike the stateless singletons, it
        /// is built anew on each FlList call in σQpAns.
        /// </summary>
        internal sealed class FloatOrFormulaChoiceEncoder : FSharpFunc<FSharpChoice<FloatProperties, Formula>, CBORObject>
        {
            internal readonly FSharpFunc<FloatProperties, CBORObject> FloatEncoder;
            internal readonly FSharpFunc<Formula, CBORObject> FormulaEncoder;

            internal FloatOrFormulaChoiceEncoder(FSharpFunc<FloatProperties, CBORObject> floatEncoder, FSharpFunc<Formula, CBORObject> formulaEncoder)
            {
                FloatEncoder = floatEncoder;
                FormulaEncoder = formulaEncoder;
            }

            public override CBORObject Invoke(FSharpChoice<FloatProperties, Formula> el)
            {
                return Core.σChoice(FloatEncoder, FormulaEncoder, el);
            }
        }

        /// <summary>
        /// Passed to Core.σOpt as the converter for the optional formula of a Choice answer.
        /// </summary>
        internal sealed class OptionalFormulaEncoder : FSharpFunc<Formula, CBORObject>
        {
            internal static readonly OptionalFormulaEncoder Instance = new OptionalFormulaEncoder();

            public override CBORObject Invoke(Formula f)
            {
                return Mathematics.σFormula(f);
            }
        }

        /// <summary>
        /// Writes one Choices flag as a CBOR boolean.
        /// </summary>
        internal sealed class BoolEncoder : FSharpFunc<bool, CBORObject>
        {
            internal static readonly BoolEncoder Instance = new BoolEncoder();

            public override CBORObject Invoke(bool b)
            {
                return CBORObject.FromObject(b);
            }
        }

        /// <summary>
        /// Lets σQpAns itself be passed as an FSharpFunc, which OrderItemEncoder needs to write
        /// nested answers.
        /// </summary>
        internal sealed class QPAnsEncoder : FSharpFunc<QPAns, CBORObject>
        {
            internal static readonly QPAnsEncoder Instance = new QPAnsEncoder();

            public override CBORObject Invoke(QPAns p)
            {
                return σQpAns(p);
            }
        }

        /// <summary>
        /// Writes an order entry as [int, optional answer]. The nested answer goes through σQpAns
        /// again, so nested orders recurse once per level.
        /// </summary>
        internal sealed class OrderItemEncoder : FSharpFunc<Tuple<int, FSharpOption<QPAns>>, CBORObject>
        {
            internal static readonly OrderItemEncoder Instance = new OrderItemEncoder();

            public override CBORObject Invoke(Tuple<int, FSharpOption<QPAns>> item)
            {
                return CBORObject.FromObject(new[]
                {
                    CBORObject.FromObject(item.Item1),
                    Core.σOpt(QPAnsEncoder.Instance, item.Item2)
                });
            }
        }

        internal sealed class FloatCellEncoder : FSharpFunc<FloatProperties, CBORObject>
        {
            internal static readonly FloatCellEncoder Instance = new FloatCellEncoder();

            public override CBORObject Invoke(FloatProperties fp)
            {
                return Mathematics.σFloatProperties(fp);
            }
        }

        internal sealed class FormulaCellEncoder : FSharpFunc<Formula, CBORObject>
        {
            internal static readonly FormulaCellEncoder Instance = new FormulaCellEncoder();

            public override CBORObject Invoke(Formula f)
            {
                return Mathematics.σFormula(f);
            }
        }

        /// <summary>
        /// Writes only the Number field and drops the rest of FloatProperties. It fills the a[1]
        /// list of Coords, which δQpAns reads only from two-element arrays.
        /// </summary>
        internal sealed class FloatNumberEncoder : FSharpFunc<FloatProperties, CBORObject>
        {
            internal static readonly FloatNumberEncoder Instance = new FloatNumberEncoder();

            public override CBORObject Invoke(FloatProperties fp)
            {
                return CBORObject.FromObject(fp.Number);
            }
        }

        internal sealed class FloatPropertiesEncoder : FSharpFunc<FloatProperties, CBORObject>
        {
            internal static readonly FloatPropertiesEncoder Instance = new FloatPropertiesEncoder();

            public override CBORObject Invoke(FloatProperties fp)
            {
                return Mathematics.σFloatProperties(fp);
            }
        }

        /// <summary>
        /// Boxing the char selects the object overload of FromObject. CharDoubleDecoder reads this
        /// element back with AsInt32, so what is written here has to be readable that way.
        /// </summary>
        internal sealed class CharDoubleEncoder : FSharpFunc<(char, double), CBORObject>
        {
            internal static readonly CharDoubleEncoder Instance = new CharDoubleEncoder();

            public override CBORObject Invoke((char, double) pair)
            {
                return CBORObject.FromObject(new[]
                {
                    CBORObject.FromObject((object)pair.Item1),
                    CBORObject.FromObject(pair.Item2)
                });
            }
        }

        /// <summary>
        /// Wraps Mathematics.σInterval for Core.σFromList over the intervals of an Intervals
        /// answer.
        /// </summary>
        internal sealed class IntervalEncoder : FSharpFunc<Intervals.Interval, CBORObject>
        {
            internal static readonly IntervalEncoder Instance = new IntervalEncoder();

            public override CBORObject Invoke(Intervals.Interval i)
            {
                return Mathematics.σInterval(i);
            }
        }

        internal sealed class ComplexEncoder : FSharpFunc<System.Numerics.Complex, CBORObject>
        {
            internal static readonly ComplexEncoder Instance = new ComplexEncoder();

            public override CBORObject Invoke(System.Numerics.Complex c)
            {
                return Core.σComplex(c);
            }
        }

        internal sealed class FloatPropertiesListEncoder : FSharpFunc<FloatProperties, CBORObject>
        {
            internal static readonly FloatPropertiesListEncoder Instance = new FloatPropertiesListEncoder();

            public override CBORObject Invoke(FloatProperties fp)
            {
                return Mathematics.σFloatProperties(fp);
            }
        }

        /// <summary>
        /// Applies its item converter to each FloatProperties of one inner list, so σQpAns can
        /// write ListCoordsFl as a list of lists.
        /// </summary>
        internal sealed class FloatListEncoder : FSharpFunc<FSharpList<FloatProperties>, CBORObject>
        {
            internal readonly FSharpFunc<FloatProperties, CBORObject> ItemEncoder;

            internal FloatListEncoder(FSharpFunc<FloatProperties, CBORObject> itemEncoder)
            {
                ItemEncoder = itemEncoder;
            }

            public override CBORObject Invoke(FSharpList<FloatProperties> l)
            {
                return Core.σFromList(ItemEncoder, l);
            }
        }

        internal sealed class FormulaEncoder : FSharpFunc<Formula, CBORObject>
        {
            internal static readonly FormulaEncoder Instance = new FormulaEncoder();

            public override CBORObject Invoke(Formula f)
            {
                return Mathematics.σFormula(f);
            }
        }

        /// <summary>
        /// Same role as FloatListEncoder for formulas: writes one inner list of a ListCoordsFa
        /// answer.
        /// </summary>
        internal sealed class FormulaListEncoder : FSharpFunc<FSharpList<Formula>, CBORObject>
        {
            internal readonly FSharpFunc<Formula, CBORObject> ItemEncoder;

            internal FormulaListEncoder(FSharpFunc<Formula, CBORObject> itemEncoder)
            {
                ItemEncoder = itemEncoder;
            }

            public override CBORObject Invoke(FSharpList<Formula> l)
            {
                return Core.σFromList(ItemEncoder, l);
            }
        }

        internal sealed class FloatMatrixCellEncoder : FSharpFunc<FloatProperties, CBORObject>
        {
            internal static readonly FloatMatrixCellEncoder Instance = new FloatMatrixCellEncoder();

            public override CBORObject Invoke(FloatProperties fp)
            {
                return Mathematics.σFloatProperties(fp);
            }
        }

        /// <summary>
        /// Writes one FloatProperties matrix with Core.σArray2D, and σQpAns uses it for each
        /// element of a ListMatFl list.
        /// </summary>
        internal sealed class FloatMatrixEncoder : FSharpFunc<FloatProperties[,], CBORObject>
        {
            internal readonly FSharpFunc<FloatProperties, CBORObject> FloatEncoder;

            internal FloatMatrixEncoder(FSharpFunc<FloatProperties, CBORObject> floatEncoder)
            {
                FloatEncoder = floatEncoder;
            }

            public override CBORObject Invoke(FloatProperties[,] m)
            {
                return Core.σArray2D(FloatEncoder, m);
            }
        }

        internal sealed class FormulaMatrixCellEncoder : FSharpFunc<Formula, CBORObject>
        {
            internal static readonly FormulaMatrixCellEncoder Instance = new FormulaMatrixCellEncoder();

            public override CBORObject Invoke(Formula f)
            {
                return Mathematics.σFormula(f);
            }
        }

        /// <summary>
        /// Writes one formula matrix per ListMatFa element, using the cell converter passed to the
        /// constructor.
        /// </summary>
        internal sealed class FormulaMatrixEncoder : FSharpFunc<Formula[,], CBORObject>
        {
            internal readonly FSharpFunc<Formula, CBORObject> FormulaEncoder;

            internal FormulaMatrixEncoder(FSharpFunc<Formula, CBORObject> formulaEncoder)
            {
                FormulaEncoder = formulaEncoder;
            }

            public override CBORObject Invoke(Formula[,] m)
            {
                return Core.σArray2D(FormulaEncoder, m);
            }
        }

        /// <summary>
        /// Reads each formula of a FaList answer through Mathematics.δFormula.
        /// </summary>
        internal sealed class FormulaDecoder : FSharpFunc<CBORObject, Formula>
        {
            internal static readonly FormulaDecoder Instance = new FormulaDecoder();

            public override Formula Invoke(CBORObject a)
            {
                return Mathematics.δFormula(a);
            }
        }

        /// <summary>
        /// Reads a [char, double] pair for a Map answer: element 0 through AsInt32 cast to char,
        /// and element 1 as a double.
        /// </summary>
        internal sealed class CharDoubleDecoder : FSharpFunc<CBORObject, (char, double)>
        {
            internal static readonly CharDoubleDecoder Instance = new CharDoubleDecoder();

            public override (char, double) Invoke(CBORObject inner)
            {
                return ((char)inner[0].AsInt32(), inner[1].AsDouble());
            }
        }

        /// <summary>
        /// Reads one cell of a tag-11 matrix as a double before IntFormulaDecoder converts it.
        /// </summary>
        internal sealed class DoubleDecoder : FSharpFunc<CBORObject, double>
        {
            internal static readonly DoubleDecoder Instance = new DoubleDecoder();

            public override double Invoke(CBORObject cb)
            {
                return cb.AsDouble();
            }
        }

        /// <summary>
        /// The int cast truncates toward zero, so 3.9 becomes Formula.Int 3 and -3.9 becomes
        /// Formula.Int -3.
        /// </summary>
        internal sealed class IntFormulaDecoder : FSharpFunc<double, Formula>
        {
            internal static readonly IntFormulaDecoder Instance = new IntFormulaDecoder();

            public override Formula Invoke(double f)
            {
                return Formula.Int((int)f);
            }
        }

        internal sealed class FormulaCellDecoder : FSharpFunc<CBORObject, Formula>
        {
            internal static readonly FormulaCellDecoder Instance = new FormulaCellDecoder();

            public override Formula Invoke(CBORObject a)
            {
                return Mathematics.δFormula(a);
            }
        }

        internal sealed class IntervalDecoder : FSharpFunc<CBORObject, Intervals.Interval>
        {
            internal static readonly IntervalDecoder Instance = new IntervalDecoder();

            public override Intervals.Interval Invoke(CBORObject a)
            {
                return Mathematics.δInterval(a);
            }
        }

        /// <summary>
        /// δQpAns uses it for three-element Intervals arrays; its body matches IntervalDecoder.
        /// </summary>
        internal sealed class RangeIntervalDecoder : FSharpFunc<CBORObject, Intervals.Interval>
        {
            internal static readonly RangeIntervalDecoder Instance = new RangeIntervalDecoder();

            public override Intervals.Interval Invoke(CBORObject a)
            {
                return Mathematics.δInterval(a);
            }
        }

        /// <summary>
        /// Reads one cell of a MatFl matrix back into its full FloatProperties.
        /// </summary>
        internal sealed class FloatPropertiesDecoder : FSharpFunc<CBORObject, FloatProperties>
        {
            internal static readonly FloatPropertiesDecoder Instance = new FloatPropertiesDecoder();

            public override FloatProperties Invoke(CBORObject a)
            {
                return Mathematics.δFloatProperties(a);
            }
        }

        internal sealed class FloatPropertiesCellDecoder : FSharpFunc<CBORObject, FloatProperties>
        {
            internal static readonly FloatPropertiesCellDecoder Instance = new FloatPropertiesCellDecoder();

            public override FloatProperties Invoke(CBORObject a)
            {
                return Mathematics.δFloatProperties(a);
            }
        }

        internal sealed class FormulaChoiceDecoder : FSharpFunc<CBORObject, Formula>
        {
            internal static readonly FormulaChoiceDecoder Instance = new FormulaChoiceDecoder();

            public override Formula Invoke(CBORObject a)
            {
                return Mathematics.δFormula(a);
            }
        }

        /// <summary>
        /// Counterpart of FloatOrFormulaChoiceEncoder: passes its two readers and the element to
        /// Core.δChoice, yielding either a FloatProperties or a Formula for each FlList item.
        /// </summary>
        internal sealed class FloatOrFormulaChoiceDecoder : FSharpFunc<CBORObject, FSharpChoice<FloatProperties, Formula>>
        {
            internal readonly FSharpFunc<CBORObject, FloatProperties> FloatDecoder;
            internal readonly FSharpFunc<CBORObject, Formula> FormulaDecoder;

            internal FloatOrFormulaChoiceDecoder(FSharpFunc<CBORObject, FloatProperties> floatDecoder, FSharpFunc<CBORObject, Formula> formulaDecoder)
            {
                FloatDecoder = floatDecoder;
                FormulaDecoder = formulaDecoder;
            }

            public override FSharpChoice<FloatProperties, Formula> Invoke(CBORObject a)
            {
                return Core.δChoice(FloatDecoder, FormulaDecoder, a);
            }
        }

        /// <summary>
        /// Expects a two-element array and reads element 0 as the real part and element 1 as the
        /// imaginary part.
        /// </summary>
        internal sealed class ComplexDecoder : FSharpFunc<CBORObject, System.Numerics.Complex>
        {
            internal static readonly ComplexDecoder Instance = new ComplexDecoder();

            public override System.Numerics.Complex Invoke(CBORObject a)
            {
                return new System.Numerics.Complex(a[0].AsDouble(), a[1].AsDouble());
            }
        }

        internal sealed class FloatCoordsDecoder : FSharpFunc<CBORObject, FloatProperties>
        {
            internal static readonly FloatCoordsDecoder Instance = new FloatCoordsDecoder();

            public override FloatProperties Invoke(CBORObject a)
            {
                return Mathematics.δFloatProperties(a);
            }
        }

        /// <summary>
        /// Reads one inner list of a ListCoordsFl answer, applying the item reader δ to each
        /// element through Core.δToList.
        /// </summary>
        internal sealed class FloatListDecoder : FSharpFunc<CBORObject, FSharpList<FloatProperties>>
        {
            internal readonly FSharpFunc<CBORObject, FloatProperties> δ;

            internal FloatListDecoder(FSharpFunc<CBORObject, FloatProperties> δ)
            {
                this.δ = δ;
            }

            public override FSharpList<FloatProperties> Invoke(CBORObject a)
            {
                return Core.δToList(δ, a);
            }
        }

        internal sealed class FormulaCoordDecoder : FSharpFunc<CBORObject, Formula>
        {
            internal static readonly FormulaCoordDecoder Instance = new FormulaCoordDecoder();

            public override Formula Invoke(CBORObject a)
            {
                return Mathematics.δFormula(a);
            }
        }

        /// <summary>
        /// Reads one inner list of a ListCoordsFa answer with the formula reader δ.
        /// </summary>
        internal sealed class FormulaListDecoder : FSharpFunc<CBORObject, FSharpList<Formula>>
        {
            internal readonly FSharpFunc<CBORObject, Formula> δ;

            internal FormulaListDecoder(FSharpFunc<CBORObject, Formula> δ)
            {
                this.δ = δ;
            }

            public override FSharpList<Formula> Invoke(CBORObject a)
            {
                return Core.δToList(δ, a);
            }
        }

        internal sealed class FloatMatrixCellDecoder : FSharpFunc<CBORObject, FloatProperties>
        {
            internal static readonly FloatMatrixCellDecoder Instance = new FloatMatrixCellDecoder();

            public override FloatProperties Invoke(CBORObject a)
            {
                return Mathematics.δFloatProperties(a);
            }
        }

        /// <summary>
        /// Reads one matrix of a ListMatFl answer with Core.δArray2D and the cell reader passed to
        /// the constructor.
        /// </summary>
        internal sealed class FloatMatrixDecoder : FSharpFunc<CBORObject, FloatProperties[,]>
        {
            internal readonly FSharpFunc<CBORObject, FloatProperties> FloatDecoder;

            internal FloatMatrixDecoder(FSharpFunc<CBORObject, FloatProperties> floatDecoder)
            {
                FloatDecoder = floatDecoder;
            }

            public override FloatProperties[,] Invoke(CBORObject m)
            {
                return Core.δArray2D(FloatDecoder, m);
            }
        }

        internal sealed class FormulaMatrixCellDecoder : FSharpFunc<CBORObject, Formula>
        {
            internal static readonly FormulaMatrixCellDecoder Instance = new FormulaMatrixCellDecoder();

            public override Formula Invoke(CBORObject a)
            {
                return Mathematics.δFormula(a);
            }
        }

        /// <summary>
        /// Reads one matrix of a ListMatFa answer, with each cell going through the formula reader.
        /// </summary>
        internal sealed class FormulaMatrixDecoder : FSharpFunc<CBORObject, Formula[,]>
        {
            internal readonly FSharpFunc<CBORObject, Formula> FormulaDecoder;

            internal FormulaMatrixDecoder(FSharpFunc<CBORObject, Formula> formulaDecoder)
            {
                FormulaDecoder = formulaDecoder;
            }

            public override Formula[,] Invoke(CBORObject m)
            {
                return Core.δArray2D(FormulaDecoder, m);
            }
        }

        /// <summary>
        /// Passed to Core.δOpt as the reader for the optional formula at a[2] of a Choice answer.
        /// </summary>
        internal sealed class OptionalFormulaDecoder : FSharpFunc<CBORObject, Formula>
        {
            internal static readonly OptionalFormulaDecoder Instance = new OptionalFormulaDecoder();

            public override Formula Invoke(CBORObject a)
            {
                return Mathematics.δFormula(a);
            }
        }

        internal sealed class BoolDecoder : FSharpFunc<CBORObject, bool>
        {
            internal static readonly BoolDecoder Instance = new BoolDecoder();

            public override bool Invoke(CBORObject cb)
            {
                return cb.AsBoolean();
            }
        }

        /// <summary>
        /// Lets δQpAns be passed as an FSharpFunc, so OrderItemDecoder can read nested answers.
        /// </summary>
        internal sealed class QPAnsDecoder : FSharpFunc<CBORObject, QPAns>
        {
            internal static readonly QPAnsDecoder Instance = new QPAnsDecoder();

            public override QPAns Invoke(CBORObject a)
            {
                return δQpAns(a);
            }
        }

        /// <summary>
        /// Reverses OrderItemEncoder: inner[0] is the int and inner[1] an optional answer read
        /// through δQpAns, so nested orders recurse once per level.
        /// </summary>
        internal sealed class OrderItemDecoder : FSharpFunc<CBORObject, Tuple<int, FSharpOption<QPAns>>>
        {
            internal static readonly OrderItemDecoder Instance = new OrderItemDecoder();

            public override Tuple<int, FSharpOption<QPAns>> Invoke(CBORObject inner)
            {
                return new Tuple<int, FSharpOption<QPAns>>(inner[0].AsInt32(), Core.δOpt(QPAnsDecoder.Instance, inner[1]));
            }
        }

        /// <summary>
        /// δQpAns uses it for two-element Coords arrays, whose a[1] holds bare numbers. Each number
        /// becomes FloatProperties through FromPrecision with DP(3); for example, 1.5 becomes
        /// FromPrecision(1.5, DP 3).
        /// </summary>
        internal sealed class RoundedFloatDecoder : FSharpFunc<CBORObject, FloatProperties>
        {
            internal static readonly RoundedFloatDecoder Instance = new RoundedFloatDecoder();

            public override FloatProperties Invoke(CBORObject a)
            {
                return FloatPropertiesModule.FromPrecision(a.AsDouble(), FloatPrecision.NewDP(3));
            }
        }

        /// <summary>
        /// Reads the full FloatProperties from a[2] of a three-element Coords array.
        /// </summary>
        internal sealed class CoordFloatDecoder : FSharpFunc<CBORObject, FloatProperties>
        {
            internal static readonly CoordFloatDecoder Instance = new CoordFloatDecoder();

            public override FloatProperties Invoke(CBORObject a)
            {
                return Mathematics.δFloatProperties(a);
            }
        }
    }
}
