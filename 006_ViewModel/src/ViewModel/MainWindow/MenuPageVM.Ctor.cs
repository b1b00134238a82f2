using Gjallarhorn;
using GraphRendering;
using Model.Navigation;

namespace ViewModel.MainWindow
{
    public partial class MenuPageVM
    {
        /// <summary>
        /// The main items of the menu (or the tabs): each opens its page and shows as selected
        /// while that page is shown. Which of them are offered follows the sign-in and the user's
        /// role in the current institution. The icons are left blank (the symbol font's glyphs
        /// for them are not known here).
        /// </summary>
        public MenuPageVM(ServerComm.ServerComm sc)
        {
            var home = new MasterItem(new NavPageRouter.PageEqualityPredicate(NavPage.Home), "", NavPageRouter.HomeRecordFactory.Instance, "Home");
            var content = new MasterItem(NavPageRouter.IsTestAssignmentsPage.Instance, "", NavPageRouter.FolderRecordFactory.Instance, "Content");
            var search = new MasterItem(NavPageRouter.IsQuestionPage.Instance, "", NavPageRouter.SearchRecordFactory.Instance, "Search");
            var classes = new MasterItem(NavPageRouter.IsClassesPage.Instance, "", NavPageRouter.ClassesRecordFactory.Instance, "Classes");
            var work = new MasterItem(NavPageRouter.IsAssignmentsPage.Instance, "", NavPageRouter.AssignmentsRecordFactory.Instance, "Assignments");
            var account = new MasterItem(new NavPageRouter.PageEqualityPredicateForNotFound(NavPage.Account), "", NavPageRouter.AccountRecordFactory.Instance, "Account");
            var admin = new MasterItem(NavPageRouter.IsAdminPage.Instance, "", NavPageRouter.AdminPageRecordFactory.Instance, "Admin");
            allMasterItems = SignalModule.map2(new NavPageRouter.MasterItemsBuilder(home, content, search, classes, work, account, admin),
                sc.AuthStore.IsAuthenticated, ServerComm.ServerCommData.CurrentInstitutionalStatus);
        }
    }
}
