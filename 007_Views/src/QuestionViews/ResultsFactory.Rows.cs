using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;

namespace QuestionViews {
    internal static partial class ResultsFactory {
        internal sealed partial class ItemViewSequence {
            /// <summary>
            /// The marks row of the markbook: each question's marks in question order, then the
            /// marks of the whole test under "Overall". Same states as the header sequence: 1 and
            /// 2 while the item enumerator is open, 3 when the total is the current value, 4 done.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<View> next) {
                if (this.ProgressState == 3 || this.ProgressState == 4) {
                    this.ProgressState = 4;
                    this.current = null;
                    return 0;
                }
                if (this.ProgressState != 1) {
                    if (this.ProgressState != 2) {
                        var items = this.ResultsViewModel.Test.Items;
                        this.@enum = SeqModule.Map(MarksLabelFunc.MarksLabelInstance, items).GetEnumerator();
                        this.ProgressState = 1;
                    }
                    if (this.@enum.MoveNext()) {
                        this.current = this.@enum.Current;
                        this.ProgressState = 2;
                        return 1;
                    }
                }
                this.ProgressState = 4;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<View>>(this.@enum);
                this.@enum = null;
                this.ProgressState = 3;
                double total = 0.0;
                foreach (Questions.TestItem ti in this.ResultsViewModel.Test.Items) total += ti.Marks;
                var text = new Views.BasicViewsAndStyling.Labels.MediumLarge();
                text.Text = total.ToString(System.Globalization.CultureInfo.InvariantCulture);
                this.current = text;
                return 1;
            }
        }

        internal sealed partial class ResultsRowBuilder {
            /// <summary>
            /// Fills one student's row: row 0 holds the question headers and row 1 the marks, so
            /// the i-th student goes in row i + 2. Each question's cell is filled as RecordCellScore
            /// does it; the column after the questions shows the student's overall score, which
            /// also joins that column's list for the average row.
            /// </summary>
            public override Unit Invoke(int i, Tuple<Model.UsersAndInstitutions.User, ImmutableArray<Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM>>> userRow) {
                int rowN = i + 2;
                ImmutableArray<Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM>> items = userRow.Item2;
                SeqModule.IterateIndexed(new RecordCellScore(mainG, scoresOnStartedQuestions, rowN), items);
                var overall = new Questions.Score(0.0, 0.0);
                bool started = false;
                foreach (var item in items) {
                    overall = overall + item.Item2.Score;
                    started = started || item.Item2.Status != Questions.QuestionStatus.NotStarted;
                }
                if (started && nTestItems < scoresOnStartedQuestions.Length)
                    scoresOnStartedQuestions[nTestItems] = FSharpList<Questions.Score>.Cons(overall, scoresOnStartedQuestions[nTestItems]);
                var overallL = new Views.BasicViewsAndStyling.Labels.MediumLarge();
                overallL.Text = started ? overall.PercentageStr : "  -";
                mainG.Children.Add(overallL, nTestItems, rowN);
                return null;
            }
        }
    }
}
