/*
 * Gives the Message union its value equality and declares the cases that carry institution, class
 * and invitation data. Each case shown is a subclass whose constructor passes a fixed tag number
 * to the base. Equals first requires equal tags. It then casts both sides to the subclass tied to
 * that number and compares its fields in order, stopping at the first mismatch. The number each
 * constructor passes must match the switch case that reads it, or the cast fails at run time.
 * Fields are readonly and set only in internal constructors, so a built message's fields never
 * change.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using FSUtils;
using Model.Activity;
using Model.UsersAndInstitutions;
using EduTypes;
using Questions;
using static Model.Subscriptions;

namespace Model
{
    public static partial class ApiMessage
    {
        public partial class Message : IEquatable<Message>, IStructuralEquatable
        {
            /// <summary>
            /// Compares two messages field by field for the case they share. Tags are checked
            /// before any cast, so the casts below cannot mix cases. Within a case the comparisons
            /// short-circuit: later fields are read only when earlier ones already match.
            /// </summary>
            public bool Equals(Model.ApiMessage.Message obj)
            {
                if (this == null)
                        return obj == null;
                // A null argument never equals an instance. Equals(object) also arrives here with
                // null when it is given something that is not a Message.
                if (obj == null)
                        return false;
                // Different tags mean different cases, so the messages are unequal whatever their
                // fields hold. This check is also what makes the casts in the switch valid.
                if (this._tag != obj._tag)
                        return false;
                switch (this.Tag)
                {
                    case 2:
                        // Class names are compared with static string.Equals, which is ordinal and
                        // case-sensitive and treats two nulls as equal. So "Math" and "math" in
                        // the same institution are different messages.
                        return string.Equals(((Model.ApiMessage.Message.CreateClass)this)._className, ((Model.ApiMessage.Message.CreateClass)obj)._className) && ((Model.ApiMessage.Message.CreateClass)this)._institutionId == ((Model.ApiMessage.Message.CreateClass)obj)._institutionId;
                    case 3:
                        return ((Model.ApiMessage.Message.GetInstitutionUsers)this)._institutionId == ((Model.ApiMessage.Message.GetInstitutionUsers)obj)._institutionId;
                    case 4:
                        return ((Model.ApiMessage.Message.GetInstitutionInvitations)this)._institutionId == ((Model.ApiMessage.Message.GetInstitutionInvitations)obj)._institutionId;
                    case 5:
                        return ((Model.ApiMessage.Message.GetInstitutionClasses)this)._institutionId == ((Model.ApiMessage.Message.GetInstitutionClasses)obj)._institutionId;
                    case 6:
                        return ((Model.ApiMessage.Message.GetInstitutionalTests)this)._institutionId == ((Model.ApiMessage.Message.GetInstitutionalTests)obj)._institutionId;
                    case 7:
                        return ((Model.ApiMessage.Message.GetClassUsers)this)._classId == ((Model.ApiMessage.Message.GetClassUsers)obj)._classId;
                    case 8:
                        // Both ids are plain ints. For example, user 5 and class 7 against user 5
                        // and class 9 passes the user check, fails on the class, and returns
                        // false.
                        if (((Model.ApiMessage.Message.AddUserToClassByUserId)this)._userId == ((Model.ApiMessage.Message.AddUserToClassByUserId)obj)._userId)
                            return ((Model.ApiMessage.Message.AddUserToClassByUserId)this)._classId == ((Model.ApiMessage.Message.AddUserToClassByUserId)obj)._classId;
                        return false;
                    case 9:
                        if (((Model.ApiMessage.Message.RemoveUserFromClassByUserId)this)._userId == ((Model.ApiMessage.Message.RemoveUserFromClassByUserId)obj)._userId)
                            return ((Model.ApiMessage.Message.RemoveUserFromClassByUserId)this)._classId == ((Model.ApiMessage.Message.RemoveUserFromClassByUserId)obj)._classId;
                        return false;
                    case 10:
                        // The invitation is compared through F# generic equality. This handles
                        // null on either side and otherwise defers to the invitation's own
                        // equality rather than reference identity.
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Invitation>(((Model.ApiMessage.Message.InviteUserToInstitution)this).item, ((Model.ApiMessage.Message.InviteUserToInstitution)obj).item);
                    case 11:
                        // Email is checked first, then institution. The email match is ordinal and
                        // case-sensitive, so emails that differ only in letter case count as
                        // different.
                        if (string.Equals(((Model.ApiMessage.Message.CancelInvitation)this)._email, ((Model.ApiMessage.Message.CancelInvitation)obj)._email))
                            return ((Model.ApiMessage.Message.CancelInvitation)this)._institutionId == ((Model.ApiMessage.Message.CancelInvitation)obj)._institutionId;
                        return false;
                    case 12:
                        return ((Model.ApiMessage.Message.AcceptInvitationToInstitution)this)._institutionId == ((Model.ApiMessage.Message.AcceptInvitationToInstitution)obj)._institutionId;
                    case 13:
                        // Class id first. The Guid then goes through F# generic equality, which
                        // for a Guid gives the same answer as Guid.Equals.
                        if (((Model.ApiMessage.Message.UnAssignTest)this)._classId == ((Model.ApiMessage.Message.UnAssignTest)obj)._classId)
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(((Model.ApiMessage.Message.UnAssignTest)this)._testSyncId, ((Model.ApiMessage.Message.UnAssignTest)obj)._testSyncId);
                        return false;
                    case 14:
                        return ((Model.ApiMessage.Message.GetMyTestAssignmentsAtInstitution)this)._institutionId == ((Model.ApiMessage.Message.GetMyTestAssignmentsAtInstitution)obj)._institutionId;
                    case 16:
                        return ((Model.ApiMessage.Message.GetTestAssignmentsAtInstitution)this)._institutionId == ((Model.ApiMessage.Message.GetTestAssignmentsAtInstitution)obj)._institutionId;
                    case 17:
                        return ((Model.ApiMessage.Message.GetAllStudentTestAssignmentAttempts)this)._testAssignmentId == ((Model.ApiMessage.Message.GetAllStudentTestAssignmentAttempts)obj)._testAssignmentId;
                    case 19:
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<UserInfo>(((Model.ApiMessage.Message.CreateOrUpdateUser)this)._user, ((Model.ApiMessage.Message.CreateOrUpdateUser)obj)._user);
                    case 20:
                        // Upload arrays are compared by content through F# generic equality, which
                        // uses ImmutableArray's structural equality rather than identity. Two
                        // separately built arrays with equal items therefore match, and only then
                        // is the row version compared.
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<QorSampledRQLAttempt>>(((Model.ApiMessage.Message.Sync)this)._upload, ((Model.ApiMessage.Message.Sync)obj)._upload))
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<RowVersion>(((Model.ApiMessage.Message.Sync)this)._rowVersion, ((Model.ApiMessage.Message.Sync)obj)._rowVersion);
                        return false;
                    case 21:
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TestRecord>(((Model.ApiMessage.Message.CreateInstitutionTest)this).item1, ((Model.ApiMessage.Message.CreateInstitutionTest)obj).item1))
                            return ((Model.ApiMessage.Message.CreateInstitutionTest)this)._institutionId == ((Model.ApiMessage.Message.CreateInstitutionTest)obj)._institutionId;
                        return false;
                    case 22:
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(((Model.ApiMessage.Message.DeleteTest)this)._testGuid, ((Model.ApiMessage.Message.DeleteTest)obj)._testGuid);
                    case 25:
                        return string.Equals(((Model.ApiMessage.Message.TryConnectAccessCode)this)._code, ((Model.ApiMessage.Message.TryConnectAccessCode)obj)._code);
                    case 26:
                        // Institution id first, then the optional class id, then the optional
                        // email domain, each checked only when the previous one matched.
                        if (((Model.ApiMessage.Message.CreateCodeToAddToInstitution)this)._institutionId == ((Model.ApiMessage.Message.CreateCodeToAddToInstitution)obj)._institutionId)
                        {
                            // Options compare by content: None against None is equal, Some 3
                            // against Some 3 is equal, and None against Some 3 is not.
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<int>>(((Model.ApiMessage.Message.CreateCodeToAddToInstitution)this)._classId, ((Model.ApiMessage.Message.CreateCodeToAddToInstitution)obj)._classId))
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(((Model.ApiMessage.Message.CreateCodeToAddToInstitution)this)._emailDomain, ((Model.ApiMessage.Message.CreateCodeToAddToInstitution)obj)._emailDomain);
                            return false;
                        }
                        return false;
                    case 27:
                        return string.Equals(((Model.ApiMessage.Message.UseCodeToJoinInstitution)this)._code, ((Model.ApiMessage.Message.UseCodeToJoinInstitution)obj)._code);
                    case 28:
                        return ((Model.ApiMessage.Message.GetCodesForJoiningInstitution)this)._institutionId == ((Model.ApiMessage.Message.GetCodesForJoiningInstitution)obj)._institutionId;
                    case 29:
                        if (string.Equals(((Model.ApiMessage.Message.RemoveInviteCode)this)._code, ((Model.ApiMessage.Message.RemoveInviteCode)obj)._code))
                            return ((Model.ApiMessage.Message.RemoveInviteCode)this)._institutionId == ((Model.ApiMessage.Message.RemoveInviteCode)obj)._institutionId;
                        return false;
                    case 30:
                        // User id first, then the institution the user belongs to.
                        if (((Model.ApiMessage.Message.RemoveUserFromInstitution)this)._userId == ((Model.ApiMessage.Message.RemoveUserFromInstitution)obj)._userId)
                            return ((Model.ApiMessage.Message.RemoveUserFromInstitution)this)._institutionId == ((Model.ApiMessage.Message.RemoveUserFromInstitution)obj)._institutionId;
                        return false;
                    case 31:
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<InAppReceipt>(((Model.ApiMessage.Message.VerifyAppPurchase)this)._inAppReceipt, ((Model.ApiMessage.Message.VerifyAppPurchase)obj)._inAppReceipt);
                    case 32:
                        if (((Model.ApiMessage.Message.RemoveClass)this)._classId == ((Model.ApiMessage.Message.RemoveClass)obj)._classId)
                            return ((Model.ApiMessage.Message.RemoveClass)this)._institutionId == ((Model.ApiMessage.Message.RemoveClass)obj)._institutionId;
                        return false;
                    case 33:
                        // User id and role must both match before the institution id is read; the
                        // role is compared with ==.
                        if (((Model.ApiMessage.Message.UpdateUserRole)this)._userId == ((Model.ApiMessage.Message.UpdateUserRole)obj)._userId && ((Model.ApiMessage.Message.UpdateUserRole)this)._role == ((Model.ApiMessage.Message.UpdateUserRole)obj)._role)
                            return ((Model.ApiMessage.Message.UpdateUserRole)this)._institutionId == ((Model.ApiMessage.Message.UpdateUserRole)obj)._institutionId;
                        return false;
                    case 34:
                        return ((Model.ApiMessage.Message.DeleteTestAssignment)this)._testAssignmentId == ((Model.ApiMessage.Message.DeleteTestAssignment)obj)._testAssignmentId;
                    case 36:
                        // The feedback text is compared as a string, and item2 through its own
                        // Equals.
                        return string.Equals(((Model.ApiMessage.Message.SubmitFeedback)this)._feedback, ((Model.ApiMessage.Message.SubmitFeedback)obj)._feedback) && ((Model.ApiMessage.Message.SubmitFeedback)this).item2.Equals(((Model.ApiMessage.Message.SubmitFeedback)obj).item2);
                    case 38:
                        return string.Equals(((Model.ApiMessage.Message.CancelStripeSubscription)this)._stripeSubId, ((Model.ApiMessage.Message.CancelStripeSubscription)obj)._stripeSubId);
                    case 40:
                        // Class id and institution id are checked before the new name. The name
                        // comparison is ordinal, so a rename that changes only letter case is a
                        // different message.
                        if (((Model.ApiMessage.Message.RenameClass)this)._classId == ((Model.ApiMessage.Message.RenameClass)obj)._classId && ((Model.ApiMessage.Message.RenameClass)this)._institutionId == ((Model.ApiMessage.Message.RenameClass)obj)._institutionId)
                            return string.Equals(((Model.ApiMessage.Message.RenameClass)this)._name, ((Model.ApiMessage.Message.RenameClass)obj)._name);
                        return false;
                    case 41:
                        return ((Model.ApiMessage.Message.GetTestAssignment)this)._testAssignmentId == ((Model.ApiMessage.Message.GetTestAssignment)obj)._testAssignmentId;
                    case 42:
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(((Model.ApiMessage.Message.GetTestRecord)this)._testRecordGuid, ((Model.ApiMessage.Message.GetTestRecord)obj)._testRecordGuid);
                    case 43:
                        // The content request in item is compared with its own instance Equals.
                        return ((Model.ApiMessage.Message.GetContent)this).item.Equals(((Model.ApiMessage.Message.GetContent)obj).item);
                    case 44:
                        // Class id and test sync id must match before the settings are compared
                        // with their own Equals.
                        if (((Model.ApiMessage.Message.AssignQuestionSet)this)._classId == ((Model.ApiMessage.Message.AssignQuestionSet)obj)._classId && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(((Model.ApiMessage.Message.AssignQuestionSet)this)._testSyncId, ((Model.ApiMessage.Message.AssignQuestionSet)obj)._testSyncId))
                            return ((Model.ApiMessage.Message.AssignQuestionSet)this)._settings.Equals(((Model.ApiMessage.Message.AssignQuestionSet)obj)._settings);
                        return false;
                    case 45:
                        if (((Model.ApiMessage.Message.UpdateAssignedQuestionSet)this)._testAssignmentId == ((Model.ApiMessage.Message.UpdateAssignedQuestionSet)obj)._testAssignmentId)
                            return ((Model.ApiMessage.Message.UpdateAssignedQuestionSet)this).item2.Equals(((Model.ApiMessage.Message.UpdateAssignedQuestionSet)obj).item2);
                        return false;
                    case 46:
                        // Activity arrays are compared by content, as in the Sync case, and then
                        // the row version.
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<TimedActivity>>(((Model.ApiMessage.Message.SyncActivities)this)._activities, ((Model.ApiMessage.Message.SyncActivities)obj)._activities))
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<RowVersion>(((Model.ApiMessage.Message.SyncActivities)this)._rowVersion, ((Model.ApiMessage.Message.SyncActivities)obj)._rowVersion);
                        return false;
                    case 47:
                        if (((Model.ApiMessage.Message.GetUserActivityReports)this)._userId == ((Model.ApiMessage.Message.GetUserActivityReports)obj)._userId)
                        {
                            // The same local holds first the start date and then the end date.
                            // User id, start and end must all match.
                            Instant startDate = ((Model.ApiMessage.Message.GetUserActivityReports)this)._startDate;
                            if (startDate.Equals(((Model.ApiMessage.Message.GetUserActivityReports)obj)._startDate))
                            {
                                startDate = ((Model.ApiMessage.Message.GetUserActivityReports)this)._endDate;
                                return startDate.Equals(((Model.ApiMessage.Message.GetUserActivityReports)obj)._endDate);
                            }
                            return false;
                        }
                        return false;
                    case 48:
                        if (((Model.ApiMessage.Message.GetUserQuestionSetAttempts)this)._userId == ((Model.ApiMessage.Message.GetUserQuestionSetAttempts)obj)._userId)
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(((Model.ApiMessage.Message.GetUserQuestionSetAttempts)this)._testGuid, ((Model.ApiMessage.Message.GetUserQuestionSetAttempts)obj)._testGuid);
                        return false;
                    case 49:
                        // The invitation arrays are compared by content first. Then the optional
                        // class id is compared, where two None values count as equal.
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<Invitation>>(((Model.ApiMessage.Message.InviteMultipleUsers)this)._invs, ((Model.ApiMessage.Message.InviteMultipleUsers)obj)._invs))
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<int>>(((Model.ApiMessage.Message.InviteMultipleUsers)this)._classIdOpt, ((Model.ApiMessage.Message.InviteMultipleUsers)obj)._classIdOpt);
                        return false;
                    // Any tag with no case here, such as 0, 1, 15 or 18, is compared by tag alone.
                    // Two messages with such a tag are equal once the tag check above has passed.
                    default:
                        return true;
                }
            }
            /// <summary>
            /// Routes object equality through the typed overload. "as" yields null for anything
            /// that is not a Message, which the overload turns into false. Because it is sealed, no
            /// case subclass can replace this with its own rule.
            /// </summary>
            public sealed override bool Equals(object obj) => Equals(obj as Message);
            /// <summary>
            /// Tag 2 case. It carries a class name and the id of the institution the class belongs
            /// to, and equality compares both.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class CreateClass : Message
            {
                /// <summary>
                /// Raw fields are hidden from debugger views; the displayed text comes from
                /// __DebugDisplay instead.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _className;
                /// <summary>
                /// The institution id is a 16-bit short, so only values from -32768 to 32767 fit.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly short _institutionId;
                /// <summary>
                /// The base call fixes the tag at 2, the number Equals switches on to cast back to
                /// this type. Changing it here without changing the switch breaks that cast.
                /// </summary>
                [DebuggerNonUserCode]
                internal CreateClass(string _className, short _institutionId)
                    : base(2)
                {
                    this._className = _className;
                    this._institutionId = _institutionId;
                }
            }
            /// <summary>
            /// Tag 3 case, holding only an institution id; two instances are equal exactly when
            /// their ids are.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class GetInstitutionUsers : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly short _institutionId;
                [DebuggerNonUserCode]
                internal GetInstitutionUsers(short _institutionId)
                    : base(3)
                {
                    this._institutionId = _institutionId;
                }
            }
            /// <summary>
            /// Tag 4 case, holding only an institution id, compared by value.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class GetInstitutionInvitations : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly short _institutionId;
                [DebuggerNonUserCode]
                internal GetInstitutionInvitations(short _institutionId)
                    : base(4)
                {
                    this._institutionId = _institutionId;
                }
            }
            /// <summary>
            /// Tag 5 case, holding only an institution id, compared by value.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class GetInstitutionClasses : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly short _institutionId;
                [DebuggerNonUserCode]
                internal GetInstitutionClasses(short _institutionId)
                    : base(5)
                {
                    this._institutionId = _institutionId;
                }
            }
            /// <summary>
            /// Tag 6 case, holding only an institution id, compared by value.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class GetInstitutionalTests : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly short _institutionId;
                [DebuggerNonUserCode]
                internal GetInstitutionalTests(short _institutionId)
                    : base(6)
                {
                    this._institutionId = _institutionId;
                }
            }
            /// <summary>
            /// Tag 7 case, keyed by a class id. Unlike institution ids, class ids are full ints.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class GetClassUsers : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _classId;
                [DebuggerNonUserCode]
                internal GetClassUsers(int _classId)
                    : base(7)
                {
                    this._classId = _classId;
                }
            }
            /// <summary>
            /// Tag 8 case pairing a user id with a class id. Both are ints, so swapping the
            /// constructor arguments still compiles but builds a different message.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class AddUserToClassByUserId : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _userId;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _classId;
                /// <summary>
                /// Argument order is user first, class second, matching the order Equals compares
                /// them.
                /// </summary>
                [DebuggerNonUserCode]
                internal AddUserToClassByUserId(int _userId, int _classId)
                    : base(8)
                {
                    this._userId = _userId;
                    this._classId = _classId;
                }
            }
            /// <summary>
            /// Tag 9 case with the same user-then-class shape as tag 8. The distinct tag keeps an
            /// add and a remove for the same pair unequal.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class RemoveUserFromClassByUserId : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _userId;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _classId;
                [DebuggerNonUserCode]
                internal RemoveUserFromClassByUserId(int _userId, int _classId)
                    : base(9)
                {
                    this._userId = _userId;
                    this._classId = _classId;
                }
            }
            /// <summary>
            /// Tag 10 case wrapping a single Invitation value.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class InviteUserToInstitution : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Invitation item;
                /// <summary>
                /// The invitation is stored as given; the generic equality used in Equals also
                /// copes with a null here.
                /// </summary>
                [DebuggerNonUserCode]
                internal InviteUserToInstitution(Invitation item)
                    : base(10)
                {
                    this.item = item;
                }
            }
            /// <summary>
            /// Tag 11 case naming an invitation by email within one institution.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class CancelInvitation : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _email;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly short _institutionId;
                /// <summary>
                /// Email comes first and institution second, the same order Equals checks them.
                /// </summary>
                [DebuggerNonUserCode]
                internal CancelInvitation(string _email, short _institutionId)
                    : base(11)
                {
                    this._email = _email;
                    this._institutionId = _institutionId;
                }
            }
            /// <summary>
            /// Tag 12 case carrying only the institution id, compared by value.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class AcceptInvitationToInstitution : Message
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly short _institutionId;
                [DebuggerNonUserCode]
                internal AcceptInvitationToInstitution(short _institutionId)
                    : base(12)
                {
                    this._institutionId = _institutionId;
                }
            }
        }
    }
}
