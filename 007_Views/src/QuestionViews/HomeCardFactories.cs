/*
 * Supplies the function objects and lazy view sequences behind the home screen: navigation to the
 * main folder and account pages, name selectors for course and syllabus lists, and adapters that
 * attach or detach an EventHandler on a picker's SelectedIndexChanged. Picker changes flow from
 * SelectedIndex into the CourseSelectionVM, either changing the primary syllabus or choosing a
 * course by position. The three sequence classes are resumable state machines: each GenerateNext
 * call advances StateCode, stores the produced view in current and returns 1 for one item, 2 to
 * splice in the sequence placed in next, or 0 at the end. Search-result cards are registered with
 * the owning view's disposables collection as they are created.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using CourseSelectionVM = ViewModel.HomeVM.CourseSelectionVM;
using View = Xamarin.Forms.View;

namespace QuestionViews
{
    internal static partial class HomeCardFactories
    {
        /// <summary>
        /// Opens a page for the main folder, looked up when the action runs rather than when it is
        /// created, with an empty Guid list.
        /// </summary>
        internal sealed class MainFolderNavigation : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Has no captured state, so one shared instance serves every caller; the other
            /// stateless selectors and actions follow the same pattern.
            /// </summary>
            internal static readonly MainFolderNavigation Instance = new MainFolderNavigation();

            internal MainFolderNavigation()
            {
            }

            public override Unit Invoke(Unit unitVar0)
            {
                EduTypes.FolderRecord folder = ViewModel.HomeVM.HomeVM.mainFolder();
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewFolder(folder.Guid, FSharpList<Guid>.Empty));
                // The F# unit value is represented as null, so every Unit-returning Invoke here
                // returns null.
                return null;
            }
        }

        internal sealed class SyllabusNameSelector : FSharpFunc<EduTypes.SyllabusRecord, string>
        {
            internal static readonly SyllabusNameSelector Instance = new SyllabusNameSelector();

            internal SyllabusNameSelector()
            {
            }

            public override string Invoke(EduTypes.SyllabusRecord sr)
            {
                return sr.Name;
            }
        }

        /// <summary>
        /// Works as a pair with SelectedIndexChangedUnsubscriber on the same picker; removal only
        /// succeeds when the exact delegate that was added is passed back.
        /// </summary>
        internal sealed class SelectedIndexChangedSubscriber : FSharpFunc<EventHandler, Unit>
        {
            public Views.BasicViewsAndStyling.Pickers.Standard Picker;

            internal SelectedIndexChangedSubscriber(Views.BasicViewsAndStyling.Pickers.Standard picker)
            {
                Picker = picker;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                Picker.SelectedIndexChanged += eventDelegate;
                return null;
            }
        }

        internal sealed class SelectedIndexChangedUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            public Views.BasicViewsAndStyling.Pickers.Standard Picker;

            internal SelectedIndexChangedUnsubscriber(Views.BasicViewsAndStyling.Pickers.Standard picker)
            {
                Picker = picker;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                Picker.SelectedIndexChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Turns a curried F# callback (sender, then EventArgs) into a two-argument method that an
        /// EventHandler delegate can point at.
        /// </summary>
        internal sealed class EventHandlerAdapter
        {
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public EventHandlerAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                // InvokeFast applies both arguments in one call instead of invoking the callback
                // once for each argument.
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        internal sealed class EventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            internal static readonly EventHandlerFactory Instance = new EventHandlerFactory();

            internal EventHandlerFactory()
            {
            }

            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                // Each call wraps the callback in a new adapter, so two handlers made from the
                // same callback are different delegates; to unsubscribe, keep the handler returned
                // here and pass that same object.
                return new EventHandler(new EventHandlerAdapter(callback).Invoke);
            }
        }

        /// <summary>
        /// Ignores the event arguments and reads the picker's current SelectedIndex when the event
        /// fires.
        /// </summary>
        internal sealed class CourseSelectionChangedHandler : FSharpFunc<EventArgs, Unit>
        {
            public CourseSelectionVM ViewModel;
            public Views.BasicViewsAndStyling.Pickers.Standard Picker;

            internal CourseSelectionChangedHandler(CourseSelectionVM vm, Views.BasicViewsAndStyling.Pickers.Standard picker)
            {
                ViewModel = vm;
                Picker = picker;
            }

            public override Unit Invoke(EventArgs _arg1)
            {
                // The index is passed on unchanged, so a picker with no selection passes -1.
                ViewModel.ChangePrimarySyllabus(Picker.SelectedIndex);
                return null;
            }
        }

        internal sealed class CourseNameSelector : FSharpFunc<EduTypes.CourseRecord, string>
        {
            internal static readonly CourseNameSelector Instance = new CourseNameSelector();

            internal CourseNameSelector()
            {
            }

            public override string Invoke(EduTypes.CourseRecord c)
            {
                return c.Name;
            }
        }

        /// <summary>
        /// Selects the course at the picker's current position, which requires the picker's items
        /// to have been built from this same list in this order, so that item i corresponds to
        /// courses[i].
        /// </summary>
        internal sealed class CourseSelectionAction : FSharpFunc<Unit, Unit>
        {
            public FSharpList<EduTypes.CourseRecord> courses;
            public CourseSelectionVM ViewModel;
            public Views.BasicViewsAndStyling.Pickers.Standard Picker;

            internal CourseSelectionAction(FSharpList<EduTypes.CourseRecord> courses, CourseSelectionVM vm, Views.BasicViewsAndStyling.Pickers.Standard picker)
            {
                this.courses = courses;
                ViewModel = vm;
                Picker = picker;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // The F# list indexer walks from the head, and an index outside the list, such as
                // -1 with no selection, throws instead of returning a course.
                ViewModel.SelectCourse(courses[Picker.SelectedIndex]);
                return null;
            }
        }

        internal sealed class CourseFromTupleSelector : FSharpFunc<Tuple<EduTypes.CourseRecord, int>, EduTypes.CourseRecord>
        {
            internal static readonly CourseFromTupleSelector Instance = new CourseFromTupleSelector();

            internal CourseFromTupleSelector()
            {
            }

            /// <summary>
            /// Drops the int half of each course/number pair, so the pair list can be mapped into a
            /// plain course list.
            /// </summary>
            public override EduTypes.CourseRecord Invoke(Tuple<EduTypes.CourseRecord, int> tupledArg)
            {
                return tupledArg.Item1;
            }
        }

        internal sealed class AccountNavigation : FSharpFunc<Unit, Unit>
        {
            internal static readonly AccountNavigation Instance = new AccountNavigation();

            internal AccountNavigation()
            {
            }

            public override Unit Invoke(Unit unitVar0)
            {
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.Account);
                return null;
            }
        }

        /// <summary>
        /// Yields the course section in this order: "Selected course:" header, the selected-course
        /// card, then, only when others is non-empty, "My other courses:" and the list of
        /// unselected courses, and finally a purchase card when showPurchasableSubCard is set. For
        /// example, with no other courses and the flag off, exactly two views are produced.
        /// </summary>
        internal sealed class HomeCoursesViewsSequence : GeneratedSequenceBase<View>
        {
            public CourseSelectionVM ViewModel;
            public bool showPurchasableSubCard;
            public FSharpList<Tuple<EduTypes.CourseRecord, int>> others;
            public Tuple<EduTypes.CourseRecord, int> currentCourseAndSyllabusNo;
            /// <summary>
            /// 0 means not started, 1 to 5 mark the last step produced, and 6 means finished.
            /// </summary>
            public int StateCode;
            public View current;

            public HomeCoursesViewsSequence(CourseSelectionVM vm, bool showPurchasableSubCard, FSharpList<Tuple<EduTypes.CourseRecord, int>> others, Tuple<EduTypes.CourseRecord, int> currentCourseAndSyllabusNo, int pc, View current)
            {
                ViewModel = vm;
                this.showPurchasableSubCard = showPurchasableSubCard;
                this.others = others;
                this.currentCourseAndSyllabusNo = currentCourseAndSyllabusNo;
                StateCode = pc;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<View> next)
            {
                switch (StateCode)
                {
                    case 1:
                        StateCode = 2;
                        current = new Views.Home.SelectedCourseCard(currentCourseAndSyllabusNo, ViewModel);
                        return 1;
                    case 2:
                        // With an empty others list, states 3 and 4 are skipped and the sequence
                        // goes straight to the purchase-card decision.
                        if (!others.IsEmpty)
                        {
                            StateCode = 3;
                            current = new Views.BasicViewsAndStyling.Labels.Header2 { Text = "My other courses:" };
                            return 1;
                        }
                        return PurchaseCardOrEnd();
                    case 3:
                        StateCode = 4;
                        Views.Home.NonEmptyUnselectedCourses unselected = new Views.Home.NonEmptyUnselectedCourses(ListModule.Map(CourseFromTupleSelector.Instance, others), ViewModel);
                        // The bottom margin scales with the device factor; a scaleFactor of 2
                        // gives a 10-unit gap below the list.
                        unselected.Margin = new Xamarin.Forms.Thickness(0d, 0d, 0d, 5d * DevicePlatform.scaleFactor);
                        current = unselected;
                        return 1;
                    case 4:
                        return PurchaseCardOrEnd();
                    case 5:
                        StateCode = 6;
                        current = null;
                        return 0;
                    case 6:
                        current = null;
                        return 0;
                    default:
                        StateCode = 1;
                        current = new Views.BasicViewsAndStyling.Labels.Header2 { Text = "Selected course:" };
                        return 1;
                }
            }

            /// <summary>
            /// Shared by state 2, when there are no other courses, and state 4, after the
            /// other-course list; it ends the sequence at state 6 when no purchase card is wanted.
            /// </summary>
            private int PurchaseCardOrEnd()
            {
                if (showPurchasableSubCard)
                {
                    StateCode = 5;
                    current = new Views.Home.LabelButtonCard("Purchase additional courses", string.Concat("\uE850", "  Account"), AccountNavigation.Instance);
                    return 1;
                }
                StateCode = 6;
                current = null;
                return 0;
            }

            /// <summary>
            /// No resources are held, so closing only moves to the finished state, and CheckClose
            /// can always report false.
            /// </summary>
            public override void Close()
            {
                StateCode = 6;
            }

            public override bool CheckClose => false;

            public override View LastGenerated => current;

            public override IEnumerator<View> GetFreshEnumerator()
            {
                // Restarts at state 0 with the same captured inputs, so each enumeration rebuilds
                // new view instances.
                return new HomeCoursesViewsSequence(ViewModel, showPurchasableSubCard, others, currentCourseAndSyllabusNo, 0, null);
            }
        }

        /// <summary>
        /// Replaces the container's whole content with a new CourseSelector for the current
        /// course/number pair and the remaining pairs.
        /// </summary>
        internal sealed class CourseSelectorBinder : FSharpFunc<Tuple<Tuple<EduTypes.CourseRecord, int>, FSharpList<Tuple<EduTypes.CourseRecord, int>>>, Unit>
        {
            public Xamarin.Forms.ContentView Container;
            public CourseSelectionVM ViewModel;

            internal CourseSelectorBinder(Xamarin.Forms.ContentView container, CourseSelectionVM vm)
            {
                Container = container;
                ViewModel = vm;
            }

            public override Unit Invoke(Tuple<Tuple<EduTypes.CourseRecord, int>, FSharpList<Tuple<EduTypes.CourseRecord, int>>> casL)
            {
                // The selector is rebuilt from scratch on every call. It reads
                // AnyUnownedPurchasableSubs at that moment; HomeView calls it again when that
                // value changes.
                Container.Content = new Views.Home.CourseSelector(ViewModel, casL, ServerComm.ServerCommData.AnyUnownedPurchasableSubs.Value);
                return null;
            }
        }

        internal sealed partial class RecentItemsSequence : GeneratedSequenceBase<View>
        {
            /// <summary>
            /// Yields intro content when there are fewer than two search results, then splices in
            /// the recently viewed views when there is at least one result. States 1 and 2 mean the
            /// intro enumerator is open, state 3 means the recent views have been handed over, and
            /// state 4 means done.
            /// </summary>
            public Views.Home.RecentItemsV Owner;
            public IEnumerator<View> Enumerator;
            public int StateCode;
            public View current;

            public override int GenerateNext(ref IEnumerable<View> next)
            {
                switch (StateCode)
                {
                    case 1:
                        return FinishIntro(ref next);
                    case 2:
                        return NextIntroItem(ref next);
                    case 3:
                        StateCode = 4;
                        current = null;
                        return 0;
                    case 4:
                        current = null;
                        return 0;
                    default:
                        // With 3 results the intro is skipped; with 1 result the intro items
                        // appear before the recent views; with 0 results only the intro appears.
                        if (Owner.searchResults.Length >= 2)
                        {
                            return RecentOrEnd(ref next);
                        }
                        // The enumerator is kept in a field so later GenerateNext calls resume it
                        // and Close can dispose it if enumeration stops early.
                        Enumerator = ((IEnumerable<View>)Owner.introContentV()).GetEnumerator();
                        StateCode = 1;
                        return NextIntroItem(ref next);
                }
            }

            private int NextIntroItem(ref IEnumerable<View> next)
            {
                if (Enumerator.MoveNext())
                {
                    View item = Enumerator.Current;
                    // State 2 makes the next GenerateNext call resume at NextIntroItem and ask the
                    // enumerator for the following item.
                    StateCode = 2;
                    current = item;
                    return 1;
                }
                return FinishIntro(ref next);
            }

            private int FinishIntro(ref IEnumerable<View> next)
            {
                // The state becomes 4 before Dispose so that Close will not try to dispose the
                // enumerator again, even if Dispose throws.
                StateCode = 4;
                Enumerator?.Dispose();
                Enumerator = null;
                return RecentOrEnd(ref next);
            }

            private int RecentOrEnd(ref IEnumerable<View> next)
            {
                if (!Owner.searchResults.IsEmpty)
                {
                    StateCode = 3;
                    // Returning 2 tells the base class to yield every item of next and then call
                    // GenerateNext again, which ends the sequence in state 3.
                    next = Owner.recentlyViewedV();
                    return 2;
                }
                StateCode = 4;
                current = null;
                return 0;
            }

            /// <summary>
            /// Loops until the state reaches 4 and disposes the intro enumerator only if it is
            /// still open. The state is set to 4 before Dispose, so a throwing Dispose cannot make
            /// the loop repeat. The error is kept and thrown only after the loop ends.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (StateCode != 4)
                {
                    try
                    {
                        if (StateCode == 1 || StateCode == 2)
                        {
                            StateCode = 4;
                            Enumerator?.Dispose();
                        }
                        StateCode = 4;
                        current = null;
                    }
                    catch (Exception e)
                    {
                        // A thrown object that is not an Exception arrives wrapped in
                        // RuntimeWrappedException, and the wrapped object is unwrapped and
                        // rethrown.
                        error = e is System.Runtime.CompilerServices.RuntimeWrappedException wrapped ? (Exception)wrapped.WrappedException : e;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }

            /// <summary>
            /// Reports true only while the intro enumerator is open, which is the only time Close
            /// has something to release.
            /// </summary>
            public override bool CheckClose => StateCode == 1 || StateCode == 2;

            public override View LastGenerated => current;

            public override IEnumerator<View> GetFreshEnumerator()
            {
                // Starts at state 0 with no enumerator and no current view, so the search-result
                // checks run again on each new enumeration.
                return new RecentItemsSequence(Owner, null, 0, null);
            }
        }

        internal sealed partial class SearchResultCardFactory : FSharpFunc<EduTypes.SearchResult, View>
        {
            public Views.Home.RecentItemsV Owner;

            /// <summary>
            /// Registers each card with the owner's disposables before returning it, so every card
            /// handed out is tracked by the owning view.
            /// </summary>
            public override View Invoke(EduTypes.SearchResult sr)
            {
                Views.BasicViewsAndStyling.SearchResultCard card = new Views.BasicViewsAndStyling.SearchResultCard(sr);
                FSUtils.SimpleCD disposables = Owner.disposables;
                disposables.Add(card);
                return card;
            }
        }

        internal sealed partial class IntroViewsSequence : GeneratedSequenceBase<View>
        {
            /// <summary>
            /// Yields a "Get Started" header, then the intro document card if the local lookup
            /// finds one, then the intro test card if found. Each lookup runs only when the
            /// sequence reaches that step. For example, with no intro document but an intro test,
            /// the output is the header and the test card.
            /// </summary>
            public Views.Home.RecentItemsV Owner;
            public int StateCode;
            public View current;

            public override int GenerateNext(ref IEnumerable<View> next)
            {
                switch (StateCode)
                {
                    case 1:
                        FSharpValueOption<EduTypes.DocumentRecord> docR = LocalDbTypesQueries.ContentLookup.GetIntroDoc();
                        if (docR.IsSome)
                        {
                            StateCode = 2;
                            current = AddCard(EduTypes.SearchResult.NewDocument(docR.Item));
                            return 1;
                        }
                        // A missing document does not end the sequence; it falls through to the
                        // test lookup in the same call.
                        return IntroTestOrEnd();
                    case 2:
                        return IntroTestOrEnd();
                    case 3:
                        StateCode = 4;
                        current = null;
                        return 0;
                    case 4:
                        current = null;
                        return 0;
                    default:
                        StateCode = 1;
                        current = new Views.BasicViewsAndStyling.Labels.HomeHeader1 { Text = "Get Started" };
                        return 1;
                }
            }

            private int IntroTestOrEnd()
            {
                FSharpValueOption<EduTypes.TestSearchRecord> testR = LocalDbTypesQueries.ContentLookup.GetIntroTest();
                if (testR.IsSome)
                {
                    StateCode = 3;
                    current = AddCard(EduTypes.SearchResult.NewTest(testR.Item));
                    return 1;
                }
                StateCode = 4;
                current = null;
                return 0;
            }

            /// <summary>
            /// Registers the card with the owner's disposables, as SearchResultCardFactory does,
            /// before returning it.
            /// </summary>
            private View AddCard(EduTypes.SearchResult searchResult)
            {
                Views.BasicViewsAndStyling.SearchResultCard searchResultCard = new Views.BasicViewsAndStyling.SearchResultCard(searchResult);
                FSUtils.SimpleCD disposables = Owner.disposables;
                disposables.Add(searchResultCard);
                return searchResultCard;
            }

            /// <summary>
            /// Holds no enumerator or other resource, so closing only marks the sequence finished.
            /// </summary>
            public override void Close()
            {
                StateCode = 4;
            }

            public override bool CheckClose => false;

            public override View LastGenerated => current;

            public override IEnumerator<View> GetFreshEnumerator()
            {
                return new IntroViewsSequence(Owner, 0, null);
            }
        }
    }
}
