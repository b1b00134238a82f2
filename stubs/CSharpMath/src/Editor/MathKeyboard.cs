// Stand-in for CSharpMath.Editor.MathKeyboard: a formula editor that builds a MathList from key presses, keeps a caret in it and gives its LaTeX.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CSharpMath.Atom;
using CSharpMath.Atom.Atoms;
using CSharpMath.Rendering.FrontEnd;
using CSharpMath.SkiaSharp;
using SkiaSharp;

namespace CSharpMath.Editor
{
    public enum CaretShape
    {
        IBeam,
    }

    public class MathKeyboard : IDisposable
    {
        static readonly Dictionary<MathKeyboardInput, string> Functions = new Dictionary<MathKeyboardInput, string> {
            { MathKeyboardInput.Sine, @"\sin" },
            { MathKeyboardInput.Cosine, @"\cos" },
            { MathKeyboardInput.Tangent, @"\tan" },
            { MathKeyboardInput.Secant, @"\sec" },
            { MathKeyboardInput.Cosecant, @"\csc" },
            { MathKeyboardInput.Cotangent, @"\cot" },
            { MathKeyboardInput.ArcSine, @"\arcsin" },
            { MathKeyboardInput.ArcCosine, @"\arccos" },
            { MathKeyboardInput.ArcTangent, @"\arctan" },
            { MathKeyboardInput.HyperbolicSine, @"\sinh" },
            { MathKeyboardInput.HyperbolicCosine, @"\cosh" },
            { MathKeyboardInput.HyperbolicTangent, @"\tanh" },
            { MathKeyboardInput.NaturalLogarithm, @"\ln" },
            { MathKeyboardInput.Logarithm, @"\log" },
        };

        readonly float fontSize;
        MathDisplay lastDisplay;

        public MathKeyboard(float fontSize = 20f)
        {
            this.fontSize = fontSize;
        }

        /// <summary>The formula being edited. It is always the same list object.</summary>
        public MathList MathList { get; } = new MathList();

        /// <summary>Where the next atom goes.</summary>
        public MathListIndex InsertionIndex { get; set; } = MathListIndex.Level0Index(0);

        public bool ShouldDrawCaret => true;

        /// <summary>Raised after every change of the formula or the caret.</summary>
        public event EventHandler RedrawRequested;

        public string LaTeX => LaTeXParser.MathListToLaTeX(MathList);

        /// <summary>
        /// The formula laid out for drawing; it keeps the place where the previous display was
        /// drawn, which the caret is drawn and hit-tested against.
        /// </summary>
        public MathDisplay Display
        {
            get
            {
                var (text, stops) = LaTeXParser.Write(MathList);
                var display = new MathDisplay(text, stops, fontSize);
                if (lastDisplay != null) display.Position = lastDisplay.Position;
                lastDisplay = display;
                return display;
            }
        }

        public RectangleF Measure => Display.Bounds;

        /// <summary>
        /// The character of the atom at position index in the list that holds the caret, when
        /// that atom is a single character (a letter, digit or symbol); '\0' otherwise.
        /// </summary>
        public char this[int index]
        {
            get
            {
                var (list, _) = Locate(InsertionIndex);
                if (index < 0 || index >= list.Count) return '\0';
                var atom = list[index];
                return atom is Variable || atom is Number || atom is Ordinary || atom is BinaryOperator || atom is Relation || atom is Open || atom is Close
                    ? (atom.Nucleus.Length == 1 ? atom.Nucleus[0] : '\0')
                    : '\0';
            }
        }

        public void Clear()
        {
            MathList.Clear();
            InsertionIndex = MathListIndex.Level0Index(0);
            RedrawRequested?.Invoke(this, EventArgs.Empty);
        }

        public void KeyPress(MathKeyboardInput input)
        {
            switch (input)
            {
                case MathKeyboardInput.Left: MoveCaret(-1); break;
                case MathKeyboardInput.Right: MoveCaret(+1); break;
                case MathKeyboardInput.Backspace: DeleteBackwards(); break;
                case MathKeyboardInput.Clear: Clear(); return;
                case MathKeyboardInput.Power: InsertScript(MathListSubIndexType.Superscript); break;
                case MathKeyboardInput.Slash: InsertFraction(); break;
                case MathKeyboardInput.SquareRoot:
                    InsertWithBody(new Radical(null, new MathList()), MathListSubIndexType.Radicand); break;
                case MathKeyboardInput.BothRoundBrackets:
                    InsertWithBody(new Inner(@"\left(", @"\right)", new MathList()), MathListSubIndexType.Inner); break;
                case MathKeyboardInput.Absolute:
                    InsertWithBody(new Inner(@"\left|", @"\right|", new MathList()), MathListSubIndexType.Inner); break;
                case MathKeyboardInput.LogarithmWithBase:
                    {
                        // \log_{} with the caret in the base.
                        var log = new LargeOperator(@"\log") { Subscript = new MathList() };
                        InsertWithBody(log, MathListSubIndexType.Subscript);
                        break;
                    }
                case MathKeyboardInput.Multiply: Insert(new BinaryOperator(@"\cdot")); break;
                case MathKeyboardInput.Plus: Insert(new BinaryOperator("+")); break;
                case MathKeyboardInput.Minus: Insert(new BinaryOperator("-")); break;
                case MathKeyboardInput.Equals: Insert(new Relation("=")); break;
                case MathKeyboardInput.LeftRoundBracket: Insert(new Open("(")); break;
                case MathKeyboardInput.RightRoundBracket: Insert(new Close(")")); break;
                default:
                    if (Functions.TryGetValue(input, out var name)) Insert(new LargeOperator(name));
                    else if ((int)input >= 0 && (int)input <= char.MaxValue) InsertCharacter((char)input);
                    else return;
                    break;
            }
            RedrawRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Puts the caret at the caret position drawn nearest to the point's x.</summary>
        public void MoveCaretToPoint(PointF point)
        {
            var nearest = Display.NearestCaret(point.X);
            if (nearest != null) InsertionIndex = nearest;
            RedrawRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>An upright bar at the caret, as tall as the line, where the display was last drawn.</summary>
        public void DrawCaret(SkiaCanvas canvas, Color color, CaretShape shape)
        {
            var display = Display;
            float x = display.Position.X + (display.CaretX(InsertionIndex) ?? display.Bounds.Width);
            var line = display.Bounds;
            float top = display.Position.Y + line.Top, bottom = display.Position.Y + line.Bottom;
            using (var paint = new SKPaint {
                Color = new SKColor(color.R, color.G, color.B, color.A),
                IsAntialias = canvas.AntiAlias,
                StrokeWidth = Math.Max(1f, fontSize / 16f),
                Style = SKPaintStyle.Stroke,
            })
            {
                canvas.Canvas.DrawLine(x, top, x, bottom, paint);
                float serif = fontSize / 8f;
                canvas.Canvas.DrawLine(x - serif, top, x + serif, top, paint);
                canvas.Canvas.DrawLine(x - serif, bottom, x + serif, bottom, paint);
            }
        }

        public void Dispose()
        {
            RedrawRequested = null;
        }

        // ---------------------------------------------------------------- editing

        /// <summary>The list that holds the final position of index, and that position (kept within the list).</summary>
        (MathList List, int Position) Locate(MathListIndex index)
        {
            var list = MathList;
            while (index.SubIndexType != MathListSubIndexType.None)
            {
                var nested = index.AtomIndex >= 0 && index.AtomIndex < list.Count ? list[index.AtomIndex].GetList(index.SubIndexType) : null;
                if (nested == null) break;
                list = nested;
                index = index.SubIndex;
            }
            return (list, Math.Max(0, Math.Min(index.AtomIndex, list.Count)));
        }

        void Insert(MathAtom atom)
        {
            var (list, pos) = Locate(InsertionIndex);
            list.Insert(pos, atom);
            InsertionIndex = InsertionIndex.WithFinalIndex(pos + 1);
        }

        /// <summary>Inserts the atom and puts the caret at the start of its nested list of the given kind.</summary>
        void InsertWithBody(MathAtom atom, MathListSubIndexType type)
        {
            var (list, pos) = Locate(InsertionIndex);
            list.Insert(pos, atom);
            InsertionIndex = InsertionIndex.WithFinalIndex(pos).LevelUp(type, 0);
        }

        void InsertCharacter(char c)
        {
            if (char.IsDigit(c) || c == '.') Insert(new Number(c.ToString()));
            else if (char.IsLetter(c)) Insert(new Variable(c.ToString()));
            else Insert(new Ordinary(c.ToString()));
        }

        static bool EndsOperand(MathAtom atom) => atom is BinaryOperator || atom is Relation;

        /// <summary>
        /// A script on the atom before the caret (an empty base when there is no operand there);
        /// the caret goes to the end of the script, which may already hold atoms.
        /// </summary>
        void InsertScript(MathListSubIndexType type)
        {
            var (list, pos) = Locate(InsertionIndex);
            if (pos == 0 || EndsOperand(list[pos - 1]) || list[pos - 1] is Open)
            {
                list.Insert(pos, new Placeholder());
                pos++;
            }
            var baseAtom = list[pos - 1];
            var script = baseAtom.GetList(type);
            if (script == null)
            {
                script = new MathList();
                if (type == MathListSubIndexType.Superscript) baseAtom.Superscript = script;
                else baseAtom.Subscript = script;
            }
            InsertionIndex = InsertionIndex.WithFinalIndex(pos - 1).LevelUp(type, script.Count);
        }

        /// <summary>
        /// A fraction whose numerator is the operand before the caret: the atoms back to the
        /// nearest operator, relation or unmatched opening bracket, a bracketed run counting as
        /// one. The caret goes to the denominator, or to the numerator when that is empty.
        /// </summary>
        void InsertFraction()
        {
            var (list, pos) = Locate(InsertionIndex);
            int start = pos, depth = 0;
            while (start > 0)
            {
                var a = list[start - 1];
                if (a is Close) depth++;
                else if (a is Open) { if (depth == 0) break; depth--; }
                else if (depth == 0 && EndsOperand(a)) break;
                start--;
            }
            var numerator = new MathList(list.Atoms.GetRange(start, pos - start));
            list.Atoms.RemoveRange(start, pos - start);
            list.Insert(start, new Fraction(numerator, new MathList()));
            InsertionIndex = InsertionIndex.WithFinalIndex(start).LevelUp(
                numerator.Count > 0 ? MathListSubIndexType.Denominator : MathListSubIndexType.Numerator, 0);
        }

        /// <summary>
        /// Steps to the neighbouring caret position in the order the positions appear in the
        /// LaTeX, so the caret goes into and out of numerators, scripts, roots and brackets.
        /// </summary>
        void MoveCaret(int step)
        {
            var stops = LaTeXParser.Write(MathList).Stops;
            int k = stops.FindIndex(s => s.Index.Equals(InsertionIndex));
            if (k < 0) { InsertionIndex = stops[stops.Count - 1].Index; return; }
            InsertionIndex = stops[Math.Max(0, Math.Min(stops.Count - 1, k + step))].Index;
        }

        /// <summary>
        /// Removes the atom before the caret. Before an atom with nested lists the caret first
        /// moves into it. At the start of a nested list, the structure holding it is undone and
        /// its contents stay in the surrounding list.
        /// </summary>
        void DeleteBackwards()
        {
            var (list, pos) = Locate(InsertionIndex);
            if (pos > 0)
            {
                var atom = list[pos - 1];
                if (atom.HasBody || atom.HasScripts) MoveCaret(-1);
                else
                {
                    list.RemoveAt(pos - 1);
                    InsertionIndex = InsertionIndex.WithFinalIndex(pos - 1);
                }
                return;
            }
            var owner = InsertionIndex.LevelDown();
            if (owner == null) return;
            var type = InsertionIndex.FinalSubIndexType;
            var (parent, at) = Locate(owner);
            var holder = parent[at];
            if (type == MathListSubIndexType.Superscript || type == MathListSubIndexType.Subscript)
            {
                var script = holder.GetList(type);
                if (type == MathListSubIndexType.Superscript) holder.Superscript = null; else holder.Subscript = null;
                parent.Atoms.InsertRange(at + 1, script.Atoms);
                int caret = at + 1;
                if (holder is Placeholder && !holder.HasScripts) { parent.RemoveAt(at); caret = at; }
                InsertionIndex = owner.WithFinalIndex(caret);
                return;
            }
            var contents = new List<MathAtom>();
            int offset = 0;
            switch (holder)
            {
                case Fraction f:
                    if (type == MathListSubIndexType.Denominator) offset = f.Numerator.Count;
                    contents.AddRange(f.Numerator); contents.AddRange(f.Denominator);
                    break;
                case Radical r:
                    if (r.Degree != null) { contents.AddRange(r.Degree); if (type == MathListSubIndexType.Radicand) offset = r.Degree.Count; }
                    contents.AddRange(r.Radicand);
                    break;
                case Inner n:
                    contents.AddRange(n.InnerList);
                    break;
            }
            if (holder.HasScripts)
            {
                var carrier = contents.LastOrDefault();
                if (carrier == null || carrier.HasScripts) { carrier = new Placeholder(); contents.Add(carrier); }
                carrier.Superscript = holder.Superscript;
                carrier.Subscript = holder.Subscript;
            }
            parent.RemoveAt(at);
            parent.Atoms.InsertRange(at, contents);
            InsertionIndex = owner.WithFinalIndex(at + offset);
        }
    }
}
