using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Globalization;
using Model.UsersAndInstitutions;
using Questions;
using Questions.Attempts;

namespace ViewModel {
  public partial class FileSaveData {
    /// <summary>A file offered for saving: the name suggested to the user and its text.</summary>
    public FileSaveData(string suggestedFileName, string content) {
      this.suggestedFileName = suggestedFileName;
      this.content = content;
    }

    public string SuggestedFileName => suggestedFileName;
    public string Content => content;
  }

  public static partial class Results {
    public partial class StaticResultsItemVM {
      public QuestionStatus Status => Evaluation.QuestionStatus;
      public Score Score => ItemScore;
    }

    /// <summary>
    /// The row under the labels: the user column is blank, each item gives the marks available,
    /// and the overall column the test's total.
    /// </summary>
    internal static IEnumerable<string> TestItemSequence(StaticResultsVM vm) {
      yield return "";
      double total = 0.0;
      foreach (var item in vm.test.Items) {
        var marks = item.Marks;
        total += marks;
        yield return marks.ToString(CultureInfo.InvariantCulture);
      }
      yield return total.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One user's row: the name, each item's percentage (blank if not started) and the overall
    /// percentage of the summed scores.
    /// </summary>
    internal static IEnumerable<string> UserRowSequence(User user, ImmutableArray<Tuple<TestItemAttempts, StaticResultsItemVM>> attsAndVMs) {
      yield return csvCell(user.FullName);
      foreach (var attVM in attsAndVMs)
        yield return ItemPercentage(attVM);
      yield return attsAndVMs.Aggregate(new Score(0.0, 0.0), (total, attVM) => total + attVM.Item2.ItemScore).PercentageStr;
    }

    /// <summary>A text cell is quoted when it holds a comma, a quote or a line break.</summary>
    static string csvCell(string s) =>
      s.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
  }
}
