// Constructors of the closure classes of AssignmentClosures.cs: each stores the values its caller passes, in field order.
namespace QuestionViews {
  static partial class AssignmentClosures {
    partial class SettingsViewSequence {
      /// <summary>
      /// Each parameter goes into the field of the same name: the path-free settings view, the bold
      /// type label, an enumerator over views, an int State and a current view. The @ prefix is
      /// C#'s verbatim identifier form, which lets the keywords this and enum be used as names.
      /// Nothing is checked or copied here, so nulls are kept as given and the enumerator object is
      /// shared with whoever passed it.
      /// </summary>
      internal SettingsViewSequence(Views.Assignments.AssignmentSettingsV @this, Views.BasicViewsAndStyling.Labels.StandardSizedBold typeL, System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum, int State, Xamarin.Forms.View current) {
        this.@this = @this;
        this.typeL = typeL;
        this.@enum = @enum;
        this.State = State;
        this.current = current;
      }
    }
    partial class AssignmentRefreshOnEvent {
      /// <summary>
      /// Only the settings view is captured; no other state is set.
      /// </summary>
      internal AssignmentRefreshOnEvent(Views.Assignments.AssignmentSettingsV @this) {
        this.@this = @this;
      }
    }
    partial class VisibilityRefreshOnBool {
      internal VisibilityRefreshOnBool(Views.Assignments.AssignmentSettingsV @this) {
        this.@this = @this;
      }
    }
    partial class DeleteTaAction {
      /// <summary>
      /// The assignment editor is the only value this closure carries.
      /// </summary>
      internal DeleteTaAction(Views.Assignments.AssignmentEditor @this) {
        this.@this = @this;
      }
    }
    partial class SaveAction {
      internal SaveAction(Views.Assignments.AssignmentEditor @this) {
        this.@this = @this;
      }
    }
    partial class DeleteResultHandler {
      /// <summary>
      /// FSharpResult is F#'s Ok-or-Error union, and both cases here carry a string. The value is
      /// stored as passed, whichever case it holds.
      /// </summary>
      internal DeleteResultHandler(Views.Assignments.AssignmentEditor @this, Microsoft.FSharp.Core.FSharpResult<string, string> deleteResult) {
        this.@this = @this;
        this.deleteResult = deleteResult;
      }
    }
    partial class DeleteResultAsync {
      internal DeleteResultAsync(Views.Assignments.AssignmentEditor @this) {
        this.@this = @this;
      }
    }
    partial class ConfirmDeleteAsync {
      /// <summary>
      /// The bool is a value type, so confirmed is a copy. A later change to the caller's variable
      /// does not reach this instance.
      /// </summary>
      internal ConfirmDeleteAsync(Views.Assignments.AssignmentEditor @this, bool confirmed) {
        this.@this = @this;
        this.confirmed = confirmed;
      }
    }
    partial class ConfirmThenSwitch {
      internal ConfirmThenSwitch(Views.Assignments.AssignmentEditor @this) {
        this.@this = @this;
      }
    }
    partial class ConfirmDeletePrompt {
      internal ConfirmDeletePrompt(Views.Assignments.AssignmentEditor @this) {
        this.@this = @this;
      }
    }
    partial class SavedNotice {
      /// <summary>
      /// .NET strings are immutable, so the stored Message text cannot change after construction.
      /// </summary>
      internal SavedNotice(Views.Assignments.AssignmentEditor @this, string Message) {
        this.@this = @this;
        this.Message = Message;
      }
    }
    partial class SaveResultHandler {
      internal SaveResultHandler(Views.Assignments.AssignmentEditor @this) {
        this.@this = @this;
      }
    }
    partial class SaveOrShowError {
      /// <summary>
      /// The settings field is either Ok with a Questions.AssignmentSettings or Error with a
      /// string. Both are kept unchanged for later inspection.
      /// </summary>
      internal SaveOrShowError(Views.Assignments.AssignmentEditor @this, Microsoft.FSharp.Core.FSharpResult<Questions.AssignmentSettings, string> settings) {
        this.@this = @this;
        this.settings = settings;
      }
    }
    partial class RefreshAssignmentsAction {
      internal RefreshAssignmentsAction(Views.Assignments.InstAssignmentsV @this) {
        this.@this = @this;
      }
    }
    partial class AssignmentsLoadedHandler {
      /// <summary>
      /// Four values are stored in parameter order: view, server connection object, alert delegate
      /// and scrolling striped grid. Their types all differ, so the compiler rejects a call that
      /// swaps them.
      /// </summary>
      internal AssignmentsLoadedHandler(Views.Assignments.InstAssignmentsV @this, ServerComm.ServerComm Comm, Views.XamarinHelpers.DisplayAlert displayAlert, Views.BasicViewsAndStyling.StripedGrid.ScrollingStripedGrid assignmentsListSsg) {
        this.@this = @this;
        this.Comm = Comm;
        this.displayAlert = displayAlert;
        this.assignmentsListSsg = assignmentsListSsg;
      }
    }
    partial class RefreshAction {
      internal RefreshAction(Views.Assignments.InstAssignmentsV @this) {
        this.@this = @this;
      }
    }
    partial class OtherAssignmentsLoadedHandler {
      /// <summary>
      /// This has the same shape as the constructor above, with an InstitutionalStatus inserted
      /// second and a different grid last. All five types are distinct, so argument order is
      /// checked at compile time.
      /// </summary>
      internal OtherAssignmentsLoadedHandler(Views.Assignments.InstAssignmentsV @this, Model.UsersAndInstitutions.InstitutionalStatus instStatus, ServerComm.ServerComm Comm, Views.XamarinHelpers.DisplayAlert displayAlert, Views.BasicViewsAndStyling.StripedGrid.ScrollingStripedGrid otherAssignmentsSsg) {
        this.@this = @this;
        this.instStatus = instStatus;
        this.Comm = Comm;
        this.displayAlert = displayAlert;
        this.otherAssignmentsSsg = otherAssignmentsSsg;
      }
    }
    partial class MessageResultHandler {
      internal MessageResultHandler(Views.Assignments.InstAssignmentsV @this) {
        this.@this = @this;
      }
    }
    partial class GetDataAction {
      /// <summary>
      /// Captures the assignments view alone.
      /// </summary>
      internal GetDataAction(Views.Assignments.InstAssignmentsV @this) {
        this.@this = @this;
      }
    }
    partial class AssignmentCardFactory {
      /// <summary>
      /// Takes the same (MyAssignmentsV, ServerComm) pair as AssignmentCardFactory2 and
      /// AssignmentsLayoutBuilder below, and stores it the same way.
      /// </summary>
      internal AssignmentCardFactory(Views.Assignments.MyAssignmentsV @this, ServerComm.ServerComm Comm) {
        this.@this = @this;
        this.Comm = Comm;
      }
    }
    partial class AssignmentCardFactory2 {
      internal AssignmentCardFactory2(Views.Assignments.MyAssignmentsV @this, ServerComm.ServerComm Comm) {
        this.@this = @this;
        this.Comm = Comm;
      }
    }
    partial class AssignmentsLayoutBuilder {
      /// <summary>
      /// Each of the three MyAssignmentsV closures holds a reference to the same kinds of object,
      /// not copies of them.
      /// </summary>
      internal AssignmentsLayoutBuilder(Views.Assignments.MyAssignmentsV @this, ServerComm.ServerComm Comm) {
        this.@this = @this;
        this.Comm = Comm;
      }
    }
  }
}
