using System;
using System.Collections.Immutable;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using Questions;
using QuestionViews;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.Assignments
{
  internal partial class DateAndTimePickerStack
  {
    /// <summary>A date picker beside a time picker, starting at now.</summary>
    internal DateAndTimePickerStack()
    {
      this.Orientation = StackOrientation.Horizontal;
      this.datePicker = new DatePicker { Date = DateTime.Now.Date };
      this.timePicker = new TimePicker { Time = DateTime.Now.TimeOfDay };
      AddChildren(this, new View[] { this.datePicker, this.timePicker });
    }
  }

  public partial class AssignmentSettingsV
  {
    /// <summary>
    /// The settings of an assignment: its type (assignment or exam), then the due date or the exam
    /// window and length, then a helper text; only the controls of the chosen type show. Given
    /// settings fill the controls.
    /// </summary>
    public AssignmentSettingsV(FSharpOption<AssignmentSettings> current)
    {
      var typeL = new Labels.StandardSizedBold { Text = "Type" };
      this.typePicker = new Pickers.Standard();
      this.typePicker.Items.Add("Assignment");
      this.typePicker.Items.Add("Exam");
      this.typePicker.SelectedIndex = 0;
      this.assignmentStartDateLS = new LabelledSwitch("Due date", false);
      this.startS = new DateAndTimePickerStack();
      this.endS = new DateAndTimePickerStack();
      this.examLengthL = new Labels.StandardSizedBold { Text = "Exam length (hours:minutes)" };
      this.examLengthTP = new TimePicker { Format = "HH:mm", Time = TimeSpan.FromHours(1.0) };
      this.helperL = new Labels.StandardSizedItalic();
      this.allowGiveUpLS = new LabelledSwitch("Allow showing solutions before due", false);
      this.views = ListModule.OfArray(new View[] { this.assignmentStartDateLS, this.startS, this.endS, this.examLengthL, this.examLengthTP, this.allowGiveUpLS });
      if (current != null) this.initValues(current.Value);
      AddChildren(this, SeqModule.ToList(new AssignmentClosures.SettingsViewSequence(this, typeL, null, 0, null)));
      this.typePicker.SelectedIndexChanged += (sender, e) => this.setVisibilityAndHelper();
      bindUiWithAdd(new AssignmentClosures.VisibilityRefreshOnBool(this), this.assignmentStartDateLS.IsOnSignal);
      this.setVisibilityAndHelper();
    }
  }

  internal partial class AssignmentRow
  {
    internal AssignmentRow(TestAssignment ta)
    {
      this.TestAssignment = ta;
    }

    /// <summary>The class the assignment was set to.</summary>
    internal View ClassV => new Labels.StandardSized { Text = this.TestAssignment.Class.Name };
  }

  internal partial class CustomQuestionSetRow
  {
    internal CustomQuestionSetRow(EduTypes.TestRecord testRecord)
    {
      this.TestRecord = testRecord;
    }
  }

  internal partial class InstAssignmentDetailsV
  {
    /// <summary>
    /// When the assignment is due (red while still open, with the time left) or "No due date";
    /// for an exam its window, and a tap shows the exam's details.
    /// </summary>
    internal InstAssignmentDetailsV(TestAssignment ta, ServerComm.ServerComm comm)
    {
      AssignmentSettings s = ta.AssignmentSettings;
      if (s is AssignmentSettings.Exam exam)
      {
        Tuple<string, Color> t = this.getDueTextAndColor(exam.Item.EndTime);
        this.Text = "Exam ends " + t.Item1;
        this.TextColor = t.Item2;
        AddTapGesture(this, new AssignmentClosures.ExamInfoPopup(ta, exam.Item));
      }
      else if (s.DueOpt != null)
      {
        Tuple<string, Color> t = this.getDueTextAndColor(s.DueOpt.Value);
        this.Text = t.Item1;
        this.TextColor = t.Item2;
      }
      else
      {
        this.Text = "No due date";
        this.TextColor = Color.Gray;
      }
    }
  }

  /// <summary>
  /// The popup that edits an assignment's settings, saves them or deletes the assignment; after
  /// either the list of assignments is refreshed.
  /// </summary>
  [Serializable]
  public class AssignmentEditor : PaddedPopupPage
  {
    internal ViewModel.Assignments.AssignmentEditorVM ViewModel;
    internal DisplayAlert displayAlert;
    internal MsgLabel msgL;
    internal FSharpFunc<Unit, Unit> updateAssignmentsList;
    internal AssignmentSettingsV settingsV;

    public AssignmentEditor(FSharpFunc<Unit, Unit> updateAssignmentsList, TestAssignment ta, ServerComm.ServerComm comm, DisplayAlert displayAlert)
      : base(null)
    {
      this.ViewModel = new ViewModel.Assignments.AssignmentEditorVM(ta.Id, comm);
      this.displayAlert = displayAlert;
      this.updateAssignmentsList = updateAssignmentsList;
      this.msgL = new MsgLabel { IsVisible = false };
      this.settingsV = new AssignmentSettingsV(FSharpOption<AssignmentSettings>.Some(ta.AssignmentSettings));
      var saveB = new SizedButton.Red { Text = "Save" };
      AddButtonClick(saveB, new AssignmentClosures.SaveAction(this));
      var deleteB = new SizedButton.White { Text = "Delete" };
      AddButtonClick(deleteB, new AssignmentClosures.DeleteTaAction(this));
      var title = new Labels.StandardSizedBold { Text = ta.TestRecord.Title };
      this.Content = PaddedPopupPage.StandardPopup("Edit assignment",
        ListModule.OfArray(new View[] { title, this.settingsV, this.msgL }),
        ListModule.OfArray(new Button[] { saveB, deleteB, PaddedPopupPage.PopupCancelB() }));
    }

    /// <summary>Saves the settings when they are valid, else shows why not.</summary>
    internal void save()
    {
      FSharpResult<AssignmentSettings, string> settings = this.settingsV.TryGetSettings();
      FSharpAsync.StartImmediate(new AssignmentClosures.SaveOrShowError(this, settings).Invoke(null), null);
    }

    /// <summary>Deletes the assignment once the user confirms.</summary>
    internal void deleteTa()
    {
      FSharpAsync.StartImmediate(new AssignmentClosures.ConfirmDeletePrompt(this).Invoke(null), null);
    }
  }

  /// <summary>
  /// The assignments of an institution: those set by the user, the others of the institution, and
  /// the institution's question sets.
  /// </summary>
  [Serializable]
  public class InstAssignmentsV : StackLayout, IDisposable
  {
    internal ViewModel.Assignments.InstAssignmentsVM ViewModel;
    internal MsgLabel msgLabel;
    internal SimpleCD Disposables;

    public InstAssignmentsV(InstitutionalStatus cis, ServerComm.ServerComm sc, DisplayAlert displayAlert)
    {
      this.ViewModel = new ViewModel.Assignments.InstAssignmentsVM(cis.Institution.Id, sc);
      this.Disposables = new SimpleCD();
      this.msgLabel = new MsgLabel { IsVisible = false };
      var assignmentsListSsg = new StripedGrid.ScrollingStripedGrid();
      var otherAssignmentsSsg = new StripedGrid.ScrollingStripedGrid();
      var instTestRecordsSsg = new StripedGrid.ScrollingStripedGrid();
      var premadeS = new Span();
      var searchS = CreateTappableSpan("search", new AssignmentClosures.OpenSearchAction(), null, null);
      var premadeL = new Labels.StandardSized { FormattedText = CreateFormattedString(new[] { premadeS, searchS }) };
      var newB = new SizedButton.Red { Text = "New question set", HorizontalOptions = LayoutOptions.Start };
      AddButtonClick(newB, new AssignmentClosures.OpenNewTestCreatorAction());
      var refreshB = new StyledButton.Borderless { Text = "\uE80D", HorizontalOptions = LayoutOptions.End };
      AddButtonClick(refreshB, new AssignmentClosures.RefreshAction(this));
      this.Padding = new Thickness(10.0 * DevicePlatform.scaleFactor);
      AddChildren(this, new View[] {
        refreshB, this.msgLabel,
        new Labels.Header2 { Text = "Assigned by me" }, assignmentsListSsg,
        new Labels.Header2 { Text = "Other assignments of the institution" }, otherAssignmentsSsg,
        new Labels.Header2 { Text = "Question sets" }, premadeL, newB, instTestRecordsSsg });
      this.Disposables.Add(bindUi(new AssignmentClosures.AssignmentsLoadedHandler(this, sc, displayAlert, assignmentsListSsg), this.ViewModel.AssignedByMe));
      this.Disposables.Add(bindUi(new AssignmentClosures.OtherAssignmentsLoadedHandler(this, cis, sc, displayAlert, otherAssignmentsSsg), this.ViewModel.OtherInstitutionalAssignments));
      this.Disposables.Add(bindUi(new AssignmentClosures.TestRecordsLoadedHandler(instTestRecordsSsg, premadeS), this.ViewModel.InstitutionalTestRecords));
      this.update();
    }

    /// <summary>Fetches the assignments and question sets again; a failure shows in msgLabel.</summary>
    internal void update()
    {
      FSharpAsync.Start(new AssignmentClosures.GetDataAction(this).Invoke(null), null);
    }

    void IDisposable.Dispose()
    {
      this.Disposables.Dispose();
    }
  }

  /// <summary>The user's own assignments, the current ones then the past ones, as cards.</summary>
  [Serializable]
  public class MyAssignmentsV : IDisposable
  {
    internal ContentView ContentHost;
    internal SimpleCD Disposables;

    public MyAssignmentsV(ServerComm.ServerComm comm)
    {
      this.ContentHost = new ContentView();
      this.Disposables = new SimpleCD();
      this.Disposables.Add(bindUi(new AssignmentClosures.AssignmentsLayoutBuilder(this, comm), ServerComm.ServerCommData.ActivePastAssignments));
      this.Disposables.Add(bindUi(new AssignmentClosures.StartAssignmentFetch(comm), ServerComm.ServerCommData.CurrentInstitutionalStatus));
    }

    void IDisposable.Dispose()
    {
      this.Disposables.Dispose();
    }
  }
}
