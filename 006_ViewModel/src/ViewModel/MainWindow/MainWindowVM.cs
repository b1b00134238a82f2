/*
 * Exposes the menu's master items and the main window's navigation page as read-only signals over
 * internal fields. MainWindowVM releases its subscriptions on Dispose.
 */
using Gjallarhorn;
using GraphRendering;
using LocalDb;
using System;
using ServerComm;
using static FSUtils.Signal2;
using Microsoft.FSharp.Collections;

namespace ViewModel.MainWindow
{
    [Serializable]
    public partial class MenuPageVM
    {
        internal ISignal<FSharpList<MasterItem>> allMasterItems;

        public ISignal<FSharpList<MasterItem>> AllMasterItems => allMasterItems;
    }

    [Serializable]
    public partial class MainWindowVM : IDisposable
    {
        internal FSUtils.SimpleCD disposables;
        internal ISignal<Model.Navigation.NavPage> navPage;

        public ISignal<Model.Navigation.NavPage> NavPage => navPage;

        void IDisposable.Dispose() {
            disposables.Dispose();
        }

        internal bool canAccessTestAssignmentAsStaff(Questions.TestAssignment ta)
        {
            // The result is true when any current institution satisfies IsSameInstitutionPredicate
            // for the assignment, and false when the list is empty.
            return ListModule.Exists(new NavPageRouter.IsSameInstitutionPredicate(ta), ServerCommData.CurrInstitutions.Value);
        }
    }
}
