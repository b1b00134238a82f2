/*
 * Builds a right-aligned picker whose item list and selected index stay in step with reactive
 * signals, in both directions. Signal changes are pushed to the picker through bindUi, and user
 * selections are written back into the mutable index. The bindUi subscriptions are kept in
 * disposables, which Dispose releases.
 */
using System;
using System.Collections.Immutable;
using Gjallarhorn;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.ContentSearch
{
    [Serializable]
    public partial class CourseAndSyllabusFilterG : Grid, IDisposable
    {
        /// <summary>
        /// Holds the UI bindings created by PickerWithBinding; disposing the grid releases them all
        /// at once.
        /// </summary>
        internal FSUtils.SimpleCD disposables;
        void IDisposable.Dispose()
        {
            disposables.Dispose();
        }

        internal Views.BasicViewsAndStyling.Pickers.Standard PickerWithBinding(ISignal<ImmutableArray<string>> itemsSource, IMutatable<int> selectedIndex)
        {
            var picker = new Views.BasicViewsAndStyling.Pickers.Standard();
            picker.HorizontalOptions = LayoutOptions.End;
            picker.ItemsSource = itemsSource.Value;
            picker.SelectedIndex = selectedIndex.Value;
            picker.FontFamily = DevicePlatform.SymbolFont;
            // After the initial values are copied above, these bindings keep ItemsSource and
            // SelectedIndex following later changes of the two signals.
            disposables.Add(bindUi(FSharpFunc<ImmutableArray<string>, Microsoft.FSharp.Core.Unit>.FromConverter(items => { picker.ItemsSource = items; return null; }), itemsSource));
            disposables.Add(bindUi(FSharpFunc<int, Microsoft.FSharp.Core.Unit>.FromConverter(index => { picker.SelectedIndex = index; return null; }), selectedIndex));
            var selectedIndexChanged = RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit>.FromConverter(handler => { picker.SelectedIndexChanged += handler; return null; }),
                FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit>.FromConverter(handler => { picker.SelectedIndexChanged -= handler; return null; }),
                FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>>, EventHandler>.FromConverter(callback => (sender, args) => callback.Invoke(sender).Invoke(args)));
            // Turns the picker's SelectedIndexChanged event into an observable and copies each new
            // picker index back into selectedIndex, so the binding runs both ways.
            CommonExtensions.AddToObservable(selectedIndexChanged, FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>.FromConverter(args => { selectedIndex.Value = picker.SelectedIndex; return null; }));
            return picker;
        }
    }
}
