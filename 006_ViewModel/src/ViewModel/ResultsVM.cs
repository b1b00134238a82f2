/*
 * Turns the recorded attempts for a test into a per-user, per-item results grid and a CSV export.
 * A ResultsVM picks a server request from its ResultsViewType: either one user's question set or
 * all students on a test assignment. The matching handler wraps the reply in a ResultsDataType,
 * stores it in resultsDataType, and then records success or an error message in the assignment
 * status. StaticResultsMapper turns that optional data into an optional StaticResultsVM, which
 * pairs each user's TestItemAttempts with a StaticResultsItemVM carrying the evaluation, status
 * glyph and score colour. BuildCsv reads a StaticResultsVM to write the header rows, one row per
 * user and a footer describing the class, settings and report time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using System.Globalization;
using System.Numerics;
using System.Text;
using System.Drawing;

using FSUtils;

using CSharpMath.SkiaSharp;

using ServerComm;
using static Model.ApiMessage;
using Model.UsersAndInstitutions;
using Questions;
using Questions.Attempts;

using Gjallarhorn;

namespace ViewModel {
  public static partial class Results {

    [System.Serializable] public partial class StaticResultsItemVM {
      /** Display "…" when ungraded, nothing for incomplete or skipped */
      public string EvalText {
        get {
          // Not started and started-right items show blank and the other unfinished ones show "…".
          // Corrected, correct and given-up items show their own single character, and any
          // status not listed throws.
          switch (Evaluation.QuestionStatus) {
            case QuestionStatus.NotStarted: case QuestionStatus.StartedOK:
              return "";
            case QuestionStatus.StartedNotOK: case QuestionStatus.Finished:
              return "…";
            case QuestionStatus.Corrected:
              return "\ue860";
            case QuestionStatus.Correct:
              return "\ue834";
            case QuestionStatus.GaveUp:
              return "\uf11d";
            default: throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\ResultsVM.fs", 22, 14);
          }
        }
      }

      /// <summary>
      /// Picks a background colour from the ratio Marks / MarksAvailable. Below 0.4 gives pink,
      /// below 0.7 gives amber, and anything else gives green. For example, a ratio of 0.6 fails
      /// the first test and passes the second, so it returns (255, 220, 110).
      /// </summary>
      public Color Color {
        get {
          if (ItemScore.Marks / ItemScore.MarksAvailable < .4)
            return Color.FromArgb(255, 140, 140);
          else if (ItemScore.Marks / ItemScore.MarksAvailable < .7)
            return Color.FromArgb(255, 220, 110);
          else
            return Color.FromArgb(170, 255, 170);
        }
      }

      /// <summary>
      /// Keeps the evaluation and caches its Score, so EvalText, Color and the CSV helpers read the
      /// same score object.
      /// </summary>
      internal StaticResultsItemVM(TestItemEvaluation _tie_) {
        Evaluation = _tie_; ItemScore = this.Evaluation.Score;
      }

      internal readonly TestItemEvaluation Evaluation;
      internal readonly Score ItemScore;
    }

    /// <summary>
    /// Says what the results screen is showing: a single user's question set, or a test assignment.
    /// It holds only identifiers and the test, not the attempts, which are fetched later by
    /// ResultsVM.
    /// </summary>
    [System.Serializable]
    public abstract class ResultsViewType {
      internal ResultsViewType() {
      }
      public static ResultsViewType NewTestAssignment(Questions.TestAssignment _ta, Questions.Test _t) {
        return new TestAssignment(_ta, _t);
      }
      public static ResultsViewType NewQuestionSet(int _userId, Questions.Test _t) {
        return new QuestionSet(_userId, _t);
      }
      /// <summary>
      /// A question set shows just the test title. An assignment shows the test title and class
      /// name separated by a comma, such as "Algebra, 7B".
      /// </summary>
      public string Title {
        get {
          switch (this) {
            case QuestionSet qs:
              return qs.test3.Title;
            default:
              var a = ((TestAssignment)this).assignment;
              return $"{a.TestRecord.Title}, {a.Class.Name}";
          }
        }
      }
      /// <summary>
      /// Holds the id of the user whose attempts are requested, plus the test whose Guid goes into
      /// the request.
      /// </summary>
      [System.Serializable]
      public class QuestionSet : ResultsViewType {
        internal readonly int _userId;
        internal readonly Questions.Test test3;
        internal QuestionSet(int _userId, Questions.Test _t) {
          this._userId = _userId; this.test3 = _t;
        }
      }
      [System.Serializable]
      public class TestAssignment : ResultsViewType {
        internal readonly Questions.TestAssignment assignment;
        public Questions.TestAssignment Assignment => assignment;
        internal readonly Questions.Test test4;
        internal TestAssignment(Questions.TestAssignment _ta, Questions.Test _t) {
          this.assignment = _ta; this.test4 = _t;
        }
      }
    }

    /// <summary>
    /// Holds the attempt data returned by the server, in the same two shapes as ResultsViewType. It
    /// is built only by the response handlers in ResultsVM.
    /// </summary>
    [System.Serializable]
    internal abstract class ResultsDataType {
      internal ResultsDataType() {
      }
      /// <summary>
      /// Both cases carry the test, so StaticResultsVM can read it without knowing which case it
      /// has. Any subtype other than QuestionSet falls to the cast to TestAssignment.
      /// </summary>
      internal Questions.Test Test {
        get {
          switch (this) {
            case QuestionSet qs:
              return qs.test2;
            default:
              return ((TestAssignment)this).item.test;
          }
        }
      }
      /// <summary>
      /// Groups raw attempts into per-item TestItemAttempts for each user. A question set always
      /// yields a one-element array for its single user. An assignment yields one entry per user in
      /// usersAndAtts.
      /// </summary>
      internal ImmutableArray<Tuple<User, ImmutableArray<TestItemAttempts>>> UserAttempts(
        bool filterResultsByDueDate
      ) {
        switch (this) {
          case QuestionSet qs: {
            var u = qs.user;
            var t = qs.test2;
            var atts = qs._atts;
            // The predicate always returns true, so every attempt of a question set counts, and
            // filterResultsByDueDate has no effect here.
            var attempts = TestItemAttempts.AttemptsFromTest(t, atts,
              FuncConvert.FromFunc<QorSampledRQLAttempt, bool>(att => true));
            return ImmutableArray.Create(new Tuple<User, ImmutableArray<TestItemAttempts>>(u, attempts));
          }
          default: {
            var tad = ((TestAssignment)this).item;
            var usersAndAtts = tad.usersAndAtts;
            return FSUtils.ImmArray.map(FuncConvert.FromFunc((Tuple<User, ImmutableArray<QorSampledRQLAttempt>> user_atts) => {
              var u = user_atts.Item1;
              var atts = user_atts.Item2;
              // Attempts on an assignment pass through the assignment settings' filter, which
              // receives the due-date flag.
              var attempts = TestItemAttempts.AttemptsFromTest(tad.test, atts, tad.Assignment.AssignmentSettings.AttemptFilter(filterResultsByDueDate));
              return new Tuple<User, ImmutableArray<TestItemAttempts>>(u, attempts);
            }), usersAndAtts);
          }
        }
      }

      [System.Serializable]
      internal class TestAssignment : ResultsDataType {
        internal readonly TestAssignmentData item;
        internal TestAssignment(TestAssignmentData item) {
          this.item = item;
        }
      }
      [System.Serializable]
      internal class QuestionSet : ResultsDataType {
        internal readonly Questions.Test test2;
        internal readonly User user;
        internal readonly ImmutableArray<QorSampledRQLAttempt> _atts;
        internal QuestionSet(
          Questions.Test _t, User _u, ImmutableArray<QorSampledRQLAttempt> _atts
        ) {
          this.test2 = _t; this.user = _u; this._atts = _atts;
        }
      }
      internal static ResultsDataType NewTestAssignment(
        TestAssignmentData item
      ) {
        return new TestAssignment(item);
      }
      internal static ResultsDataType NewQuestionSet(
        Questions.Test _t, User _u, ImmutableArray<QorSampledRQLAttempt> _atts
      ) {
        return new QuestionSet(_t, _u, _atts);
      }
    }

    /// <summary>
    /// Bundles an assignment with its test and each student paired with that student's attempts, as
    /// received in a TestAssignmentAllAttempts reply.
    /// </summary>
    [System.Serializable]
    internal class TestAssignmentData {
      internal ImmutableArray<Tuple<User,
        ImmutableArray<QorSampledRQLAttempt>>> usersAndAtts;
      internal Questions.Test test;
      internal TestAssignment Assignment;
      internal TestAssignmentData(
        TestAssignment ta, Questions.Test test,
        ImmutableArray<Tuple<User, ImmutableArray<QorSampledRQLAttempt>>> usersAndAtts
      ) {
        this.Assignment = ta; this.test = test; this.usersAndAtts = usersAndAtts;
      }
    }

    /// <summary>
    /// Read-only snapshot of results, computed once in the constructor from a ResultsDataType.
    /// </summary>
    [System.Serializable] public class StaticResultsVM {
      public ImmutableArray<Tuple<User, ImmutableArray<Tuple<
        TestItemAttempts, StaticResultsItemVM>>>> UserAttemptsAndVMs
        => userAttemptsAndVMs;

      public Questions.Test Test => test;

      /// <summary>
      /// The filename is built from the test title plus either the user's email or the class name,
      /// plus the current local time. DateTime.Now.ToString() follows the current culture, so the
      /// time format varies by machine.
      /// </summary>
      public FileSaveData CsvFileSaveData() {
        string filename;
        switch (rdt) {
          case ResultsDataType.QuestionSet qs:
            var u = qs.user;
            var t = qs.test2;
            filename = $"WelviLin [{t.Title}] [{u.Email}] [{DateTime.Now.ToString()}]";
            break;
          default:
            var tad = ((ResultsDataType.TestAssignment)rdt).item;
            filename = $"WelviLin [{this.test.Title}] [{tad.Assignment.Class.Name}] [{DateTime.Now.ToString()}]";
            break;
        }
        return new FileSaveData(filename, BuildCsv(this, null));
      }

      /// <summary>
      /// For each user, wraps every TestItemAttempts in a StaticResultsItemVM built from its
      /// evaluation. The user order and item order come from UserAttempts.
      /// </summary>
      internal StaticResultsVM(
        ResultsDataType rdt, bool filterResultsByDueDate
      ) {
        this.rdt = rdt;
        userAttemptsAndVMs = rdt.UserAttempts(filterResultsByDueDate)
          .Select(userAtts => new Tuple<User, ImmutableArray<Tuple<
              TestItemAttempts, StaticResultsItemVM>>>(
            userAtts.Item1,
            userAtts.Item2.Select(tia => new Tuple<TestItemAttempts,
              StaticResultsItemVM>(tia,
                new StaticResultsItemVM(TestItemEvaluation.FromTestItemAttempts(tia)))
            ).ToImmutableArray()
          )).ToImmutableArray();
        test = rdt.Test;
      }

      internal readonly ResultsDataType rdt;
      internal readonly ImmutableArray<Tuple<User, ImmutableArray<Tuple<
        TestItemAttempts, StaticResultsItemVM>>>> userAttemptsAndVMs;
      internal readonly Questions.Test test;
    }

    /// <summary>
    /// Rows are joined with commas and end in "\n". Cell text is not quoted or escaped, so a comma
    /// in a class name or a label would shift the columns. The second parameter is not used.
    /// </summary>
    internal static string BuildCsv(StaticResultsVM vm, Unit unitVar0) {
      var sb = new StringBuilder();
      sb.Append(string.Join(",", LabelSequence(vm)) + "\n");
      sb.Append(string.Join(",", TestItemSequence(vm)) + "\n");
      foreach (var userAttempts in vm.userAttemptsAndVMs) {
        sb.Append(string.Join(",", UserRowSequence(userAttempts.Item1, userAttempts.Item2)) + "\n");
      }
      // Joining a single empty string gives an empty line, which separates the user rows from the
      // footer.
      sb.Append(string.Join(",", new[] { "" }) + "\n");
      switch (vm.rdt) {
        case ResultsDataType.QuestionSet _:
          break;
        default:
          var tad = ((ResultsDataType.TestAssignment)vm.rdt).item;
          sb.Append(string.Join(",", new[] {
            "Class:", tad.Assignment.Class.Name }) + "\n");
          sb.Append(string.Join(",", new[] {
            "Assigned by:", tad.Assignment.AssignedBy.FullName }) + "\n");
          // Exam settings add the start time, end time and length. Homework settings add a due
          // line only when a due date is set. Times use the "O" round-trip format.
          switch (tad.Assignment.AssignmentSettings) {
            case AssignmentSettings.Exam exa:
              var e = exa.Item;
              sb.Append(string.Join(",", new[] {
                "Exam start:", e.StartTime.DT.ToString("O") }) + "\n");
              sb.Append(string.Join(",", new[] {
                "Exam end:", e.EndTime.DT.ToString("O") }) + "\n");
              // Prints the length as hours and minutes, so 1 hour 30 minutes becomes "1h 30m".
              sb.Append(string.Join(",", new[] {
                "Exam length:", string.Format("{0:%h}h {0:%m}m", e.ExamLength) }) + "\n");
              break;
            case AssignmentSettings.Assignment homework:
              var ho = homework.due;
              if (ho != null) {
                var hd = ho.Value;
                sb.Append(string.Join(",", new[] {
                  "Due", hd.Due.DT.ToString("O") }) + "\n");
              }
              break;
          }
          break;
      }
      sb.Append(string.Join(",", new[] {
        "Report date:", Instant.Now.DT.ToString("O") }) + "\n");
      // Joining an empty array also gives an empty line, so the CSV ends with a blank line.
      sb.Append(string.Join(",", new string[0]) + "\n");
      return sb.ToString();
    }

    /// <summary>
    /// Produces the header row: an empty cell above the user column, Q1 to Qn for the test items,
    /// then "Overall".
    /// </summary>
    internal static IEnumerable<string> LabelSequence(StaticResultsVM source) {
      yield return "";
      int i = 0;
      foreach (var item in source.test.Items)
        yield return QuestionLabel(i++, item);
      yield return "Overall";
    }

    /// <summary>
    /// Labels are 1-based and formatted with the invariant culture. The item argument is ignored.
    /// </summary>
    internal static string QuestionLabel(int i, TestItem _) {
      return "Q" + (i + 1).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Items that were never started give an empty cell instead of a 0%. Every other status,
    /// including given-up items, shows the score's percentage string.
    /// </summary>
    internal static string ItemPercentage(
      Tuple<TestItemAttempts, StaticResultsItemVM> attVM
    ) {
      var itemVM = attVM.Item2;
      // Items not started get an empty cell rather than 0%. Every other item gets a percentage.
      if (itemVM.Evaluation.QuestionStatus == QuestionStatus.NotStarted)
        return "";
      return itemVM.ItemScore.PercentageStr;
    }

    /// <summary>
    /// Builds a StaticResultsVM only when data exists. None stays None, so the view has nothing to
    /// show until a response has arrived.
    /// </summary>
    internal static FSharpOption<StaticResultsVM> StaticResultsMapper(
      FSharpOption<ResultsDataType> rdtOpt, bool filter
    ) {
      return OptionModule.Map(
        FuncConvert.FromFunc((ResultsDataType rdt) => new StaticResultsVM(rdt, filter)),
        rdtOpt);
    }

    [System.Serializable] public partial class ResultsVM {
      /// <summary>
      /// Provides the server responder that ResultsRequest posts through.
      /// </summary>
      internal ServerComm.ServerComm Server;
      internal ResultsViewType ViewType;
      /// <summary>
      /// Set only by the response handlers. A failed request leaves the previous value in place.
      /// </summary>
      internal IMutatable<FSharpOption<ResultsDataType>> resultsDataType;
      internal ISignal<FSharpOption<Results.StaticResultsVM>> staticResultsVM;
      /// <summary>
      /// Holds Ok after a successful load, or an Error carrying the server's message or a fixed
      /// fallback text.
      /// </summary>
      internal IMutatable<FSharpResult<Unit, string>> getAssignmentStatus;

      public ISignal<FSharpResult<Unit, string>> GetAssignmentStatus =>
        getAssignmentStatus.AsSignal;

      public ISignal<FSharpOption<Results.StaticResultsVM>> StaticResultsVM =>
        staticResultsVM;

      /// <summary>
      /// Fire-and-forget: the request runs on the F# async scheduler, and results arrive only
      /// through resultsDataType and getAssignmentStatus. The null argument means no cancellation
      /// token is supplied.
      /// </summary>
      internal void getResults() {
        // Delay makes sure ResultsRequest, and so the server post, runs only when the computation
        // is started.
        var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
          FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unitVar => ResultsRequest()));
        FSharpAsync.Start(computation, null);
      }

      /// <summary>
      /// Sends the request that matches the view type and binds its reply to the handler for that
      /// shape. The handler receives the test, and for assignments the assignment, captured here.
      /// </summary>
      private FSharpAsync<Unit> ResultsRequest() {
        switch (ViewType) {
          case ResultsViewType.QuestionSet qs: {
            var t = qs.test3;
            var response = Server.responder.PostToServer.Invoke(
              Message.NewGetUserQuestionSetAttempts(qs._userId, t.Guid));
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(response,
              FuncConvert.FromFunc<Response, FSharpAsync<Unit>>(r => QuestionSetResponseHandler(r, t)));
          }
          default: {
            var tav = (ResultsViewType.TestAssignment)ViewType;
            var ta = tav.assignment;
            var t = tav.test4;
            var response = Server.responder.PostToServer.Invoke(
              Message.NewGetAllStudentTestAssignmentAttempts(ta.Id));
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(response,
              FuncConvert.FromFunc<Response, FSharpAsync<Unit>>(r => AssignmentResponseHandler(r, ta, t)));
          }
        }
      }

      /// <summary>
      /// The data is written before the status, so by the time an Ok status is published the new
      /// results are already in resultsDataType.
      /// </summary>
      private FSharpAsync<Unit> QuestionSetResponseHandler(Response response, Questions.Test test) {
        var status = getAssignmentStatus;
        FSharpResult<Unit, string> result;
        switch (response) {
          case Response.UserQuestionSetAttempts attempts:
            resultsDataType.Value = FSharpOption<ResultsDataType>.Some(
              ResultsDataType.NewQuestionSet(test, attempts.Item1, attempts.Item2));
            result = FSharpResult<Unit, string>.NewOk(null);
            break;
          case Response.Error error:
            result = FSharpResult<Unit, string>.NewError(error.Item);
            break;
          // Any reply other than the expected attempts or an Error is logged and reported as an
          // error, leaving the data unchanged.
          default:
            Log.Error("Unexpected response to getResults");
            result = FSharpResult<Unit, string>.NewError("Unable to get user question set attempts");
            break;
        }
        status.Value = result;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      /// <summary>
      /// Works like QuestionSetResponseHandler, but wraps the reply in TestAssignmentData together
      /// with the assignment and test that were captured when the request was sent.
      /// </summary>
      private FSharpAsync<Unit> AssignmentResponseHandler(
        Response response, Questions.TestAssignment assignment, Questions.Test test
      ) {
        var status = getAssignmentStatus;
        FSharpResult<Unit, string> result;
        switch (response) {
          case Response.TestAssignmentAllAttempts attempts:
            resultsDataType.Value = FSharpOption<ResultsDataType>.Some(
              ResultsDataType.NewTestAssignment(new TestAssignmentData(assignment, test, attempts.Item)));
            result = FSharpResult<Unit, string>.NewOk(null);
            break;
          case Response.Error error:
            result = FSharpResult<Unit, string>.NewError(error.Item);
            break;
          default:
            Log.Error("Unexpected Response to getResults");
            result = FSharpResult<Unit, string>.NewError("Unable to get assignment attempts");
            break;
        }
        status.Value = result;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

  }
}
