/*
 * Edits an assignment's timing settings. DateAndTimePickerStack pairs a date picker and a time
 * picker, showing an Instant in local time and reading it back as UTC. AssignmentSettingsV holds
 * the mode picker, switches and pickers: initValues loads existing settings into them,
 * setVisibilityAndHelper shows only the controls relevant to the chosen mode and switch, and
 * TryGetSettings turns the current control values into AssignmentSettings or an error message.
 */
using System;
using Xamarin.Forms;
using EduTypes;
using FSUtils;
using ViewModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using QuestionViews;
using static EduTypes.FolderRecord;
using static EduTypes.TestRecord;
using Views.BasicViewsAndStyling;
using static DevicePlatform;
using static Xamarin.Essentials.Permissions;
using ServerComm;
using Questions;

namespace Views.Assignments
{
  [Serializable]
  internal partial class DateAndTimePickerStack : StackLayout
  {

    internal DatePicker datePicker;
    internal TimePicker timePicker;

    /// <summary>
    /// Converts to local time before splitting, so the pickers display the user's local date and
    /// time of day.
    /// </summary>
    internal void SetDateTimeOffset(Instant inst)
    {
      this.datePicker.Date = inst.DT.ToLocalTime().Date;
      this.timePicker.Time = inst.DT.ToLocalTime().TimeOfDay;
    }

    /// <summary>
    /// Adds the time of day to the picked date and converts the local result to UTC, reversing
    /// SetDateTimeOffset.
    /// </summary>
    internal Instant Instant()
    {
      var dt = this.datePicker.Date.Add(this.timePicker.Time);
      return FSUtils.Instant.FromUTCDateTime(dt.ToUniversalTime());
    }
  }


  [Serializable]
  public partial class AssignmentSettingsV : StackLayout
  {
    internal Views.BasicViewsAndStyling.Pickers.Standard typePicker;
    internal Views.BasicViewsAndStyling.LabelledSwitch assignmentStartDateLS;
    internal DateAndTimePickerStack startS, endS;
    internal Views.BasicViewsAndStyling.Labels.StandardSizedBold examLengthL;
    internal TimePicker examLengthTP;
    internal Views.BasicViewsAndStyling.Labels.StandardSizedItalic helperL;
    internal Views.BasicViewsAndStyling.LabelledSwitch allowGiveUpLS;
    /// <summary>
    /// All toggleable controls; setVisibilityAndHelper hides any of them not chosen for the current
    /// mode.
    /// </summary>
    internal FSharpList<View> views;
    public FSharpResult<AssignmentSettings, String> TryGetSettings()
    {
      // Index 0 means Assignment; any other index, including none selected, is treated as Exam.
      var r = this.typePicker.SelectedIndex == 0 ? AssignmentSettingsEnum.Assignment : AssignmentSettingsEnum.Exam;
      var startSwitch = this.assignmentStartDateLS.IsOnSignal.Value;
      switch (r)
      {
        case var a when a == AssignmentSettingsEnum.Assignment:
          // With the switch on, the due time comes from endS and the give-up permission from
          // allowGiveUpLS; startS is not read in this mode.
          if (startSwitch)
          {
            var due = new AssignmentDueSettings(this.endS.Instant(), this.allowGiveUpLS.IsOnSignal.Value);
            return FSharpResult<AssignmentSettings, string>.NewOk(AssignmentSettings.NewAssignment(FSharpOption<AssignmentDueSettings>.Some(due)));
          }
          else
              return FSharpResult<AssignmentSettings, string>.NewOk(AssignmentSettings.NewAssignment(null));
        case var x when x == AssignmentSettingsEnum.Exam:
          var startTime = this.startS.Instant();
          var endTime = this.endS.Instant();
          var examLength = this.examLengthTP.Time;
          // Requires the end to be at or after start plus length: start 9:00, length 2:00 and end
          // 10:30 gives the error because 10:30 is before 11:00.
          if (LanguagePrimitives.HashCompare.GenericGreaterOrEqualIntrinsic(endTime, startTime + examLength))
            return FSharpResult<AssignmentSettings, string>.NewOk(AssignmentSettings.NewExam(new ExamSettings(startTime, endTime, examLengthTP.Time)));
          else
            return FSharpResult<AssignmentSettings, string>.NewError("The exam dates must be at least as long as the exam length.");
        default:
          throw new MatchFailureException("D:\\a\\1\\s\\XFViews\\Assignments\\AssignmentsV.fs", 86, 14);
      }
    }

    internal void setVisibilityAndHelper()
    {
      var r = this.typePicker.SelectedIndex == 0 ? AssignmentSettingsEnum.Assignment : AssignmentSettingsEnum.Exam;
      // Helper text depends on both the mode and the switch, so this must run again after either
      // changes.
      this.helperL.Text = AssignmentSettings.HelperTextFromEnum(r, this.assignmentStartDateLS.IsOnSignal.Value);
      FSharpList<View> visibleAndDisplayed;
      var startSwitch = this.assignmentStartDateLS.IsOnSignal.Value;
      switch (r)
      {
        case var x when x == AssignmentSettingsEnum.Assignment:
          if (startSwitch)
            visibleAndDisplayed = FSharpList<View>.Cons(this.assignmentStartDateLS, FSharpList<View>.Cons(this.endS, FSharpList<View>.Cons(this.allowGiveUpLS, FSharpList<View>.Empty)));
          else
            visibleAndDisplayed = FSharpList<View>.Cons(this.assignmentStartDateLS, FSharpList<View>.Empty);
          break;
        case var a1 when  a1 == AssignmentSettingsEnum.Exam:
          visibleAndDisplayed = FSharpList<View>.Cons(this.startS, FSharpList<View>.Cons(this.endS, FSharpList<View>.Cons(this.examLengthL, FSharpList<View>.Cons(this.examLengthTP, FSharpList<View>.Empty))));
          break;
        default:
          throw new MatchFailureException("D:\\a\\1\\s\\XFViews\\Assignments\\AssignmentsV.fs", 55, 18);
      }
      // Walks the F# list node by node; a node with a null tail is the empty end, and each view is
      // visible only if it is in the chosen list.
      var ienm = this.views;
      var uttail = ienm.TailOrNull;
      while (uttail != null)
      {
        var v = ienm.HeadOrDefault;
        v.IsVisible = AssignmentClosures.Contains(v, visibleAndDisplayed);
        ienm = uttail;
        uttail = ienm.TailOrNull;
      }
    }

    internal void initValues(AssignmentSettings currentSettings)
    {
      // Only fields for the loaded mode are set; controls for the other mode keep their previous
      // values.
      this.typePicker.SelectedIndex = currentSettings is AssignmentSettings.Exam ? 1 : 0;
      
      if (currentSettings is AssignmentSettings.Exam)
      {
        var es = ((AssignmentSettings.Exam)currentSettings).Item;
        this.startS.SetDateTimeOffset(es.StartTime);
        this.endS.SetDateTimeOffset(es.EndTime);
        this.examLengthTP.Time = es.ExamLength;

      }
      else
      {
        var assU = ((AssignmentSettings.Assignment)currentSettings);

        if (assU.due != null)
        {
          var assD = assU.due.Value;
          this.assignmentStartDateLS.ToggleSwitch.IsToggled = true;
          this.endS.SetDateTimeOffset(assD.Due);
          this.allowGiveUpLS.ToggleSwitch.IsToggled = assD.AllowShowSolutionsBeforeDue;
        }
        else
        {
          this.assignmentStartDateLS.ToggleSwitch.IsToggled = false;
        }
      }
    }
  }
}
