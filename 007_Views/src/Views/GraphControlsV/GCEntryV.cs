using System;
using Xamarin.Forms;

using M = Model;
using VUtils = Views.BasicViewsAndStyling;

#nullable disable

namespace Views.GraphControlsV
{
    public class GCEntryV : IGCView, IDisposable
    {
        internal GraphTypes.EntryData entryData;
        internal VUtils.Entries.MediumLarge entryView;
        internal View view;

        /// <summary>
        /// There is nothing to release. No subscriptions are held.
        /// </summary>
        void IDisposable.Dispose() { }

        GraphTypes.GAppear IGCView.Appear => entryData.Appear;
        /// <summary>
        /// Only the entry field is toggled.
        /// </summary>
        bool IGCView.IsEnabled { set => entryView.IsEnabled = value; }
        View IGCView.View => view;
    }
}
