/*
 * Vertical preview list of test items whose disposables are released together; numberLabel makes
 * bold position labels.
 */
using System;
using Xamarin.Forms;
using static Views.BasicViewsAndStyling.Labels;

namespace Views.SearchPreview
{
    [Serializable]
    internal partial class TestItemsPreview : StackLayout, IDisposable
    {
        internal FSUtils.SimpleCD disposables;
        void IDisposable.Dispose()
        {
            disposables.Dispose();
        }

        /// <summary>
        /// Adds one to the zero-based n for display, so 2 is shown as "#3".
        /// </summary>
        internal StandardSizedBold numberLabel(int n)
        {
            var label = new StandardSizedBold();
            label.Text = "#" + (n + 1).ToString();
            return label;
        }
    }
}
