/*
 * Draws a sample of a user-chosen size from a distribution and stores it in a shared variable
 * holder. Enabling or disabling the control affects only the red button.
 */
using System;
using Xamarin.Forms;

using M = Model;
using VUtils = Views.BasicViewsAndStyling;

#nullable disable

namespace Views.GraphControlsV
{
    public partial class GCSampleV : IGCView, IDisposable
    {
        internal ViewModel.MutableVarHolder.MutableVarHolder variableHolder;
        internal GraphTypes.GCSampledData sampleDataSource;
        internal VUtils.Entries.MediumLarge entryInput;
        internal VUtils.SizedButton.Red redButton;
        internal StackLayout container;

        void IDisposable.Dispose() { }

        GraphTypes.GAppear IGCView.Appear => sampleDataSource.Appear;
        bool IGCView.IsEnabled { set => redButton.IsEnabled = value; }
        View IGCView.View => container;

        internal void sampleData() {
            // Text that is not an integer, or a negative count, is ignored; for "10", SampleN(10)
            // is requested and only a Some result is written to sampleDataSource.Variable.
            if (FSUtils.Parse.toInt(entryInput.Text) is var somei && somei.IsSome && somei.Value >= 0) {
                var i = somei.Value;
                if (sampleDataSource.Dist.SampleN(i) is var some && some.IsSome)
                    variableHolder.SetData(sampleDataSource.Variable, some.Value);
            }
        }
    }
}
