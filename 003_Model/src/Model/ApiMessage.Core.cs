/*
 * Defines the core of the API's two tagged unions: Message for what the client asks, and Response
 * for what comes back. Each is a base class holding an integer tag, with one subclass per case.
 * The Tags constants, the NewXxx factories and the case constructors must agree, because each case
 * passes its tag number to the base. Cases without fields are single shared instances. Response
 * equality, hashing and display run through the tag, CaseFields and the names table, so a new
 * Response case needs an entry in all three places.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EduTypes;
using FSUtils;
using Model.Activity;
using Model.UsersAndInstitutions;
using Questions;
using static Model.Subscriptions;

namespace Model
{
    /// <summary>
    /// The core of the message unions: tags, constructors, the NewXxx factories, the cases without
    /// fields and the cases whose classes the other parts of ApiMessage do not hold.
    /// </summary>
    public static partial class ApiMessage
    {
        public partial class Message
        {
            /// <summary>
            /// Set once by the constructor. Each case class passes its own number from Tags, and
            /// the constructor stores whatever number it is given, so a new case must take an
            /// unused one.
            /// </summary>
            internal readonly int _tag;
            internal Message(int _tag) { this._tag = _tag; }
            public int Tag => _tag;

            /// <summary>
            /// The numbers run from 0 to 49 with no gaps or repeats. The shared instances below and
            /// the case constructors in this file use the same numbers, for instance 48 for
            /// GetUserQuestionSetAttempts and 49 for InviteMultipleUsers.
            /// </summary>
            public static class Tags
            {
                public const int GetMyInstitutions = 0, GetMyClasses = 1, CreateClass = 2, GetInstitutionUsers = 3,
                    GetInstitutionInvitations = 4, GetInstitutionClasses = 5, GetInstitutionalTests = 6, GetClassUsers = 7,
                    AddUserToClassByUserId = 8, RemoveUserFromClassByUserId = 9, InviteUserToInstitution = 10,
                    CancelInvitation = 11, AcceptInvitationToInstitution = 12, UnAssignTest = 13,
                    GetMyTestAssignmentsAtInstitution = 14, GetTestAssignmentsAssignedByMe = 15,
                    GetTestAssignmentsAtInstitution = 16, GetAllStudentTestAssignmentAttempts = 17, GetUserData = 18,
                    CreateOrUpdateUser = 19, Sync = 20, CreateInstitutionTest = 21, DeleteTest = 22, GetTestsICreated = 23,
                    DeleteUserQuestionAttempts = 24, TryConnectAccessCode = 25, CreateCodeToAddToInstitution = 26,
                    UseCodeToJoinInstitution = 27, GetCodesForJoiningInstitution = 28, RemoveInviteCode = 29,
                    RemoveUserFromInstitution = 30, VerifyAppPurchase = 31, RemoveClass = 32, UpdateUserRole = 33,
                    DeleteTestAssignment = 34, RefreshUserData = 35, SubmitFeedback = 36, GetOwnedAccess = 37,
                    CancelStripeSubscription = 38, GetPurchasableSubscriptions = 39, RenameClass = 40,
                    GetTestAssignment = 41, GetTestRecord = 42, GetContent = 43, AssignQuestionSet = 44,
                    UpdateAssignedQuestionSet = 45, SyncActivities = 46, GetUserActivityReports = 47,
                    GetUserQuestionSetAttempts = 48, InviteMultipleUsers = 49;
            }

            /// <summary>
            /// Cases without fields are created once, here, with their tag numbers: 0, 1, 15, 18,
            /// 23, 24, 35, 37 and 39.
            /// </summary>
            internal static readonly Message _unique_GetMyInstitutions = new Message(0);
            internal static readonly Message _unique_GetMyClasses = new Message(1);
            internal static readonly Message _unique_GetTestAssignmentsAssignedByMe = new Message(15);
            internal static readonly Message _unique_GetUserData = new Message(18);
            internal static readonly Message _unique_GetTestsICreated = new Message(23);
            internal static readonly Message _unique_DeleteUserQuestionAttempts = new Message(24);
            internal static readonly Message _unique_RefreshUserData = new Message(35);
            internal static readonly Message _unique_GetOwnedAccess = new Message(37);
            internal static readonly Message _unique_GetPurchasableSubscriptions = new Message(39);

            /// <summary>
            /// Each read returns the same shared object, so two reads of one case are
            /// reference-equal and no allocation is made.
            /// </summary>
            public static Message GetMyInstitutions => _unique_GetMyInstitutions;
            public static Message GetMyClasses => _unique_GetMyClasses;
            public static Message GetTestAssignmentsAssignedByMe => _unique_GetTestAssignmentsAssignedByMe;
            public static Message GetUserData => _unique_GetUserData;
            public static Message GetTestsICreated => _unique_GetTestsICreated;
            public static Message DeleteUserQuestionAttempts => _unique_DeleteUserQuestionAttempts;
            public static Message RefreshUserData => _unique_RefreshUserData;
            public static Message GetOwnedAccess => _unique_GetOwnedAccess;
            public static Message GetPurchasableSubscriptions => _unique_GetPurchasableSubscriptions;

            /// <summary>
            /// Each factory builds its case and returns it typed as the base Message, so afterwards
            /// the case is told apart through Tag.
            /// </summary>
            public static Message NewCreateClass(string _className, short _institutionId) => new CreateClass(_className, _institutionId);
            public static Message NewGetInstitutionUsers(short _institutionId) => new GetInstitutionUsers(_institutionId);
            public static Message NewGetInstitutionInvitations(short _institutionId) => new GetInstitutionInvitations(_institutionId);
            public static Message NewGetInstitutionClasses(short _institutionId) => new GetInstitutionClasses(_institutionId);
            public static Message NewGetInstitutionalTests(short _institutionId) => new GetInstitutionalTests(_institutionId);
            public static Message NewGetClassUsers(int _classId) => new GetClassUsers(_classId);
            public static Message NewAddUserToClassByUserId(int _userId, int _classId) => new AddUserToClassByUserId(_userId, _classId);
            public static Message NewRemoveUserFromClassByUserId(int _userId, int _classId) => new RemoveUserFromClassByUserId(_userId, _classId);
            public static Message NewInviteUserToInstitution(Invitation item) => new InviteUserToInstitution(item);
            public static Message NewCancelInvitation(string _email, short _institutionId) => new CancelInvitation(_email, _institutionId);
            public static Message NewAcceptInvitationToInstitution(short _institutionId) => new AcceptInvitationToInstitution(_institutionId);
            public static Message NewUnAssignTest(int _classId, Guid _testSyncId) => new UnAssignTest(_classId, _testSyncId);
            public static Message NewGetMyTestAssignmentsAtInstitution(short _institutionId) => new GetMyTestAssignmentsAtInstitution(_institutionId);
            public static Message NewGetTestAssignmentsAtInstitution(short _institutionId) => new GetTestAssignmentsAtInstitution(_institutionId);
            public static Message NewGetAllStudentTestAssignmentAttempts(int _testAssignmentId) => new GetAllStudentTestAssignmentAttempts(_testAssignmentId);
            public static Message NewCreateOrUpdateUser(UserInfo _user) => new CreateOrUpdateUser(_user);
            /// <summary>
            /// Carries the attempts to upload together with a RowVersion. The Response case of the
            /// same name returns downloaded attempts with a RowVersion of its own.
            /// </summary>
            public static Message NewSync(ImmutableArray<QorSampledRQLAttempt> _upload, RowVersion _rowVersion) => new Sync(_upload, _rowVersion);
            public static Message NewCreateInstitutionTest(TestRecord item1, short _institutionId) => new CreateInstitutionTest(item1, _institutionId);
            public static Message NewDeleteTest(Guid _testGuid) => new DeleteTest(_testGuid);
            public static Message NewTryConnectAccessCode(string _code) => new TryConnectAccessCode(_code);
            /// <summary>
            /// The class id and the email domain are both optional and are stored as given.
            /// </summary>
            public static Message NewCreateCodeToAddToInstitution(short _institutionId, FSharpOption<int> _classId, FSharpOption<string> _emailDomain) => new CreateCodeToAddToInstitution(_institutionId, _classId, _emailDomain);
            public static Message NewUseCodeToJoinInstitution(string _code) => new UseCodeToJoinInstitution(_code);
            public static Message NewGetCodesForJoiningInstitution(short _institutionId) => new GetCodesForJoiningInstitution(_institutionId);
            public static Message NewRemoveInviteCode(string _code, short _institutionId) => new RemoveInviteCode(_code, _institutionId);
            public static Message NewRemoveUserFromInstitution(int _userId, short _institutionId) => new RemoveUserFromInstitution(_userId, _institutionId);
            public static Message NewVerifyAppPurchase(InAppReceipt _inAppReceipt) => new VerifyAppPurchase(_inAppReceipt);
            public static Message NewRemoveClass(int _classId, short _institutionId) => new RemoveClass(_classId, _institutionId);
            public static Message NewUpdateUserRole(int _userId, Role _role, short _institutionId) => new UpdateUserRole(_userId, _role, _institutionId);
            public static Message NewDeleteTestAssignment(int _testAssignmentId) => new DeleteTestAssignment(_testAssignmentId);
            public static Message NewSubmitFeedback(string _feedback, FeedbackType item2) => new SubmitFeedback(_feedback, item2);
            public static Message NewCancelStripeSubscription(string _stripeSubId) => new CancelStripeSubscription(_stripeSubId);
            public static Message NewRenameClass(int _classId, short _institutionId, string _name) => new RenameClass(_classId, _institutionId, _name);
            public static Message NewGetTestAssignment(int _testAssignmentId) => new GetTestAssignment(_testAssignmentId);
            public static Message NewGetTestRecord(Guid _testRecordGuid) => new GetTestRecord(_testRecordGuid);
            public static Message NewGetContent(ContentByCode item) => new GetContent(item);
            public static Message NewAssignQuestionSet(int _classId, Guid _testSyncId, AssignmentSettings _settings) => new AssignQuestionSet(_classId, _testSyncId, _settings);
            public static Message NewUpdateAssignedQuestionSet(int _testAssignmentId, AssignmentSettings item2) => new UpdateAssignedQuestionSet(_testAssignmentId, item2);
            public static Message NewSyncActivities(ImmutableArray<TimedActivity> _activities, RowVersion _rowVersion) => new SyncActivities(_activities, _rowVersion);
            public static Message NewGetUserActivityReports(int _userId, Instant _startDate, Instant _endDate) => new GetUserActivityReports(_userId, _startDate, _endDate);
            public static Message NewGetUserQuestionSetAttempts(int _userId, Guid _testGuid) => new GetUserQuestionSetAttempts(_userId, _testGuid);
            /// <summary>
            /// The class id is optional; the invitations array is stored as passed in.
            /// </summary>
            public static Message NewInviteMultipleUsers(ImmutableArray<Invitation> _invs, FSharpOption<int> _classIdOpt) => new InviteMultipleUsers(_invs, _classIdOpt);

            public partial class GetUserQuestionSetAttempts
            {
                /// <summary>
                /// Passes 48, the GetUserQuestionSetAttempts tag, to the base, then stores the user
                /// id and test guid.
                /// </summary>
                internal GetUserQuestionSetAttempts(int _userId, Guid _testGuid) : base(48) { this._userId = _userId; this._testGuid = _testGuid; }
            }

            ///<summary>Invites several people at once, optionally into one class as well.</summary>
            public class InviteMultipleUsers : Message
            {
                /// <summary>
                /// The invitations to send, held as an immutable array.
                /// </summary>
                internal readonly ImmutableArray<Invitation> _invs;
                internal readonly FSharpOption<int> _classIdOpt;
                /// <summary>
                /// Passes 49, the last number in Tags.
                /// </summary>
                internal InviteMultipleUsers(ImmutableArray<Invitation> _invs, FSharpOption<int> _classIdOpt) : base(49) { this._invs = _invs; this._classIdOpt = _classIdOpt; }
            }

            /// <summary>
            /// The debugger display and ToString both give Abbreviation, so the debugger and string
            /// conversion show the same text for a message.
            /// </summary>
            internal string __DebugDisplay() => Abbreviation;
            public override string ToString() => Abbreviation;
        }

        /// <summary>
        /// The server's answer to one Message. Which cases can come back depends on the message that
        /// was sent; any message can be answered with Error.
        /// </summary>
        public partial class Response
        {
            /// <summary>
            /// Fixed per case class: Error passes 1, Institutions passes 2 and so on. The tag
            /// matches both Tags and the position of the case's name in names.
            /// </summary>
            internal readonly int _tag;
            internal Response(int _tag) { this._tag = _tag; }
            public int Tag => _tag;

            /// <summary>
            /// Success has the same value as Ok, 0, so the two names are interchangeable and cannot
            /// both be case labels in one switch.
            /// </summary>
            public static class Tags
            {
                public const int Ok = 0, Success = 0, Error = 1, Institutions = 2, Classes = 3, ClassUsers = 4,
                    InstitutionUsers = 5, TestAssignments = 6, TestAssignmentAllAttempts = 7, UserData = 8,
                    UserQuestionSetAttempts = 9, Invitations = 10, Sync = 11, TestRecords = 12, CodeString = 13,
                    CodesForJoiningInstitution = 14, OwnedAccesses = 15, PurchasableSubscriptions = 16, Content = 17,
                    SyncActivities = 18, UserActivityReports = 19;
            }

            /// <summary>
            /// Ok has no fields and exists once; every read of Response.Ok returns this instance.
            /// </summary>
            internal static readonly Response _unique_Ok = new Response(0);
            public static Response Ok => _unique_Ok;

            /// <summary>
            /// Each test compares the stored tag with a fixed number, so a case class that passed
            /// the wrong number to the base would be reported as the wrong case here.
            /// </summary>
            public bool IsOk => _tag == 0;
            public bool IsError => _tag == 1;
            public bool IsInstitutions => _tag == 2;
            public bool IsClasses => _tag == 3;
            public bool IsClassUsers => _tag == 4;
            public bool IsInstitutionUsers => _tag == 5;
            public bool IsTestAssignments => _tag == 6;
            public bool IsTestAssignmentAllAttempts => _tag == 7;
            public bool IsUserData => _tag == 8;
            public bool IsUserQuestionSetAttempts => _tag == 9;
            public bool IsInvitations => _tag == 10;
            public bool IsSync => _tag == 11;
            public bool IsTestRecords => _tag == 12;
            public bool IsCodeString => _tag == 13;
            public bool IsCodesForJoiningInstitution => _tag == 14;
            public bool IsOwnedAccesses => _tag == 15;
            public bool IsPurchasableSubscriptions => _tag == 16;
            public bool IsContent => _tag == 17;
            public bool IsSyncActivities => _tag == 18;
            public bool IsUserActivityReports => _tag == 19;

            public static Response NewError(string item) => new Error(item);
            public static Response NewInstitutions(FSharpList<InstitutionalStatus> _institutions, FSharpList<InstitutionalStatus> _invitations) => new Institutions(_institutions, _invitations);
            public static Response NewClasses(FSharpList<Class> item) => new Classes(item);
            /// <summary>
            /// ClassUsers takes an array, while InstitutionUsers takes an F# list of the same
            /// user-and-role pairs, so code moving data between the two must convert it.
            /// </summary>
            public static Response NewClassUsers(Tuple<User, Role>[] item) => new ClassUsers(item);
            public static Response NewInstitutionUsers(FSharpList<Tuple<User, Role>> item) => new InstitutionUsers(item);
            public static Response NewTestAssignments(ImmutableArray<TestAssignment> item) => new TestAssignments(item);
            public static Response NewTestAssignmentAllAttempts(ImmutableArray<Tuple<User, ImmutableArray<QorSampledRQLAttempt>>> item) => new TestAssignmentAllAttempts(item);
            public static Response NewUserData(User item) => new UserData(item);
            public static Response NewUserQuestionSetAttempts(User item1, ImmutableArray<QorSampledRQLAttempt> item2) => new UserQuestionSetAttempts(item1, item2);
            public static Response NewInvitations(FSharpList<Invitation> item) => new Invitations(item);
            public static Response NewSync(QorSampledRQLAttempt[] _download, RowVersion _rowVersion) => new Sync(_download, _rowVersion);
            public static Response NewTestRecords(ImmutableArray<TestRecord> item) => new TestRecords(item);
            public static Response NewCodeString(string _code) => new CodeString(_code);
            public static Response NewCodesForJoiningInstitution(InviteCodeDisplayData[] item) => new CodesForJoiningInstitution(item);
            public static Response NewOwnedAccesses(OwnedAccess[] item) => new OwnedAccesses(item);
            public static Response NewPurchasableSubscriptions(PurchasableSubscription[] item) => new PurchasableSubscriptions(item);
            public static Response NewContent(ContentResult<EduTypes.Content> item) => new Content(item);
            public static Response NewSyncActivities(TimedActivity[] _download, RowVersion _rowVersion) => new SyncActivities(_download, _rowVersion);
            public static Response NewUserActivityReports(User item1, ImmutableArray<TimedActivityReport> _tars) => new UserActivityReports(item1, _tars);

            /// <summary>
            /// Indexed by tag: position 0 is Ok, position 1 is Error, and so on up to position 19
            /// for UserActivityReports. A new case must add its name at the position equal to its
            /// tag. Otherwise __DebugDisplay and ToString show the wrong name, or throw for an
            /// index past the end.
            /// </summary>
            private static readonly string[] names =
            {
                "Ok", "Error", "Institutions", "Classes", "ClassUsers", "InstitutionUsers", "TestAssignments",
                "TestAssignmentAllAttempts", "UserData", "UserQuestionSetAttempts", "Invitations", "Sync", "TestRecords",
                "CodeString", "CodesForJoiningInstitution", "OwnedAccesses", "PurchasableSubscriptions", "Content",
                "SyncActivities", "UserActivityReports",
            };

            /// <summary>The fields of the case, in order, for structural equality and hashing.</summary>
            internal object[] CaseFields()
            {
                // Lists each case's fields in declaration order, so equality and hashing see them
                // by position. Ok, and any case missing from this switch, falls to the default
                // empty array, which leaves the tag as the only part of that case that FieldsEqual
                // and FieldsHash can tell apart.
                switch (this)
                {
                    case Error x: return new object[] { x.item };
                    case Institutions x: return new object[] { x._institutions, x._invitations };
                    case Classes x: return new object[] { x.item };
                    case ClassUsers x: return new object[] { x.item };
                    case InstitutionUsers x: return new object[] { x.item };
                    case TestAssignments x: return new object[] { x.item };
                    case TestAssignmentAllAttempts x: return new object[] { x.item };
                    case UserData x: return new object[] { x.item };
                    case UserQuestionSetAttempts x: return new object[] { x.item1, x.item2 };
                    case Invitations x: return new object[] { x.item };
                    case Sync x: return new object[] { x._download, x._rowVersion };
                    case TestRecords x: return new object[] { x.item };
                    case CodeString x: return new object[] { x._code };
                    case CodesForJoiningInstitution x: return new object[] { x.item };
                    case OwnedAccesses x: return new object[] { x.item };
                    case PurchasableSubscriptions x: return new object[] { x.item };
                    case Content x: return new object[] { x.item };
                    case SyncActivities x: return new object[] { x._download, x._rowVersion };
                    case UserActivityReports x: return new object[] { x.item1, x._tars };
                    default: return Array.Empty<object>();
                }
            }

            /// <summary>
            /// Returns false for null, another type or a different tag. Otherwise the two field
            /// arrays, built the same way for the same case, go to FieldsEqual with the given
            /// comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is Response other && other._tag == _tag && Navigation.UnionEquality.FieldsEqual(CaseFields(), other.CaseFields(), comp);

            public bool Equals(Response obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
            /// <summary>
            /// as gives null for a non-Response object, and the overload above then returns false.
            /// </summary>
            public sealed override bool Equals(object obj) => Equals(obj as Response);

            /// <summary>
            /// Hashes the tag together with the same field array that equality compares, so equal
            /// responses hash alike as long as FieldsHash and FieldsEqual agree.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => Navigation.UnionEquality.FieldsHash(_tag, CaseFields(), comp);

            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            internal string __DebugDisplay() => names[_tag];
            /// <summary>
            /// Only Error adds its text: an Error holding "not found" prints as Error not found,
            /// and every other case prints its name from names.
            /// </summary>
            public override string ToString() => _tag == 1 ? "Error " + ((Error)this).item : names[_tag];

            /// <summary>
            /// The failure reply; its message string is its only field and is what ToString
            /// appends.
            /// </summary>
            public class Error : Response
            {
                internal readonly string item;
                internal Error(string item) : base(1) { this.item = item; }
                public string Item => item;
            }

            ///<summary>The institutions where the user has a role, and those that invited the user.</summary>
            public class Institutions : Response
            {
                /// <summary>
                /// CaseFields lists institutions before invitations, so equality compares them in
                /// that order.
                /// </summary>
                internal readonly FSharpList<InstitutionalStatus> _institutions;
                internal readonly FSharpList<InstitutionalStatus> _invitations;
                internal Institutions(FSharpList<InstitutionalStatus> _institutions, FSharpList<InstitutionalStatus> _invitations) : base(2) { this._institutions = _institutions; this._invitations = _invitations; }
                public FSharpList<InstitutionalStatus> institutions => _institutions;
                public FSharpList<InstitutionalStatus> invitations => _invitations;
            }

            public class Classes : Response
            {
                internal readonly FSharpList<Class> item;
                internal Classes(FSharpList<Class> item) : base(3) { this.item = item; }
                public FSharpList<Class> Item => item;
            }

            public class ClassUsers : Response
            {
                internal readonly Tuple<User, Role>[] item;
                internal ClassUsers(Tuple<User, Role>[] item) : base(4) { this.item = item; }
                public Tuple<User, Role>[] Item => item;
            }

            public class InstitutionUsers : Response
            {
                internal readonly FSharpList<Tuple<User, Role>> item;
                internal InstitutionUsers(FSharpList<Tuple<User, Role>> item) : base(5) { this.item = item; }
                public FSharpList<Tuple<User, Role>> Item => item;
            }

            public class TestAssignments : Response
            {
                internal readonly ImmutableArray<TestAssignment> item;
                internal TestAssignments(ImmutableArray<TestAssignment> item) : base(6) { this.item = item; }
                public ImmutableArray<TestAssignment> Item => item;
            }

            ///<summary>Every student of the assignment's class with the attempts each has made.</summary>
            public class TestAssignmentAllAttempts : Response
            {
                /// <summary>
                /// One tuple per user, pairing the user with that user's attempts.
                /// </summary>
                internal readonly ImmutableArray<Tuple<User, ImmutableArray<QorSampledRQLAttempt>>> item;
                internal TestAssignmentAllAttempts(ImmutableArray<Tuple<User, ImmutableArray<QorSampledRQLAttempt>>> item) : base(7) { this.item = item; }
                public ImmutableArray<Tuple<User, ImmutableArray<QorSampledRQLAttempt>>> Item => item;
            }

            public class UserData : Response
            {
                internal readonly User item;
                internal UserData(User item) : base(8) { this.item = item; }
                public User Item => item;
            }

            public class UserQuestionSetAttempts : Response
            {
                /// <summary>
                /// CaseFields lists the user before the attempts, so equality compares them in that
                /// order.
                /// </summary>
                internal readonly User item1;
                internal readonly ImmutableArray<QorSampledRQLAttempt> item2;
                internal UserQuestionSetAttempts(User item1, ImmutableArray<QorSampledRQLAttempt> item2) : base(9) { this.item1 = item1; this.item2 = item2; }
                public User Item1 => item1;
                public ImmutableArray<QorSampledRQLAttempt> Item2 => item2;
            }

            public partial class Invitations
            {
                internal readonly FSharpList<Invitation> item;
                /// <summary>
                /// Passes 10, the Invitations tag, to the base.
                /// </summary>
                internal Invitations(FSharpList<Invitation> item) : base(10) { this.item = item; }
            }
        }

        public abstract partial class FeedbackType
        {
            /// <summary>
            /// The two feedback kinds without fields exist as single shared instances.
            /// </summary>
            internal static readonly FeedbackType _unique_General = new _General();
            internal static readonly FeedbackType _unique_DontLikeApp = new _DontLikeApp();
        }

        public abstract partial class NonAuthenticatedResponse
        {
            /// <summary>
            /// These tests check the runtime type rather than a tag number.
            /// </summary>
            public bool IsError => this is Error;
            public bool IsLatestVersionInfo => this is LatestVersionInfo;

            [Serializable]
            public class Error : NonAuthenticatedResponse
            {
                /// <summary>
                /// The error text, stored as the case's only field.
                /// </summary>
                internal readonly string item;
                internal Error(string item) { this.item = item; }
                public string Item => item;
            }

            [Serializable]
            public class LatestVersionInfo : NonAuthenticatedResponse
            {
                /// <summary>
                /// The latest version and a flag for whether an upgrade is required, exposed
                /// read-only through the properties below.
                /// </summary>
                internal readonly Version _latestVersion;
                internal readonly bool _requiredUpgrade;
                internal LatestVersionInfo(Version _latestVersion, bool _requiredUpgrade) { this._latestVersion = _latestVersion; this._requiredUpgrade = _requiredUpgrade; }
                public Version latestVersion => _latestVersion;
                public bool requiredUpgrade => _requiredUpgrade;
            }
        }

        public sealed partial class NonAuthenticatedMessage
        {
            /// <summary>
            /// Read-only views of the app version and platform stored in the message.
            /// </summary>
            public Version appVersion => _appVersion;
            public PlatformType.OS platform => _platform;
        }
    }
}
