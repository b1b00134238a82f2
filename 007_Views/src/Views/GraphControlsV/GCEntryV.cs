/*
 * Presents a text-entry graph control through IGCView. Its appearance comes from ed, and enabling
 * affects only the entry box.
 */
using System;
using Xamarin.Forms;

using M = Model;
using VUtils = Views.BasicViewsAndStyling;

#nullable disable

namespace Views.GraphControlsV
{
    public partial class GCEntryV : IGCView, IDisposable
    {
        internal GraphTypes.EntryData ed;
        internal VUtils.Entries.MediumLarge e;
        internal View view;

        /// <summary>
        /// There is nothing to release, so Dispose does nothing.
        /// </summary>
        void IDisposable.Dispose() { }

        GraphTypes.GAppear IGCView.Appear => ed.Appear;
        bool IGCView.IsEnabled { set => e.IsEnabled = value; }
        View IGCView.View => view;
    }
}
