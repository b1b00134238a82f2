/*
 * Checks the test view model's movement between items and the summary, and the marks that the
 * summary computes from stored attempts. Attempts are written straight into the shared realm with
 * Answered instead of through the UI, then a new TestVM or a summary row reads them back. Question
 * codes are unique to each test because stored attempts stay in the realm between tests.
 * TestPageTests does the same through the app window and then waits for the answers to sync.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using FSUtils;
using Questions;
using global::ViewModel.Question;
using global::ViewModel.RandomQuestion;
using global::ViewModel.Test;
using Test = Questions.Test;
using Tests.LocalDb;
using static Tests.ViewModels.Build;

namespace Tests.ViewModels
{
    /// <summary>
    /// A test page: its items one after another, then the summary with the marks of what was
    /// answered.
    /// </summary>
    [Collection("General realm")]
    public class TestVMTests
    {
        /// <summary>
        /// The parameter only makes xUnit supply the shared realm fixture.
        /// </summary>
        public TestVMTests(GeneralRealm realm) { }

        /// <summary>
        /// Each test gets a fresh id, so no two tests share the test's identity.
        /// </summary>
        static Test MakeTest(params TestItem[] items) =>
            new Test(Guid.NewGuid(), "Test", ImmutableArray.Create(items), FSharpList<EduTypes.Tag>.Empty, "", null, null);

        /// <summary>
        /// The true argument is the right to answer, as the last assertion of the first test shows
        /// by passing false; the test then starts at item 0.
        /// </summary>
        static TestVM Open(Test t) => new TestVM(t, true, FSharpOption<int>.Some(0), null, null, null);

        /// <summary>
        /// Starts an hour in the past and advances a second on each Answered call, so later answers
        /// always carry later times.
        /// </summary>
        static Instant answeredAt = Instant.Now + TimeSpan.FromHours(-1);

        /// <summary>An answer to a part as the question stores it on Submit (or a sync brings it), each a second after the one before.</summary>
        static void Answered(QorSampledRQLId id, int part, QPAns ans) =>
            LocalDbTypesQueries.Attempts.AddAttempt(new QorSampledRQLAttempt(id, (short)part, answeredAt += TimeSpan.FromSeconds(1), ans, false));

        [Fact]
        public void TheTestMovesThroughItsItemsToTheSummary()
        {
            // A three-item test: two fixed questions and one random list.
            var items = new[] { TestItem.NewQ(Question(7301, IntPart("1+1?", 2))), TestItem.NewQ(Question(7302, IntPart("2+2?", 4))), TestItem.NewRQL(SumList(7303, 9, CompletionCondition.NewStreak(1))) };
            var vm = Open(MakeTest(items));
            (int?, bool, bool, bool) at() => (vm.CurrentIndex.Value?.Value, vm.PrevVis.Value, vm.NextVis.Value, vm.OnSummaryPage.Value);

            Assert.Equal((0, false, true, false), at());
            Assert.Same(items[0], vm.CurrentItem.Value.Value);
            vm.NextClicked();
            Assert.Equal((1, true, true, false), at());
            vm.NextClicked();
            // On the last item Next is hidden, and the item is the very instance that was passed
            // in.
            Assert.Equal((2, true, false, false), at());
            Assert.Same(items[2], vm.CurrentItem.Value.Value);
            vm.PrevClicked();
            Assert.Equal((1, true, true, false), at());

            vm.GoToSummary();
            // On the summary there is no current index, no current item and no Prev or Next.
            Assert.Equal((null, false, false, true), at());
            Assert.Null(vm.CurrentItem.Value);
            // Choosing an item from the summary shows that item again.
            vm.SetItem(FSharpOption<int>.Some(2));
            Assert.Same(items[2], vm.CurrentItem.Value.Value);

            // Without the right to answer, the test opens on its summary.
            Assert.True(new TestVM(MakeTest(items), false, FSharpOption<int>.Some(1), null, null, null).OnSummaryPage.Value);
        }

        [Fact]
        public void TheSummaryCountsTheMarksOfTheAnsweredItems()
        {
            // Two parts plus one plus the list's single part give the 4 marks available.
            var q1 = Question(7311, FormulaPart("Expand 2(x+1).", "2x+2"), IntPart("6*7?", 42));
            var q2 = Question(7312, IntPart("2+2?", 4));
            var rql = SumList(7313, 9, CompletionCondition.NewStreak(1));
            var test = MakeTest(TestItem.NewQ(q1), TestItem.NewQ(q2), TestItem.NewRQL(rql));
            Tuple<string, string, string> row(int i) => SummaryPageVM.StatusMarksPercentage(test.Items[i], Instant.MinValue, Instant.MaxValue);

            var fresh = Open(test);
            Assert.Equal((0.0, 4.0), (fresh.TestScore.Value.Marks, fresh.TestScore.Value.MarksAvailable));
            Assert.Equal(Tuple.Create("-", "0/2", "0%"), row(0));

            Answered(QorSampledRQLId.NewQ(q1.Code), 0, QPAns.NewFa(F("2x+2")));
            Answered(QorSampledRQLId.NewQ(q1.Code), 1, QPAns.NewInt(41));
            // One right and one wrong part: half the marks, and a status that is neither "-" nor
            // "done".
            Assert.Equal(Tuple.Create("…", "1/2", "50%"), row(0));
            // A second, right answer to part 1 is a correction of the earlier wrong one.
            Answered(QorSampledRQLId.NewQ(q1.Code), 1, QPAns.NewInt(42));

            var vm = Open(test);
            // Part 0 gives 1 and the corrected part 1 gives 0.5, so 1.5 of 2, which is 75%; the
            // next unfinished item is the second one.
            Assert.Equal((1.5, 4.0), (vm.TestScore.Value.Marks, vm.TestScore.Value.MarksAvailable));
            Assert.Equal(1, vm.FirstUnfinished.Value.Value);
            Assert.Equal(Tuple.Create("done", "1.5/2", "75%"), row(0));
            Assert.Equal(Tuple.Create("-", "0/1", "0%"), row(1));

            Answered(QorSampledRQLId.NewQ(q2.Code), 0, QPAns.NewInt(4));
            // Draws a sample with no earlier replacements to avoid, then answers with the sum of
            // its drawn values, which is a+b.
            var sample = QorSampledRQL.TryGenerateSampledRQL(rql, System.Collections.Immutable.ImmutableArray<Replacements>.Empty).Value;
            var subs = ((QorSampledRQLId.RQL)sample.QorSampledRqlId).Item.Replacements.Subs.Formulas;
            double sum = 0;
            foreach (var s in subs) sum += Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(s.Item2).Value;
            Answered(sample.QorSampledRqlId, 0, QPAns.NewInt((int)sum));

            var done = Open(test);
            // 1.5 + 1 + 1 makes 3.5 of 4, and with every item done there is no first unfinished
            // item.
            Assert.Equal((3.5, 4.0), (done.TestScore.Value.Marks, done.TestScore.Value.MarksAvailable));
            Assert.Null(done.FirstUnfinished.Value);
            Assert.Equal(Tuple.Create("done", "1/1", "100%"), row(2));
        }
    }

    /// <summary>A test page as the app shows it: its item answered, the summary counts it, the attempt is synced.</summary>
    [Collection("Views")]
    public class TestPageTests
    {
        /// <summary>
        /// The app window comes from the shared Views fixture, so every test in that collection
        /// drives the same window.
        /// </summary>
        readonly Tests.Views.Window window;

        public TestPageTests(Tests.Views.School school) { window = school.Window; }

        [Fact]
        public void AnAnswerOnTheTestPageCountsInItsSummaryAndIsSynced()
        {
            // Codes 7321 and 7322 belong to this test alone.
            var test = new Test(Guid.NewGuid(), "Two sums", ImmutableArray.Create(TestItem.NewQ(Question(7321, IntPart("6*7?", 42))), TestItem.NewQ(Question(7322, IntPart("2+2?", 4)))),
                FSharpList<EduTypes.Tag>.Empty, "", null, null);
            window.Show(global::Model.Navigation.NavPage.NewTest(test, true));
            // A test opened for the first time opens on its summary, its Start button leading to the first item.
            window.Click("Start");
            // A wrong answer followed by a right one gives the first item half its mark, which the
            // summary then shows as 0.5/1.
            Assert.Equal("Wrong answer.", window.Answer(7321, "f0 4 1"));
            Assert.Equal("Right answer after correction.", window.Answer(7321, "f0 AC 4 2"));
            window.Click("Summary");
            // Waits up to five seconds for the summary text to appear.
            Assert.Contains("0.5/1", window.TextsShownWithin(5000, "0.5/1"));
            Assert.Contains("[Continue]", window.Texts);

            // Each submission starts a sync of the answers and of the activity it logged.
            bool synced() => LocalDbTypesQueries.Attempts.GetAllUnsyncedAttempts().IsEmpty && LocalDbTypesQueries.Activities.GetAllUnsyncedActivities().IsEmpty;
            // Polls every 50 ms for up to 20 seconds, since the sync runs in the background.
            var until = DateTime.UtcNow.AddSeconds(20);
            while (!synced() && DateTime.UtcNow < until)
                System.Threading.Thread.Sleep(50);
            Assert.True(synced());
            // Lets pending UI work run before checking that no new errors were shown.
            window.Settle(0);
            Assert.Empty(window.NewErrors);
        }
    }
}
