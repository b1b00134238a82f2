// Constructors of the closure classes of ViewFactory.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.Navigation;
using Views.ContentV;
using Views.MainWindow;
using Xamarin.Forms;
namespace QuestionViews
{
  static partial class ViewFactory {
    partial class NavPageHandler {
      internal NavPageHandler(MainWindowV mainWindow, ServerComm.ServerComm sc, Views.XamarinHelpers.DisplayAlert displayAlert, FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileLSOpt, FSUtils.SerialDisposable sd) {
        this.mainWindow = mainWindow;
        this.sc = sc;
        this.displayAlert = displayAlert;
        this.fileLSOpt = fileLSOpt;
        this.sd = sd;
      }
    }
  }
}
