/*
 * Turns a navigation record into the page the main window should show, checking roles and loading
 * content where a page needs it. NavigateToRecord starts each navigation: it installs a fresh
 * cancellation source, delays RoutePageAsync so shared state is read only when the work runs, and
 * feeds the routed page to ApplyRefreshAndSetCurrentPage, which writes the refresh type and then
 * the current page. RoutePageAsync switches on the record's union tag. Pages that need server or
 * content data are built by chaining a load with a Resolve… or Fetch… handler through a Bind…
 * wrapper, and each finished page is wrapped in a Return… closure that completes at once. Records
 * none of its branches accept end in AuthorizePage, which either grants a staff or admin page or
 * returns a permission-denied page, while the remaining closures supply default records, page
 * predicates and the role-dependent side menu.
 */
namespace GraphRendering
{
    internal static partial class NavPageRouter
    {
        /// <summary>
        /// Last step of routing, reached only for records that RoutePageAsync did not resolve
        /// itself. It grants just two pages: the member activity report, for tag 18 when the status
        /// is Some and its role passes isStaff, and the admin page, for tag 8 when the role passes
        /// isAdmin. Every other record it receives is sorted by the switch into a permission-denied
        /// page, or makes it throw. The async it returns completes immediately with the chosen
        /// page, because nothing here waits on the server.
        /// </summary>
        internal static Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> AuthorizePage(Model.Navigation.NavPageRecord currentRecord, Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> statusOption, Microsoft.FSharp.Core.Unit unitVar)
        {
            Model.Navigation.NavPage page;
            // Tag 18 is checked ahead of the switch so a staff user gets the report. A non-staff
            // user, or one with no status at all, drops out of this block and reaches the case 18
            // denial below.
            if (currentRecord.Tag == 18)
            {
                // The cast holds because tag 18 is the MemberActivityReport case; its userId and
                // tar fields are copied unchanged into the new page.
                var report = (Model.Navigation.NavPageRecord.MemberActivityReport)currentRecord;
                // A null FSharpOption is None, so the null test has to come first; reading Value
                // on None would throw instead of falling through to the denial.
                if (statusOption != null && Model.UsersAndInstitutions.RoleModule.isStaff(statusOption.Value.Role))
                {
                    page = Model.Navigation.NavPage.NewMemberActivityReport(report.userId, report.tar);
                    // The closure only completes the async with the report page built on the line
                    // above.
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnHomeAsyncPage(page));
                }
            }
            // Admin access uses isAdmin rather than isStaff, so a role that passes isStaff but
            // fails isAdmin ends in the admin denial below. The admin page receives the
            // institution from the current status.
            if (currentRecord.Tag == 8 && statusOption != null && Model.UsersAndInstitutions.RoleModule.isAdmin(statusOption.Value.Role))
            {
                page = Model.Navigation.NavPage.NewAdminPage(statusOption.Value.Institution);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnAdminPage(page));
            }
            // Reached only when neither grant above applied. Example: a student opening a tag 12
            // record arrives here and gets the staff message; a staff user opening tag 8 gets the
            // admin message, since staff users on tag 12 are already served in RoutePageAsync.
            switch (currentRecord.Tag)
            {
                // All staff-gated tags share one message. Tag 5 comes here when the status is None
                // or fails isStaff, because RoutePageAsync breaks out of its case 5 in that
                // situation and no later check there matches it.
                case 5:
                case 10:
                case 11:
                case 12:
                case 16:
                case 17:
                case 18:
                    // The refusal is logged with the record's ToString text before the page is
                    // built, so every refused navigation leaves one log line.
                    Log.Error("Not authorized. Page: " + currentRecord.ToString());
                    // The denied page keeps the attempted record and the current instant;
                    // ApplyRefreshAndSetCurrentPage later reads that attempted record to ask for a
                    // full reload.
                    page = Model.Navigation.NavPage.NewPermissionDenied("You need to be a member of staff to view this page", currentRecord, FSUtils.Instant.Now);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnPermissionDeniedMemberPage(page));
                // Tag 8 is the only admin-gated record; its denial has its own message and its own
                // completion closure.
                case 8:
                    Log.Error("Not authorized. Page " + currentRecord.ToString());
                    page = Model.Navigation.NavPage.NewPermissionDenied("You need to be an admin to view this page", currentRecord, FSUtils.Instant.Now);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnPermissionDeniedAdminPage(page));
                // Any tag outside both lists throws MatchFailureException. Because RoutePageAsync
                // runs inside a delayed async, the exception is raised in the started async, not
                // in the code that called NavigateToRecord.
                default:
                    throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\ViewModels\\MainWindowVM.fs", 70, 26);
            }
        }
        /// <summary>
        /// Unit-to-record closure that yields the Home record on every call. It holds no state, so
        /// the single shared Instance can be handed out wherever such a factory is wanted.
        /// </summary>
        [System.Serializable]
        internal sealed class HomeRecordFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Model.Navigation.NavPageRecord>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal HomeRecordFactory()
            {
            }
            /// <summary>
            /// The unit argument carries no data; the result never depends on when or how often the
            /// closure is called.
            /// </summary>
            public override Model.Navigation.NavPageRecord Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return Model.Navigation.NavPageRecord.Home;
            }
            internal static readonly NavPageRouter.HomeRecordFactory Instance = new NavPageRouter.HomeRecordFactory();
        }
        /// <summary>
        /// Predicate closure that tests each incoming page against the one page captured when it
        /// was built.
        /// </summary>
        [System.Serializable]
        internal sealed class PageEqualityPredicate : Microsoft.FSharp.Core.FSharpFunc<Model.Navigation.NavPage, bool>
        {
            /// <summary>
            /// The page fixed at construction; every later call compares its argument against this
            /// value.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage Page;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal PageEqualityPredicate(Model.Navigation.NavPage page)
            {
                this.Page = page;
            }
            /// <summary>
            /// GenericEqualityComparer gives F# structural equality, so two separately built pages
            /// with equal contents match even when they are different objects.
            /// </summary>
            public override bool Invoke(Model.Navigation.NavPage other)
            {
                return Page.Equals(other, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }
        /// <summary>
        /// Builds a Folder record for the course selection held in the local database, starting
        /// with an empty path list.
        /// </summary>
        [System.Serializable]
        internal sealed class FolderRecordFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Model.Navigation.NavPageRecord>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal FolderRecordFactory()
            {
            }
            /// <summary>
            /// The course selection is read on each Invoke, not when Instance is created, so the
            /// record follows the selection current at the moment of the call. The second element
            /// of CurrentCourseAndSyllabusId becomes the folder guid and the path list is
            /// FSharpList.Empty.
            /// </summary>
            public override Model.Navigation.NavPageRecord Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return Model.Navigation.NavPageRecord.NewFolder(LocalDb.Dictionary.getCourseSelectionStatus().CurrentCourseAndSyllabusId.Item2, Microsoft.FSharp.Collections.FSharpList<System.Guid>.Empty);
            }
            internal static readonly NavPageRouter.FolderRecordFactory Instance = new NavPageRouter.FolderRecordFactory();
        }
        /// <summary>
        /// Page predicate that is true only when the page's union tag is 6; no field of the page is
        /// examined.
        /// </summary>
        [System.Serializable]
        internal sealed class IsTestAssignmentsPage : Microsoft.FSharp.Core.FSharpFunc<Model.Navigation.NavPage, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal IsTestAssignmentsPage()
            {
            }
            /// <summary>
            /// Only the tag is read, so a tag 6 page matches whatever payload it carries.
            /// </summary>
            public override bool Invoke(Model.Navigation.NavPage page)
            {
                return page.Tag == 6;
            }
            internal static readonly NavPageRouter.IsTestAssignmentsPage Instance = new NavPageRouter.IsTestAssignmentsPage();
        }
        /// <summary>
        /// Yields a fresh Search record whose only argument is null; RoutePageAsync case 4 later
        /// copies that same field into the Search page unchanged.
        /// </summary>
        [System.Serializable]
        internal sealed class SearchRecordFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Model.Navigation.NavPageRecord>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SearchRecordFactory()
            {
            }
            public override Model.Navigation.NavPageRecord Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return Model.Navigation.NavPageRecord.NewSearch(null);
            }
            internal static readonly NavPageRouter.SearchRecordFactory Instance = new NavPageRouter.SearchRecordFactory();
        }
        /// <summary>
        /// True only for a page with tag 4. Like the other Is… predicates here, it ignores any
        /// payload the page carries.
        /// </summary>
        [System.Serializable]
        internal sealed class IsQuestionPage : Microsoft.FSharp.Core.FSharpFunc<Model.Navigation.NavPage, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal IsQuestionPage()
            {
            }
            public override bool Invoke(Model.Navigation.NavPage page)
            {
                return page.Tag == 4;
            }
            internal static readonly NavPageRouter.IsQuestionPage Instance = new NavPageRouter.IsQuestionPage();
        }
        /// <summary>
        /// Yields the Classes record. Choosing it grants nothing by itself: opening it still passes
        /// through the staff checks in RoutePageAsync and AuthorizePage.
        /// </summary>
        [System.Serializable]
        internal sealed class ClassesRecordFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Model.Navigation.NavPageRecord>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ClassesRecordFactory()
            {
            }
            public override Model.Navigation.NavPageRecord Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return Model.Navigation.NavPageRecord.Classes;
            }
            internal static readonly NavPageRouter.ClassesRecordFactory Instance = new NavPageRouter.ClassesRecordFactory();
        }
        /// <summary>
        /// True only for a page with tag 10, whatever institution that page holds.
        /// </summary>
        [System.Serializable]
        internal sealed class IsClassesPage : Microsoft.FSharp.Core.FSharpFunc<Model.Navigation.NavPage, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal IsClassesPage()
            {
            }
            public override bool Invoke(Model.Navigation.NavPage page)
            {
                return page.Tag == 10;
            }
            internal static readonly NavPageRouter.IsClassesPage Instance = new NavPageRouter.IsClassesPage();
        }
        /// <summary>
        /// Yields the shared Assignments record; no state is read, so every call returns the same
        /// value.
        /// </summary>
        [System.Serializable]
        internal sealed class AssignmentsRecordFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Model.Navigation.NavPageRecord>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal AssignmentsRecordFactory()
            {
            }
            public override Model.Navigation.NavPageRecord Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return Model.Navigation.NavPageRecord.Assignments;
            }
            internal static readonly NavPageRouter.AssignmentsRecordFactory Instance = new NavPageRouter.AssignmentsRecordFactory();
        }
        /// <summary>
        /// True only for a page with tag 11; the status stored in such a page plays no part in the
        /// test.
        /// </summary>
        [System.Serializable]
        internal sealed class IsAssignmentsPage : Microsoft.FSharp.Core.FSharpFunc<Model.Navigation.NavPage, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal IsAssignmentsPage()
            {
            }
            public override bool Invoke(Model.Navigation.NavPage page)
            {
                return page.Tag == 11;
            }
            internal static readonly NavPageRouter.IsAssignmentsPage Instance = new NavPageRouter.IsAssignmentsPage();
        }
        /// <summary>
        /// Yields the Account record; routing it reaches RoutePageAsync case 7 only if its tag is
        /// 7, which this code does not fix.
        /// </summary>
        [System.Serializable]
        internal sealed class AccountRecordFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Model.Navigation.NavPageRecord>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal AccountRecordFactory()
            {
            }
            public override Model.Navigation.NavPageRecord Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return Model.Navigation.NavPageRecord.Account;
            }
            internal static readonly NavPageRouter.AccountRecordFactory Instance = new NavPageRouter.AccountRecordFactory();
        }
        /// <summary>
        /// Same structural comparison as PageEqualityPredicate, as a separate closure type: it
        /// captures one page and accepts only pages equal to it.
        /// </summary>
        [System.Serializable]
        internal sealed class PageEqualityPredicateForNotFound : Microsoft.FSharp.Core.FSharpFunc<Model.Navigation.NavPage, bool>
        {
            /// <summary>
            /// Captured page; like its sibling predicate, it is set once and never changed by
            /// Invoke.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage Page;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal PageEqualityPredicateForNotFound(Model.Navigation.NavPage page)
            {
                this.Page = page;
            }
            public override bool Invoke(Model.Navigation.NavPage other)
            {
                return Page.Equals(other, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }
        /// <summary>
        /// Yields the AdminPage record. Access to it is decided later by the isAdmin check in
        /// AuthorizePage, not here.
        /// </summary>
        [System.Serializable]
        internal sealed class AdminPageRecordFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Model.Navigation.NavPageRecord>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal AdminPageRecordFactory()
            {
            }
            public override Model.Navigation.NavPageRecord Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return Model.Navigation.NavPageRecord.AdminPage;
            }
            internal static readonly NavPageRouter.AdminPageRecordFactory Instance = new NavPageRouter.AdminPageRecordFactory();
        }
        /// <summary>
        /// True only for a page with tag 8; unlike AuthorizePage it does no role check of its own.
        /// </summary>
        [System.Serializable]
        internal sealed class IsAdminPage : Microsoft.FSharp.Core.FSharpFunc<Model.Navigation.NavPage, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal IsAdminPage()
            {
            }
            public override bool Invoke(Model.Navigation.NavPage page)
            {
                return page.Tag == 8;
            }
            internal static readonly NavPageRouter.IsAdminPage Instance = new NavPageRouter.IsAdminPage();
        }
        /// <summary>
        /// Two-argument closure that picks the side-menu entries from the signed-in flag and the
        /// institutional status. The seven items are captured once at construction and reused in
        /// every list it returns, so those lists share the same item instances.
        /// </summary>
        [System.Serializable]
        internal sealed class MasterItemsBuilder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>>
        {
            /// <summary>
            /// Captured menu entries; which of them appear, and in what order, depends only on the
            /// two arguments given to Invoke.
            /// </summary>
            public ViewModel.MainWindow.MasterItem home;
            public ViewModel.MainWindow.MasterItem content;
            public ViewModel.MainWindow.MasterItem search;
            public ViewModel.MainWindow.MasterItem classes;
            public ViewModel.MainWindow.MasterItem work;
            public ViewModel.MainWindow.MasterItem account;
            public ViewModel.MainWindow.MasterItem admin;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal MasterItemsBuilder(ViewModel.MainWindow.MasterItem home, ViewModel.MainWindow.MasterItem content, ViewModel.MainWindow.MasterItem search, ViewModel.MainWindow.MasterItem classes, ViewModel.MainWindow.MasterItem work, ViewModel.MainWindow.MasterItem account, ViewModel.MainWindow.MasterItem admin)
            {
                this.home = home;
                this.content = content;
                this.search = search;
                this.classes = classes;
                this.work = work;
                this.account = account;
                this.admin = admin;
            }
            /// <summary>
            /// Signed out gives an empty list. Signed in with no status gives home, content,
            /// search, account; Student gives the same four. Staff gives home, content, search,
            /// work, classes, account. Admin gives the staff list with admin placed before account,
            /// seven items in all. In both longer lists work comes before classes.
            /// </summary>
            public override Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem> Invoke(bool authenticated, Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> ciso)
            {
                // The flag is tested before the status, so a status left over from an earlier
                // session never adds items while signed out.
                if (authenticated)
                {
                    // With no institutional status the result equals the student list, so no staff
                    // or admin entries can appear.
                    if (ciso != null)
                    {
                        Model.UsersAndInstitutions.InstitutionalStatus status = ciso.Value;
                        switch (status.Role)
                        {
                            case Model.UsersAndInstitutions.Role.Staff:
                                return Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(home, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(content, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(search, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(work, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(classes, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(account, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Empty))))));
                            case Model.UsersAndInstitutions.Role.Student:
                                return Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(home, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(content, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(search, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(account, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Empty))));
                            case Model.UsersAndInstitutions.Role.Admin:
                                return Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(home, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(content, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(search, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(work, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(classes, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(admin, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(account, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Empty)))))));
                            // A role outside Staff, Student and Admin throws MatchFailureException
                            // instead of returning a list, so a new role needs its own case here.
                            default:
                                throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\ViewModels\\MainWindowVM.fs", 47, 26);
                        }
                    }
                    else
                    {
                        return Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(home, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(content, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(search, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Cons(account, Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Empty))));
                    }
                }
                else
                {
                    return Microsoft.FSharp.Collections.FSharpList<ViewModel.MainWindow.MasterItem>.Empty;
                }
            }
        }
        /// <summary>
        /// Final step of each navigation: chooses how the view should refresh for the routed page,
        /// then publishes that page.
        /// </summary>
        [System.Serializable]
        internal sealed class ApplyRefreshAndSetCurrentPage : Microsoft.FSharp.Core.FSharpFunc<Model.Navigation.NavPage, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ApplyRefreshAndSetCurrentPage()
            {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Model.Navigation.NavPage fnp)
            {
                // The shared refresh mutable from ViewModel.Navigation is held in a local only so
                // the assignment after the switch can use it.
                Gjallarhorn.IMutatable<ViewModel.Navigation.RefreshType> refresh = ViewModel.Navigation.refreshType;
                ViewModel.Navigation.RefreshType refreshType;
                // Tags 19 and 20 are the PermissionDenied and NotFound pages, as the casts show;
                // both request a FullReload carrying the record the user tried to open. Every
                // other page uses Default.
                switch (fnp.Tag)
                {
                    case 19:
                        refreshType = ViewModel.Navigation.RefreshType.NewFullReload(((Model.Navigation.NavPage.PermissionDenied)fnp).attempted);
                        break;
                    case 20:
                        refreshType = ViewModel.Navigation.RefreshType.NewFullReload(((Model.Navigation.NavPage.NotFound)fnp).attempted);
                        break;
                    default:
                        refreshType = ViewModel.Navigation.RefreshType.Default;
                        break;
                }
                // The refresh type is written before the current page. Anything that reacts to
                // currentNavPage and reads refreshType therefore sees the value meant for this
                // page rather than the previous one.
                refresh.Value = refreshType;
                // This assignment is the only place in this code where a routed page becomes
                // current; it runs on whichever thread completes the navigation async.
                ViewModel.Navigation.currentNavPage.Value = fnp;
                // Null is the F# unit value, the closure's only possible result.
                return null;
            }
            internal static readonly NavPageRouter.ApplyRefreshAndSetCurrentPage Instance = new NavPageRouter.ApplyRefreshAndSetCurrentPage();
        }
        /// <summary>
        /// Completion closure. Invoke hands the stored page straight to the activation's OnSuccess,
        /// so the async that MakeAsync builds from it finishes at once with that page. Each Return…
        /// closure in this class works the same way; this one carries the Classes page built for a
        /// staff user in RoutePageAsync.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnClassesPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// The page to complete with, set once by the constructor and only read afterwards.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnClassesPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            /// <summary>
            /// No waiting happens here; OnSuccess continues the caller's async chain, which for
            /// navigation ends in ApplyRefreshAndSetCurrentPage.
            /// </summary>
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Members page that RoutePageAsync builds from the staff user's institution
        /// for a tag 16 record.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnMembersPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnMembersPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Member page for a tag 17 record, keyed by the userId copied from that
        /// record.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnMemberPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnMemberPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page that ResolveResultsPage builds when the assignment's test
        /// could not be loaded.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Results page that pairs the fetched assignment with its loaded test.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnResultsPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnResultsPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Second stage of the Results route. It receives the outcome of loading the assignment's
        /// test and turns it into either a Results page or a NotFound page that names the test's
        /// guid.
        /// </summary>
        [System.Serializable]
        internal sealed class ResolveResultsPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            /// <summary>
            /// The record being opened, kept so a NotFound page can say what was attempted.
            /// </summary>
            public Model.Navigation.NavPageRecord CurrentRecord;
            /// <summary>
            /// The single assignment the server returned; its TestRecord guid identifies the test
            /// that was loaded or is missing.
            /// </summary>
            public Questions.TestAssignment Assignment;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResolveResultsPage(Model.Navigation.NavPageRecord currentRecord, Questions.TestAssignment assignment)
            {
                this.CurrentRecord = currentRecord;
                this.Assignment = assignment;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(Microsoft.FSharp.Core.FSharpValueOption<Questions.Test> testOption)
            {
                Model.Navigation.NavPage page;
                // Tag 0 of a value option is ValueNone: the test record could not be turned into a
                // test. The page names the test guid, not the assignment id, under the view type
                // 'Question set'.
                if (testOption.Tag == 0)
                {
                    string viewType = "Question set";
                    System.Guid testGuid = Assignment.TestRecord.Guid;
                    page = Model.Navigation.NavPage.NewNotFound(viewType, testGuid.ToString(), CurrentRecord, FSUtils.Instant.Now);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnPage(page));
                }
                // Item is read only after the ValueNone case has returned; reading it on ValueNone
                // would throw.
                Questions.Test test = testOption.Item;
                page = Model.Navigation.NavPage.NewResults(Assignment, test);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnResultsPage(page));
            }
        }
        /// <summary>
        /// Runs the test load and then ResolveResultsPage on its value as one async that yields a
        /// page. AsyncPrimitives.Bind starts computation with the activation and passes its result
        /// to binder, whose own async then completes the activation.
        /// </summary>
        [System.Serializable]
        internal sealed class BindResultsPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// The test load from FromTestRecord; it only starts when this closure is invoked by
            /// the async machinery.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>> computation;
            /// <summary>
            /// Resolver that maps the load's value option to the final page async.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindResultsPage(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries the denial FetchAssignmentResponseHandler returns when the single assignment
        /// fails canAccessTestAssignmentAsStaff.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnPermissionDeniedPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnPermissionDeniedPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page for a Results request the server answered with an Error reply.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page for any other Results reply, including a TestAssignments
        /// answer whose array length is not exactly one.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnNotFoundResultsPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnNotFoundResultsPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        [System.Serializable]
        internal sealed partial class FetchAssignmentResponseHandler : Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            /// <summary>
            /// The main window view model; its canAccessTestAssignmentAsStaff is the only access
            /// test on this route.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ViewModel.MainWindow.MainWindowVM @this;
            /// <summary>
            /// Server connection used to load the assignment's test once access has been granted.
            /// </summary>
            public ServerComm.ServerComm Server;
            /// <summary>
            /// The Results record being opened, passed on to every page built here as the attempted
            /// record.
            /// </summary>
            public Model.Navigation.NavPageRecord CurrentRecord;
            /// <summary>
            /// The requested assignment id, shown in the NotFound page when the reply gives no
            /// usable assignment.
            /// </summary>
            public int AssignmentId;
            /// <summary>
            /// All four fields are set here and only read afterwards.
            /// </summary>
            internal FetchAssignmentResponseHandler(ViewModel.MainWindow.MainWindowVM this_, ServerComm.ServerComm Server_, Model.Navigation.NavPageRecord CurrentRecord_, int AssignmentId_) { this.@this = this_; this.Server = Server_; this.CurrentRecord = CurrentRecord_; this.AssignmentId = AssignmentId_; }
            /// <summary>
            /// Handles the server's reply to GetTestAssignment on the Results route. Example: for
            /// id 42, a TestAssignments reply holding one assignment that passes the staff check
            /// starts the test load. Zero or two assignments, or any reply other than Error, give
            /// NotFound("Results", "42"); an Error reply is logged first and gives the same page.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(Model.ApiMessage.Response response)
            {
                Model.Navigation.NavPage page;
                // Tag 6 is the TestAssignments reply, as the cast on the next line shows.
                if (response.Tag == 6)
                {
                    System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> assignments = ((Model.ApiMessage.Response.TestAssignments)response).Item;
                    // Exactly one assignment is required; an empty or longer array falls through
                    // to the final NotFound at the end of the method.
                    if (assignments.Length == 1)
                    {
                        Questions.TestAssignment assignment = assignments[0];
                        // Access rests on the view model's check alone; unlike the assigned-test
                        // route, the user's own current assignments are not consulted.
                        if (this.@this.canAccessTestAssignmentAsStaff(assignment))
                        {
                            // The test is loaded only after access is granted, so a refused user
                            // causes no content request.
                            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>> testLoad = ViewModel.Test.Test.FromTestRecord(assignment.TestRecord, Server);
                            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder = new NavPageRouter.ResolveResultsPage(CurrentRecord, assignment);
                            // The load and the resolver are joined into one async; the page
                            // reaches ApplyRefreshAndSetCurrentPage only after the load finishes.
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindResultsPage(testLoad, binder));
                        }
                        page = Model.Navigation.NavPage.NewPermissionDenied("You must be a member of staff to view results", CurrentRecord, FSUtils.Instant.Now);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnPermissionDeniedPage(page));
                    }
                }
                // Tag 1 is the Error reply; its text goes to the log while the user sees a
                // NotFound page with the assignment id.
                if (response.Tag == 1)
                {
                    string error = ((Model.ApiMessage.Response.Error)response).Item;
                    Log.Error(error);
                    // The id is formatted with the invariant culture, so the text does not change
                    // with regional settings.
                    page = Model.Navigation.NavPage.NewNotFound("Results", AssignmentId.ToString(System.Globalization.CultureInfo.InvariantCulture), CurrentRecord, FSUtils.Instant.Now);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnNotFoundPage(page));
                }
                page = Model.Navigation.NavPage.NewNotFound("Results", AssignmentId.ToString(System.Globalization.CultureInfo.InvariantCulture), CurrentRecord, FSUtils.Instant.Now);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnNotFoundResultsPage(page));
            }
        }
        /// <summary>
        /// Joins the GetTestAssignment request for a tag 12 record with
        /// FetchAssignmentResponseHandler: the request runs first, and the handler's async then
        /// decides the page.
        /// </summary>
        [System.Serializable]
        internal sealed class BindAssignmentResponse : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindAssignmentResponse(Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation, Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, Model.ApiMessage.Response>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries the Assignments page, built from the staff user's whole institutional status,
        /// for a tag 11 record.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnAssignmentsPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnAssignmentsPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Matches assignments by Id alone, so other fields of the two assignments may differ.
        /// FetchAssignedTestResponseHandler uses it to look for the fetched assignment in the
        /// current assignments list.
        /// </summary>
        [System.Serializable]
        internal sealed class SameAssignmentPredicate : Microsoft.FSharp.Core.FSharpFunc<Questions.TestAssignment, bool>
        {
            public Questions.TestAssignment Assignment;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SameAssignmentPredicate(Questions.TestAssignment assignment)
            {
                this.Assignment = assignment;
            }
            public override bool Invoke(Questions.TestAssignment ca)
            {
                // Example: a fetched assignment with Id 7 matches any listed assignment whose Id
                // is 7, even if its class or test record differs.
                return ca.Id == Assignment.Id;
            }
        }
        /// <summary>
        /// Carries the NotFound page for an assigned test whose test record could not be loaded.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnAssignedTestNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnAssignedTestNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the AssignedTest page once the assignment's test has loaded.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnAssignedTestPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnAssignedTestPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Second stage of the assigned-test route. It mirrors ResolveResultsPage, but a loaded
        /// test becomes an AssignedTest page instead of a Results page.
        /// </summary>
        [System.Serializable]
        internal sealed class ResolveAssignedTestPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            public Model.Navigation.NavPageRecord CurrentRecord;
            public Questions.TestAssignment Assignment;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResolveAssignedTestPage(Model.Navigation.NavPageRecord currentRecord, Questions.TestAssignment assignment)
            {
                this.CurrentRecord = currentRecord;
                this.Assignment = assignment;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(Microsoft.FSharp.Core.FSharpValueOption<Questions.Test> testOption)
            {
                Model.Navigation.NavPage page;
                // ValueNone means no test was produced; the NotFound page names the test guid
                // under the view type 'Question set'.
                if (testOption.Tag == 0)
                {
                    string viewType = "Question set";
                    System.Guid testGuid = Assignment.TestRecord.Guid;
                    page = Model.Navigation.NavPage.NewNotFound(viewType, testGuid.ToString(), CurrentRecord, FSUtils.Instant.Now);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnAssignedTestNotFoundPage(page));
                }
                Questions.Test test = testOption.Item;
                // The third argument is the constant true on this path; nothing in this route
                // varies it.
                page = Model.Navigation.NavPage.NewAssignedTest(Assignment, test, true);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnAssignedTestPage(page));
            }
        }
        /// <summary>
        /// Joins the assigned test's load with ResolveAssignedTestPage so the page is built only
        /// after the load completes.
        /// </summary>
        [System.Serializable]
        internal sealed class BindAssignedTestPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindAssignedTestPage(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries the denial used when the user neither holds the assignment nor passes the staff
        /// check.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnNoAccessPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnNoAccessPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page for every reply on the assigned-test route that is not a
        /// single assignment, Error replies included.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnAssignmentNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnAssignmentNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        [System.Serializable]
        internal sealed partial class FetchAssignedTestResponseHandler : Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            /// <summary>
            /// View model whose staff check is the second way to gain access on this route.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ViewModel.MainWindow.MainWindowVM @this;
            /// <summary>
            /// Server connection used to load the test after access has been granted.
            /// </summary>
            public ServerComm.ServerComm Server;
            /// <summary>
            /// The AssignedTest record being opened, passed to each page as the attempted record.
            /// </summary>
            public Model.Navigation.NavPageRecord CurrentRecord;
            /// <summary>
            /// The requested assignment id, used in the log line and the NotFound page.
            /// </summary>
            public int AssignmentId;
            internal FetchAssignedTestResponseHandler(ViewModel.MainWindow.MainWindowVM this_, ServerComm.ServerComm Server_, Model.Navigation.NavPageRecord CurrentRecord_, int AssignmentId_) { this.@this = this_; this.Server = Server_; this.CurrentRecord = CurrentRecord_; this.AssignmentId = AssignmentId_; }
            /// <summary>
            /// Handles the reply to GetTestAssignment for a tag 0 record. Access is granted when
            /// the assignment's Id appears among the current assignments or the staff check passes,
            /// and only then is its test loaded. Example: for id 7, a reply of one assignment whose
            /// Id is in CurrAssignments loads the test even for a non-staff user; any other reply
            /// shape logs "AssignedTest not found: 7" and returns NotFound("AssignedTest", "7").
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(Model.ApiMessage.Response response)
            {
                Model.Navigation.NavPage page;
                if (response.Tag == 6)
                {
                    System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> assignments = ((Model.ApiMessage.Response.TestAssignments)response).Item;
                    if (assignments.Length == 1)
                    {
                        Questions.TestAssignment assignment = assignments[0];
                        // The current assignment list is read when the reply arrives, not when
                        // navigation began, so it reflects any change made in between.
                        System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> currentAssignments = ServerComm.ServerCommData.CurrAssignments.Value;
                        // Exists runs first; because || short-circuits, the staff check is
                        // evaluated only when the assignment is not in the user's own list.
                        if (Microsoft.FSharp.Collections.SeqModule.Exists<Questions.TestAssignment>(new NavPageRouter.SameAssignmentPredicate(assignment), currentAssignments) || this.@this.canAccessTestAssignmentAsStaff(assignment))
                        {
                            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>> testLoad = ViewModel.Test.Test.FromTestRecord(assignment.TestRecord, Server);
                            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Questions.Test>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder = new NavPageRouter.ResolveAssignedTestPage(CurrentRecord, assignment);
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindAssignedTestPage(testLoad, binder));
                        }
                        // The denial keeps the attempted record, so ApplyRefreshAndSetCurrentPage
                        // can request a FullReload of it.
                        page = Model.Navigation.NavPage.NewPermissionDenied("You do not have access to this assignment", CurrentRecord, FSUtils.Instant.Now);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnNoAccessPage(page));
                    }
                }
                // Reached for any reply other than TestAssignments, Error included, and for an
                // array of any length but one; on this route the reply's own error text is not
                // logged.
                Log.Error("AssignedTest not found: " + AssignmentId.ToString(System.Globalization.CultureInfo.InvariantCulture));
                page = Model.Navigation.NavPage.NewNotFound("AssignedTest", AssignmentId.ToString(System.Globalization.CultureInfo.InvariantCulture), CurrentRecord, FSUtils.Instant.Now);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnAssignmentNotFoundPage(page));
            }
        }
        /// <summary>
        /// Joins the tag 0 request with FetchAssignedTestResponseHandler; the reply is handled only
        /// once the request async has completed.
        /// </summary>
        [System.Serializable]
        internal sealed class BindAssignedTestResponse : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindAssignedTestResponse(Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation, Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, Model.ApiMessage.Response>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries the NotFound page for a Test record whose content lookup reported
        /// UnknownContent.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnContentNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnContentNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Test page together with its resolved authorized flag.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnTestPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnTestPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page used when the guid resolved to content that is not a test.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnUnexpectedContentPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnUnexpectedContentPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Turns the content lookup for a Test record's guid into a page: a Test page for test
        /// content, otherwise a logged NotFound.
        /// </summary>
        [System.Serializable]
        internal sealed class ResolveTestContentHandler : Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            public Model.Navigation.NavPageRecord CurrentRecord;
            /// <summary>
            /// The looked-up guid, repeated in log lines and NotFound pages.
            /// </summary>
            public System.Guid guid;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResolveTestContentHandler(Model.Navigation.NavPageRecord currentRecord, System.Guid guid)
            {
                this.CurrentRecord = currentRecord;
                this.guid = guid;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(EduTypes.ContentResult<EduTypes.Content> result)
            {
                Model.Navigation.NavPage page;
                // UnknownContent is tested through its property; any other result is then handled
                // as FoundContent by the cast below.
                if (result.IsUnknownContent)
                {
                    Log.Error("Content not found: " + guid.ToString());
                    page = Model.Navigation.NavPage.NewNotFound("Question set", guid.ToString(), CurrentRecord, FSUtils.Instant.Now);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnContentNotFoundPage(page));
                }
                else
                {
                    var found = (EduTypes.ContentResult<EduTypes.Content>.FoundContent)result;
                    // Content tag 0 is the T case carrying a Questions.Test, as the cast shows.
                    if (found.Item1.Tag == 0)
                    {
                        Questions.Test test = ((EduTypes.Content.T)found.Item1).Item;
                        bool authorized;
                        // A test whose InstId is non-null is shown as authorized whatever the
                        // lookup reported; only a test with null InstId takes found.authorized.
                        // Example: null InstId with authorized false gives Test(test, false).
                        if (test.InstId != null)
                        {
                            authorized = true;
                        }
                        else
                        {
                            authorized = found.authorized;
                        }
                        page = Model.Navigation.NavPage.NewTest(test, authorized);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnTestPage(page));
                    }
                    else
                    {
                        // Any other content type is logged and reported as NotFound under
                        // 'Question set', the same view type used for a missing test.
                        Log.Error("Unexpected content type: " + guid.ToString());
                        page = Model.Navigation.NavPage.NewNotFound("Question set", guid.ToString(), CurrentRecord, FSUtils.Instant.Now);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnUnexpectedContentPage(page));
                    }
                }
            }
        }
        /// <summary>
        /// Joins tryGetContentAndAuth for a test guid with ResolveTestContentHandler, for a tag 1
        /// record.
        /// </summary>
        [System.Serializable]
        internal sealed class BindTestContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindTestContent(Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation, Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, EduTypes.ContentResult<EduTypes.Content>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries the Q page for a found question, with the lookup's authorized flag.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnQuestionPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnQuestionPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page for a question code that was unknown or resolved to another
        /// content type.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnQuestionNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnQuestionNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Accepts only FoundContent whose content tag is 3, the Q case; the page keeps the
        /// lookup's authorized flag unchanged.
        /// </summary>
        [System.Serializable]
        internal sealed class ResolveQuestionContentHandler : Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            public Model.Navigation.NavPageRecord CurrentRecord;
            /// <summary>
            /// The numeric question code, repeated in the NotFound page.
            /// </summary>
            public int code;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResolveQuestionContentHandler(Model.Navigation.NavPageRecord currentRecord, int code)
            {
                this.CurrentRecord = currentRecord;
                this.code = code;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(EduTypes.ContentResult<EduTypes.Content> result)
            {
                Model.Navigation.NavPage page;
                // A type test: UnknownContent and found content of another type both skip this
                // block and reach the NotFound page below.
                if (result is EduTypes.ContentResult<EduTypes.Content>.FoundContent)
                {
                    var found = (EduTypes.ContentResult<EduTypes.Content>.FoundContent)result;
                    if (found.Item1.Tag == 3)
                    {
                        Questions.Question question = ((EduTypes.Content.Q)found.Item1).Item;
                        page = Model.Navigation.NavPage.NewQ(question, found.authorized);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnQuestionPage(page));
                    }
                }
                // The NotFound page names the code under the view type 'Question'; unlike the test
                // route, nothing is logged here.
                page = Model.Navigation.NavPage.NewNotFound("Question", code.ToString(), CurrentRecord, FSUtils.Instant.Now);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnQuestionNotFoundPage(page));
            }
        }
        [System.Serializable]
        internal sealed class BindQuestionContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindQuestionContent(Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation, Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, EduTypes.ContentResult<EduTypes.Content>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries the RQL page for a found random question list.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnRandomQuestionListPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnRandomQuestionListPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page under the view type 'Random Question' when the code did not
        /// resolve to a list.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnRandomQuestionNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnRandomQuestionNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Accepts only FoundContent whose content tag is 4, the RQL case, passing the list and its
        /// authorized flag to the page.
        /// </summary>
        [System.Serializable]
        internal sealed class ResolveRandomQuestionHandler : Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            public Model.Navigation.NavPageRecord CurrentRecord;
            public int code;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResolveRandomQuestionHandler(Model.Navigation.NavPageRecord currentRecord, int code)
            {
                this.CurrentRecord = currentRecord;
                this.code = code;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(EduTypes.ContentResult<EduTypes.Content> result)
            {
                Model.Navigation.NavPage page;
                if (result is EduTypes.ContentResult<EduTypes.Content>.FoundContent)
                {
                    var found = (EduTypes.ContentResult<EduTypes.Content>.FoundContent)result;
                    // Example: a code that resolves to a question (tag 3) instead of a list fails
                    // this test and gives NotFound("Random Question", code).
                    if (found.Item1.Tag == 4)
                    {
                        Questions.RandomQuestionList list = ((EduTypes.Content.RQL)found.Item1).Item;
                        page = Model.Navigation.NavPage.NewRQL(list, found.authorized);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnRandomQuestionListPage(page));
                    }
                }
                page = Model.Navigation.NavPage.NewNotFound("Random Question", code.ToString(), CurrentRecord, FSUtils.Instant.Now);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnRandomQuestionNotFoundPage(page));
            }
        }
        /// <summary>
        /// Joins the RQL content lookup for a tag 15 record with ResolveRandomQuestionHandler.
        /// </summary>
        [System.Serializable]
        internal sealed class BindRandomQuestionContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindRandomQuestionContent(Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation, Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, EduTypes.ContentResult<EduTypes.Content>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries the GraphPanel page for found panel content.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnGraphPanelPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnGraphPanelPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page under the view type 'GraphPanel' for a code that did not
        /// resolve to a panel.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnGraphPanelNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnGraphPanelNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Accepts only FoundContent whose content tag is 2, the G case; any other result becomes
        /// NotFound with the panel code.
        /// </summary>
        [System.Serializable]
        internal sealed class ResolveGraphPanelHandler : Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            public Model.Navigation.NavPageRecord CurrentRecord;
            /// <summary>
            /// The panel code, repeated in the NotFound page.
            /// </summary>
            public int gpCode;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResolveGraphPanelHandler(Model.Navigation.NavPageRecord currentRecord, int gpCode)
            {
                this.CurrentRecord = currentRecord;
                this.gpCode = gpCode;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(EduTypes.ContentResult<EduTypes.Content> result)
            {
                Model.Navigation.NavPage page;
                if (result is EduTypes.ContentResult<EduTypes.Content>.FoundContent)
                {
                    var found = (EduTypes.ContentResult<EduTypes.Content>.FoundContent)result;
                    if (found.Item1.Tag == 2)
                    {
                        GraphTypes.GPanel panel = ((EduTypes.Content.G)found.Item1).Item;
                        page = Model.Navigation.NavPage.NewGraphPanel(panel, found.authorized);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnGraphPanelPage(page));
                    }
                }
                page = Model.Navigation.NavPage.NewNotFound("GraphPanel", gpCode.ToString(), CurrentRecord, FSUtils.Instant.Now);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnGraphPanelNotFoundPage(page));
            }
        }
        /// <summary>
        /// Joins the panel lookup for a tag 2 record with ResolveGraphPanelHandler.
        /// </summary>
        [System.Serializable]
        internal sealed class BindGraphPanelContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindGraphPanelContent(Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation, Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, EduTypes.ContentResult<EduTypes.Content>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries the Search page built directly from the record's sfo field, with no lookup.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnSearchPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnSearchPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page for a folder whose own guid is absent from the local database.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnFolderNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnFolderNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Wraps the local database folder lookup as a closure so ListModule.Map can apply it to
        /// every guid of a folder path.
        /// </summary>
        [System.Serializable]
        internal sealed class FindFolderRecordFunction : Microsoft.FSharp.Core.FSharpFunc<System.Guid, Microsoft.FSharp.Core.FSharpValueOption<EduTypes.FolderRecord>>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal FindFolderRecordFunction()
            {
            }
            /// <summary>
            /// Each call queries the local database, so a path of n guids causes n lookups.
            /// </summary>
            public override Microsoft.FSharp.Core.FSharpValueOption<EduTypes.FolderRecord> Invoke(System.Guid folderGuid)
            {
                return LocalDbTypesQueries.ContentLookup.FindFolderRecord(folderGuid);
            }
            internal static readonly NavPageRouter.FindFolderRecordFunction Instance = new NavPageRouter.FindFolderRecordFunction();
        }
        /// <summary>
        /// Carries the NotFound page under the view type 'Path for folder', used when the folder
        /// exists but its path could not be resolved.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnFolderPathNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnFolderPathNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Folder page with the folder record and its resolved path list.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnFolderPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnFolderPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Account page for a tag 7 record; no role check applies to it.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnAccountPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnAccountPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Login page for a tag 13 record.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnLoginPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnLoginPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Home page for a tag 9 record.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnHomePage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnHomePage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Document page for found document content.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnDocumentPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnDocumentPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page under the view type 'Document' for a code that did not resolve
        /// to a document.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnDocumentNotFoundPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnDocumentNotFoundPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Accepts only FoundContent whose content tag is 1, the D case; the document and its
        /// authorized flag go into the page.
        /// </summary>
        [System.Serializable]
        internal sealed class ResolveDocumentContentHandler : Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            public Model.Navigation.NavPageRecord CurrentRecord;
            /// <summary>
            /// The document code, repeated in the NotFound page.
            /// </summary>
            public int code;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResolveDocumentContentHandler(Model.Navigation.NavPageRecord currentRecord, int code)
            {
                this.CurrentRecord = currentRecord;
                this.code = code;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(EduTypes.ContentResult<EduTypes.Content> result)
            {
                Model.Navigation.NavPage page;
                if (result is EduTypes.ContentResult<EduTypes.Content>.FoundContent)
                {
                    var found = (EduTypes.ContentResult<EduTypes.Content>.FoundContent)result;
                    if (found.Item1.Tag == 1)
                    {
                        Document.Document document = ((EduTypes.Content.D)found.Item1).Item;
                        page = Model.Navigation.NavPage.NewDocument(document, found.authorized);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnDocumentPage(page));
                    }
                }
                page = Model.Navigation.NavPage.NewNotFound("Document", code.ToString(), CurrentRecord, FSUtils.Instant.Now);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnDocumentNotFoundPage(page));
            }
        }
        /// <summary>
        /// Joins the document lookup for a tag 3 record with ResolveDocumentContentHandler.
        /// </summary>
        [System.Serializable]
        internal sealed class BindDocumentContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindDocumentContent(Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation, Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, EduTypes.ContentResult<EduTypes.Content>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries a PermissionDenied page rebuilt from a tag 19 record: reason and attempted
        /// record are copied and the instant is renewed.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnPermissionDeniedRecordPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnPermissionDeniedRecordPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries a NotFound page rebuilt from a tag 20 record with its view type, id and
        /// attempted record.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnNotFoundRecordPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnNotFoundRecordPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Blank page for a tag 21 record.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnBlankPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnBlankPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the denial for a staff user who opens the Test Creator while no user data is
        /// loaded.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnTestCreatorDeniedPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnTestCreatorDeniedPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the NotFound page used when the Test Creator's initial test guid is unknown
        /// content.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnTestCreatorLoadFailedPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnTestCreatorLoadFailedPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the Test Creator page opened on an existing test.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnTestCreatorPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnTestCreatorPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the PermissionDenied page returned when the Test Creator's guid resolves to
        /// content that is not a test.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnTestCreatorUnexpectedPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnTestCreatorUnexpectedPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Resolves the initial test for a Test Creator record. The status and user captured in
        /// RoutePageAsync supply the user Id and institution Id stamped on the page.
        /// </summary>
        [System.Serializable]
        internal sealed class ResolveTestCreatorHandler : Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            public Model.Navigation.NavPageRecord CurrentRecord;
            /// <summary>
            /// Staff status captured before the lookup; its institution Id goes into the creator
            /// page.
            /// </summary>
            public Model.UsersAndInstitutions.InstitutionalStatus InstitutionalStatus;
            /// <summary>
            /// User read from user data before the lookup; its Id goes into the creator page.
            /// </summary>
            public Model.UsersAndInstitutions.User User;
            /// <summary>
            /// The initial test guid, repeated in log lines and the NotFound page.
            /// </summary>
            public System.Guid TestGuid;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResolveTestCreatorHandler(Model.Navigation.NavPageRecord currentRecord, Model.UsersAndInstitutions.InstitutionalStatus institutionalStatus, Model.UsersAndInstitutions.User user, System.Guid testGuid)
            {
                this.CurrentRecord = currentRecord;
                this.InstitutionalStatus = institutionalStatus;
                this.User = user;
                this.TestGuid = testGuid;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(EduTypes.ContentResult<EduTypes.Content> result)
            {
                Model.Navigation.NavPage page;
                // An unknown guid is logged and reported as NotFound under 'Test Creator Question
                // Set'.
                if (result.IsUnknownContent)
                {
                    Log.Error("Unable to load the test record: " + TestGuid.ToString());
                    page = Model.Navigation.NavPage.NewNotFound("Test Creator Question Set", TestGuid.ToString(), CurrentRecord, FSUtils.Instant.Now);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnTestCreatorLoadFailedPage(page));
                }
                else
                {
                    var found = (EduTypes.ContentResult<EduTypes.Content>.FoundContent)result;
                    if (found.Item1.Tag == 0)
                    {
                        Questions.Test test = ((EduTypes.Content.T)found.Item1).Item;
                        // The found test is wrapped as Some, so the creator opens with that test
                        // preloaded.
                        page = Model.Navigation.NavPage.NewTestCreator(Microsoft.FSharp.Core.FSharpOption<Questions.Test>.Some(test), User.Id, InstitutionalStatus.Institution.Id);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnTestCreatorPage(page));
                    }
                    else
                    {
                        // Non-test content is logged and yields a PermissionDenied page, not
                        // NotFound, with the text 'Not permitted'.
                        Log.Error("Unexpected content type returned from FromTestRecord");
                        page = Model.Navigation.NavPage.NewPermissionDenied("Not permitted", CurrentRecord, FSUtils.Instant.Now);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnTestCreatorUnexpectedPage(page));
                    }
                }
            }
        }
        /// <summary>
        /// Joins the initial test lookup with ResolveTestCreatorHandler for a tag 5 record that
        /// names a test.
        /// </summary>
        [System.Serializable]
        internal sealed class BindTestCreatorContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindTestCreatorContent(Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation, Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Model.Navigation.NavPage, EduTypes.ContentResult<EduTypes.Content>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Carries the Test Creator page with no initial test, for a record whose initTestGuidOpt
        /// is None.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnTestCreatorEmptyPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnTestCreatorEmptyPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        [System.Serializable]
        internal sealed partial class RoutePageAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>>
        {
            /// <summary>
            /// The main window view model, passed on to the assignment handlers for their staff
            /// checks.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ViewModel.MainWindow.MainWindowVM @this;
            /// <summary>
            /// Server connection used for GetTestAssignment requests and content lookups.
            /// </summary>
            public ServerComm.ServerComm Server;
            /// <summary>
            /// The record being routed; every branch switches on its tag and many keep it as the
            /// attempted record.
            /// </summary>
            public Model.Navigation.NavPageRecord CurrentRecord;
            /// <summary>
            /// All three fields are set here and only read afterwards.
            /// </summary>
            internal RoutePageAsync(ViewModel.MainWindow.MainWindowVM this_, ServerComm.ServerComm Server_, Model.Navigation.NavPageRecord CurrentRecord_) { this.@this = this_; this.Server = Server_; this.CurrentRecord = CurrentRecord_; }
            /// <summary>
            /// Body of the delayed navigation. Simple records become pages directly, content
            /// records start a lookup whose handler picks the page, and staff-only records are
            /// checked against the status snapshot. What no branch accepts is passed to
            /// AuthorizePage, so every path returns an async page or throws there.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // The status is read once, when the delayed async starts, and every role check
                // below uses this one snapshot.
                Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> statusOption = ServerComm.ServerCommData.CurrentInstitutionalStatus.Value;
                Model.Navigation.NavPage page;
                int code;
                System.Guid guid;
                Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> request;
                Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> responseBinder;
                Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> contentLoad;
                Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<Model.Navigation.NavPage>> contentBinder;
                // Each tag with a case here is finished by that case, except that case 5 may
                // break; tags with no case fall through to the staff checks after the switch.
                switch (CurrentRecord.Tag)
                {
                    case 0:
                        code = ((Model.Navigation.NavPageRecord.AssignedTest)CurrentRecord).testAssignmentId;
                        // PostToServer.Invoke yields the request as an async, which is run when
                        // BindAssignedTestResponse binds it.
                        request = Server.sr.PostToServer.Invoke(Model.ApiMessage.Message.NewGetTestAssignment(code));
                        // The handler receives the assignment id so it can name it in the NotFound
                        // page if the reply is unusable.
                        responseBinder = new NavPageRouter.FetchAssignedTestResponseHandler(this.@this, Server, CurrentRecord, code);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindAssignedTestResponse(request, responseBinder));
                    case 1:
                        guid = ((Model.Navigation.NavPageRecord.Test)CurrentRecord).testRecordGuid;
                        // tryGetContentAndAuth returns the content together with an authorized
                        // flag, which the handler uses for the Test page.
                        contentLoad = Server.tryGetContentAndAuth(EduTypes.ContentByCode.NewT(guid));
                        contentBinder = new NavPageRouter.ResolveTestContentHandler(CurrentRecord, guid);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindTestContent(contentLoad, contentBinder));
                    case 2:
                        code = ((Model.Navigation.NavPageRecord.GraphPanel)CurrentRecord).code;
                        // Panel content is looked up by its numeric code, not by guid.
                        contentLoad = Server.tryGetContentAndAuth(EduTypes.ContentByCode.NewG(code));
                        contentBinder = new NavPageRouter.ResolveGraphPanelHandler(CurrentRecord, code);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindGraphPanelContent(contentLoad, contentBinder));
                    case 3:
                        code = ((Model.Navigation.NavPageRecord.Document)CurrentRecord).code;
                        // Document content is looked up by code, and the handler keeps the code
                        // for a NotFound page.
                        contentLoad = Server.tryGetContentAndAuth(EduTypes.ContentByCode.NewD(code));
                        contentBinder = new NavPageRouter.ResolveDocumentContentHandler(CurrentRecord, code);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindDocumentContent(contentLoad, contentBinder));
                    case 4:
                        // Search needs no lookup; the page completes at once.
                        page = Model.Navigation.NavPage.NewSearch(((Model.Navigation.NavPageRecord.Search)CurrentRecord).sfo);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnSearchPage(page));
                    case 5:
                        // The Test Creator is built only for a staff status; otherwise the case
                        // breaks and, since no later check matches tag 5, AuthorizePage returns
                        // the staff denial.
                        if (statusOption != null && Model.UsersAndInstitutions.RoleModule.isStaff(statusOption.Value.Role))
                        {
                            Microsoft.FSharp.Core.FSharpOption<System.Guid> initTestGuidOpt = ((Model.Navigation.NavPageRecord.TestCreator)CurrentRecord).initTestGuidOpt;
                            Model.UsersAndInstitutions.InstitutionalStatus status = statusOption.Value;
                            Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.User> userOption = ServerComm.ServerCommData.UserData.Value;
                            // User data is read apart from the status; a staff status without user
                            // data still cannot open the creator. The log line gives the
                            // institution id in the invariant culture.
                            if (userOption == null)
                            {
                                short institutionId = status.Institution.Id;
                                Log.Error("TestCreator permission denied: " + institutionId.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                page = Model.Navigation.NavPage.NewPermissionDenied("You do not have access to the Test Creator", CurrentRecord, FSUtils.Instant.Now);
                                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnTestCreatorDeniedPage(page));
                            }
                            Model.UsersAndInstitutions.User user = userOption.Value;
                            // With an initial guid the test is fetched first; without one the
                            // creator opens empty at once.
                            if (initTestGuidOpt != null)
                            {
                                guid = initTestGuidOpt.Value;
                                contentLoad = Server.tryGetContentAndAuth(EduTypes.ContentByCode.NewT(guid));
                                contentBinder = new NavPageRouter.ResolveTestCreatorHandler(CurrentRecord, status, user, guid);
                                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindTestCreatorContent(contentLoad, contentBinder));
                            }
                            // Null as the test option is None, so the creator page starts with no
                            // test.
                            page = Model.Navigation.NavPage.NewTestCreator(null, user.Id, status.Institution.Id);
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnTestCreatorEmptyPage(page));
                        }
                        break;
                    case 6:
                        {
                            // Folders are resolved synchronously from the local database; no
                            // server call is made, but the result is still wrapped as an async.
                            var folder = (Model.Navigation.NavPageRecord.Folder)CurrentRecord;
                            Microsoft.FSharp.Collections.FSharpList<System.Guid> pathGuids = folder.pathGuids;
                            guid = folder.folderGuid;
                            Microsoft.FSharp.Core.FSharpValueOption<EduTypes.FolderRecord> folderOption = LocalDbTypesQueries.ContentLookup.FindFolderRecord(guid);
                            // ValueNone for the folder itself gives NotFound under 'Folder' with
                            // the folder guid, and the path is not examined.
                            if (folderOption.Tag == 0)
                            {
                                page = Model.Navigation.NavPage.NewNotFound("Folder", guid.ToString(), CurrentRecord, FSUtils.Instant.Now);
                                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnFolderNotFoundPage(page));
                            }
                            EduTypes.FolderRecord folderRecord = folderOption.Item;
                            // Each path guid is looked up on its own, keeping the list order.
                            Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpValueOption<EduTypes.FolderRecord>> pathOptions = Microsoft.FSharp.Collections.ListModule.Map<System.Guid, Microsoft.FSharp.Core.FSharpValueOption<EduTypes.FolderRecord>>(NavPageRouter.FindFolderRecordFunction.Instance, pathGuids);
                            // ofList combines the per-guid results into one optional list; a
                            // ValueNone result means the path cannot be shown.
                            Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<EduTypes.FolderRecord>> pathOption = FSUtils.ValueOption.ofList<EduTypes.FolderRecord>(pathOptions);
                            if (pathOption.Tag == 0)
                            {
                                page = Model.Navigation.NavPage.NewNotFound("Path for folder", guid.ToString(), CurrentRecord, FSUtils.Instant.Now);
                                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnFolderPathNotFoundPage(page));
                            }
                            // The page receives the folder record and the list unwrapped from
                            // pathOption.
                            page = Model.Navigation.NavPage.NewFolder(folderRecord, pathOption.Item);
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnFolderPage(page));
                        }
                    case 7:
                        // Tags 7, 9, 13 and 21 map to fixed pages with no role check or lookup.
                        page = Model.Navigation.NavPage.Account;
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnAccountPage(page));
                    case 9:
                        page = Model.Navigation.NavPage.Home;
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnHomePage(page));
                    case 13:
                        page = Model.Navigation.NavPage.Login;
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnLoginPage(page));
                    case 14:
                        // Question content is looked up by code; the handler accepts only the Q
                        // case.
                        code = ((Model.Navigation.NavPageRecord.Q)CurrentRecord).code;
                        contentLoad = Server.tryGetContentAndAuth(EduTypes.ContentByCode.NewQ(code));
                        contentBinder = new NavPageRouter.ResolveQuestionContentHandler(CurrentRecord, code);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindQuestionContent(contentLoad, contentBinder));
                    case 15:
                        // Random question lists are looked up by code; the handler accepts only
                        // the RQL case.
                        code = ((Model.Navigation.NavPageRecord.RQL)CurrentRecord).code;
                        contentLoad = Server.tryGetContentAndAuth(EduTypes.ContentByCode.NewRQL(code));
                        contentBinder = new NavPageRouter.ResolveRandomQuestionHandler(CurrentRecord, code);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindRandomQuestionContent(contentLoad, contentBinder));
                    case 19:
                        {
                            // A stored PermissionDenied record is turned back into a page with a
                            // fresh instant, keeping its reason and attempted record.
                            var denied = (Model.Navigation.NavPageRecord.PermissionDenied)CurrentRecord;
                            page = Model.Navigation.NavPage.NewPermissionDenied(denied.reason, denied.attempted, FSUtils.Instant.Now);
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnPermissionDeniedRecordPage(page));
                        }
                    case 20:
                        {
                            // A stored NotFound record is rebuilt the same way, with a fresh
                            // instant and its original view type, id and attempted record.
                            var notFound = (Model.Navigation.NavPageRecord.NotFound)CurrentRecord;
                            page = Model.Navigation.NavPage.NewNotFound(notFound.viewType, notFound.id, notFound.attempted, FSUtils.Instant.Now);
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnNotFoundRecordPage(page));
                        }
                    case 21:
                        page = Model.Navigation.NavPage.Blank;
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnBlankPage(page));
                }
                // Staff-only records follow. Each check repeats the None and isStaff tests on the
                // same snapshot; a failing check falls through to the next and finally to
                // AuthorizePage.
                if (CurrentRecord.Tag == 10 && statusOption != null && Model.UsersAndInstitutions.RoleModule.isStaff(statusOption.Value.Role))
                {
                    // The Classes page takes the institution from the staff user's status.
                    page = Model.Navigation.NavPage.NewClasses(statusOption.Value.Institution);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnClassesPage(page));
                }
                if (CurrentRecord.Tag == 16 && statusOption != null && Model.UsersAndInstitutions.RoleModule.isStaff(statusOption.Value.Role))
                {
                    // The Members page likewise takes the institution from the status.
                    page = Model.Navigation.NavPage.NewMembers(statusOption.Value.Institution);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnMembersPage(page));
                }
                if (CurrentRecord.Tag == 17 && statusOption != null && Model.UsersAndInstitutions.RoleModule.isStaff(statusOption.Value.Role))
                {
                    // The cast to Member is valid because this branch runs only for tag 17.
                    page = Model.Navigation.NavPage.NewMember(((Model.Navigation.NavPageRecord.Member)CurrentRecord).userId);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnMemberPage(page));
                }
                if (CurrentRecord.Tag == 12 && statusOption != null && Model.UsersAndInstitutions.RoleModule.isStaff(statusOption.Value.Role))
                {
                    // Results need the assignment from the server, so this branch starts a request
                    // like case 0 but with the staff-only handler.
                    code = ((Model.Navigation.NavPageRecord.Results)CurrentRecord).testAssignmentId;
                    request = Server.sr.PostToServer.Invoke(Model.ApiMessage.Message.NewGetTestAssignment(code));
                    responseBinder = new NavPageRouter.FetchAssignmentResponseHandler(this.@this, Server, CurrentRecord, code);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.BindAssignmentResponse(request, responseBinder));
                }
                if (CurrentRecord.Tag == 11 && statusOption != null && Model.UsersAndInstitutions.RoleModule.isStaff(statusOption.Value.Role))
                {
                    // The Assignments page receives the whole status, not just the institution.
                    page = Model.Navigation.NavPage.NewAssignments(statusOption.Value);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Model.Navigation.NavPage>(new NavPageRouter.ReturnAssignmentsPage(page));
                }
                // Anything still unresolved ends here: non-staff users on staff records, tags 8
                // and 18, tag 5 without staff status, and any tag no branch above handles.
                return NavPageRouter.AuthorizePage(CurrentRecord, statusOption, null);
            }
        }
        [System.Serializable]
        internal sealed partial class NavigateToRecord : Microsoft.FSharp.Core.FSharpFunc<Model.Navigation.NavPageRecord, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The main window view model, handed to each RoutePageAsync it creates.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ViewModel.MainWindow.MainWindowVM @this;
            /// <summary>
            /// Server connection handed to each RoutePageAsync it creates.
            /// </summary>
            public ServerComm.ServerComm Server;
            /// <summary>
            /// Holder for the cancellation source of the current navigation.
            /// </summary>
            public FSUtils.SerialDisposable SerialDisposable;
            /// <summary>
            /// Starts navigation to one record and returns without waiting for the page.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Model.Navigation.NavPageRecord cp)
            {
                // A new concurrent cancellation source is made for every navigation; the two
                // option arguments are passed unchanged to its constructor.
                FSUtils.ConcurrentCD cancellation = new FSUtils.ConcurrentCD(Microsoft.FSharp.Core.FSharpOption<string>.Some("D:\\a\\1\\s\\ViewModels\\MainWindowVM.fs"), Microsoft.FSharp.Core.FSharpOption<int>.Some(66));
                // The new source is switched into SerialDisposable before the async starts, so
                // this switch happens before any of this navigation's work begins.
                SerialDisposable.Switch(cancellation);
                // Delay postpones RoutePageAsync until the async runs, so the status, user and
                // assignment data it reads are current at that moment; the routed page is then fed
                // to ApplyRefreshAndSetCurrentPage.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> navigation = FSUtils.Async.map<Model.Navigation.NavPage, Microsoft.FSharp.Core.Unit>(NavPageRouter.ApplyRefreshAndSetCurrentPage.Instance, Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Model.Navigation.NavPage>(new NavPageRouter.RoutePageAsync(this.@this, Server, cp)));
                // Async.Start runs the work on the thread pool without waiting, and the token ties
                // this run to the source just registered, so cancelling that source lets the F#
                // async machinery stop it at its checkpoints.
                Microsoft.FSharp.Control.FSharpAsync.Start(navigation, Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken>.Some(cancellation.CancellationToken));
                return null;
            }
        }
        /// <summary>
        /// Carries the MemberActivityReport page that AuthorizePage grants to a staff user.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnHomeAsyncPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnHomeAsyncPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the AdminPage that AuthorizePage grants to an admin, holding the admin's
        /// institution.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnAdminPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnAdminPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the staff-only denial from AuthorizePage, shared by tags 5, 10, 11, 12, 16, 17
        /// and 18.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnPermissionDeniedMemberPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnPermissionDeniedMemberPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Carries the admin-only denial from AuthorizePage for tag 8.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnPermissionDeniedAdminPage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.Navigation.NavPage value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnPermissionDeniedAdminPage(Model.Navigation.NavPage value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Model.Navigation.NavPage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Predicate on an institutional status: true only when its role passes isStaff and its
        /// institution Id equals the InstitutionId of the captured assignment's class.
        /// </summary>
        [System.Serializable]
        internal sealed class IsSameInstitutionPredicate : Microsoft.FSharp.Core.FSharpFunc<Model.UsersAndInstitutions.InstitutionalStatus, bool>
        {
            public Questions.TestAssignment Assignment;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal IsSameInstitutionPredicate(Questions.TestAssignment assignment)
            {
                this.Assignment = assignment;
            }
            public override bool Invoke(Model.UsersAndInstitutions.InstitutionalStatus instSt)
            {
                // The role is checked first, so a student of the same institution gives false
                // without the Ids being compared; staff at another institution fail on the Id
                // comparison.
                if (Model.UsersAndInstitutions.RoleModule.isStaff(instSt.Role))
                {
                    return Assignment.Class.InstitutionId == instSt.Institution.Id;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
