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
    public class TestVM : IDisposable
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

        internal TestVM(
            Questions.Test test, ServerComm.ServerComm serverComm,
            FSharpOption<ViewModel.Question.AssignmentSettingsVM> settingsVMOpt)
        {
            this.test = test;
            this.serverComm = serverComm;
            this.settingsVMOpt = settingsVMOpt;
            disposable = new FSUtils.SimpleCD();
            // The item count is taken once here. It sets the length of unFinished and the last
            // index that hides Next.
            nItems = test.itemList.Length;

            ///State whether the caller of the testVM object is authorized to submit the test
            isAuthorized = test.timings.Duration != null
                ? (serverComm.User.Value.Equals(test.organizer) || serverComm.User.Value.Equals(test.executor))
                : true;

            ///Current item number of the displayed item list. If none is passed, it is displaying the summary sheet
            cItemNo = disposable.Track(new Gjallarhorn.Internal.Mutable<FSharpOption<int>>(isAuthorized ? FSharpOption<int>.Some(0) : FSharpOption<int>.None));

            // None, the summary page, maps to None. Some i reads itemList[i].
            cItem = disposable.Track(Signal.Map(FuncConvert.FromFunc<FSharpOption<int>, FSharpOption<Questions.TestItem>>(index =>
                OptionModule.Map(FuncConvert.FromFunc<int, Questions.TestItem>(i => test.itemList[i]), index)), cItemNo));

            // The score is read once from the starting item. It does not follow later changes of
            // cItem. A caller who is not authorized starts on the summary page, so the score is
            // NONE.
            testScore = disposable.Track(new Gjallarhorn.Internal.Mutable<Questions.Score>(
                cItem.Value != null ? cItem.Value.Value.testScore : Questions.Score.NONE));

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
        }

        /// <summary>
        /// Settings are built only from the test's duration.
        /// </summary>
        public TestVM(Questions.Test test, ServerComm.ServerComm serverComm, bool showBackButton)
            : this(test, serverComm, ViewModel.Question.AssignmentSettingsVM.CreateAssignmentSettingsNoSettings(test.timings.Duration))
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
