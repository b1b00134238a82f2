// Constructors of the closure classes of ClassWorkflows.ClassList.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using ViewModel.Classes;
using Views;
using Views.BasicViewsAndStyling;
using Views.Classes;
using Xamarin.Forms;
using ClassSetResult = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>, string>;
namespace QuestionViews
{
  static partial class ClassWorkflows {
    partial class LineOrientationHandler {
      /// <summary>
      /// The handler keeps the owner view and the content view it was given, so it acts on those
      /// same instances rather than finding them again.
      /// </summary>
      internal LineOrientationHandler(ClassesV owner, ContentView lineCV) {
        this.owner = owner;
        this.lineCV = lineCV;
      }
    }
    partial class ClassViewerUpdater {
      /// <summary>
      /// The server client, alert function, view model and content view are all fixed when the
      /// updater is made, so it always works with the ones its creator held.
      /// </summary>
      internal ClassViewerUpdater(ClassesV owner, ServerComm.ServerComm ServerClient, XamarinHelpers.DisplayAlert displayAlert, ClassesVM vm, ContentView classViewerCV) {
        this.owner = owner;
        this.ServerClient = ServerClient;
        this.displayAlert = displayAlert;
        this.vm = vm;
        this.classViewerCV = classViewerCV;
      }
    }
  }
}
