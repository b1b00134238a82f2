using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using XF = Xamarin.Forms;

namespace Views
{
    public static partial class XamarinHelpers
    {
        /// <summary>Appends the views to the layout's children, in order.</summary>
        public static void AddChildren(XF.Layout<XF.View> t, IEnumerable<XF.View> l)
        {
            foreach (XF.View v in l)
            {
                t.Children.Add(v);
            }
        }

        /// <summary>Replaces the layout's children by the views.</summary>
        public static void SetChildren(XF.Layout<XF.View> t, IEnumerable<XF.View> l)
        {
            t.Children.Clear();
            AddChildren(t, l);
        }

        /// <summary>One column definition for each width, replacing those the grid had.</summary>
        public static void SetColumnDefinitions(XF.Grid t, IEnumerable<XF.GridLength> l)
        {
            XF.ColumnDefinitionCollection defs = new XF.ColumnDefinitionCollection();
            foreach (XF.GridLength gl in l)
            {
                defs.Add(new XF.ColumnDefinition { Width = gl });
            }
            t.ColumnDefinitions = defs;
        }

        /// <summary>One row definition for each height, replacing those the grid had.</summary>
        public static void SetRowDefinitions(XF.Grid t, IEnumerable<XF.GridLength> l)
        {
            XF.RowDefinitionCollection defs = new XF.RowDefinitionCollection();
            foreach (XF.GridLength gl in l)
            {
                defs.Add(new XF.RowDefinition { Height = gl });
            }
            t.RowDefinitions = defs;
        }

        /// <summary>
        /// A grid of one row: each (width, view) pair is a column of that width holding the view.
        /// Setting ViewsWithGLs rebuilds the row.
        /// </summary>
        public class SingleRowGrid : XF.Grid
        {
            public SingleRowGrid()
            {
            }

            public SingleRowGrid(IEnumerable<Tuple<XF.GridLength, XF.View>> viewsWithGLs)
            {
                this.ViewsWithGLs = new List<Tuple<XF.GridLength, XF.View>>(viewsWithGLs);
            }

            public IReadOnlyCollection<Tuple<XF.GridLength, XF.View>> ViewsWithGLs
            {
                set
                {
                    this.Children.Clear();
                    List<XF.GridLength> widths = new List<XF.GridLength>();
                    int c = 0;
                    foreach (Tuple<XF.GridLength, XF.View> cell in value)
                    {
                        widths.Add(cell.Item1);
                        this.Children.Add(cell.Item2, c, 0);
                        c++;
                    }
                    SetColumnDefinitions(this, widths);
                }
            }
        }

        public static partial class PopUp
        {
            /// <summary>
            /// Shows the page over the app. A given disposable is disposed when the page goes away.
            /// </summary>
            public static void show(FSharpOption<IDisposable> disposeOnClose, PopupPage page)
            {
                if (disposeOnClose != null)
                {
                    onClosed(page).Invoke(disposeOnClose.Value);
                }
                XF.Device.BeginInvokeOnMainThread(() => PopupNavigation.Instance.PushAsync(page, true));
            }

            /// <summary>Closes the top popup, if one is shown.</summary>
            public static void close()
            {
                XF.Device.BeginInvokeOnMainThread(() =>
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        PopupNavigation.Instance.PopAsync(true);
                    }
                });
            }
        }
    }
}
