using System;
using System.Collections.Immutable;
using Gjallarhorn;
using Gjallarhorn.Internal;
using GraphRendering;
using GraphTypes;
using Microsoft.FSharp.Core;

namespace ViewModel.GraphControls
{
    public partial class GCEntryVM
    {
        /// <summary>
        /// An entry box for one variable: the text typed is read as a number (a whole number when
        /// the entry takes only integers) and handed to trySetVars.
        /// </summary>
        public GCEntryVM(EntryData entryInfo, FSharpFunc<ImmutableArray<ValueTuple<char, double>>, FSharpOption<bool>> trySetVars)
        {
            this.entryInfo = entryInfo;
            this.trySetVars = trySetVars;
            currentValue = new Mutable<double>(entryInfo.Initial);
            isValid = new Mutable<bool>(true);
            validator = entryInfo.IntegersOnly
                ? new SliderFunctions.ParseIntThen(new SliderFunctions.IntOptionMapper(SliderFunctions.IntToDouble.Default))
                : SliderFunctions.ParseFloatOption.Default;
            varTexMessage = OptionModule.Map(SliderFunctions.AppendEqualsSuffix.Default, entryInfo.ShowVar);
        }
    }

    public partial class GCSliderVM
    {
        /// <summary>
        /// A slider for one variable of the holder. It plays (moves on its own) while set to play
        /// and neither dragged nor edited in its entry box.
        /// </summary>
        public GCSliderVM(SliderData sliderData, MutableVarHolder.MutableVarHolder mvh)
        {
            this.sliderData = sliderData;
            this.mvh = mvh;
            varSig = mvh.floatD[sliderData.Variable].AsSignal;
            range = sliderData.Max - sliderData.Min;
            isSetToPlay = new Mutable<bool>(sliderData.Animate != null);
            isDragging = new Mutable<bool>(false);
            isEntryEditing = new Mutable<bool>(false);
            entryTextIsValid = new Mutable<bool>(true);
            oldTime = DateTime.UtcNow;
            isRunning = Map3(SliderFunctions.RunStartPredicate.Default, isSetToPlay, isDragging, isEntryEditing);
            isUpdating = Map3(SliderFunctions.StopOrRunPredicate.Default, isSetToPlay, isDragging, isEntryEditing);
            showVarTex = OptionModule.Map(SliderFunctions.AppendEquals.Default, sliderData.ShowVar);
            SignalModule.Subscription.create(new SliderFunctions.RunningToggleHandler { @this = this }, isRunning);
        }

        static ISignal<bool> Map3(OptimizedClosures.FSharpFunc<bool, bool, bool, bool> f, ISignal<bool> a, ISignal<bool> b, ISignal<bool> c) =>
            SignalModule.map2(
                FuncConvert.FromFunc<bool, FSharpFunc<Tuple<bool, bool>, bool>>(x => FuncConvert.FromFunc<Tuple<bool, bool>, bool>(yz => f.Invoke(x, yz.Item1, yz.Item2))),
                a,
                SignalModule.map2(FuncConvert.FromFunc<bool, FSharpFunc<bool, Tuple<bool, bool>>>(y => FuncConvert.FromFunc<bool, Tuple<bool, bool>>(z => Tuple.Create(y, z))), b, c));
    }
}
