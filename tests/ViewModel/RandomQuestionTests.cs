using System.Linq;
using Microsoft.FSharp.Core;
using Xunit;
using Questions;
using global::ViewModel.Question;
using global::ViewModel.RandomQuestion;
using Tests.LocalDb;
using static Tests.ViewModels.Build;

namespace Tests.ViewModels
{
    /// <summary>
    /// A random question list shows one sample at a time, keeps it across openings and draws a new
    /// one when the sample is done and the list is not.
    /// </summary>
    [Collection("General realm")]
    public class RandomQuestionTests
    {
        public RandomQuestionTests(GeneralRealm realm) { }

        static int submissions;

        static RandomQuestionVM Open(RandomQuestionList rql) =>
            new RandomQuestionVM(rql, null, true, null, FuncConvert.FromAction(() => submissions++));

        static QorSampledRQLId Id(SampledRQLVM s) => s.QVM.Q.QorSampledRqlId;

        /// <summary>Answers the sample's sum, right or one off.</summary>
        static void Answer(SampledRQLVM s, bool right)
        {
            var subs = ((QorSampledRQLId.RQL)Id(s)).Item.Replacements.Subs.Formulas;
            int v(char c) => (int)Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(subs.Single(x => x.Item1 == c).Item2).Value;
            s.QVM.QPVMs[0].QPInteractionVM.Value.Submit.Invoke(QPAns.NewInt(v('a') + v('b') + (right ? 0 : 1)));
        }

        [Fact]
        public void ASampleIsKeptUntilAnsweredAndThenANewOneIsShown()
        {
            var rql = SumList(7201, 2, CompletionCondition.NewStreak(3)); // two samples: 1+2 and 2+1
            var vm = Open(rql);
            var first = Assert.Single(vm.QuestionVMs);
            Assert.Equal(Id(first), Id(Assert.Single(Open(rql).QuestionVMs)));

            int before = submissions;
            var shown = new System.Collections.Generic.List<SampledRQLVM>();
            vm.QvmAdded.AddHandler((_, s) => shown.Add(s));
            Answer(first, right: true);
            Assert.Equal(before + 1, submissions);
            Assert.Equal(2, vm.QuestionVMs.Count);
            Assert.Same(vm.QuestionVMs[1], Assert.Single(shown));
            Assert.NotEqual(Id(first), Id(vm.QuestionVMs[1]));
            Assert.Equal(Id(vm.QuestionVMs[1]), Id(Assert.Single(Open(rql).QuestionVMs)));

            // With every sample answered and the streak not reached, there is none left to show.
            int outOfSamples = 0;
            vm.OutOfSamplesError.AddHandler((_, __) => outOfSamples++);
            Answer(vm.QuestionVMs[1], right: true);
            Assert.Equal(1, outOfSamples);
            Assert.Equal(2, vm.QuestionVMs.Count);
        }

        [Fact]
        public void AWrongAnswerKeepsTheSampleAndACompletedListStopsDrawing()
        {
            var rql = SumList(7202, 9, CompletionCondition.NewStreak(2));
            var vm = Open(rql);
            Answer(vm.QuestionVMs[0], right: false);
            Assert.Single(vm.QuestionVMs);

            // Right after a wrong answer is done but short of full marks, so the streak starts
            // with the next sample.
            Answer(vm.QuestionVMs[0], right: true);
            Assert.Equal(2, vm.QuestionVMs.Count);
            Answer(vm.QuestionVMs[1], right: true);
            Assert.Equal(3, vm.QuestionVMs.Count);
            Assert.False(vm.TodoStatus.Value.CCCompleted);
            Answer(vm.QuestionVMs[2], right: true);
            Assert.Equal(3, vm.QuestionVMs.Count);
            Assert.True(vm.TodoStatus.Value.CCCompleted);

            // Opened again once complete, the list shows a sample not yet answered.
            var answered = vm.QuestionVMs.Select(Id).ToList();
            Assert.DoesNotContain(Id(Assert.Single(Open(rql).QuestionVMs)), answered);
        }
    }
}
