/*
 * Presents a graph's slider control through IGCView. Its appearance comes from the view model's
 * slider data. The enabled state goes to the slider, to the play/pause button and entry when
 * present, and can stop playback. Dispose stops any current timer and then releases the other
 * subscriptions.
 */
using System;
using Xamarin.Forms;
using Microsoft.FSharp.Core;

using M = Model;
using VUtils = Views.BasicViewsAndStyling;
using HelperUtils = Views.XamarinHelpers;
using FormsUtils = Microsoft.FSharp.Core.FuncConvert;

#nullable disable

namespace Views.GraphControlsV
{
    /// <summary>
    /// A slider control of a graph.
    /// </summary>
    public partial class GCSliderV : IGCView, IDisposable
    {
        internal ViewModel.GraphControls.GCSliderVM sliderVm;
        internal HelperUtils.SingleRowGrid rowGrid;
        internal FSUtils.SimpleCD disposables = new FSUtils.SimpleCD();
        internal GraphTypes.SliderData sliderData;
        internal Slider slider;

        void IDisposable.Dispose() {
            // A timer exists only while one is current; when there is none, this step does
            // nothing.
            OptionModule.Iterate(FormsUtils.ToFSharpFunc<IDisposable>(d => d.Dispose()), currentTimer);
            disposables.Dispose();
        }

        GraphTypes.GAppear IGCView.Appear => vm.SliderData.Appear;

        bool IGCView.IsEnabled
        {
            set
            {
                s.IsEnabled = value;
                // The play/pause button and the entry are optional, and each one is updated only
                // if it exists.
                OptionModule.Iterate(FormsUtils.ToFSharpFunc<Button>(b => b.IsEnabled = value), playPauseB);
                OptionModule.Iterate(FormsUtils.ToFSharpFunc<VUtils.Entries.MediumLarge>(entry => entry.IsEnabled = value), entry);
                // Disabling also turns off playback if it was set to play, while enabling leaves
                // the playback setting unchanged.
                if (!value && vm.IsSetToPlay.Value)
                    vm.IsSetToPlay.Value = false;
            }
        }

        /// <summary>
        /// The control itself is the view that gets displayed.
        /// </summary>
        View IGCView.View => this;
    }
}
