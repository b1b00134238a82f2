using System;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;
using FSUtils;
using Questions;
using Rg.Plugins.Popup.Services;
using Tests.LocalDb;
using Tests.Views;
using global::ViewModel.RandomQuestion;
using static Model.ApiMessage;
using static Tests.Server.Servers;
using static Tests.Views.Window;
using R = Model.Navigation.NavPageRecord;

namespace Tests.Jobs
{
    /// <summary>
    /// The test creator, question sets from search and assigned tests, as Ada (an admin) uses them
    /// through the app's pages.
    /// </summary>
    [Collection("Views")]
    public class QuestionSetTests
    {
        readonly School school;

        public QuestionSetTests(School school) { this.school = school; }

        static T[] All<T>(Element root) where T : Element => FormsHost.Host.Invoke(() => Tree(root).OfType<T>().Where(Shown).ToArray());

        static bool Shown(Element e)
        {
            for (var x = e; x != null; x = x.Parent) if (x is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        static void Click(Button b) => FormsHost.Host.Invoke(() => ((IButtonController)b).SendClicked());

        static T Until<T>(Func<T> f, Func<T, bool> done)
        {
            var until = DateTime.UtcNow.AddSeconds(10);
            var x = f();
            while (!done(x) && DateTime.UtcNow < until) { Thread.Sleep(20); x = f(); }
            Assert.True(done(x));
            return x;
        }

        /// <summary>
        /// The question bank opens as a popup; its results show (the popup is laid out when shown),
        /// three are picked with Add, and Done puts them in the set.
        /// </summary>
        [Fact]
        public void QuestionsPickedInTheQuestionBankAreAddedOnDone()
        {
            var w = school.Window;
            w.GoTo(R.NewTestCreator(null));
            w.Click("Question Bank");
            // The onboarding popups of the apps started before stay on the stack beneath it.
            var popup = Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault(p => All<Entry>(p).Any(e => e.Placeholder == "Search questions")), p => p != null);
            var search = All<Entry>(popup).Single(e => e.Placeholder == "Search questions");
            FormsHost.Host.Invoke(() => { search.Text = "a"; search.SendCompleted(); });
            var adds = Until(() => All<global::Views.BasicViewsAndStyling.RoundButton.Add>(popup), a => a.Length >= 3);
            foreach (var add in adds.Take(3)) Click(add);
            Click(All<Button>(popup).Single(b => b.Text == "Done"));
            var texts = Until(() => w.Texts, t => t.Any(x => x.StartsWith("3. ")));
            Assert.Contains("1. Differentiate a square", texts);
            Until(() => PopupNavigation.Instance.PopupStack, s => !s.Contains(popup));
        }

        /// <summary>A question set found in search is opened, for staff, in the test creator by its Edit / Assign button.</summary>
        [Fact]
        public void AQuestionSetFromSearchOpensInTheTestCreator()
        {
            var w = school.Window;
            w.GoTo(R.NewSearch(null));
            var search = Until(() => All<Entry>(w.Page).Where(e => e.Placeholder == "Search").ToArray(), e => e.Length == 1).Single();
            FormsHost.Host.Invoke(() => { search.Text = "quick"; search.SendCompleted(); });
            Func<global::Views.BasicViewsAndStyling.Card.Standard[]> cards = () => All<global::Views.BasicViewsAndStyling.Card.Standard>(w.Page).Where(c => Tree(c).OfType<Label>().Any(l => l.Text == "Quick test")).ToArray();
            Until(cards, c => c.Length == 1);
            Assert.DoesNotContain(All<Button>(w.Page), b => b.Text == "Edit / Assign");
            // Until the search's results come, the page lists all content (Quick test among it): the card shown is tapped until its button shows.
            Click(Until(() =>
            {
                foreach (var card in cards()) FormsHost.Host.Invoke(() => card.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(card));
                return All<Button>(w.Page).Where(b => b.Text == "Edit / Assign").ToArray();
            }, b => b.Length == 1).Single());
            Until(() => global::ViewModel.Navigation.currentNavPage.Value.ToNavPageRecord, r => r.Equals(R.NewTestCreator(FSharpOption<Guid>.Some(School.QuickTest))));
        }

        /// <summary>An assigned test with a due date shows it above its questions.</summary>
        [Fact]
        public void AnAssignedTestShowsItsDueDate()
        {
            var due = new AssignmentDueSettings(Instant.Now + TimeSpan.FromDays(2.1), false);
            var cls = ((Response.Classes)Run(school.Comm.PostToServer.Invoke(Message.GetMyClasses))).Item.Single();
            Assert.True(Run(school.Comm.PostToServer.Invoke(Message.NewAssignQuestionSet(cls.Id, School.QuickTest, AssignmentSettings.NewAssignment(FSharpOption<AssignmentDueSettings>.Some(due))))).IsOk);
            var id = ((Response.TestAssignments)Run(school.Comm.PostToServer.Invoke(Message.NewGetTestAssignmentsAtInstitution(cls.InstitutionId)))).Item
                .Single(a => a.AssignmentSettings.DueOpt != null).Id;
            var w = school.Window;
            w.GoTo(R.NewAssignedTest(id));
            Click(Until(() => All<Button>(w.Page).Where(b => b.Text == "Start").ToArray(), b => b.Length == 1).Single());
            Until(() => w.Texts, t => t.Contains("Due: " + due.Due.LocalTimeString(null) + " (in 2 days)"));
        }
    }

    /// <summary>A random list's streak as its label reports it.</summary>
    [Collection("General realm")]
    public class RandomListStreakTests
    {
        public RandomListStreakTests(GeneralRealm realm) { }

        /// <summary>A first right answer starts the streak, though a new variant is drawn and waits unanswered.</summary>
        [Fact]
        public void AFirstRightAnswerCountsInTheStreak()
        {
            var vm = new RandomQuestionVM(Tests.ViewModels.Build.SumList(7601, 2, CompletionCondition.NewStreak(2)), null, true, null, FuncConvert.FromAction(() => { }));
            vm.QuestionVMs[0].QVM.QPVMs[0].QPInteractionVM.Value.Submit.Invoke(QPAns.NewInt(3)); // 1+2 or 2+1
            Assert.Equal(2, vm.QuestionVMs.Count);
            Assert.Equal("Current streak: 1 of 2.", vm.RqlEval.Value.ProgressText);
        }
    }
}
