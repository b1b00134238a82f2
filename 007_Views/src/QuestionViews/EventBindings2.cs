/*
 * Connects a search screen's text entry, pickers and filter label to its search view models
 * through small function objects. Subscriber and unsubscriber pairs add or remove a given handler
 * on an entry's TextChanged or Completed event, or on a picker's SelectedIndexChanged event.
 * Handler factories turn a two-argument callback (sender, then event args) into a .NET event
 * handler by way of a dispatcher object that holds the callback. The remaining functions do the
 * work on each event: they push entry text, course and syllabus choices and the search filter into
 * the view model, and they refill pickers from name lists. The course list starts with an extra
 * "All courses" row, so picker index 0 means no course filter and every later index is shifted by
 * one. The two result-view factories create a new view on each call and add it to the owning
 * view's Disposables collection.
 */
namespace QuestionViews {
    internal static partial class EventBindings2 {
        /// <summary>
        /// Adds whatever handler it is given to the entry's TextChanged event.
        /// TextChangedUnsubscriber can only remove it again if it receives the same delegate
        /// instance, because .NET event removal matches delegates by equality.
        /// </summary>
        [System.Serializable]
        internal sealed class TextChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Xamarin.Forms.TextChangedEventArgs>, Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// The entry whose event is wired; set once by the constructor and read on every
            /// Invoke.
            /// </summary>
            public Views.BasicViewsAndStyling.Entries.Standard entry;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal TextChangedSubscriber(Views.BasicViewsAndStyling.Entries.Standard entry) {
                this.entry = entry;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Xamarin.Forms.TextChangedEventArgs> eventDelegate) {
                entry.TextChanged += eventDelegate;
                // F# unit is represented as null at runtime, so returning null is the normal unit
                // result here and in the other Invoke methods.
                return null;
            }
        }
        /// <summary>
        /// Counterpart to TextChangedSubscriber; removing a delegate that was never added leaves
        /// the event unchanged.
        /// </summary>
        [System.Serializable]
        internal sealed class TextChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler<Xamarin.Forms.TextChangedEventArgs>, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Entries.Standard entry;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal TextChangedUnsubscriber(Views.BasicViewsAndStyling.Entries.Standard entry) {
                this.entry = entry;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler<Xamarin.Forms.TextChangedEventArgs> eventDelegate) {
                entry.TextChanged -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Holds a curried callback so that an instance method can be bound as an
        /// EventHandler&lt;TextChangedEventArgs&gt;.
        /// </summary>
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class TextChangedDispatcher {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Xamarin.Forms.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
            public TextChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Xamarin.Forms.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            /// <summary>
            /// InvokeFast applies sender and args in one call, so the callback runs once per event
            /// with both arguments.
            /// </summary>
            internal void Invoke(object delegateArg0, Xamarin.Forms.TextChangedEventArgs delegateArg1) {
                Microsoft.FSharp.Core.FSharpFunc<object, Xamarin.Forms.TextChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Each Invoke builds a new dispatcher and a new delegate bound to it. Two calls with the
        /// same callback therefore return delegates that are not equal, so a caller that wants to
        /// unsubscribe must keep the delegate it subscribed.
        /// </summary>
        [System.Serializable]
        internal sealed class TextChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Xamarin.Forms.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler<Xamarin.Forms.TextChangedEventArgs>> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal TextChangedHandlerFactory() {
            }
            public override System.EventHandler<Xamarin.Forms.TextChangedEventArgs> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Xamarin.Forms.TextChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                return new System.EventHandler<Xamarin.Forms.TextChangedEventArgs>(new EventBindings2.TextChangedDispatcher(callback).Invoke);
            }
            /// <summary>
            /// The factory has no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly EventBindings2.TextChangedHandlerFactory Instance = new EventBindings2.TextChangedHandlerFactory();
        }
        /// <summary>
        /// Responds only when the entry becomes empty. For example, deleting "abc" down to "" sets
        /// SearchString to "", while typing "ab" leaves SearchString unchanged. Non-empty text
        /// reaches the view model only through SearchStringFromEntry on Completed.
        /// </summary>
        [System.Serializable]
        internal sealed class SearchTextChangedHandler : Microsoft.FSharp.Core.FSharpFunc<Xamarin.Forms.TextChangedEventArgs, Microsoft.FSharp.Core.Unit> {
            public ViewModel.Search.SearchVM ViewModel;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SearchTextChangedHandler(ViewModel.Search.SearchVM viewModel) {
                this.ViewModel = viewModel;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Xamarin.Forms.TextChangedEventArgs t) {
                // IsNullOrEmpty treats a null NewTextValue the same as an empty one.
                if (string.IsNullOrEmpty(t.NewTextValue)) {
                    ViewModel.SearchString = "";
                    return null;
                }
                return null;
            }
        }
        /// <summary>
        /// Adds a plain EventHandler to the entry's Completed event. The handler normally comes
        /// from EventArgsHandlerFactory.
        /// </summary>
        [System.Serializable]
        internal sealed class CompletedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Entries.Standard entry;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CompletedSubscriber(Views.BasicViewsAndStyling.Entries.Standard entry) {
                this.entry = entry;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                entry.Completed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Removes a Completed handler; as with TextChanged, it must be the same delegate instance
        /// that was added.
        /// </summary>
        [System.Serializable]
        internal sealed class CompletedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Entries.Standard entry;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CompletedUnsubscriber(Views.BasicViewsAndStyling.Entries.Standard entry) {
                this.entry = entry;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                entry.Completed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Same shape as TextChangedDispatcher, but for events that carry plain EventArgs.
        /// </summary>
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class EventArgsDispatcher {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
            public EventArgsDispatcher(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, System.EventArgs delegateArg1) {
                Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Wraps a curried (sender, EventArgs) callback into an EventHandler. Each call yields a
        /// distinct delegate.
        /// </summary>
        [System.Serializable]
        internal sealed class EventArgsHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal EventArgsHandlerFactory() {
            }
            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                return new System.EventHandler(new EventBindings2.EventArgsDispatcher(callback).Invoke);
            }
            internal static readonly EventBindings2.EventArgsHandlerFactory Instance = new EventBindings2.EventArgsHandlerFactory();
        }
        /// <summary>
        /// Runs on Completed and copies the entry's current text into the view model, ignoring the
        /// event args.
        /// </summary>
        [System.Serializable]
        internal sealed class SearchStringFromEntry : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit> {
            public ViewModel.Search.SearchVM ViewModel;
            public Views.BasicViewsAndStyling.Entries.Standard entry;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SearchStringFromEntry(ViewModel.Search.SearchVM viewModel, Views.BasicViewsAndStyling.Entries.Standard entry) {
                this.ViewModel = viewModel;
                this.entry = entry;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs _arg1) {
                // ToLower uses the current culture, so typing "Math" stores "math"; the view model
                // always receives lower-case text from this path.
                ViewModel.SearchString = Views.XamarinHelpers.GetEntryText(entry).ToLower();
                return null;
            }
        }
        /// <summary>
        /// Builds the course picker's items: a leading "All courses" row followed by each course
        /// name in input order.
        /// </summary>
        [System.Serializable]
        internal sealed class CourseListBuilder : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<EduTypes.CourseRecord>, System.Collections.Immutable.ImmutableArray<string>> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CourseListBuilder() {
            }
            public override System.Collections.Immutable.ImmutableArray<string> Invoke(System.Collections.Immutable.ImmutableArray<EduTypes.CourseRecord> crs) {
                // Capacity is crs.Length + 1 to hold the extra header row, so the builder does not
                // need to grow.
                System.Collections.Immutable.ImmutableArray<string>.Builder names = System.Collections.Immutable.ImmutableArray.CreateBuilder<string>(crs.Length + 1);
                // The header takes index 0, which SelectedCourseIndexSetter reads as "no course".
                // For example, courses [Math, Bio] give ["All courses", "Math", "Bio"]. With no
                // courses the result is ["All courses"], a single item, which PickerItemsUpdater
                // hides.
                names.Add("All courses");
                foreach (EduTypes.CourseRecord course in crs) {
                    names.Add(course.Name);
                }
                return names.ToImmutable();
            }
            internal static readonly EventBindings2.CourseListBuilder Instance = new EventBindings2.CourseListBuilder();
        }
        /// <summary>
        /// Projects a syllabus record to its Name for use with ImmArray.map.
        /// </summary>
        [System.Serializable]
        internal sealed class SyllabusNameSelector : Microsoft.FSharp.Core.FSharpFunc<EduTypes.SyllabusRecord, string> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SyllabusNameSelector() {
            }
            public override string Invoke(EduTypes.SyllabusRecord sr) {
                return sr.Name;
            }
            internal static readonly EventBindings2.SyllabusNameSelector Instance = new EventBindings2.SyllabusNameSelector();
        }
        /// <summary>
        /// Turns an optional syllabus array into names, keeping input order. There is no "All"
        /// header here, unlike the course list.
        /// </summary>
        [System.Serializable]
        internal sealed class SyllabusNamesMapper : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<EduTypes.SyllabusRecord>>, System.Collections.Immutable.ImmutableArray<string>> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SyllabusNamesMapper() {
            }
            public override System.Collections.Immutable.ImmutableArray<string> Invoke(Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<EduTypes.SyllabusRecord>> srsOpt) {
                // In F# a None option is null, so a non-null value means Some.
                if (srsOpt != null) {
                    System.Collections.Immutable.ImmutableArray<EduTypes.SyllabusRecord> syllabi = srsOpt.Value;
                    return FSUtils.ImmArray.map<EduTypes.SyllabusRecord, string>(EventBindings2.SyllabusNameSelector.Instance, syllabi);
                }
                // None gives an empty array, which PickerItemsUpdater treats as "hide the picker".
                return System.Collections.Immutable.ImmutableArray.Create<string>();
            }
            internal static readonly EventBindings2.SyllabusNamesMapper Instance = new EventBindings2.SyllabusNamesMapper();
        }
        /// <summary>
        /// Converts a course picker index into the view model's optional course index, undoing the
        /// "All courses" offset.
        /// </summary>
        [System.Serializable]
        internal sealed class SelectedCourseIndexSetter : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit> {
            public ViewModel.Search.SearchVM ViewModel;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SelectedCourseIndexSetter(ViewModel.Search.SearchVM viewModel) {
                this.ViewModel = viewModel;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(int i) {
                Gjallarhorn.IMutatable<Microsoft.FSharp.Core.FSharpOption<int>> selectedCourseIndexOpt = ViewModel.SelectedCourseIndexOpt;
                Microsoft.FSharp.Core.FSharpOption<int> courseIndex;
                // Index 0 is the "All courses" row, so the selection becomes None and no course
                // filter applies.
                if (i == 0) {
                    courseIndex = null;
                } else {
                    // For example, picker index 3 (the third course) becomes Some 2, its position
                    // in the original course array.
                    courseIndex = Microsoft.FSharp.Core.FSharpOption<int>.Some(i - 1);
                }
                selectedCourseIndexOpt.Value = courseIndex;
                return null;
            }
        }
        /// <summary>
        /// Refills a picker from a name list and decides whether it is shown.
        /// </summary>
        [System.Serializable]
        internal sealed class PickerItemsUpdater : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<string>, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard picker;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PickerItemsUpdater(Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Immutable.ImmutableArray<string> iArr) {
                // A list of zero or one items hides the picker and returns early without replacing
                // ItemsSource, so the previous items stay attached while it is hidden. A course
                // list holding only "All courses" ends up here.
                if (iArr.Length <= 1) {
                    picker.IsVisible = false;
                    return null;
                }
                // Items are assigned before the index check so that the check compares against the
                // new list's length.
                picker.ItemsSource = iArr;
                // Resets an out-of-range selection to the first row. For example, if index 4 was
                // selected and the new list has 3 items, the index becomes 0. An index of -1 (no
                // selection) also becomes 0.
                if (picker.SelectedIndex < 0 || picker.SelectedIndex >= iArr.Length) {
                    picker.SelectedIndex = 0;
                }
                picker.IsVisible = true;
                return null;
            }
        }
        /// <summary>
        /// Sets the picker's SelectedIndex directly from an int value; it does no range checks of
        /// its own.
        /// </summary>
        [System.Serializable]
        internal sealed class PickerSelectedIndexSetter : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard picker;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PickerSelectedIndexSetter(Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(int i) {
                picker.SelectedIndex = i;
                return null;
            }
        }
        /// <summary>
        /// Adds a handler to the picker's SelectedIndexChanged event.
        /// </summary>
        [System.Serializable]
        internal sealed class PickerSelectedIndexChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard picker;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PickerSelectedIndexChangedSubscriber(Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                picker.SelectedIndexChanged += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Removes a SelectedIndexChanged handler; this needs the same delegate instance that was
        /// added.
        /// </summary>
        [System.Serializable]
        internal sealed class PickerSelectedIndexChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard picker;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PickerSelectedIndexChangedUnsubscriber(Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                picker.SelectedIndexChanged -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Dispatcher for picker events; it holds the curried callback that the bound EventHandler
        /// forwards to.
        /// </summary>
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class PickerEventDispatcher {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
            public PickerEventDispatcher(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            /// <summary>
            /// Forwards sender and EventArgs to the callback in one InvokeFast call.
            /// </summary>
            internal void Invoke(object delegateArg0, System.EventArgs delegateArg1) {
                Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Builds a fresh EventHandler around a picker callback on every call, through a new
        /// PickerEventDispatcher.
        /// </summary>
        [System.Serializable]
        internal sealed class PickerEventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PickerEventHandlerFactory() {
            }
            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                return new System.EventHandler(new EventBindings2.PickerEventDispatcher(callback).Invoke);
            }
            /// <summary>
            /// A shared stateless instance.
            /// </summary>
            internal static readonly EventBindings2.PickerEventHandlerFactory Instance = new EventBindings2.PickerEventHandlerFactory();
        }
        /// <summary>
        /// Mirrors a picker's selection into a mutable int so that other code can observe it.
        /// </summary>
        [System.Serializable]
        internal sealed class PickerSelectedIndexWriter : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// Target value; it is written only when the picker has a real selection.
            /// </summary>
            public Gjallarhorn.IMutatable<int> selectedIndex;
            public Views.BasicViewsAndStyling.Pickers.Standard picker;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PickerSelectedIndexWriter(Gjallarhorn.IMutatable<int> selectedIndex, Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.selectedIndex = selectedIndex;
                this.picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs _arg2) {
                // SelectedIndex is -1 when nothing is selected. That case is skipped, so
                // selectedIndex keeps its last value rather than becoming -1.
                if (picker.SelectedIndex >= 0) {
                    selectedIndex.Value = picker.SelectedIndex;
                    return null;
                }
                return null;
            }
        }
        /// <summary>
        /// Another SelectedIndexChanged subscriber with the same behaviour as
        /// PickerSelectedIndexChangedSubscriber, used with its own factory and dispatcher.
        /// </summary>
        [System.Serializable]
        internal sealed class PickerSelectionChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard picker;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PickerSelectionChangedSubscriber(Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                picker.SelectedIndexChanged += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Removes the handler added by PickerSelectionChangedSubscriber; it needs the same
        /// delegate instance.
        /// </summary>
        [System.Serializable]
        internal sealed class PickerSelectionChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard picker;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PickerSelectionChangedUnsubscriber(Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                picker.SelectedIndexChanged -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Holds the callback for PickerSelectionHandlerFactory's delegates.
        /// </summary>
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class PickerSelectionDispatcher {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
            public PickerSelectionDispatcher(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            /// <summary>
            /// Passes both event arguments to the stored callback in a single call.
            /// </summary>
            internal void Invoke(object delegateArg0, System.EventArgs delegateArg1) {
                Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Wraps a callback into a new EventHandler on each call; keep the result in order to
        /// unsubscribe it later.
        /// </summary>
        [System.Serializable]
        internal sealed class PickerSelectionHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PickerSelectionHandlerFactory() {
            }
            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                return new System.EventHandler(new EventBindings2.PickerSelectionDispatcher(callback).Invoke);
            }
            /// <summary>
            /// One shared instance, since the factory holds no state.
            /// </summary>
            internal static readonly EventBindings2.PickerSelectionHandlerFactory Instance = new EventBindings2.PickerSelectionHandlerFactory();
        }
        /// <summary>
        /// Reacts to the filter picker: it updates what the view model searches for and the symbol
        /// shown in the label.
        /// </summary>
        [System.Serializable]
        internal sealed class SearchFilterSelectionHandler : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit> {
            public ViewModel.Search.SearchVM ViewModel;
            public Views.BasicViewsAndStyling.Labels.StandardSized label;
            public Views.BasicViewsAndStyling.Pickers.Standard picker;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SearchFilterSelectionHandler(ViewModel.Search.SearchVM viewModel, Views.BasicViewsAndStyling.Labels.StandardSized label, Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.ViewModel = viewModel;
                this.label = label;
                this.picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs _arg3) {
                // The picker index is cast straight to the SearchFilter enum, so the picker's
                // items must be listed in the same order as the enum's numeric values. Reordering
                // either one changes which filter each row selects.
                global::ViewModel.Search.SearchToggleVM.SearchFilter filter = (global::ViewModel.Search.SearchToggleVM.SearchFilter)picker.SelectedIndex;
                // SearchFor is written before the label, so the view model changes even if
                // computing the label text fails.
                ViewModel.SearchFor.Value = global::ViewModel.Search.SearchToggleVM.toSearchFor(filter);
                // The label shows the symbol chosen for the same filter value that was written to
                // SearchFor.
                label.Text = global::ViewModel.Search.SearchToggleVM.searchFilterSymbol(filter);
                return null;
            }
        }
        /// <summary>
        /// Writes a selected search result, or None, into the shared mutable so that observers of
        /// selectedSearchResult see the change.
        /// </summary>
        [System.Serializable]
        internal sealed class SearchResultSelectionSetter : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<EduTypes.SearchResult>, Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// Shared selection state that the setter writes in full on each call.
            /// </summary>
            public Gjallarhorn.IMutatable<Microsoft.FSharp.Core.FSharpOption<EduTypes.SearchResult>> selectedSearchResult;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SearchResultSelectionSetter(Gjallarhorn.IMutatable<Microsoft.FSharp.Core.FSharpOption<EduTypes.SearchResult>> selectedSearchResult) {
                this.selectedSearchResult = selectedSearchResult;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<EduTypes.SearchResult> arg00) {
                selectedSearchResult.Value = arg00;
                return null;
            }
        }
        /// <summary>
        /// Accepts a search result selection and discards it, for callers that need a selection
        /// function with no effect.
        /// </summary>
        [System.Serializable]
        internal sealed class SearchResultSelectionIgnorer : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<EduTypes.SearchResult>, Microsoft.FSharp.Core.Unit> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SearchResultSelectionIgnorer() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<EduTypes.SearchResult> _arg1) {
                return null;
            }
            /// <summary>
            /// A stateless shared instance.
            /// </summary>
            internal static readonly EventBindings2.SearchResultSelectionIgnorer Instance = new EventBindings2.SearchResultSelectionIgnorer();
        }
        [System.Serializable]
        internal sealed partial class SearchResultsWithoutPreviewFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Xamarin.Forms.View> {
            /// <summary>
            /// The owning content search view, whose Disposables collection receives each view
            /// created here.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.ContentSearch.ContentSearchV @this;
            /// <summary>
            /// The results view model passed to every new view.
            /// </summary>
            public ViewModel.Search.SearchResultsVM SearchResults;
            /// <summary>
            /// Each call builds a new view and adds it to the owner's Disposables before returning
            /// it. Repeated calls therefore add one more entry per call, and nothing here removes
            /// earlier ones.
            /// </summary>
            public override Xamarin.Forms.View Invoke(Microsoft.FSharp.Core.Unit unitVar) {
                Views.ContentSearch.SearchResultsWithoutPreview view = new Views.ContentSearch.SearchResultsWithoutPreview(SearchResults);
                FSUtils.SimpleCD disposables = this.@this.Disposables;
                disposables.Add(view);
                return view;
            }
        }
        [System.Serializable]
        internal sealed partial class SearchResultsWithPreviewFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Xamarin.Forms.View> {
            /// <summary>
            /// The owning view; it supplies the Disposables collection for the created views.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.ContentSearch.ContentSearchV @this;
            /// <summary>
            /// Server connection handed to each preview-capable results view.
            /// </summary>
            public ServerComm.ServerComm Server;
            public ViewModel.Search.SearchResultsVM SearchResults;
            /// <summary>
            /// Like the no-preview factory, but the view also receives the server connection. Each
            /// call adds one new view to the owner's Disposables.
            /// </summary>
            public override Xamarin.Forms.View Invoke(Microsoft.FSharp.Core.Unit unitVar) {
                Views.ContentSearch.SearchResultsWithPreview view = new Views.ContentSearch.SearchResultsWithPreview(SearchResults, Server);
                FSUtils.SimpleCD disposables = this.@this.Disposables;
                disposables.Add(view);
                return view;
            }
        }
    }
}
