/*
 * Exposes the app's server-related reactive state to C# callers through static properties, and
 * defines the F# function objects used to derive values from that state. Most public properties
 * are read-only ISignal views, while UserData is the one public IMutatable; every other IMutatable
 * input and every FSharpFunc-typed property is internal. The nested classes are stateless
 * singletons. Two status filters test the role inside an optional institutional status, two class
 * helpers turn a Result into a set or intersect two class sets, and a partitioner attaches each
 * assignment's recorded start time before splitting the array. The remaining helpers flatten owned
 * or purchasable subscriptions into course records and compare them.
 */
using Gjallarhorn;
using LocalDbTypesQueries;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;
using Model;
using Questions;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace ServerComm {
    /// <summary>
    /// Every property reads through to the matching member of DataSignals.ServerCommData on
    /// each get. This class holds no state of its own, so callers always see the same live signal
    /// or mutable that the rest of the app updates.
    /// </summary>
    public static class ServerCommData
    {
        /// <summary>
        /// Unlike every other public property this one is an IMutatable, so code outside the
        /// assembly can replace the current user option; in C# a None value of that option is null.
        /// </summary>
        public static IMutatable<FSharpOption<Model.UsersAndInstitutions.User>> UserData
        {
            get
            {
                return DataSignals.ServerCommData.CurrentUser;
            }
        }

        public static Gjallarhorn.ISignal<bool> IsAdmin
        {
            get
            {
                return DataSignals.ServerCommData.IsInstitutionStatusActive;
            }
        }

        /// <summary>
        /// Has the same function type as AdminStatusFilter below: it takes an optional
        /// institutional status and returns a bool, with None arriving as null.
        /// </summary>
        internal static FSharpFunc<FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>,bool> IsAdminFilter
        {
            get
            {
                return DataSignals.ServerCommData.StatusPredicate;
            }
        }

        /// <summary>
        /// This reads InstitutionStatus while InstitutionalStatusInput reads
        /// MutableInstitutionStatus; these are two differently named members, so check which one a
        /// consuming signal reads before writing to either.
        /// </summary>
        internal static IMutatable<FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>> InstitutionalStatusSource
        {
            get
            {
                return DataSignals.ServerCommData.InstitutionStatus;
            }
        }

        public static Gjallarhorn.ISignal<bool> IsStaff
        {
            get
            {
                return DataSignals.ServerCommData.HasInstitutionStatus;
            }
        }

        internal static FSharpFunc<FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>,bool> IsStaffFilter
        {
            get
            {
                return DataSignals.ServerCommData.StatusCheck;
            }
        }

        internal static IMutatable<FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>> InstitutionalStatusInput
        {
            get
            {
                return DataSignals.ServerCommData.MutableInstitutionStatus;
            }
        }

        /// <summary>
        /// Carries the class set inside an FSharpResult, so a failure arrives as an Error string
        /// rather than an exception; readers must check IsError before touching ResultValue.
        /// </summary>
        public static Gjallarhorn.ISignal<FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>,string>> InstClasses
        {
            get
            {
                return DataSignals.ServerCommData.InstitutionClassesSignal;
            }
        }

        public static Gjallarhorn.ISignal<FSharpSet<Model.UsersAndInstitutions.Class>> InstClassesSimple
        {
            get
            {
                return DataSignals.ServerCommData.InstitutionClassesSet;
            }
        }

        /// <summary>
        /// Has the same function type as ClassResultToSet below, which collapses an Error to an
        /// empty set.
        /// </summary>
        internal static FSharpFunc<FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>,string>,FSharpSet<Model.UsersAndInstitutions.Class>> ResultToClassSet
        {
            get
            {
                return DataSignals.ServerCommData.ClassesResultToSet;
            }
        }

        internal static IMutatable<FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>,string>> InstClassesInput
        {
            get
            {
                return DataSignals.ServerCommData.MutableInstitutionClasses;
            }
        }

        public static Gjallarhorn.ISignal<FSharpSet<Model.UsersAndInstitutions.Class>> MyClassesInInst
        {
            get
            {
                return DataSignals.ServerCommData.CombinedInstitutionClasses;
            }
        }

        /// <summary>
        /// A curried two-argument function type: the class Result comes first and the plain class
        /// set second, the same shape as IntersectClassSets below.
        /// </summary>
        internal static FSharpFunc<FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>,string>,FSharpFunc<FSharpSet<Model.UsersAndInstitutions.Class>,FSharpSet<Model.UsersAndInstitutions.Class>>> IntersectClassesWithInst
        {
            get
            {
                return DataSignals.ServerCommData.ClassesMerge;
            }
        }

        internal static IMutatable<FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>,string>> ClassesResultInput
        {
            get
            {
                return DataSignals.ServerCommData.MutableUserClasses;
            }
        }

        /// <summary>
        /// Despite the shared name, this reads DataSignals.ServerCommData.InstClassesSimple, while
        /// this class's own InstClassesSimple property reads InstitutionClassesSet.
        /// </summary>
        internal static ISignal<FSharpSet<Model.UsersAndInstitutions.Class>> ActiveClasses
        {
            get
            {
                return DataSignals.ServerCommData.InstClassesSimple;
            }
        }

        public static Gjallarhorn.ISignal<FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>> CurrentInstitutionalStatus
        {
            get
            {
                return DataSignals.ServerCommData.InstitutionStatusSignal;
            }
        }

        public static Gjallarhorn.ISignal<FSharpList<Model.UsersAndInstitutions.InstitutionalStatus>> CurrInstitutions
        {
            get
            {
                return DataSignals.ServerCommData.InstitutionsSignal;
            }
        }

        public static Gjallarhorn.ISignal<FSharpList<Model.UsersAndInstitutions.InstitutionalStatus>> CurrInvitations
        {
            get
            {
                return DataSignals.ServerCommData.InvitationsSignal;
            }
        }

        public static Gjallarhorn.ISignal<ImmutableArray<TestAssignment>> CurrAssignments
        {
            get
            {
                return DataSignals.ServerCommData.AssignmentsSignal;
            }
        }

        /// <summary>
        /// Both arrays travel in one Tuple value, so a reader taking Item1 and Item2 from the same
        /// emitted value sees two halves of the same source snapshot.
        /// </summary>
        public static Gjallarhorn.ISignal<Tuple<ImmutableArray<TestAssignment>,ImmutableArray<TestAssignment>>> ActivePastAssignments
        {
            get
            {
                return DataSignals.ServerCommData.SplitAssignmentsSignal;
            }
        }

        /// <summary>
        /// Maps each assignment through AssignmentWithStartTimeMapper, which performs one activity
        /// lookup per element, so the cost grows with the array length.
        /// </summary>
        internal static ImmutableArray<AssignmentWithStartTime> ToAssignmentsWithStartTime(ImmutableArray<TestAssignment> tas)
        {
            return FSUtils.ImmArray.map<TestAssignment,AssignmentWithStartTime>(AssignmentWithStartTimeMapper.AssignmentWithStartTimeMapperInstance, tas);
        }

        /// <summary>
        /// Has the same function type as AssignmentPartitioner below, which produces the pair of
        /// arrays from one assignment array.
        /// </summary>
        internal static FSharpFunc<ImmutableArray<TestAssignment>,Tuple<ImmutableArray<TestAssignment>,ImmutableArray<TestAssignment>>> PartitionAssignments
        {
            get
            {
                return DataSignals.ServerCommData.SplitAssignments;
            }
        }

        internal static IMutatable<ImmutableArray<TestAssignment>> AssignmentsInput
        {
            get
            {
                return DataSignals.ServerCommData.MutableAssignments;
            }
        }

        public static Gjallarhorn.ISignal<FSharpList<Model.Subscriptions.OwnedAccess>> OwnedAccesses
        {
            get
            {
                return DataSignals.ServerCommData.OwnedAccesses;
            }
        }

        public static Gjallarhorn.ISignal<FSharpList<Model.Subscriptions.PurchasableSubscription>> PurchasableSubscriptions
        {
            get
            {
                return DataSignals.ServerCommData.PurchasableSubscriptionsSignal;
            }
        }

        public static Gjallarhorn.ISignal<EduTypes.CourseRecord[]> CoursesAccessible
        {
            get
            {
                return DataSignals.ServerCommData.CoursesFromAccess;
            }
        }

        public static Gjallarhorn.ISignal<bool> AnyUnownedPurchasableSubs
        {
            get
            {
                return DataSignals.ServerCommData.CanAccessCourses;
            }
        }

        /// <summary>
        /// A curried function of a purchasable-subscription list and a course array, the same shape
        /// as UnownedCoursesCheck below.
        /// </summary>
        internal static FSharpFunc<FSharpList<Model.Subscriptions.PurchasableSubscription>,FSharpFunc<EduTypes.CourseRecord[],bool>> UnownedCourseCheck
        {
            get
            {
                return DataSignals.ServerCommData.CourseAccessCheck;
            }
        }

        internal static IMutatable<FSharpList<Model.Subscriptions.PurchasableSubscription>> PurchasableSubscriptionsInput
        {
            get
            {
                return DataSignals.ServerCommData.MutablePurchasableSubscriptions;
            }
        }

        /// <summary>
        /// Despite the similar name, this reads DataSignals.ServerCommData.CoursesAccessible, while
        /// the public CoursesAccessible property above reads CoursesFromAccess.
        /// </summary>
        internal static ISignal<EduTypes.CourseRecord[]> AccessibleCourseRecords
        {
            get
            {
                return DataSignals.ServerCommData.CoursesAccessible;
            }
        }

        /// <summary>
        /// Predicate over an optional institutional status that is true only when a status is
        /// present and RoleModule.isAdmin accepts its role.
        /// </summary>
        [Serializable]
        internal sealed class AdminStatusFilter : FSharpFunc<FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>,bool>
        {
            /// <summary>
            /// The class holds no fields, so this one shared instance can be reused wherever the
            /// function value is needed.
            /// </summary>
            internal static readonly AdminStatusFilter AdminStatusFilterInstance = new AdminStatusFilter();

            internal AdminStatusFilter()
            {
            }

            public override bool Invoke(FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> status)
            {
                // An F# None reaches C# as null, so a missing status counts as not admin instead
                // of throwing when Value is read.
                if (status == null)
                {
                    return false;
                }
                return Model.UsersAndInstitutions.RoleModule.isAdmin(status.Value.Role);
            }
        }

        /// <summary>
        /// Same pattern as AdminStatusFilter, but the role test is RoleModule.isStaff.
        /// </summary>
        [Serializable]
        internal sealed class StaffStatusFilter : FSharpFunc<FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>,bool>
        {
            internal static readonly StaffStatusFilter StaffStatusFilterInstance = new StaffStatusFilter();

            internal StaffStatusFilter()
            {
            }

            public override bool Invoke(FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> status)
            {
                // Null is None here too; returning false avoids dereferencing a missing status.
                if (status == null)
                {
                    return false;
                }
                return Model.UsersAndInstitutions.RoleModule.isStaff(status.Value.Role);
            }
        }

        /// <summary>
        /// Converts a class-set Result into a plain set so that signals needing a set can be fed
        /// from a value that might have failed.
        /// </summary>
        [Serializable]
        internal sealed class ClassResultToSet : FSharpFunc<FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>,string>,FSharpSet<Model.UsersAndInstitutions.Class>>
        {
            internal static readonly ClassResultToSet ClassResultToSetInstance = new ClassResultToSet();

            internal ClassResultToSet()
            {
            }

            public override FSharpSet<Model.UsersAndInstitutions.Class> Invoke(FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>,string> result)
            {
                // The error string is dropped at this point, so after conversion a failed load and
                // a successful empty result look identical.
                if (result.IsError)
                {
                    return SetModule.Empty<Model.UsersAndInstitutions.Class>();
                }
                return result.ResultValue;
            }
        }

        /// <summary>
        /// Deriving from OptimizedClosures lets F# code apply both arguments in one Invoke call
        /// instead of building an intermediate one-argument closure.
        /// </summary>
        [Serializable]
        internal sealed class IntersectClassSets : OptimizedClosures.FSharpFunc<FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>,string>,FSharpSet<Model.UsersAndInstitutions.Class>,FSharpSet<Model.UsersAndInstitutions.Class>>
        {
            internal static readonly IntersectClassSets IntersectClassSetsInstance = new IntersectClassSets();

            internal IntersectClassSets()
            {
            }

            public override FSharpSet<Model.UsersAndInstitutions.Class> Invoke(FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>,string> cuc, FSharpSet<Model.UsersAndInstitutions.Class> ics)
            {
                // An Error in the first argument yields an empty set whatever the second set
                // holds, so no classes are shown while that Result is failed.
                if (cuc.IsError)
                {
                    return SetModule.Empty<Model.UsersAndInstitutions.Class>();
                }
                // For example, ics = {A, B, C} and cuc = Ok {B, D} give {B}: only classes present
                // in both sets survive.
                return SetModule.Intersect<Model.UsersAndInstitutions.Class>(ics, cuc.ResultValue);
            }
        }

        /// <summary>
        /// Splits assignments into two arrays after first pairing each one with its recorded start
        /// time, because the split rule lives in AssignmentWithStartTime.Partition and works on
        /// those pairs.
        /// </summary>
        [Serializable]
        internal sealed class AssignmentPartitioner : FSharpFunc<ImmutableArray<TestAssignment>,Tuple<ImmutableArray<TestAssignment>,ImmutableArray<TestAssignment>>>
        {
            internal static readonly AssignmentPartitioner AssignmentPartitionerInstance = new AssignmentPartitioner();

            internal AssignmentPartitioner()
            {
            }

            public override Tuple<ImmutableArray<TestAssignment>,ImmutableArray<TestAssignment>> Invoke(ImmutableArray<TestAssignment> tal)
            {
                return AssignmentWithStartTime.Partition(ToAssignmentsWithStartTime(tal));
            }
        }

        /// <summary>
        /// Projection that pulls the Time out of a TimedActivity; the mapper below uses it to turn
        /// a found activity into its instant.
        /// </summary>
        [Serializable]
        internal sealed class ActivityTimeSelector : FSharpFunc<Model.Activity.TimedActivity,FSUtils.Instant>
        {
            internal static readonly ActivityTimeSelector ActivityTimeSelectorInstance = new ActivityTimeSelector();

            internal ActivityTimeSelector()
            {
            }

            public override FSUtils.Instant Invoke(Model.Activity.TimedActivity ta)
            {
                return ta.Time;
            }
        }

        /// <summary>
        /// Pairs a TestAssignment with the instant its start was recorded, if any.
        /// </summary>
        [Serializable]
        internal sealed class AssignmentWithStartTimeMapper : FSharpFunc<TestAssignment,AssignmentWithStartTime>
        {
            internal static readonly AssignmentWithStartTimeMapper AssignmentWithStartTimeMapperInstance = new AssignmentWithStartTimeMapper();

            internal AssignmentWithStartTimeMapper()
            {
            }

            public override AssignmentWithStartTime Invoke(TestAssignment ta)
            {
                // Builds the AssignmentStarted activity key from ta.Id and looks it up; when
                // GetActivity returns ValueNone the start time stays ValueNone, otherwise
                // ValueSome activity becomes ValueSome of its Time.
                return new AssignmentWithStartTime(ta, ValueOption.Map<Model.Activity.TimedActivity,FSUtils.Instant>(ActivityTimeSelector.ActivityTimeSelectorInstance, LocalDbTypesQueries.Activities.GetActivity(Model.Activity.Activity.NewAssignmentStarted(ta.Id))));
            }
        }

        /// <summary>
        /// Reads the course list from an owned access's grant bundle; OwnedAccessesToCourses uses
        /// this for each access.
        /// </summary>
        [Serializable]
        internal sealed class OwnedAccessCourses : FSharpFunc<Model.Subscriptions.OwnedAccess,FSharpList<EduTypes.CourseRecord>>
        {
            internal static readonly OwnedAccessCourses OwnedAccessCoursesInstance = new OwnedAccessCourses();

            internal OwnedAccessCourses()
            {
            }

            public override FSharpList<EduTypes.CourseRecord> Invoke(Model.Subscriptions.OwnedAccess oa)
            {
                return oa.AppAccessGrant.AppAccessBundle.CourseAccesses;
            }
        }

        /// <summary>
        /// Flattens every owned access into one array of course records with duplicates removed.
        /// </summary>
        [Serializable]
        internal sealed class OwnedAccessesToCourses : FSharpFunc<FSharpList<Model.Subscriptions.OwnedAccess>,EduTypes.CourseRecord[]>
        {
            internal static readonly OwnedAccessesToCourses OwnedAccessesToCoursesInstance = new OwnedAccessesToCourses();

            internal OwnedAccessesToCourses()
            {
            }

            public override EduTypes.CourseRecord[] Invoke(FSharpList<Model.Subscriptions.OwnedAccess> oas)
            {
                // Gives one course list per owned access, in the order of the input list.
                FSharpList<FSharpList<EduTypes.CourseRecord>> courseLists = ListModule.Map<Model.Subscriptions.OwnedAccess,FSharpList<EduTypes.CourseRecord>>(OwnedAccessCourses.OwnedAccessCoursesInstance, oas);
                // Concat then Distinct keeps the first occurrence of each course; for example,
                // lists [a, b] and [b, c] become [a, b, c]. An empty access list gives an empty
                // array.
                return ArrayModule.OfList<EduTypes.CourseRecord>(ListModule.Distinct<EduTypes.CourseRecord>(ListModule.Concat<EduTypes.CourseRecord>(courseLists)));
            }
        }

        /// <summary>
        /// Reads the course list from a purchasable subscription's common bundle, for use by
        /// UnownedCoursesCheck.
        /// </summary>
        [Serializable]
        internal sealed class PurchasableCourses : FSharpFunc<Model.Subscriptions.PurchasableSubscription,FSharpList<EduTypes.CourseRecord>>
        {
            internal static readonly PurchasableCourses PurchasableCoursesInstance = new PurchasableCourses();

            internal PurchasableCourses()
            {
            }

            public override FSharpList<EduTypes.CourseRecord> Invoke(Model.Subscriptions.PurchasableSubscription ps)
            {
                return ps.CommonInfo.AppAccessBundle.CourseAccesses;
            }
        }

        /// <summary>
        /// Returns true when at least one course offered by the purchasable subscriptions is
        /// missing from the given course array.
        /// </summary>
        [Serializable]
        internal sealed class UnownedCoursesCheck : OptimizedClosures.FSharpFunc<FSharpList<Model.Subscriptions.PurchasableSubscription>,EduTypes.CourseRecord[],bool>
        {
            internal static readonly UnownedCoursesCheck UnownedCoursesCheckInstance = new UnownedCoursesCheck();

            internal UnownedCoursesCheck()
            {
            }

            public override bool Invoke(FSharpList<Model.Subscriptions.PurchasableSubscription> psl, EduTypes.CourseRecord[] crl)
            {
                FSharpList<FSharpList<EduTypes.CourseRecord>> courseLists = ListModule.Map<Model.Subscriptions.PurchasableSubscription,FSharpList<EduTypes.CourseRecord>>(PurchasableCourses.PurchasableCoursesInstance, psl);
                // Courses offered by several subscriptions appear more than once here; turning
                // them into a set on the next line removes the repeats.
                FSharpList<EduTypes.CourseRecord> purchasable = ListModule.Concat<EduTypes.CourseRecord>(courseLists);
                FSharpSet<EduTypes.CourseRecord> purchasableSet = new FSharpSet<EduTypes.CourseRecord>(purchasable);
                FSharpSet<EduTypes.CourseRecord> accessibleSet = SetModule.OfArray<EduTypes.CourseRecord>(crl);
                // For example, purchasable courses {a, b} and accessible [a] give true because b
                // is not covered, while accessible [a, b, c] gives false. An empty subscription
                // list gives an empty set, which is a subset of anything, so the result is false.
                return !SetModule.IsSubset<EduTypes.CourseRecord>(purchasableSet, accessibleSet);
            }
        }
    }
}
