/*
 * Exposes the user, institution, class, assignment and subscription data held in
 * ServerCommDataStore as Gjallarhorn signals, and derives further signals from them. The static
 * constructor takes each mutable from the store and each mapping function from the separate global
 * ServerComm.ServerCommData class. It then builds the derived signals with SignalModule.map and
 * map2, so each derived value recomputes whenever one of its inputs changes. Assignment order
 * matters: every function and source is set before the signal that uses it, because a static field
 * not yet assigned is still null when read.
 */
using System;
using System.Linq;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EduTypes;
using Gjallarhorn;
using static Model.Subscriptions;
using Model.UsersAndInstitutions;
using ServerComm;
using ServerComm.Helpers;

namespace ServerComm.DataSignals
{
    static class ServerCommData
    {
        internal static readonly IMutatable<FSharpOption<User>> CurrentUser;
        internal static readonly ISignal<bool> IsInstitutionStatusActive;
        internal static readonly FSharpFunc<FSharpOption<InstitutionalStatus>, bool> StatusPredicate;
        internal static readonly IMutatable<FSharpOption<InstitutionalStatus>> InstitutionStatus;
        internal static readonly ISignal<bool> HasInstitutionStatus;
        internal static readonly FSharpFunc<FSharpOption<InstitutionalStatus>, bool> StatusCheck;
        internal static readonly IMutatable<FSharpOption<InstitutionalStatus>> MutableInstitutionStatus;
        internal static readonly ISignal<FSharpResult<FSharpSet<Class>, string>> InstitutionClassesSignal;
        internal static readonly ISignal<FSharpSet<Class>> InstitutionClassesSet;
        internal static readonly FSharpFunc<FSharpResult<FSharpSet<Class>, string>, FSharpSet<Class>> ClassesResultToSet;
        internal static readonly IMutatable<FSharpResult<FSharpSet<Class>, string>> MutableInstitutionClasses;
        internal static readonly ISignal<FSharpSet<Class>> CombinedInstitutionClasses;
        internal static readonly FSharpFunc<FSharpResult<FSharpSet<Class>, string>, FSharpFunc<FSharpSet<Class>, FSharpSet<Class>>> ClassesMerge;
        internal static readonly IMutatable<FSharpResult<FSharpSet<Class>, string>> MutableUserClasses;
        internal static readonly ISignal<FSharpSet<Class>> InstClassesSimple;
        internal static readonly ISignal<FSharpOption<InstitutionalStatus>> InstitutionStatusSignal;
        internal static readonly ISignal<FSharpList<InstitutionalStatus>> InstitutionsSignal;
        internal static readonly ISignal<FSharpList<InstitutionalStatus>> InvitationsSignal;
        internal static readonly ISignal<ImmutableArray<Questions.TestAssignment>> AssignmentsSignal;
        internal static readonly ISignal<Tuple<ImmutableArray<Questions.TestAssignment>, ImmutableArray<Questions.TestAssignment>>> SplitAssignmentsSignal;
        internal static readonly FSharpFunc<ImmutableArray<Questions.TestAssignment>, Tuple<ImmutableArray<Questions.TestAssignment>, ImmutableArray<Questions.TestAssignment>>> SplitAssignments;
        internal static readonly IMutatable<ImmutableArray<Questions.TestAssignment>> MutableAssignments;
        internal static readonly ISignal<FSharpList<OwnedAccess>> OwnedAccesses;
        internal static readonly ISignal<FSharpList<PurchasableSubscription>> PurchasableSubscriptionsSignal;
        internal static readonly ISignal<EduTypes.CourseRecord[]> CoursesFromAccess;
        internal static readonly ISignal<bool> CanAccessCourses;
        internal static readonly FSharpFunc<FSharpList<PurchasableSubscription>, FSharpFunc<EduTypes.CourseRecord[], bool>> CourseAccessCheck;
        internal static readonly IMutatable<FSharpList<PurchasableSubscription>> MutablePurchasableSubscriptions;
        internal static readonly ISignal<EduTypes.CourseRecord[]> CoursesAccessible;

        /// <summary>
        /// Runs once, before the first access to any field of the class.
        /// </summary>
        static ServerCommData()
        {
            CurrentUser = ServerCommDataStore.currUser;
            // A missing status (None, which is null on the C# side) counts as not an admin.
            StatusPredicate = global::ServerComm.ServerCommData.AdminStatusFilter.AdminStatusFilterInstance;
            InstitutionStatus = ServerCommDataStore.currInstStatus;
            // True only while the current institutional role is an admin role.
            IsInstitutionStatusActive = SignalModule.map(StatusPredicate, InstitutionStatus);
            // Same shape as StatusPredicate but matches the staff roles.
            StatusCheck = global::ServerComm.ServerCommData.StaffStatusFilter.StaffStatusFilterInstance;
            // This is the same store mutable as InstitutionStatus, so HasInstitutionStatus and
            // IsInstitutionStatusActive follow one source and change together.
            MutableInstitutionStatus = ServerCommDataStore.currInstStatus;
            HasInstitutionStatus = SignalModule.map(StatusCheck, MutableInstitutionStatus);
            InstitutionClassesSignal = ServerCommDataStore.institutionClasses.AsSignal;
            // Wrapping the delegate as an FSharpFunc lets SignalModule.map take it.
            ClassesResultToSet = FuncConvert.FromFunc<FSharpResult<FSharpSet<Class>, string>, FSharpSet<Class>>(Conversions.InstOrEmpty);
            // This is the same mutable that InstitutionClassesSignal reads, so
            // InstitutionClassesSet changes whenever that signal does.
            MutableInstitutionClasses = ServerCommDataStore.institutionClasses;
            InstitutionClassesSet = SignalModule.map(ClassesResultToSet, MutableInstitutionClasses);
            // The user's own classes intersected with the institution's classes; a failed fetch of
            // the user's classes gives the empty set.
            ClassesMerge = global::ServerComm.ServerCommData.IntersectClassSets.IntersectClassSetsInstance;
            MutableUserClasses = ServerCommDataStore.currUserClasses;
            // This signal comes from the global ServerComm.ServerCommData class, not from
            // InstitutionClassesSet built above.
            InstClassesSimple = global::ServerComm.ServerCommData.InstClassesSimple;
            // map2 passes the user classes first and InstClassesSimple second, matching the
            // curried order of ClassesMerge.
            CombinedInstitutionClasses = SignalModule.map2(ClassesMerge, MutableUserClasses, InstClassesSimple);
            // AsSignal gives read-only views, so code holding these signals cannot set the store
            // values.
            InstitutionStatusSignal = ServerCommDataStore.currInstStatus.AsSignal;
            InstitutionsSignal = ServerCommDataStore.currInstitutions.AsSignal;
            InvitationsSignal = ServerCommDataStore.currInvitations.AsSignal;
            AssignmentsSignal = ServerCommDataStore.currAssignments.AsSignal;
            // Splits assignments into active and past ones by their start times.
            SplitAssignments = global::ServerComm.ServerCommData.AssignmentPartitioner.AssignmentPartitionerInstance;
            MutableAssignments = ServerCommDataStore.currAssignments;
            // Each change to the assignment array is split again into a pair of arrays.
            SplitAssignmentsSignal = SignalModule.map(SplitAssignments, MutableAssignments);
            // The store member is assigned as it is, without AsSignal.
            OwnedAccesses = ServerCommDataStore.ownedAccesses;
            PurchasableSubscriptionsSignal = ServerCommDataStore.purchasableSubscriptions.AsSignal;
            // UserCommData.Courses is applied to the owned-access list each time that list
            // changes.
            CoursesFromAccess = SignalModule.map(FuncConvert.FromFunc<FSharpList<OwnedAccess>, EduTypes.CourseRecord[]>(UserCommData.Courses), ServerCommDataStore.ownedAccesses);
            // The three-type-argument FromFunc yields a curried function that takes the
            // subscription list first and the course array second.
            CourseAccessCheck = FuncConvert.FromFunc<FSharpList<PurchasableSubscription>, EduTypes.CourseRecord[], bool>(UserCommData.TimeHasExtension);
            MutablePurchasableSubscriptions = ServerCommDataStore.purchasableSubscriptions;
            CoursesAccessible = global::ServerComm.ServerCommData.CoursesAccessible;
            // The second input is CoursesAccessible from the global class, not CoursesFromAccess,
            // so the result recomputes when either the subscriptions or that signal change.
            CanAccessCourses = SignalModule.map2(CourseAccessCheck, MutablePurchasableSubscriptions, CoursesAccessible);
        }
    }
}
