/*
 * Lays out a paragraph of pre-measured elements and paints it on a Skia canvas, wrapping the
 * elements into lines that fit a given width and scale. FixedParagraphRenderer.Render first groups
 * the inseparable runs into LineData records, letting LineBreaker close each line. It then walks
 * the lines to paint each element and records where footnote markers landed, so FindFootnote can
 * hit-test them later. When the laid-out height differs from the stored one, it raises
 * heightChanged. ParagraphRendererVM holds the current scale; ShrinkToFit lowers it so the
 * renderer's natural width fits the available width, then asks for a redraw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SkiaSharp;
using Microsoft.FSharp.Collections;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using FSUtils;
using static FSUtils.Measure;
using System.Collections;
using Microsoft.FSharp.Core.CompilerServices;
using Type = System.Type;
using System.Drawing;
using GraphRendering;

namespace ViewModel.Typesetting
{
    /// <summary>
    /// One laid-out line: the element indices passed to SliceBetween, the scaled extent above and
    /// below the baseline, the scaled width used for centring, and a centring flag. Ordering is
    /// lexicographic over the fields in declaration order, with false before true for Centred.
    /// </summary>
    [Serializable]
    internal struct LineData : IEquatable<LineData>, IStructuralEquatable, IComparable<LineData>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal int StartElement;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal int EndElement;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal float AboveLine;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal float BelowLine;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal float Width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal bool Centred;
        internal LineData(int startElement, int endElement, float aboveLine, float belowLine, float width, bool centred) { StartElement = startElement; EndElement = endElement; AboveLine = aboveLine; BelowLine = belowLine; Width = width; Centred = centred; }
        public override string ToString() { return FSUtils.ToStr.anyToString(this); }
        public int CompareTo(LineData obj) {
            var objTyped = obj;
            var tmp = StartElement; var tmp2 = objTyped.StartElement;
            var tmpRes = (tmp < tmp2) ? -1 : ((tmp > tmp2) ? 1 : 0);
            if (tmpRes < 0) { return tmpRes; } else if (tmpRes > 0) { return tmpRes; }
            tmp2 = EndElement; var tmp3 = objTyped.EndElement;
            var tmpRes2 = (tmp2 < tmp3) ? -1 : ((tmp2 > tmp3) ? 1 : 0);
            if (tmpRes2 < 0) { return tmpRes2; } else if (tmpRes2 > 0) { return tmpRes2; }
            var genericComparer3 = LanguagePrimitives.GenericComparer;
            float tmp4 = AboveLine, tmp5 = objTyped.AboveLine;
            // A float pair that is neither less, greater nor equal involves NaN, and only then is
            // the generic comparer consulted.
            var tmpRes3 = (tmp4 < tmp5) ? -1 : (tmp4 > tmp5) ? 1 : (tmp4 == tmp5) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(genericComparer3, tmp4, tmp5);
            if (tmpRes3 < 0) { return tmpRes3; } else if (tmpRes3 > 0) { return tmpRes3; }
            var genericComparer4 = LanguagePrimitives.GenericComparer;
            tmp4 = BelowLine; tmp5 = objTyped.BelowLine;
            var tmpRes4 = (tmp4 < tmp5) ? -1 : (tmp4 > tmp5) ? 1 : (tmp4 == tmp5) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(genericComparer4, tmp4, tmp5);
            if (tmpRes4 < 0) { return tmpRes4; } else if (tmpRes4 > 0) { return tmpRes4; }
            var genericComparer5 = LanguagePrimitives.GenericComparer;
            tmp4 = Width; tmp5 = objTyped.Width;
            var tmpRes5 = (tmp4 < tmp5) ? -1 : (tmp4 > tmp5) ? 1 : (tmp4 == tmp5) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(genericComparer5, tmp4, tmp5);
            if (tmpRes5 < 0) { return tmpRes5; } else if (tmpRes5 > 0) { return tmpRes5; }
            var tmp6 = Centred; var tmp7 = objTyped.Centred;
            return (tmp6 == tmp7) ? 0 : (tmp6) ? 1 : -1;
        }
        public int CompareTo(object obj) { return CompareTo((LineData)obj); }
        /// <summary>
        /// Same ordering as the typed CompareTo, except that NaN cases go to the caller's comparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            var objTyped = (LineData)obj;
            var tmp = StartElement; var tmp2 = objTyped.StartElement;
            var tmpRes = (tmp < tmp2) ? -1 : ((tmp > tmp2) ? 1 : 0);
            if (tmpRes < 0) { return tmpRes; } else if (tmpRes > 0) { return tmpRes; }
            tmp2 = EndElement; var tmp3 = objTyped.EndElement;
            var tmpRes2 = (tmp2 < tmp3) ? -1 : ((tmp2 > tmp3) ? 1 : 0);
            if (tmpRes2 < 0) { return tmpRes2; } else if (tmpRes2 > 0) { return tmpRes2; }
            float tmp4 = AboveLine, tmp5 = objTyped.AboveLine;
            var tmpRes3 = (tmp4 < tmp5) ? -1 : (tmp4 > tmp5) ? 1 : (tmp4 == tmp5) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, tmp4, tmp5);
            if (tmpRes3 < 0) { return tmpRes3; } else if (tmpRes3 > 0) { return tmpRes3; }
            tmp4 = BelowLine; tmp5 = objTyped.BelowLine;
            var tmpRes4 = (tmp4 < tmp5) ? -1 : (tmp4 > tmp5) ? 1 : (tmp4 == tmp5) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, tmp4, tmp5);
            if (tmpRes4 < 0) { return tmpRes4; } else if (tmpRes4 > 0) { return tmpRes4; }
            tmp4 = Width; tmp5 = objTyped.Width;
            var tmpRes5 = (tmp4 < tmp5) ? -1 : (tmp4 > tmp5) ? 1 : (tmp4 == tmp5) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, tmp4, tmp5);
            if (tmpRes5 < 0) { return tmpRes5; } else if (tmpRes5 > 0) { return tmpRes5; }
            var tmp6 = Centred; var tmp7 = objTyped.Centred;
            return (tmp6 == tmp7) ? 0 : (tmp6) ? 1 : -1;
        }
        /// <summary>
        /// Mixes the fields in reverse declaration order, Centred first and StartElement last. Each
        /// step adds a fixed constant to the field hash plus the running value shifted left by 6
        /// and right by 2.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            int num = 0;
            num = -1640531527 + ((Centred ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, Width) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, BelowLine) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, AboveLine) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (EndElement + ((num << 6) + (num >> 2)));
            num = -1640531527 + (StartElement + ((num << 6) + (num >> 2)));
            return num;
        }
        public override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
        /// <summary>
        /// Compares every float with plain ==, so a field holding NaN never matches here.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            if (!(obj is LineData)) { return false; }
            var objTyped = (LineData)obj;
            return (this.StartElement == objTyped.StartElement) && ((this.EndElement == objTyped.EndElement) && ((this.AboveLine == objTyped.AboveLine) && ((this.BelowLine == objTyped.BelowLine) && ((this.Width == objTyped.Width) && (this.Centred == objTyped.Centred)))));
        }
        public bool Equals(LineData obj) {
            if (StartElement != obj.StartElement) { return false; } else {
                if (EndElement != obj.EndElement) { return false; } else {
                    float tmp1 = AboveLine, tmp2 = obj.AboveLine;
                    // True when the values are equal or when both are NaN, since NaN is the only
                    // float unequal to itself. Two lines with NaN in the same field therefore
                    // still count as equal in this overload.
                    bool tmpRes1 = (tmp1 == tmp2) ? true : (((tmp1 != tmp1) ? (!(tmp2 == tmp2)) : false) ? true : false);
                    if (tmpRes1 == false) { return false; } else {
                        tmp1 = BelowLine; tmp2 = obj.BelowLine;
                        tmpRes1 = (tmp1 == tmp2) ? true : (((tmp1 != tmp1) ? (!(tmp2 == tmp2)) : false) ? true : false);
                        if (tmpRes1 == false) { return false; } else {
                            tmp1 = Width; tmp2 = obj.Width;
                            tmpRes1 = (tmp1 == tmp2) ? true : (((tmp1 != tmp1) ? (!(tmp2 == tmp2)) : false) ? true : false);
                            if (tmpRes1 == false) { return false; } else {
                                return Centred == obj.Centred;
}
}
}
}
}
}
public override bool Equals(object obj) { if (!(obj is LineData)) { return false; } else { return Equals((LineData)obj); } }
}
[Serializable]
internal class FixedParagraphRenderer : IDisposable
{
internal Paragraph para;
/// <summary>
/// Raised by Render with the new height whenever the laid-out height differs from the value stored
/// in height.
/// </summary>
internal FSharpEvent<float> heightChanged;
internal float fontSize;
internal bool center;
/// <summary>
/// Dispose forwards to it, and Render checks it before painting each element.
/// </summary>
internal SimpleCD Disposer;
internal float spaceWidth;
/// <summary>
/// The DisplayMath case uses the middle item of an inseparables tuple as an index into both this
/// array and measurements.
/// </summary>
internal ImmutableArray<PaintableWithMeasure> pwms;
internal ImmutableArray<Measurement> measurements;
/// <summary>
/// Footnote hit rectangles paired with their text; each Render clears and rebuilds them, and
/// FindFootnote reads them.
/// </summary>
internal List<Tuple<RectangleF, string>> positionedFootnotes;
internal (Inseparable, int, int)[] inseparables;
/// <summary>
/// Width of each inseparable, parallel to inseparables by index; line fitting compares running sums
/// of these against the width passed to Render.
/// </summary>
internal float[] inseparableWidths;
internal float height;
/// <summary>
/// Computed on first use; ShrinkToFit divides the available width by it to get the scale.
/// </summary>
internal Lazy<float> NaturalWidth;
internal void Render(SKCanvas canvas, float width, float scale) {
// Vertical gap reserved between lines for footnote markers; with fontSize 20 and scale 1 it is 8.
var footnoteHeight = 0.4f * fontSize * scale;
// Greedy line breaking. num holds the index of the first inseparable on the open line and
// currentLineWidth holds its running width. Both are shared by reference with LineBreaker, which
// appends finished lines to result.
List<LineData> createLines() {
var result = new List<LineData>();
var num = new FSharpRef<int>(0);
var currentLineWidth = new FSharpRef<float>(0f);
for (int i = 0; i != inseparables.Length; ++i) {
float currentWordWidth = inseparableWidths[i];
var (tag, _, _) = inseparables[i];
switch (tag) {
case Inseparable.Normal:
{
// The item would not fit. If it is first on the line, it is placed alone and the line closes after
// it; otherwise the line closes before it and the next line opens with its width. An item that
// fits sets the width when first, or adds a space plus its width. With width 100, space 5 and a
// line at 60, a word of 30 gives 95 and fits, while a word of 40 gives 105 and moves to a new
// line.
if (currentLineWidth.contents + spaceWidth + currentWordWidth > width) {
if (num.contents == i) {
currentLineWidth.contents = currentWordWidth;
LineBreaker.BreakLine(this, scale, result, num, currentLineWidth, i + 1, 0f, 0f);
} else { LineBreaker.BreakLine(this, scale, result, num, currentLineWidth, i, currentWordWidth, 0f); }
} else { currentLineWidth.contents = (num.contents == i) ? currentWordWidth : (currentLineWidth.contents + spaceWidth + currentWordWidth); }
break;
}
case Inseparable.NewLine:
{
// A forced break closes the line after the break item, so the next line starts at i + 1; it passes
// fontSize * 0.5 where a word-wrap break passes 0.
LineBreaker.BreakLine(this, scale, result, num, currentLineWidth, i + 1, 0f, fontSize * 0.5f);
break;
}
case Inseparable.Paragraph:
{
// A paragraph break closes the line the same way but also passes fontSize * 2 * scale.
LineBreaker.BreakLine(this, scale, result, num, currentLineWidth, i + 1, fontSize * 2f * scale, fontSize * 0.5f);
break;
}
case Inseparable.DisplayMath:
{
// Display math never shares a line: close whatever is open before it, add a centred line holding
// only its element with scaled metrics, then restart empty after it.
LineBreaker.BreakLine(this, scale, result, num, currentLineWidth, i, 0f, 0f);
var (_, pwmStart, _) = inseparables[i];
var m = measurements[pwmStart];
result.Add(new LineData(pwmStart, pwmStart, m.aboveLine * scale, m.belowLine * scale, m.width * scale, true));
LineBreaker.ResetLine(num, currentLineWidth, i + 1, 0f);
break;
}
default:
{
throw new MatchFailureException(@"D:\a\1\s\ViewModels\Typesetting.fs", 434, 22);
}
}
}
// Flushes the last open line, ending at the count of inseparables.
LineBreaker.BreakLine(this, scale, result, num, currentLineWidth, inseparables.Length, 0f, 0f);
return result;
};
var lines = createLines();
// Starting at -footnoteHeight cancels the gap added before the first line, so the first baseline
// sits at that line's AboveLine. With footnoteHeight 8 and two lines of above 15 and below 5, the
// baselines fall at 15 and 20 + 8 + 15 = 43, and the final height is 48.
float gety = (lines.Count == 0) ? 0f : -footnoteHeight;
positionedFootnotes.Clear();
foreach (LineData line in lines) {
gety = gety + footnoteHeight + line.AboveLine;
// A centred line starts at half the spare width; width 300 with a line of 200 gives 50.
float startx = (line.Centred) ? ((width - line.Width) / 2) : 0f;
ImmutableArray<PaintableWithMeasure> enumerable = pwms.SliceBetween(line.StartElement, line.EndElement);
{
foreach (PaintableWithMeasure pwm in enumerable) {
var pe = pwm.PaintableItem;
// Tag 5 is the case the code casts to Paintable.Footnote to read its text.
if (pe.Tag == 5) {
var str = ((Paintable.Footnote)pe)._footnote;
float aboveLine = removeFloat32Unit(pwm.Measure.aboveLine) * scale;
// The rectangle spans from the top of the footnote glyph down to the baseline, at the scale it is
// painted.
positionedFootnotes.Add(new Tuple<RectangleF, string>(new RectangleF(removeFloat32Unit(startx), removeFloat32Unit(gety - aboveLine), removeFloat32Unit(pwm.Measure.width) * scale, aboveLine), str));
}
else {  }
// After disposal an element is neither painted nor advances startx, though its footnote rectangle
// has already been recorded above.
if (Disposer.IsDisposed) continue;
TypesettingFunctions.paint(pwm.PaintableItem, canvas, new SKPoint(removeFloat32Unit(startx), removeFloat32Unit(gety)), scale);
startx = startx + pwm.Measure.width * scale;
}
}
gety = gety + line.BelowLine;
}
// Only a changed height is stored and announced, so repeated renders at the same size raise no
// event.
if (gety != height) { height = gety; heightChanged.Trigger(gety); } else { }
}
/// <summary>
/// Checks every rectangle without stopping, so where rectangles overlap the last one added wins.
/// Returns ValueNone when none contains the point; coordinates are in the space of the latest
/// Render.
/// </summary>
internal FSharpValueOption<string> FindFootnote(float x, float y) {
var result = FSharpValueOption<string>.ValueNone;
var collection = positionedFootnotes;
{
foreach (Tuple<RectangleF, string> tuple in collection) {
var rect = tuple.Item1;
var text = tuple.Item2;
if (rect.Contains(removeFloat32Unit(x), removeFloat32Unit(y))) { result = FSharpValueOption<string>.NewValueSome(text); }
}
}
return result;
}
void IDisposable.Dispose() { Disposer.Dispose(); }
}
[Serializable]
public partial class ParagraphRendererVM : IDisposable
{
internal SKTypefaces Typefaces;
internal FSharpFunc<Unit, Unit> invalidateSurface;
internal float fontSize;
internal bool center;
internal FSharpEvent<float> heightChanged;
internal FixedParagraphRenderer FixedRenderer;
internal float scale;
internal Paragraph para;
public void ShrinkToFit(float skWidth) {
// The scale never exceeds 1, so the paragraph only shrinks: natural width 400 in 300 gives 0.75,
// and in 500 gives 1. A natural width of 0 with a positive skWidth gives infinity, which Min
// clamps to 1.
var newScale = Math.Min(1f, skWidth / FixedRenderer.NaturalWidth.Value);
// Only a changed scale triggers invalidateSurface, so unchanged widths cause no redraw.
if (newScale != scale) { scale = newScale; invalidateSurface.Invoke(null); } else { }
}
/// <summary>
/// Reads the paragraph held by FixedRenderer, not this object's para field.
/// </summary>
public bool HasFootnotes => FixedRenderer.para.HasFootnotes;
}
}
