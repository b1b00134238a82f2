using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using FSUtils;
using Xamarin.Forms;
using ViewModel.MainWindow;
using Views.MainWindow;

namespace Views
{
  public partial class App
  {
    /// <summary>
    /// The app as the platform creates it: the connection to the server, signing in through the
    /// given service; the main window (on a desktop the menu beside the page, on a phone or tablet
    /// the page above the tabs); the navigation handler that builds the view of each page gone to;
    /// the global styles; and the initial page, Login while nobody is signed in and Home
    /// otherwise (followed again whenever the sign-in changes).
    /// openAppInStore opens the app's page in the device's store, where there is one. Saving and
    /// picking files (the CSV download, the upload of users) is the platform's, as DependencyService
    /// gives it; without one they are not offered.
    /// </summary>
    public App(Authentication.IAuthenticationService authService, bool performUpdateCheckOnStart, Func<Task> openAppInStore)
    {
      this.performUpdateCheckOnStart = performUpdateCheckOnStart;
      this.openAppInStore = openAppInStore;
      cd = new SimpleCD();
      // The app is created on the main thread: the helpers' UI context (uiCtx) is taken from it here.
      _ = XamarinHelpers.uiCtx;
      GlobalStyles.applyGlobalStyles();
      sc = new ServerComm.ServerComm(new Authentication.AuthenticationStore(authService));

      var mainWindowVM = new MainWindowVM(sc);
      cd.Add(mainWindowVM);
      var items = new MenuPageVM(sc).AllMasterItems;
      IMainView mainV;
      if (Device.Idiom == TargetIdiom.Desktop) {
        mainV = new NonRefreshingView();
        var window = new Desktop.MasterDetailMainWindow(items, mainV);
        cd.Add(window);
        mainPage = window;
      }
      else {
        mainV = new RefreshingView();
        var window = new PhoneTablet.TabbedPage(items, mainV);
        cd.Add(window);
        mainPage = window.View;
      }
      var mainWindow = new MainWindowV(mainV);
      cd.Add(mainWindow);
      var sd = new SerialDisposable();
      cd.Add(sd);
      var fileLoaderSaver = DependencyService.Get<ViewModel.FileLoaderSaver.FileLoaderSaver>();
      var navPageHandler = new QuestionViews.ViewFactory.NavPageHandler(mainWindow, sc, XamarinHelpers.CreateDisplayAlert(mainPage),
        fileLoaderSaver == null ? null : FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver>.Some(fileLoaderSaver), sd);
      cd.Add(XamarinHelpers.bindUi(navPageHandler, mainWindowVM.NavPage));
      MainPage = mainPage;

      cd.Add(XamarinHelpers.bindUi(AppLinking.DeepLinkHandler.LoginStateNavigation(this), sc.AuthStore.IsAuthenticated));
    }
  }
}
