/*
 * Function objects that read or update a GCSliderVM or turn entered text into slider values, built
 * on F# function types so they can be passed and composed as F# closures. The text path runs a
 * parser that yields an optional number, then OptionMapper or OptionBinder apply a per-value step
 * (slider.snap, RangeFilter), and ParseThenMap chains two such stages. The playback path shares
 * the slider's oldTime field: RunningToggleHandler stamps it when running turns on, and
 * DragTickHandler reads and restamps it on every tick. Closures without captured state expose one
 * shared Default instance.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using ViewModel.GraphControls;

namespace GraphRendering
{
    internal static class SliderFunctions
    {
        [Serializable]
        internal sealed class RunStartPredicate : OptimizedClosures.FSharpFunc<bool, bool, bool, bool>
        {
            [DebuggerNonUserCodeAttribute]
            internal RunStartPredicate()
            {
            }

            /// <summary>
            /// Three-flag test, true only for first flag set with the second and third both clear;
            /// e.g. (true, false, false) gives true, while (true, true, false) gives false.
            /// </summary>
            public override bool Invoke(bool istp, bool idr, bool iee)
            {
                return istp && !idr && !iee;
            }

            internal static readonly RunStartPredicate Default = new RunStartPredicate();
        }

        [Serializable]
        internal sealed class RunningToggleHandler : FSharpFunc<bool, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public GCSliderVM @this;

            /// <summary>
            /// Resets the slider clock only when running becomes true, so the first DragTickHandler
            /// tick after a start measures time from that moment rather than including the stopped
            /// period; false leaves oldTime untouched. Returns null because F# represents unit as
            /// null.
            /// </summary>
            public override Unit Invoke(bool running)
            {
                if (running)
                {
                    @this.oldTime = DateTime.UtcNow;
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class AppendEquals : FSharpFunc<string, string>
        {
            [DebuggerNonUserCodeAttribute]
            internal AppendEquals()
            {
            }

            /// <summary>
            /// Suffixes the text with "="; an empty string becomes "=" and a null string also
            /// becomes "=" under C# concatenation.
            /// </summary>
            public override string Invoke(string sv)
            {
                return sv + "=";
            }

            internal static readonly AppendEquals Default = new AppendEquals();
        }

        [Serializable]
        internal sealed class StopOrRunPredicate : OptimizedClosures.FSharpFunc<bool, bool, bool, bool>
        {
            [DebuggerNonUserCodeAttribute]
            internal StopOrRunPredicate()
            {
            }

            /// <summary>
            /// The third flag vetoes everything: when it is set the result is false whatever the
            /// others are; otherwise either of the first two flags suffices, e.g. (false, true,
            /// false) gives true.
            /// </summary>
            public override bool Invoke(bool istp, bool idr, bool iee)
            {
                if (iee)
                {
                    return false;
                }
                return istp || idr;
            }

            internal static readonly StopOrRunPredicate Default = new StopOrRunPredicate();
        }

        [Serializable]
        internal sealed class SnapMapper : FSharpFunc<double, double>
        {
            public GCSliderVM slider;

            [DebuggerNonUserCodeAttribute]
            internal SnapMapper(GCSliderVM slider)
            {
                this.slider = slider;
            }

            /// <summary>
            /// Delegates to the captured slider, so the result follows that slider's current snap
            /// behaviour at call time, not at construction.
            /// </summary>
            public override double Invoke(double x)
            {
                return slider.snap(x);
            }
        }

        [Serializable]
        internal sealed class OptionMapper : FSharpFunc<FSharpValueOption<double>, FSharpValueOption<double>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, double> mapping;

            [DebuggerNonUserCodeAttribute]
            internal OptionMapper(FSharpFunc<double, double> mapping)
            {
                this.mapping = mapping;
            }

            /// <summary>
            /// Applies mapping only to a present value; an absent input stays absent and mapping is
            /// not called.
            /// </summary>
            public override FSharpValueOption<double> Invoke(FSharpValueOption<double> voption)
            {
                return ValueOption.Map<double, double>(mapping, voption);
            }
        }

        [Serializable]
        internal sealed class ParseFloatThen : FSharpFunc<string, FSharpValueOption<double>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpValueOption<double>, FSharpValueOption<double>> func2;

            [DebuggerNonUserCodeAttribute]
            internal ParseFloatThen(FSharpFunc<FSharpValueOption<double>, FSharpValueOption<double>> func2)
            {
                this.func2 = func2;
            }

            /// <summary>
            /// Forwards the parse result to func2 whether or not parsing produced a value, so func2
            /// decides what an unparsable string becomes.
            /// </summary>
            public override FSharpValueOption<double> Invoke(string x)
            {
                return func2.Invoke(FSUtils.Parse.toFloat(x));
            }
        }

        [Serializable]
        internal sealed class RangeFilter : FSharpFunc<double, FSharpValueOption<double>>
        {
            public GCSliderVM slider;

            [DebuggerNonUserCodeAttribute]
            internal RangeFilter(GCSliderVM slider)
            {
                this.slider = slider;
            }

            /// <summary>
            /// Inclusive on both ends and read from sliderData on every call, so later bound
            /// changes take effect; with Min 0 and Max 10, 10 passes and 10.5 becomes ValueNone.
            /// NaN fails both comparisons and is dropped.
            /// </summary>
            public override FSharpValueOption<double> Invoke(double v)
            {
                if (v >= slider.sliderData.Min && v <= slider.sliderData.Max)
                {
                    return FSharpValueOption<double>.NewValueSome(v);
                }
                return FSharpValueOption<double>.ValueNone;
            }
        }

        [Serializable]
        internal sealed class OptionBinder : FSharpFunc<FSharpValueOption<double>, FSharpValueOption<double>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, FSharpValueOption<double>> binder;

            [DebuggerNonUserCodeAttribute]
            internal OptionBinder(FSharpFunc<double, FSharpValueOption<double>> binder)
            {
                this.binder = binder;
            }

            /// <summary>
            /// Unlike OptionMapper, binder may itself reject a present value by returning
            /// ValueNone, which is how RangeFilter can discard out-of-range input.
            /// </summary>
            public override FSharpValueOption<double> Invoke(FSharpValueOption<double> voption)
            {
                return ValueOption.Bind<double, double>(binder, voption);
            }
        }

        [Serializable]
        internal sealed class ParseThenMap : FSharpFunc<string, FSharpValueOption<double>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpValueOption<double>> func1;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpValueOption<double>, FSharpValueOption<double>> func2;

            [DebuggerNonUserCodeAttribute]
            internal ParseThenMap(FSharpFunc<string, FSharpValueOption<double>> func1, FSharpFunc<FSharpValueOption<double>, FSharpValueOption<double>> func2)
            {
                this.func1 = func1;
                this.func2 = func2;
            }

            /// <summary>
            /// func1 runs first and its result feeds func2, so swapping them changes which stage
            /// sees the raw string.
            /// </summary>
            public override FSharpValueOption<double> Invoke(string x)
            {
                return func2.Invoke(func1.Invoke(x));
            }
        }

        [Serializable]
        internal sealed class ChangeNotifier : FSharpFunc<double, Unit>
        {
            public GCSliderVM slider;

            [DebuggerNonUserCodeAttribute]
            internal ChangeNotifier(GCSliderVM slider)
            {
                this.slider = slider;
            }

            /// <summary>
            /// Passes the value on unchanged; any snapping or clamping is up to processChange.
            /// </summary>
            public override Unit Invoke(double rawValue)
            {
                slider.processChange(rawValue);
                return null;
            }
        }

        [Serializable]
        internal sealed class DragTickHandler : FSharpFunc<Tuple<double, bool>, Unit>
        {
            public GCSliderVM slider;
            /// <summary>
            /// Slider value captured when the handler is built; each tick advances from this fixed
            /// value, not from the slider's latest value.
            /// </summary>
            public double oldSval;

            [DebuggerNonUserCodeAttribute]
            internal DragTickHandler(GCSliderVM slider, double oldSval)
            {
                this.slider = slider;
                this.oldSval = oldSval;
            }

            /// <summary>
            /// The tuple carries playback speed and a wrap flag; the advance per tick is range
            /// times elapsed seconds divided by speed.
            /// </summary>
            public override Unit Invoke(Tuple<double, bool> tupledArg)
            {
                double playBackSpd = tupledArg.Item1;
                bool reversible = tupledArg.Item2;
                DateTime now = DateTime.UtcNow;
                double elapsed = (now - slider.oldTime).TotalSeconds;
                // Restamping before processChange makes the next tick measure only the time since
                // this one.
                slider.oldTime = now;
                // Example: oldSval 4, range 10, 0.5 s elapsed, speed 2 gives 4 + 10 * 0.5 / 2 =
                // 6.5.
                double advanced = oldSval + slider.range * elapsed / playBackSpd;
                // When reversible, the value wraps: with Min 0 and range 10, 12.5 becomes 12.5 %
                // 10 + 0 = 2.5. Otherwise it is clamped, so 12.5 becomes Max. C# % keeps the sign
                // of its left operand, so an advance below Min stays below Min after wrapping.
                double newValue = reversible
                    ? (advanced - slider.sliderData.Min) % slider.range + slider.sliderData.Min
                    : Math.Min(advanced, slider.sliderData.Max);
                slider.processChange(newValue);
                return null;
            }
        }

        [Serializable]
        internal sealed class IntToDouble : FSharpFunc<int, double>
        {
            [DebuggerNonUserCodeAttribute]
            internal IntToDouble()
            {
            }

            /// <summary>
            /// Widening int to double is exact for every int value.
            /// </summary>
            public override double Invoke(int value)
            {
                return value;
            }

            internal static readonly IntToDouble Default = new IntToDouble();
        }

        [Serializable]
        internal sealed class IntOptionMapper : FSharpFunc<FSharpValueOption<int>, FSharpValueOption<double>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, double> mapping;

            [DebuggerNonUserCodeAttribute]
            internal IntOptionMapper(FSharpFunc<int, double> mapping)
            {
                this.mapping = mapping;
            }

            /// <summary>
            /// Converts a parsed integer option to a double option, leaving an absent value absent.
            /// </summary>
            public override FSharpValueOption<double> Invoke(FSharpValueOption<int> voption)
            {
                return ValueOption.Map<int, double>(mapping, voption);
            }
        }

        [Serializable]
        internal sealed class ParseIntThen : FSharpFunc<string, FSharpValueOption<double>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpValueOption<int>, FSharpValueOption<double>> func2;

            [DebuggerNonUserCodeAttribute]
            internal ParseIntThen(FSharpFunc<FSharpValueOption<int>, FSharpValueOption<double>> func2)
            {
                this.func2 = func2;
            }

            /// <summary>
            /// Parses as an integer, so text such as "2.5" follows whatever toInt yields rather
            /// than being read as a float; func2 receives the result either way.
            /// </summary>
            public override FSharpValueOption<double> Invoke(string x)
            {
                return func2.Invoke(FSUtils.Parse.toInt(x));
            }
        }

        [Serializable]
        internal sealed class ParseFloatOption : FSharpFunc<string, FSharpValueOption<double>>
        {
            [DebuggerNonUserCodeAttribute]
            internal ParseFloatOption()
            {
            }

            /// <summary>
            /// Bare float parser with no snapping or range check, usable as func1 in ParseThenMap.
            /// </summary>
            public override FSharpValueOption<double> Invoke(string s)
            {
                return FSUtils.Parse.toFloat(s);
            }

            internal static readonly ParseFloatOption Default = new ParseFloatOption();
        }

        [Serializable]
        internal sealed class AppendEqualsSuffix : FSharpFunc<string, string>
        {
            [DebuggerNonUserCodeAttribute]
            internal AppendEqualsSuffix()
            {
            }

            /// <summary>
            /// Gives the same result as AppendEquals: the input followed by "=".
            /// </summary>
            public override string Invoke(string sv)
            {
                return sv + "=";
            }

            internal static readonly AppendEqualsSuffix Default = new AppendEqualsSuffix();
        }
    }
}
