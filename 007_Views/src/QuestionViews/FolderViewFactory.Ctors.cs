// Constructors of the closure classes of FolderViewFactory.cs: each stores the values its caller passes, in field order.
namespace QuestionViews
{
  static partial class FolderViewFactory {
    partial class FolderViewSequence {
      /// <summary>
      /// The FSharpList of FolderRecord is immutable, so the stored path stays fixed. The
      /// enumerator, State and current are taken as passed.
      /// </summary>
      internal FolderViewSequence(Views.FolderV.PathV @this, Microsoft.FSharp.Collections.FSharpList<EduTypes.FolderRecord> path, System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum, int State, Xamarin.Forms.View current) {
        this.@this = @this;
        this.path = path;
        this.@enum = @enum;
        this.State = State;
        this.current = current;
      }
    }
    partial class SearchResultsWithoutPreviewFactory {
      internal SearchResultsWithoutPreviewFactory(Views.FolderV.FolderV @this, ViewModel.FolderVM.FolderState FolderViewModel) {
        this.@this = @this;
        this.FolderViewModel = FolderViewModel;
      }
    }
    partial class SearchResultsWithPreviewFactory {
      /// <summary>
      /// Differs from the constructor above only by the ServerComm argument placed second.
      /// FolderViewModel stays last in both constructors.
      /// </summary>
      internal SearchResultsWithPreviewFactory(Views.FolderV.FolderV @this, ServerComm.ServerComm ServerCommunication, ViewModel.FolderVM.FolderState FolderViewModel) {
        this.@this = @this;
        this.ServerCommunication = ServerCommunication;
        this.FolderViewModel = FolderViewModel;
      }
    }
  }
}
