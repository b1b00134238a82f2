/*
 * Gives three partial view classes explicit IDisposable implementations; in each, Dispose forwards
 * to the class's Disposables field, so disposing the view disposes that field.
 */
using System;
using Xamarin.Forms;
using FSUtils;
using Microsoft.FSharp.Core;

namespace Views.BasicViewsAndStyling
{
    [Serializable]
    public partial class SearchResultCard : Card.Standard, IDisposable
    {
        internal SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            Disposables.Dispose();
        }
    }

    [Serializable]
    public partial class LinkCard : IDisposable
    {
        internal SimpleCD Disposables;

        /// <summary>
        /// A value option, which is a struct holding either no View or exactly one.
        /// </summary>
        internal FSharpValueOption<View> view;

        void IDisposable.Dispose()
        {
            Disposables.Dispose();
        }
    }
}


namespace Views
{
    [Serializable]
    public partial class WideOrNarrow : IDisposable
    {
        internal ContentView ContentHost;
        internal SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            Disposables.Dispose();
        }
    }
}
