/*
 * Turns text with TeX markup into flow elements, measures and paints them with SkiaSharp and
 * CSharpMath, and cuts a paragraph into pieces that lines may break between.
 * SpanFunctions.processSpan passes each element to a callback as it is read. A Paragraph holds
 * such elements, and TypesettingFunctions.makeRenderer measures each one at a font size, groups
 * them into inseparables and hands the result to a FixedParagraphRenderer, which owns the measured
 * paints through its Disposer. LineBreaker closes lines, tracking the open line's first
 * inseparable and width in shared refs. ParagraphRendererVM keeps one renderer, rebuilds it when
 * the paragraph changes, and paints it at a scale, asking for a repaint through invalidateSurface.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Text;
using CSharpMath.SkiaSharp;
using FSUtils;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using SkiaSharp;

namespace ViewModel.Typesetting
{
    public partial class Paragraph
    {
        public Paragraph(ImmutableArray<FlowElement> elements)
        {
            this.elements = elements;
        }
    }

    public partial class FlowElement
    {
        public bool IsFootnote => _tag == 5;
    }

    public partial class SKTypefaces
    {
        /// <summary>
        /// Any of the four may be null; ForStyle then falls back to SkiaSharp's default typeface.
        /// </summary>
        public SKTypefaces(SKTypeface symbol, SKTypeface normal, SKTypeface italic, SKTypeface bold)
        {
            this.symbol = symbol;
            this.normal = normal;
            this.italic = italic;
            this.bold = bold;
        }

        internal SKTypeface ForStyle(Style style)
        {
            // Bold, Italic and Symbol each pick their own face; any other style, Normal included,
            // uses the normal face.
            var face = style == Style.Bold ? bold : style == Style.Italic ? italic : style == Style.Symbol ? symbol : normal;
            return face ?? SKTypeface.Default;
        }
    }

    /// <summary>
    /// Reads text with TeX in it into flow elements: words, inline maths ($...$ or \(...\)),
    /// display maths ($$...$$ or \[...\]), line breaks (\\), paragraph breaks (a blank line),
    /// spaces (\quad, \qquad, ~), bold and italic text (\textbf, \textit, \emph) and footnotes
    /// (\footnote).
    /// </summary>
    internal static class SpanFunctions
    {
        /// <summary>
        /// The span is copied to a string once so the reader can index it and take substrings.
        /// style is the starting style for text outside \textbf and the like, and color goes on
        /// every word and maths element. Errors are reported and reading carries on, so malformed
        /// input still yields elements.
        /// </summary>
        internal static void processSpan(ReadOnlySpan<char> span, Style style, Color color, FSharpFunc<FlowElement, Unit> emit, FSharpFunc<string, Unit> reportError)
        {
            var reader = new Reader(span.ToString(), color, emit, reportError);
            // Reads the whole text; groups and command arguments recurse into Read on sub-ranges
            // of the same Text.
            reader.Read(0, reader.Text.Length, style);
            // A word is only emitted when something ends it, so without this flush the last word
            // would be lost.
            reader.FlushWord();
        }

        /// <summary>
        /// Holds the state shared by the recursive reads: the word being built and its style, and
        /// the space bookkeeping that Emit uses to decide where Space elements go.
        /// </summary>
        sealed class Reader
        {
            internal readonly string Text;
            readonly Color color;
            readonly FSharpFunc<FlowElement, Unit> emit;
            readonly FSharpFunc<string, Unit> reportError;
            readonly StringBuilder word = new StringBuilder();
            Style wordStyle;
            /// <summary>
            /// pendingSpace records whitespace seen but not yet written; anyEmitted is false at the
            /// start and right after a line break; lastWasWord lets Emit leave out the Space
            /// between two words.
            /// </summary>
            bool pendingSpace, anyEmitted, lastWasWord;

            internal Reader(string text, Color color, FSharpFunc<FlowElement, Unit> emit, FSharpFunc<string, Unit> reportError)
            {
                Text = text;
                this.color = color;
                this.emit = emit;
                this.reportError = reportError;
            }

            void Emit(FlowElement fe)
            {
                bool isWord = fe is FlowElement.Word;
                bool isBreak = fe is FlowElement.NewLine;
                // Words next to each other get their space where the paragraph is built; any
                // other element keeps the space typed before it.
                if (pendingSpace && anyEmitted && !isBreak && !(lastWasWord && isWord))
                {
                    emit.Invoke(FlowElement.Space);
                }
                // The pending space is used up here whether or not a Space was written.
                pendingSpace = false;
                emit.Invoke(fe);
                // After a break nothing counts as emitted, so for a \\ b the space before b gives
                // no Space at the start of the new line.
                anyEmitted = !isBreak;
                lastWasWord = isWord;
            }

            internal void FlushWord()
            {
                // Nothing to emit when no character has been added since the last flush.
                if (word.Length == 0) return;
                var w = word.ToString();
                word.Clear();
                Emit(FlowElement.NewWord(w, wordStyle, color));
            }

            void AddChar(char c, Style style)
            {
                // A style change ends the word, so ab\textbf{c} gives the normal word ab and then
                // the bold word c, with no space between them.
                if (word.Length > 0 && wordStyle != style) FlushWord();
                wordStyle = style;
                word.Append(c);
            }

            /// <summary>The index of the closing delimiter at or after from, or -1.</summary>
            int Find(string delimiter, int from, int end)
            {
                // The bound keeps the whole delimiter inside end.
                for (int i = from; i + delimiter.Length <= end; i++)
                {
                    // A backslash skips the character after it, so in $a\$b$ the escaped dollar is
                    // passed over and the search stops at the last one. The closing delimiters \]
                    // and \) begin with a backslash themselves, so for them the skip is off.
                    if (Text[i] == '\\' && delimiter != "\\]" && delimiter != "\\)") { i++; continue; }
                    if (string.CompareOrdinal(Text, i, delimiter, 0, delimiter.Length) == 0) return i;
                }
                return -1;
            }

            /// <summary>The index after the group opened at start (Text[start] == '{'), or -1.</summary>
            int GroupEnd(int start, int end)
            {
                // Depth counts open braces, and escaped characters are skipped: for {a{b}} at
                // start 0 the depth goes 1, 2, 1, 0 and 6 is returned, one past the last brace.
                int depth = 0;
                for (int i = start; i < end; i++)
                {
                    if (Text[i] == '\\') { i++; continue; }
                    if (Text[i] == '{') depth++;
                    else if (Text[i] == '}' && --depth == 0) return i + 1;
                }
                return -1;
            }

            /// <summary>
            /// contentStart is just past the opening delimiter and i still points at it; on return
            /// i is past the closing one. An unclosed formula takes the rest of the range as its
            /// content, after the text from the opening delimiter on is reported.
            /// </summary>
            void ReadMath(bool display, int contentStart, string closing, int end, ref int i)
            {
                int close = Find(closing, contentStart, end);
                if (close < 0)
                {
                    reportError.Invoke("Maths not closed: " + Text.Substring(i));
                    close = end;
                }
                // The word typed right before the formula goes out first, keeping the order of the
                // text.
                FlushWord();
                Emit(FlowElement.NewMath(display, Text.Substring(contentStart, close - contentStart).Trim(), color));
                // Math.Min keeps i within end when the formula was unclosed and close was set to
                // end.
                i = Math.Min(end, close + closing.Length);
            }

            /// <summary>
            /// Reads Text from start up to end (exclusive) in the given style; each branch leaves i
            /// past what it consumed, so the loop moves forward.
            /// </summary>
            internal void Read(int start, int end, Style style)
            {
                int i = start;
                while (i < end)
                {
                    char c = Text[i];
                    if (char.IsWhiteSpace(c))
                    {
                        FlushWord();
                        int j = i;
                        int newlines = 0;
                        // Only line feeds are counted, so a blank line needs two of them: a, two
                        // line feeds, b gives a paragraph break, while a single line feed gives
                        // just a space.
                        while (j < end && char.IsWhiteSpace(Text[j])) { if (Text[j] == '\n') newlines++; j++; }
                        if (newlines >= 2) Emit(FlowElement.NewNewLine(true));
                        else pendingSpace = true;
                        i = j;
                    }
                    else if (c == '$')
                    {
                        // $$ is tested before $, so display maths is not taken as an inline
                        // formula with empty content.
                        if (i + 1 < end && Text[i + 1] == '$') ReadMath(true, i + 2, "$$", end, ref i);
                        else ReadMath(false, i + 1, "$", end, ref i);
                    }
                    else if (c == '~')
                    {
                        FlushWord();
                        // A tie: 0.3 is a fraction of the font size, so at size 20 it is 6 wide,
                        // and as a sized space it stays inside its run when lines break.
                        Emit(FlowElement.NewSizedSpace(0.3f));
                        i++;
                    }
                    else if (c == '{')
                    {
                        int g = GroupEnd(i, end);
                        // An unclosed group is still read, up to end and in the same style, so its
                        // text is not lost.
                        if (g < 0) { reportError.Invoke("Group not closed: " + Text.Substring(i)); g = end; Read(i + 1, end, style); }
                        else Read(i + 1, g - 1, style);
                        // g is past the closing brace; the braces themselves add no element and do
                        // not end the word, so {ab}c reads like abc.
                        i = g;
                    }
                    else if (c == '}')
                    {
                        // A stray closing brace is reported and skipped.
                        reportError.Invoke("Unmatched }");
                        i++;
                    }
                    else if (c == '\\')
                    {
                        i = Command(i, end, style);
                    }
                    else
                    {
                        AddChar(c, style);
                        i++;
                    }
                }
            }

            /// <summary>Reads the command at i and gives the index after it.</summary>
            int Command(int i, int end, Style style)
            {
                // A backslash as the last character is kept as text.
                if (i + 1 >= end) { AddChar('\\', style); return end; }
                char next = Text[i + 1];
                switch (next)
                {
                    case '\\':
                        FlushWord();
                        // \\ is a line break without indent, unlike the paragraph break from a
                        // blank line or \par.
                        Emit(FlowElement.NewNewLine(false));
                        return i + 2;
                    case '[':
                        // ReadMath moves i past \] itself, so i is returned as it is.
                        ReadMath(true, i + 2, "\\]", end, ref i);
                        return i;
                    case '(':
                        ReadMath(false, i + 2, "\\)", end, ref i);
                        return i;
                    case ' ':
                    case ',':
                        FlushWord();
                        // A control space is 0.3 of the font size wide, \, is 0.17.
                        Emit(FlowElement.NewSizedSpace(next == ' ' ? 0.3f : 0.17f));
                        return i + 2;
                }
                if (!char.IsLetter(next))
                {
                    // \$, \%, \&, \_, \#, \{, \} stand for the character itself.
                    AddChar(next, style);
                    return i + 2;
                }
                // The name is the run of letters after the backslash; j ends just past it, so
                // \textbf{x} at 0 gives the name textbf and j at the brace, index 7.
                int j = i + 1;
                while (j < end && char.IsLetter(Text[j])) j++;
                string name = Text.Substring(i + 1, j - i - 1);
                // The argument of a command that takes one.
                int argStart = j;
                while (argStart < end && Text[argStart] == ' ') argStart++;
                // argEnd is past the closing brace, or -1 when no brace group follows; spaces
                // between the name and the brace are allowed.
                int argEnd = argStart < end && Text[argStart] == '{' ? GroupEnd(argStart, end) : -1;
                switch (name)
                {
                    case "quad":
                        // These commands take no argument and return j, so a brace group after
                        // them is read as an ordinary group.
                        FlushWord(); Emit(FlowElement.NewSizedSpace(1f)); return j;
                    case "qquad":
                        FlushWord(); Emit(FlowElement.NewSizedSpace(2f)); return j;
                    case "newline":
                        FlushWord(); Emit(FlowElement.NewNewLine(false)); return j;
                    case "par":
                        FlushWord(); Emit(FlowElement.NewNewLine(true)); return j;
                    case "textbf":
                    case "textit":
                    case "emph":
                    case "text":
                    case "textrm":
                    case "footnote":
                        // Without an argument the name is reported and only the name is consumed;
                        // what follows is read as ordinary text.
                        if (argEnd < 0)
                        {
                            reportError.Invoke("\\" + name + " needs {...}");
                            return j;
                        }
                        if (name == "footnote")
                        {
                            FlushWord();
                            // A footnote keeps the raw text between its braces, unparsed; starting
                            // at argStart + 1 with length argEnd - argStart - 2 leaves both braces
                            // out.
                            Emit(FlowElement.NewFootnote(Text.Substring(argStart + 1, argEnd - argStart - 2)));
                        }
                        else
                        {
                            // \text and \textrm keep the surrounding style; bold and italic
                            // replace it rather than combine, so \textbf{\textit{x}} is italic
                            // only.
                            var inner = name == "textbf" ? Style.Bold : name == "textit" || name == "emph" ? Style.Italic : style;
                            Read(argStart + 1, argEnd - 1, inner);
                        }
                        return argEnd;
                    default:
                        reportError.Invoke("Unknown command \\" + name);
                        // The argument of an unknown command is still shown in the current style;
                        // without one, only the name is skipped.
                        if (argEnd > 0)
                        {
                            Read(argStart + 1, argEnd - 1, style);
                            return argEnd;
                        }
                        return j;
                }
            }
        }
    }

    /// <summary>
    /// Measuring and painting the pieces of a paragraph, and laying a paragraph out.
    /// </summary>
    internal static class TypesettingFunctions
    {
        /// <summary>
        /// Each measure and paint builds a fresh font from a face and size and disposes it after
        /// use.
        /// </summary>
        static SKFont Font(SKTypeface face, float size) => new SKFont(face ?? SKTypeface.Default, size);

        /// <summary>
        /// The typeface a word's paint was made for (SkiaSharp keeps typefaces on fonts, not on
        /// paints).
        /// </summary>
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<SKPaint, SKTypeface> faces = new System.Runtime.CompilerServices.ConditionalWeakTable<SKPaint, SKTypeface>();

        static SKPaint TextPaint(SKColor colour, SKTypeface face)
        {
            var paint = new SKPaint { Color = colour, IsAntialias = true };
            // The table ties the face to this paint only for as long as the paint is alive, so no
            // entry outlives it.
            faces.AddOrUpdate(paint, face);
            return paint;
        }

        /// <summary>
        /// A paint not made by TextPaint falls back to the default face.
        /// </summary>
        static SKTypeface FaceOf(SKPaint paint) => faces.TryGetValue(paint, out var face) ? face : SKTypeface.Default;

        /// <summary>Footnotes show as a small raised mark.</summary>
        internal const string FootnoteMark = "*";

        /// <summary>
        /// The paintable of a flow element at the given font size and its measure: width, and
        /// height above and below the baseline.
        /// </summary>
        internal static PaintableWithMeasure measure(FlowElement fe, SKTypefaces typefaces, float fontSize, float spaceWidth)
        {
            // Heights are measured from the baseline: SkiaSharp gives the ascent as a negative
            // number, so -Ascent is the height above.
            switch (fe)
            {
                case FlowElement.Word w:
                    {
                        var paint = TextPaint(new SKColor(w.item3.R, w.item3.G, w.item3.B, w.item3.A), typefaces.ForStyle(w.item2));
                        using (var font = Font(FaceOf(paint), fontSize))
                        {
                            float width = font.MeasureText(w.item1);
                            var m = font.Metrics;
                            return new PaintableWithMeasure(Paintable.NewWord(w.item1, paint, fontSize), new Measurement(-m.Ascent, m.Descent, width));
                        }
                    }
                case FlowElement.SizedSpace s:
                    // The stored width is in font sizes: \quad (1) at size 16 is 16 wide.
                    return new PaintableWithMeasure(Paintable.SizedSpace, new Measurement(0f, 0f, s._widthToFS * fontSize));
                case FlowElement.NewLine nl:
                    // A break has no width but the height of a line in the normal face, so an
                    // empty line still takes room.
                    using (var font = Font(typefaces.ForStyle(Style.Normal), fontSize))
                    {
                        var m = font.Metrics;
                        return new PaintableWithMeasure(Paintable.NewNewLine(nl._indent), new Measurement(-m.Ascent, m.Descent, 0f));
                    }
                case FlowElement.Math math:
                    {
                        // Display maths is set a little larger and with room above and below.
                        float size = math._display ? fontSize * 1.2f : fontSize;
                        var mp = new MathPainter(size) { LaTeX = math.item2, TextColor = new SKColor(math.item3.R, math.item3.G, math.item3.B, math.item3.A) };
                        // An infinite width is passed, so no limit from the paragraph applies; the
                        // negated top is the formula's height above the baseline.
                        var r = mp.Measure(float.PositiveInfinity);
                        // At size 20, display maths is set at 24 with 8 added above and below;
                        // inline maths is set at 20 with no padding.
                        float pad = math._display ? fontSize * 0.4f : 0f;
                        return new PaintableWithMeasure(Paintable.NewMath(math._display, mp, size), new Measurement(-r.Top + pad, r.Bottom + pad, r.Width));
                    }
                case FlowElement.Footnote fn:
                    {
                        // Footnote marks are blue and bold at 0.7 of the font size; their height
                        // above the line is 0.8 of the full size and their width that of
                        // FootnoteMark, and the footnote's text travels with the paintable.
                        var paint = TextPaint(SKColors.Blue, typefaces.ForStyle(Style.Bold));
                        float size = fontSize * 0.7f;
                        using (var font = Font(FaceOf(paint), size))
                        {
                            return new PaintableWithMeasure(Paintable.NewFootnote(fn.item, paint, size), new Measurement(fontSize * 0.8f, 0f, font.MeasureText(FootnoteMark)));
                        }
                    }
                default:
                    // Every other element, the plain Space included, is as wide as a space in the
                    // normal face and has no height.
                    return new PaintableWithMeasure(Paintable.Space, new Measurement(0f, 0f, spaceWidth));
            }
        }

        /// <summary>
        /// Paints a piece with the start of its baseline at p, at the given scale.
        /// </summary>
        internal static void paint(Paintable pe, SKCanvas canvas, SKPoint p, float scale)
        {
            // Fonts are made at the unscaled size times scale, so a scale of 2 paints text twice
            // as large; spaces and breaks paint nothing.
            switch (pe)
            {
                case Paintable.Word w:
                    using (var font = Font(FaceOf(w.item2), w._unscaledTextSize * scale))
                        canvas.DrawText(w._word, p.X, p.Y, font, w.item2);
                    break;
                case Paintable.Math m:
                    // The painter is the one made when measuring, so its font size is set on every
                    // paint before drawing.
                    m._mp.FontSize = m._unscaledFontSize * scale;
                    m._mp.Draw(canvas, p.X, p.Y);
                    break;
                case Paintable.Footnote f:
                    using (var font = Font(FaceOf(f.item2), f._unscaledTextSize * scale))
                        canvas.DrawText(FootnoteMark, p.X, p.Y - f._unscaledTextSize * 0.5f * scale, font, f.item2);
                    break;
            }
        }

        /// <summary>
        /// Lays a paragraph out in pieces that may not be split over lines: runs of words and
        /// inline maths not parted by a space, line and paragraph breaks, and display maths.
        /// </summary>
        internal static FixedParagraphRenderer makeRenderer(Paragraph para, SKTypefaces typefaces, float fontSize, bool center, FSharpEvent<float> heightChanged)
        {
            float spaceWidth;
            // A space's width comes from the normal face at this font size and is used for every
            // plain Space.
            using (var font = Font(typefaces.ForStyle(Style.Normal), fontSize)) spaceWidth = font.MeasureText(" ");
            var pwms = ImmutableArray.CreateRange(para.elements.Select(fe => measure(fe, typefaces, fontSize, spaceWidth)));
            var disposer = new SimpleCD();
            // The measured pieces hold paints and painters; the renderer's Disposer owns them from
            // here.
            foreach (var pwm in pwms) disposer.Add(pwm);
            // Each entry is (kind, first element index, last element index), both ends inclusive.
            var inseparables = new List<(Inseparable, int, int)>();
            // runStart is the first element of the open run of words and inline maths, or -1 when
            // none is open.
            int runStart = -1;
            void EndRun(int last)
            {
                if (runStart >= 0) inseparables.Add((Inseparable.Normal, runStart, last));
                runStart = -1;
            }
            // Example: [word a, inline maths, Space, word b, paragraph NewLine] gives (Normal, 0,
            // 1), (Normal, 3, 3) and (Paragraph, 4, 4); the Space ends a run and belongs to no
            // inseparable.
            for (int i = 0; i < pwms.Length; i++)
            {
                var pe = pwms[i].PaintableItem;
                if (pe.Tag == Paintable.Tags.Space)
                {
                    EndRun(i - 1);
                }
                else if (pe is Paintable.NewLine nl)
                {
                    EndRun(i - 1);
                    inseparables.Add((nl._indented ? Inseparable.Paragraph : Inseparable.NewLine, i, i));
                }
                else if (pe is Paintable.Math m && m._display)
                {
                    EndRun(i - 1);
                    inseparables.Add((Inseparable.DisplayMath, i, i));
                }
                else if (runStart < 0)
                {
                    // Words, inline maths, footnotes and sized spaces only open or extend a run,
                    // so a tie (~) or \quad keeps its neighbours on one line.
                    runStart = i;
                }
            }
            // Closes a run that reaches the end of the paragraph.
            EndRun(pwms.Length - 1);
            var measurements = ImmutableArray.CreateRange(pwms.Select(p => p.Measure));
            // Space widths are not in these sums, since spaces lie between inseparables.
            var widths = inseparables.Select(ins => Enumerable.Range(ins.Item2, ins.Item3 - ins.Item2 + 1).Sum(k => measurements[k].width)).ToArray();
            // height stays 0 until the first paint; NaturalWidth is the whole paragraph on one
            // line, spaces included, and is summed only when first asked for.
            return new FixedParagraphRenderer
            {
                para = para,
                heightChanged = heightChanged,
                fontSize = fontSize,
                center = center,
                Disposer = disposer,
                spaceWidth = spaceWidth,
                pwms = pwms,
                measurements = measurements,
                positionedFootnotes = new List<Tuple<RectangleF, string>>(),
                inseparables = inseparables.ToArray(),
                inseparableWidths = widths,
                height = 0f,
                NaturalWidth = new Lazy<float>(() => measurements.Sum(m => m.width)),
            };
        }
    }

    /// <summary>
    /// Closing the lines of a paragraph as it is laid out.
    /// </summary>
    internal static class LineBreaker
    {
        /// <summary>
        /// Ends the open line before inseparable nextStart and opens the next one there, of width
        /// nextWidth. A line holds the pieces from its first inseparable to its last; its height
        /// is that of its tallest piece, with extraBelow more space under it.
        /// </summary>
        internal static void BreakLine(FixedParagraphRenderer r, float scale, List<LineData> result, FSharpRef<int> num, FSharpRef<float> currentLineWidth, int nextStart, float nextWidth, float extraBelow)
        {
            // num holds the first inseparable of the open line; when it is not before nextStart
            // the line is empty and only the reset happens.
            if (num.contents < nextStart)
            {
                // The line spans from the first element of inseparable num to the last of
                // inseparable nextStart - 1: with num 0 and nextStart 2 it covers the first two
                // inseparables.
                int first = r.inseparables[num.contents].Item2;
                int last = r.inseparables[nextStart - 1].Item3;
                float above = 0f, below = 0f;
                // Spaces between the inseparables are in this range, but they have no height, so
                // only the tallest real piece counts.
                for (int k = first; k <= last; k++)
                {
                    above = Math.Max(above, r.measurements[k].aboveLine);
                    below = Math.Max(below, r.measurements[k].belowLine);
                }
                // Heights and width are stored scaled, while the loop works on unscaled measures.
                result.Add(new LineData(first, last, above * scale, (below + extraBelow) * scale, currentLineWidth.contents * scale, false));
            }
            ResetLine(num, currentLineWidth, nextStart, nextWidth);
        }

        internal static void ResetLine(FSharpRef<int> num, FSharpRef<float> currentLineWidth, int nextStart, float nextWidth)
        {
            // The next line starts at nextStart with the width of that inseparable alone.
            num.contents = nextStart;
            currentLineWidth.contents = nextWidth;
        }
    }

    public partial class ParagraphRendererVM
    {
        /// <summary>
        /// Lays out and paints a paragraph at the given font size, calling invalidateSurface when
        /// it needs painting again.
        /// </summary>
        public ParagraphRendererVM(Paragraph para, SKTypefaces typefaces, float fontSize, bool center, FSharpFunc<Unit, Unit> invalidateSurface)
        {
            // Starts at scale 1 and builds the renderer at once.
            Typefaces = typefaces;
            this.fontSize = fontSize;
            this.center = center;
            this.invalidateSurface = invalidateSurface;
            // The same event is handed to every renderer built, so listeners stay attached when
            // the paragraph changes.
            heightChanged = new FSharpEvent<float>();
            scale = 1f;
            this.para = para;
            FixedRenderer = TypesettingFunctions.makeRenderer(para, typefaces, fontSize, center, heightChanged);
        }

        /// <summary>Setting a different paragraph lays it out anew.</summary>
        public Paragraph Paragraph
        {
            get => para;
            set
            {
                // The old renderer is disposed before the new one is built, freeing the paints it
                // owns; then the surface is asked to repaint.
                para = value;
                ((IDisposable)FixedRenderer).Dispose();
                FixedRenderer = TypesettingFunctions.makeRenderer(value, Typefaces, fontSize, center, heightChanged);
                invalidateSurface.Invoke(null);
            }
        }

        public void ScaleTo(float newScale)
        {
            // Setting the same scale again causes no repaint.
            if (newScale != scale)
            {
                scale = newScale;
                invalidateSurface.Invoke(null);
            }
        }

        /// <summary>Paints the paragraph across the given width of the canvas.</summary>
        public void Render(SKCanvas canvas, float skWidth)
        {
            // Layout works in unscaled units: a 600-wide canvas at scale 2 is laid out 300 wide
            // and painted at double size.
            FixedRenderer.Render(canvas, skWidth / scale, scale);
        }

        /// <summary>The height the paragraph took when last painted.</summary>
        public float Height => FixedRenderer.height;

        /// <summary>The text of the footnote drawn at (x, y), if any.</summary>
        public FSharpValueOption<string> FindFootnote(float x, float y) => FixedRenderer.FindFootnote(x, y);

        /// <summary>
        /// Disposes the current renderer and with it the measured paints and painters.
        /// </summary>
        void IDisposable.Dispose() => ((IDisposable)FixedRenderer).Dispose();
    }
}
