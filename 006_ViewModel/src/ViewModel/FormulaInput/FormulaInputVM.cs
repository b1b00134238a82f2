/*
 * Holds the editing state of one formula box: a MathKeyboard that takes key inputs and a
 * MathPainter that draws its display onto a SkiaSharp canvas. Keys from SendKey or Inject pass
 * through safeKeypress, which lets an optional keypress processor claim them first and logs
 * keyboard exceptions instead of throwing. After a key reaches the keyboard, SendKey looks for a
 * replacements entry matching the atoms just before the caret and retypes it. Size queries and
 * painting read the keyboard's measured layout and caret, and focus changes are published through
 * an F# event.
 */
using System;
using System.Linq;
using CSharpMath.Editor;
using CSharpMath.Rendering.FrontEnd;
using CSharpMath.SkiaSharp;
using CSharpMath.Structures;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using SkiaSharp;
using FSUtils;
using Model;

namespace ViewModel.FormulaInput
{
    [Serializable]
    public partial class FormulaInputVM : IDisposable
    {
        internal double height;
        /// <summary>
        /// Invoked on every size query, so the current scaling factor turns the keyboard's measured
        /// pixels into view units.
        /// </summary>
        internal FSharpFunc<Unit, double> dpiScaling;
        internal MathPainter painter;
        internal MathKeyboard keyboard;
        internal FSharpOption<FSharpFunc<MathKeyboardInput, bool>> keypressProcessorOpt;
        internal FSharpOption<IEvent<FSharpHandler<string>, string>> texChanged;
        internal bool isFocused;
        internal FSharpEvent<bool> focusedChanged;
        internal static FSharpList<Tuple<string, FSharpList<MathKeyboardInput>>> replacements;

        public FormulaInputVM(double height, FSharpFunc<Unit, double> dpiScaling)
        {
            this.height = height;
            this.dpiScaling = dpiScaling;
            painter = new MathPainter(Config.FontSize);
            keyboard = new MathKeyboard();
            keypressProcessorOpt = FSharpOption<FSharpFunc<MathKeyboardInput, bool>>.None;
            texChanged = FSharpOption<IEvent<FSharpHandler<string>, string>>.None;
            isFocused = false;
            focusedChanged = new FSharpEvent<bool>();
        }

        private void triggerTexChanged()
        {
        }

        public double GetHeight()
        {
            // Example: a measured height of 60 with scaling 2 gives 60 / 2 + 15 = 45, which wins
            // over a height of 40.
            return Math.Max(height, Measure.float32ToFloat(keyboard.Measure.Height) / dpiScaling.Invoke(null) + 15.0);
        }

        public double GetWidth(double minWidth)
        {
            return Math.Max(minWidth, Measure.float32ToFloat(keyboard.Measure.Width) / dpiScaling.Invoke(null) + 15.0);
        }

        public void Inject(FSharpList<MathKeyboardInput> l)
        {
            // Each input may be claimed by the processor; unlike SendKey, no replacement check
            // runs here.
            foreach (var ki in l)
            {
                safeKeypress(ki);
            }
            triggerTexChanged();
        }

        public void SetTex(string tex) // For view, mostly.
        {
            setTex(tex);
        }

        public void SendKey(MathKeyboardInput k)
        {
            // True means the processor consumed the key, so the keyboard is unchanged and the
            // replacement check is skipped.
            if (safeKeypress(k))
            {
                return;
            }
            // The first matching entry wins, so list order decides between overlapping patterns.
            var match = replacements.FirstOrDefault(entry => previousAtomsAre(entry.Item1));
            if (match != null)
            {
                // The matched text's character count is the number of atoms removed before the
                // replacement inputs are typed.
                replace(match.Item1.Length, match.Item2);
            }
            triggerTexChanged();
        }

        public MathKeyboard Keyboard
        {
            get { return keyboard; }
        }

        public FSharpOption<FSharpFunc<MathKeyboardInput, bool>> KeypressProcessor
        {
            set { keypressProcessorOpt = value; }
        }

        public void PaintSurface(SKCanvas c)
        {
            c.Clear();
            try
            {
                MathPainter.DrawDisplay(painter, keyboard.Display, c, TextAlignment.Center, default(Thickness), 0f, 0f);
            }
            catch (Exception e)
            {
                // The log records which of the three references were null, and painting continues
                // on to the caret.
                Log.Exception(e, string.Format("FormulaInputVM PaintSurface error. Nullness: painter {0}, keyboard {1}, skcanvas {2}", painter == null, keyboard == null, c == null));
            }
            var canvas = new SkiaCanvas(c, true);
            if (isFocused && keyboard.ShouldDrawCaret)
            {
                keyboard.DrawCaret(canvas, System.Drawing.Color.FromArgb(100, 0, 0), CaretShape.IBeam);
            }
        }

        public bool IsFocused
        {
            get { return isFocused; }
            set
            {
                // Handlers run before the field changes, so reading IsFocused inside a handler
                // gives the old value; the event fires even if the value is unchanged.
                focusedChanged.Trigger(value);
                isFocused = value;
            }
        }

        public event FSharpHandler<bool> FocusedChanged
        {
            add { focusedChanged.Publish.AddHandler(value); }
            remove { focusedChanged.Publish.RemoveHandler(value); }
        }

        public FSharpOption<IEvent<FSharpHandler<string>, string>> TexChanged
        {
            get { return texChanged; }
        }

        void IDisposable.Dispose()
        {
            keyboard.Dispose();
        }

        // Internal utils:
        internal bool safeKeypress(MathKeyboardInput ki)
        {
            // An F# None is null at runtime, so having no processor counts as not handled.
            var userRes = keypressProcessorOpt != null && keypressProcessorOpt.Value.Invoke(ki);
            if (!userRes)
            {
                try
                {
                    keyboard.KeyPress(ki);
                }
                catch (Exception e)
                {
                    // The failure is logged with the current LaTeX and swallowed, so the caller
                    // carries on.
                    Log.Exception(e, string.Format("KeyPress gave error with latex:{0}, keypress {1}", keyboard.LaTeX, ki));
                }
            }
            return userRes;
        }

        internal bool previousAtomsAre(string s)
        {
            var insertionIndex = keyboard.InsertionIndex;
            if (keyboard.InsertionIndex.FinalIndex < s.Length)
            {
                return false;
            }
            // Character j of s is compared with the atom at FinalIndex - length + j; for length 3
            // and FinalIndex 5 that checks positions 2, 3 and 4, ending right before the caret.
            return s.Select((x, j) => Tuple.Create(x, j))
                    .All(pair => insertionIndex.FinalIndex - s.Length + pair.Item2 >= 0
                                 && pair.Item1 == keyboard[insertionIndex.FinalIndex - s.Length + pair.Item2]);
        }

        internal void replace(int nChars, FSharpList<MathKeyboardInput> replacements)
        {
            // Backspaces come first so the new inputs land where the matched atoms were; these
            // presses bypass the processor and the logging of safeKeypress.
            for (var n = 1; n <= nChars; n++)
            {
                keyboard.KeyPress(MathKeyboardInput.Backspace);
            }
            foreach (var input in replacements)
            {
                keyboard.KeyPress(input);
            }
        }
    }
}
