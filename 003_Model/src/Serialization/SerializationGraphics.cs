/*
 * Converts table and image models to and from nested CBOR arrays. Each σ method builds a
 * positional array, usually with an integer tag in slot 0 naming the union case. The matching δ
 * method reads the same slots back by index, so a writer and its reader must agree on slot order
 * and tag numbers. σTable encodes the cell grid through σTT and the style through σTableStyle and
 * σHeaderSetting. It encodes the optional caption and margin through Core helpers, which take the
 * small singleton FSharpFunc classes below as element converters.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Serialization
{
    internal static partial class Tables
    {
        /// <summary>
        /// Stores two ARGB integers, background first and text second, as one two-slot array.
        /// </summary>
        internal static PeterO.Cbor.CBORObject σTableCellStyle(Table.TableCellStyle tcs) => PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[] { PeterO.Cbor.CBORObject.FromObject(tcs.BackgroundColor.ToArgb()), PeterO.Cbor.CBORObject.FromObject(tcs.TextColor.ToArgb()) });
        internal static PeterO.Cbor.CBORObject σHeaderSetting(Table.HeaderSetting hs) {
            // The tag is On when IsOn holds, OnStyled when the value is that case, and Off
            // otherwise.
            var a = PeterO.Cbor.CBORObject.FromObject((int) (hs.IsOn ? HeaderSettingEnum.On : ((hs is Table.HeaderSetting.OnStyled) ? HeaderSettingEnum.OnStyled : HeaderSettingEnum.Off)));
            // Only the styled case gets a second slot holding its cell style; Off and On both
            // encode as a one-element array holding just the tag.
            return (hs.IsOn || !(hs is Table.HeaderSetting.OnStyled)) ? PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[] { a }) : PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[] { a, σTableCellStyle(((Table.HeaderSetting.OnStyled) hs).Item) });
        }
        internal static Table.HeaderSetting δHeaderSetting(PeterO.Cbor.CBORObject a) {
            // Tag 2 is the only case that reads a[1], so one-element arrays from Off or On decode
            // without touching a missing slot.
            switch (a[0].AsInt32()) {
                case 0: return Table.HeaderSetting.Off;
                case 1: return Table.HeaderSetting.On;
                case 2: return Table.HeaderSetting.NewOnStyled(δTableCellStyle(a[1]));
                // Any other tag, such as 3, stops decoding with MatchFailureException instead of
                // falling back to a default.
                default: throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationGraphics.fs", 502, 14);
            }
        }
        /// <summary>
        /// Tag 0 builds All from the single style in slot 1; tag 1 builds EvenOdd from the styles
        /// in slots 1 and 2.
        /// </summary>
        internal static Table.MainTableStyling δMainTableStyling(PeterO.Cbor.CBORObject a) {
            switch (a[0].AsInt32()) {
                case 0: return Table.MainTableStyling.NewAll(δTableCellStyle(a[1]));
                case 1: return Table.MainTableStyling.NewEvenOdd(δTableCellStyle(a[1]), δTableCellStyle(a[2]));
                default: throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationGraphics.fs", 522, 14);
            }
        }
        /// <summary>
        /// Four slots in fixed order: top header, left header, main styling, then the row indices
        /// after which lines are shown, as a list of ints; δTableStyle reads the same indices.
        /// </summary>
        internal static PeterO.Cbor.CBORObject σTableStyle(Table.TableStyle ts) => PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[]{ σHeaderSetting(ts.TopHeader), σHeaderSetting(ts.LeftHeader), σMainTableStyling(ts.MainStyling), Core.σFromList(IntEncoder.Instance, ts.ShowLinesAfterRows) });
        internal static Table.TableStyle δTableStyle(PeterO.Cbor.CBORObject a) => new Table.TableStyle(δHeaderSetting(a[0]), δHeaderSetting(a[1]), δMainTableStyling(a[2]), Core.δToList(IntDecoder.Instance, a[3]));
        /// <summary>
        /// Vertical is written before horizontal; a reader must take slot 0 as vertical.
        /// </summary>
        internal static PeterO.Cbor.CBORObject σTableMargin(Table.TableMargin tm) => PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[] { PeterO.Cbor.CBORObject.FromObject(tm.Vertical), PeterO.Cbor.CBORObject.FromObject(tm.Horizontal)} );
        internal static PeterO.Cbor.CBORObject σTT(Table.TableTerm tt) {
            // The tag is Input or Image for those cases and FromFT for anything else.
            var a = PeterO.Cbor.CBORObject.FromObject((int) (tt is Table.TableTerm.Input ? TTEnum.Input : ((tt is Table.TableTerm.Image) ? TTEnum.Image : TTEnum.FromFT)));
            // Each case writes its own shape: Input gives [tag, character, initial formula], Image
            // gives [tag, image, width], FromFT gives [tag, formula term].
            if (tt is Table.TableTerm.Input) { 
                var b = (Table.TableTerm.Input) tt;
                // The character is boxed before FromObject; δTT reads this slot with AsInt32 and
                // casts it back to char.
                return PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[] { a, PeterO.Cbor.CBORObject.FromObject((object) b.Item1), Mathematics.σFormula(b.InitialFormula) });
            } else if (tt is Table.TableTerm.Image) {
                var c = (Table.TableTerm.Image) tt;
                // The width is read back with AsDouble in δTT.
                return PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[] { a, Images.σImage(c.Item1), PeterO.Cbor.CBORObject.FromObject(c.width) } );
            } else {
                var d = (Table.TableTerm.FromFT) tt;
                return PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[] { a, Mathematics.σFT(d.Item) });
            }
        }
        /// <summary>
        /// Decoding tags: 0 is FromFT with its term in slot 1, 1 is Input with the character and
        /// formula in slots 1 and 2, 2 is Image with the image and width in slots 1 and 2.
        /// </summary>
        internal static Table.TableTerm δTT(PeterO.Cbor.CBORObject a) {
            switch (a[0].AsInt32()) {
                case 0: return Table.TableTerm.NewFromFT(Mathematics.δFT(a[1]));
                case 1: return Table.TableTerm.NewInput((char) a[1].AsInt32(), Mathematics.δFormula(a[2]));
                case 2: return Table.TableTerm.NewImage(Images.δImage(a[1]), a[2].AsDouble());
                // An unrecognised tag throws MatchFailureException rather than producing a cell.
                default: throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationGraphics.fs", 565, 14);
            }
        }
        /// <summary>
        /// Six slots: the 2D cell grid, the width with its unit removed, the style, the column
        /// widths, then the optional caption and margin, each encoded by Core.σOpt.
        /// </summary>
        internal static PeterO.Cbor.CBORObject σTable(Table.Table t) => PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[] { Core.σArray2D(TableCellEncoder.Instance, t.Contents),
            PeterO.Cbor.CBORObject.FromObject(FSUtils.Measure.removeFloatUnit(t.Width)),
            σTableStyle(t.Style), Core.σFromList(DoubleEncoder.Instance, t.ColumnWidths), Core.σOpt(FormulaTextEncoder.Instance, t.Caption),
            Core.σOpt(TableMarginEncoder.Instance, t.Margin)
        });
        /// <summary>
        /// Width, style and column widths are always wrapped in Some, so a decoded table passes
        /// explicit values for them; caption and margin go through δOpt and keep whatever presence
        /// slots 4 and 5 record.
        /// </summary>
        internal static Table.Table δTable(PeterO.Cbor.CBORObject a) => new Table.Table(Core.δArray2D(TableCellDecoder.Instance, a[0]), FSharpOption<double>.Some(a[1].AsDouble()),
            FSharpOption<Table.TableStyle>.Some(δTableStyle(a[2])), FSharpOption<FSharpList<double>>.Some(Core.δToList(DoubleDecoder.Instance, a[3])), Core.δOpt(FormulaTextDecoder.Instance, a[4]),
            Core.δOpt(TableMarginDecoder.Instance, a[5]));

        /// <summary>
        /// Each converter class is stateless and used through its shared Instance, so Core's list,
        /// option and 2D-array helpers can take it as an F# function value.
        /// </summary>
        internal sealed class IntEncoder : FSharpFunc<int, PeterO.Cbor.CBORObject> {
            public override PeterO.Cbor.CBORObject Invoke(int i) => PeterO.Cbor.CBORObject.FromObject(i);
            internal static readonly IntEncoder Instance = new IntEncoder();
        }
        internal sealed class IntDecoder : FSharpFunc<PeterO.Cbor.CBORObject, int> {
            public override int Invoke(PeterO.Cbor.CBORObject cb) => cb.AsInt32();
            internal static readonly IntDecoder Instance = new IntDecoder();
        }
        /// <summary>
        /// Delegates each grid cell to σTT; σTable passes it to Core.σArray2D.
        /// </summary>
        internal sealed class TableCellEncoder : FSharpFunc<Table.TableTerm, PeterO.Cbor.CBORObject> {
            public override PeterO.Cbor.CBORObject Invoke(Table.TableTerm tt) => σTT(tt);
            internal static readonly TableCellEncoder Instance = new TableCellEncoder();
        }
        internal sealed class DoubleEncoder : FSharpFunc<double, PeterO.Cbor.CBORObject> {
            public override PeterO.Cbor.CBORObject Invoke(double f) => PeterO.Cbor.CBORObject.FromObject(f);
            internal static readonly DoubleEncoder Instance = new DoubleEncoder();
        }
        internal sealed class FormulaTextEncoder : FSharpFunc<EduTypes.FormulaTerm, PeterO.Cbor.CBORObject> {
            public override PeterO.Cbor.CBORObject Invoke(EduTypes.FormulaTerm ft) => Mathematics.σFT(ft);
            internal static readonly FormulaTextEncoder Instance = new FormulaTextEncoder();
        }
        internal sealed class TableMarginEncoder : FSharpFunc<Table.TableMargin, PeterO.Cbor.CBORObject> {
            public override PeterO.Cbor.CBORObject Invoke(Table.TableMargin tm) => σTableMargin(tm);
            internal static readonly TableMarginEncoder Instance = new TableMarginEncoder();
        }
        /// <summary>
        /// Counterpart of TableCellEncoder, used by δTable to rebuild each grid cell through δTT.
        /// </summary>
        internal sealed class TableCellDecoder : FSharpFunc<PeterO.Cbor.CBORObject, Table.TableTerm> {
            public override Table.TableTerm Invoke(PeterO.Cbor.CBORObject a) => δTT(a);
            internal static readonly TableCellDecoder Instance = new TableCellDecoder();
        }
        internal sealed class DoubleDecoder : FSharpFunc<PeterO.Cbor.CBORObject, double> {
            public override double Invoke(PeterO.Cbor.CBORObject cb) => cb.AsDouble();
            internal static readonly DoubleDecoder Instance = new DoubleDecoder();
        }
        internal sealed class FormulaTextDecoder : FSharpFunc<PeterO.Cbor.CBORObject, EduTypes.FormulaTerm> {
            public override EduTypes.FormulaTerm Invoke(PeterO.Cbor.CBORObject a) => Mathematics.δFT(a);
            internal static readonly FormulaTextDecoder Instance = new FormulaTextDecoder();
        }
        /// <summary>
        /// Used with Core.δOpt for slot 5, so δTableMargin runs only when a margin is present.
        /// </summary>
        internal sealed class TableMarginDecoder : FSharpFunc<PeterO.Cbor.CBORObject, Table.TableMargin> {
            public override Table.TableMargin Invoke(PeterO.Cbor.CBORObject a) => δTableMargin(a);
            internal static readonly TableMarginDecoder Instance = new TableMarginDecoder();
        }
    }

    [AutoOpen] internal static partial class Images
    {
        /// <summary>
        /// Writes a two-slot array: a tag for SVGFile, JPEG or otherwise SVGContent, then the
        /// single string that case holds.
        /// </summary>
        internal static PeterO.Cbor.CBORObject σImage(GraphTypes.Image i) {
            var so = PeterO.Cbor.CBORObject.FromObject((int) (i is GraphTypes.Image.SVGFile ? ImageEnum.SVGFile : ((i is GraphTypes.Image.JPEG) ? ImageEnum.JPEG : ImageEnum.SVGContent)));
            // The string is the file name for SVGFile, the url for JPEG, and the raw content for
            // SVGContent.
            var so2 = PeterO.Cbor.CBORObject.FromObject((i is GraphTypes.Image.SVGFile) ? ((GraphTypes.Image.SVGFile) i).fileName : ((i is GraphTypes.Image.JPEG) ? ((GraphTypes.Image.JPEG) i).url : ((GraphTypes.Image.SVGContent) i).content));
            return PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[] { so, so2 });
        }

        internal static GraphTypes.Image δImage(PeterO.Cbor.CBORObject a) {
            // Decoding tags: 0 is SVGContent, 1 is SVGFile and 2 is JPEG, each taking slot 1 with
            // AsString.
            switch (a[0].AsInt32()) {
                case 0: return GraphTypes.Image.NewSVGContent(a[1].AsString());
                case 1: return GraphTypes.Image.NewSVGFile(a[1].AsString());
                case 2: return GraphTypes.Image.NewJPEG(a[1].AsString());
                // Any other tag throws MatchFailureException, so a corrupt image stops decoding of
                // the whole table cell that holds it.
                default: throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationGraphics.fs", 470, 14);
            }
        }
    }
}
