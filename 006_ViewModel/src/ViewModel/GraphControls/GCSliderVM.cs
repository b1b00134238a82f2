/*
 * Drives a slider bound to one variable held in mvh. Typed entries, refresh ticks and outside
 * callers of ProcessChange all end in processChange, which snaps the value to the slider's step
 * and writes it through mvh.TrySetVars. The displayed value is read back through varSig, so it
 * follows the holder rather than any local copy. UpdateFromEntry builds a parsing pipeline from
 * SliderFunctions helpers and records in entryTextIsValid whether the text got through.
 */
using System;
using Microsoft.FSharp.Core;
using Gjallarhorn;
using System.Collections.Immutable;

namespace ViewModel.GraphControls
{
    [Serializable]
    public partial class GCSliderVM
    {
        internal GraphTypes.SliderData sliderData;
        internal MutableVarHolder.MutableVarHolder mvh;
        internal ISignal<double> varSig;
        /// <summary>
        /// Scale for the change threshold in ProcessOnRefresh.
        /// </summary>
        internal double range;
        internal IMutatable<bool> isSetToPlay;
        internal IMutatable<bool> isDragging;
        internal IMutatable<bool> isEntryEditing;
        internal ISignal<bool> isRunning;
        internal IMutatable<bool> entryTextIsValid;
        internal DateTime oldTime;

        public IMutatable<bool> IsDragging { get { return isDragging; } }
        public IMutatable<bool> IsEntryEditing { get { return isEntryEditing; } }
        public IMutatable<bool> IsSetToPlay { get { return isSetToPlay; } }

        public void ToggleIsSetToPlay()
        {
            this.isSetToPlay.Value = !this.isSetToPlay.Value;
        }

        public void UpdateFromEntry(string entryS)
        {
            FSharpFunc<double, double> snapper = new GraphRendering.SliderFunctions.SnapMapper(this);
            FSharpFunc<FSharpValueOption<double>, FSharpValueOption<double>> snapOpt = new GraphRendering.SliderFunctions.OptionMapper(snapper);
            FSharpFunc<string, FSharpValueOption<double>> parse = new GraphRendering.SliderFunctions.ParseFloatThen(snapOpt);
            FSharpFunc<double, FSharpValueOption<double>> inRange = new GraphRendering.SliderFunctions.RangeFilter(this);
            FSharpFunc<FSharpValueOption<double>, FSharpValueOption<double>> inRangeOpt = new GraphRendering.SliderFunctions.OptionBinder(inRange);
            // The pipeline runs parsing and snapping, then passes the result through the range
            // filter; a ValueNone from any stage reaches parsed as None.
            FSharpFunc<string, FSharpValueOption<double>> pa = new GraphRendering.SliderFunctions.ParseThenMap(parse, inRangeOpt);

            var parsed = pa.Invoke(entryS);
            if (parsed.IsSome)
            {
                processChange(parsed.Value);
                entryTextIsValid.Value = true;
            }
            else
            {
                entryTextIsValid.Value = false;
            }
        }

        public ISignal<bool> EntryTextIsValid { get { return entryTextIsValid; } }

        /// <summary>
        /// Wraps processChange as an F# function so F# code can push values without knowing this
        /// class.
        /// </summary>
        public FSharpFunc<double, Unit> ProcessChange { get { return FuncConvert.FromAction<double>(a => processChange(a)); } }

        public void ProcessOnRefresh(double sVal)
        {
            var varVal = varSig.Value;
            // While running, sVal is ignored; if sliderData.Animate is Some, its value is handed
            // to DragTickHandler together with the current variable value.
            if (isRunning.Value)
            {
                OptionModule.Iterate<Tuple<double, bool>>(new GraphRendering.SliderFunctions.DragTickHandler(this, varVal), this.sliderData.Animate);
            }
            else
            {
                // Writes only when the slider and variable differ by more than a thousandth of
                // range: with range 10, a gap of 0.005 is ignored and one of 0.02 is written.
                if (Math.Abs(varVal - sVal) > range * 1e-3)
                {
                    processChange(sVal);
                }
            }
        }

        /// <summary>
        /// Rounds to the nearest step counted from Min, capped at Max; with no step the value
        /// passes through. Example: Min 0, Step 0.5, Max 2: x 1.3 gives round(2.6)=3, so 1.5; x 2.9
        /// gives 3.0, capped to 2. Math.Round sends exact midpoints to the even neighbour, so a
        /// quotient of 2.5 rounds to 2.
        /// </summary>
        internal double snap(double x)
        {
            var step = this.sliderData.Step;
            if (step != null)
            {
                var ser = step.Value;
                return Math.Min(sliderData.Min + ser * Math.Round((x - sliderData.Min) / ser), sliderData.Max);
            }
            else
            {
                return x;
            }
        }

        internal FSharpOption<string> showVarTex;

        public FSharpOption<string> ShowVarTex { get => showVarTex; }

        /// <summary>
        /// The result of TrySetVars is discarded; a refused value simply never shows up in varSig.
        /// </summary>
        internal void processChange(double rawValue)
        {
            var value = this.snap(rawValue);
            mvh.TrySetVars(ImmutableArray.Create((this.sliderData.Variable, value)));
        }

        public GraphTypes.SliderData SliderData { get { return this.sliderData; } }
        internal ISignal<bool> isUpdating;

        public ISignal<bool> IsUpdating { get { return isUpdating; } }

        public ISignal<double> CurrentValue { get { return varSig; } }
    }
}
