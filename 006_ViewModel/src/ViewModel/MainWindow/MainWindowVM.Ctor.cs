using FSUtils;
using Gjallarhorn;
using GraphRendering;

namespace ViewModel.MainWindow
{
    public partial class MainWindowVM
    {
        /// <summary>
        /// The window's pages: each record gone to is routed to its page (content looked up, rights
        /// checked, server asked), a newer record cancelling the routing of the one before.
        /// </summary>
        public MainWindowVM(ServerComm.ServerComm sc)
        {
            disposables = new SimpleCD();
            var sd = disposables.Track(new SerialDisposable());
            disposables.Add(SignalModule.Subscription.create(new NavPageRouter.NavigateToRecord(this, sc, sd), Navigation.currentNavPageRecord));
            navPage = Navigation.currentNavPage;
        }
    }
}

namespace GraphRendering
{
    internal static partial class NavPageRouter
    {
        internal sealed partial class NavigateToRecord
        {
            internal NavigateToRecord(ViewModel.MainWindow.MainWindowVM this_, ServerComm.ServerComm server, FSUtils.SerialDisposable serialDisposable)
            {
                this.@this = this_;
                this.Server = server;
                this.SerialDisposable = serialDisposable;
            }
        }
    }
}
