// Constructors of the closure classes of ScreenLoaders.cs: each stores the values its caller passes, in field order.
using System;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Questions;
using FSUtils;
using Model.Navigation;
using static ViewModel.Results;
using ViewModel.Members;
using Views.AssignmentResults;
using static Views.BasicViewsAndStyling.Labels;
using Views.Members;
namespace QuestionViews {
  static partial class ScreenLoaders {
    partial class TestAssignmentLoader {
      /// <summary>
      /// The loader keeps the assignment view, the server connection, the optional file saver and
      /// the content view. The saver is an F# option, so from C# it is null when there is none.
      /// </summary>
      internal TestAssignmentLoader(AssignmentActiveV view, ServerComm.ServerComm serverComm, FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt, ContentView contentView) {
        this.view = view;
        this.serverComm = serverComm;
        this.fileSaverOpt = fileSaverOpt;
        this.contentView = contentView;
      }
    }
    partial class ActivityReportNavigator {
      /// <summary>
      /// The report row and the user id are stored as given, with no check on the id.
      /// </summary>
      internal ActivityReportNavigator(TimedActivityReportRow row, int userId) {
        this.row = row;
        this.userId = userId;
      }
    }
  }
}
