/*
 * Turns one test item's score and status over a time window into three display strings for a
 * summary page: a coarse status symbol, the score text and its percentage text. The status is
 * first reduced to one of three symbols by the extension method below.
 */
using System.Collections.Immutable;
using System.Linq;
using FSUtils;
using LocalDb;

namespace ViewModel.Test {
    public static class SummaryPageVM {
        /// <summary>
        /// Collapses the seven statuses into three symbols: "-" for not started, "…" while started
        /// and not finished, "done" once finished (right, corrected or given up).
        /// </summary>
        internal static string displayQuestionStatus(this Questions.QuestionStatus _arg1) {
            switch (_arg1) {
                case Questions.QuestionStatus.NotStarted: return "-";
                case Questions.QuestionStatus.StartedOK: return "…";
                case Questions.QuestionStatus.StartedNotOK: return "…";
                case Questions.QuestionStatus.Correct: return "done";
                case Questions.QuestionStatus.Corrected: return "done";
                case Questions.QuestionStatus.GaveUp: return "done";
                case Questions.QuestionStatus.Finished: return "done";
                // Any status value outside the seven handled cases throws instead of returning a
                // symbol.
                default: throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\ViewModels\\TestVM.fs", 112, 40);
            }
        }

        public static System.Tuple<string, string, string> StatusMarksPercentage(Questions.TestItem ti, Instant from, Instant until) {
            // Attempts.scoreStatus returns a pair whose first item is the score and second is the
            // status; both come from attempts between from and until.
            var scoreStatus = Attempts.scoreStatus(ti, from, until);
            var status = scoreStatus.Item2;
            var score = scoreStatus.Item1;
            
            return new System.Tuple<string, string, string>(
                item1: status.displayQuestionStatus(),
                item2: score.ToString(),
                item3: score.PercentageStr);
        }
    }
}
