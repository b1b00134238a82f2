using System;
using System.Collections.Immutable;
using System.Linq;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace ViewModel.Test
{
    /// If the index number isn't in the range 0..x-1, we assume it's the last summary page.
    [Serializable]
    public partial class TestVM : IDisposable
    {
        internal Questions.Test test;
        internal ServerComm.ServerComm serverComm;
        internal FSUtils.SimpleCD disposable;
        internal int nItems;
        internal bool isAuthorized;
        internal FSharpOption<ViewModel.Question.AssignmentSettingsVM> settingsVMOpt;
        internal IMutatable<FSharpOption<int>> cItemNo;
        internal ISignal<FSharpOption<Questions.TestItem>> cItem;
        internal IMutatable<Questions.Score> testScore;
        internal IMutatable<ImmutableArray<bool>> unFinished;
        internal FSharpEvent<Unit> submitEvent;
        internal ISignal<bool> prevVisible;
        internal ISignal<bool> nextVisible;
        internal ISignal<bool> onSummarySignal;
        internal ISignal<FSharpOption<int>> firstUnfinishedSignal;

        public TestVM(
            Questions.Test test, bool authorized, FSharpOption<int> initialItem, ServerComm.ServerComm serverComm,
            FSharpOption<Questions.TestAssignment> assignmentOpt, FSharpOption<FSharpFunc<Unit, Unit>> onSubmission)
        {
            this.test = test;
            this.serverComm = serverComm;
            disposable = new FSUtils.SimpleCD();
            this.settingsVMOpt = OptionModule.Map(new GraphRendering.TestVMHelpers.AssignmentSettingsFactory { @this = this }, assignmentOpt);
            // The item count is taken once here. It sets the length of unFinished and the last
            // index that hides Next.
            nItems = test.Items.Length;

            ///State whether the caller of the testVM object is authorized to submit the test
            isAuthorized = authorized;

            ///Current item number of the displayed item list. If none is passed, it is displaying the summary sheet
            cItemNo = disposable.Track(new Gjallarhorn.Internal.Mutable<FSharpOption<int>>(isAuthorized ? initialItem : FSharpOption<int>.None));

            // None, the summary page, maps to None. Some i reads Items[i].
            cItem = disposable.Track(Signal.Map(FuncConvert.FromFunc<FSharpOption<int>, FSharpOption<Questions.TestItem>>(index =>
                OptionModule.Map(FuncConvert.FromFunc<int, Questions.TestItem>(i => test.Items[i]), index)), cItemNo));

            // The sum of the items' scores; updateData counts it from the stored attempts.
            testScore = disposable.Track(new Gjallarhorn.Internal.Mutable<Questions.Score>(new Questions.Score(0.0, 0.0)));

            // Every item starts unfinished. For example 3 items give [true, true, true], and
            // FirstUnfinished is then Some 0.
            unFinished = disposable.Track(new Gjallarhorn.Internal.Mutable<ImmutableArray<bool>>(ImmutableArray.CreateRange(Enumerable.Repeat(true, nItems))));

            submitEvent = new FSharpEvent<Unit>();

            // Hidden on the first item and on the summary page.
            prevVisible = Signal.Map(FuncConvert.FromFunc<FSharpOption<int>, bool>(index => index != null && index.Value != 0), cItemNo);
            // Hidden on the last item (index nItems - 1) and on the summary page.
            nextVisible = Signal.Map(FuncConvert.FromFunc<FSharpOption<int>, bool>(index => index != null && index.Value != nItems - 1), cItemNo);
            onSummarySignal = Signal.Map(FuncConvert.FromFunc<FSharpOption<int>, bool>(index => index == null), cItemNo);
            // None when every item is finished or the test has no items.
            firstUnfinishedSignal = Signal.Map(FuncConvert.FromFunc<ImmutableArray<bool>, FSharpOption<int>>(unfinishedItems =>
                SeqModule.TryFindIndex(FuncConvert.FromFunc<bool, bool>(isUnfinished => isUnfinished), unfinishedItems)), unFinished);
            followSubmissions(assignmentOpt, onSubmission);
        }

        /// <summary>
        /// A question set outside any assignment, opened at its first item.
        /// </summary>
        public TestVM(Questions.Test test, ServerComm.ServerComm serverComm, bool showBackButton)
            : this(test, true, FSharpOption<int>.Some(0), serverComm, null, null)
        {
        }

        public bool Authorized => isAuthorized;

        public ISignal<Questions.Score> TestScore => testScore;

        public ISignal<bool> PrevVis => prevVisible;

        public void PrevClicked()
        {
            // Steps back by one through the helper applied to the current index, which may be None
            // on the summary page.
            cItemNo.Value = FSharpFunc<int, FSharpOption<int>>.InvokeFast<FSharpOption<int>>(
                new GraphRendering.TestVMHelpers.IncrementFunc(this), -1, cItemNo.Value);
        }

        public ISignal<bool> NextVis => nextVisible;

        public void NextClicked()
        {
            cItemNo.Value = FSharpFunc<int, FSharpOption<int>>.InvokeFast<FSharpOption<int>>(
                new GraphRendering.TestVMHelpers.IncrementFuncAlt(this), 1, cItemNo.Value);
        }

        ///Current item of the test or None if summary page is displayed
        public ISignal<FSharpOption<Questions.TestItem>> CurrentItem => cItem;

        ///Alters the currently presented question to the given index.
        public void SetItem(FSharpOption<int> index) { cItemNo.Value = index; }

        ///Set the current question to the summary
        public void GoToSummary() { cItemNo.Value = null; }

        ///Tracks the current index and possibly alters the viewmodel to be set to a new index
        public IMutatable<FSharpOption<int>> CurrentIndex => cItemNo;

        ///Information available when test is completed
        public Questions.Test Test => test;

        ///Notifies when the test is submitted
        public void NotifySubmission()
        {
            // F# unit is passed as null.
            submitEvent.Trigger(null);
        }

        public ISignal<bool> OnSummaryPage => onSummarySignal;
        public FSharpOption<ViewModel.Question.AssignmentSettingsVM> ASVMo => settingsVMOpt;

        public ISignal<FSharpOption<int>> FirstUnfinished => firstUnfinishedSignal;

        void IDisposable.Dispose() { disposable.Dispose(); }

        internal FSharpFunc<FSharpOption<int>, FSharpOption<int>> increment(int inc)
        {
            FSharpFunc<int, FSharpOption<int>> offsetIndex = new GraphRendering.TestVMHelpers.OffsetIndex(this, inc);
            return new GraphRendering.TestVMHelpers.OffsetIndexBinder(offsetIndex);
        }
    }
}
