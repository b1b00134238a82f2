/*
 * Gives the Message union structural equality and a short text label for each case. Equals(object,
 * IEqualityComparer) first requires obj to be a Message, then requires both raw _tag values to
 * match, and only then switches on Tag to cast both sides to the same case class and compare that
 * case's fields. Integer ids use ==, strings use ordinal string.Equals, and every other field goes
 * to comp, either through F#'s generic equality helper or through the field's own Equals(object,
 * IEqualityComparer). Cases with no branch compare equal on tag alone. Abbreviation does not
 * depend on Equals and only maps Tag to a fixed string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using EduTypes;
using FSUtils;
using Model.Activity;
using Questions;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using static Model.Subscriptions;

namespace Model
{
    /// <summary>
    /// The different messages that can be sent between the client and the server
    /// </summary>
    public static partial class ApiMessage
    {
        public partial class Message : IEquatable<Message>, IStructuralEquatable
        {
            /// <summary>
            /// Structural equality used by F#-style comparison. It is true only when obj is a
            /// Message of the same case whose fields match. Integer ids and strings are compared
            /// directly. All other fields go through comp, so nested records, lists and options are
            /// compared with the same comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                // In an ordinary instance call this is never null, so this branch is the one that
                // runs. The final return only answers for a null receiver, where a null obj counts
                // as equal.
                if (this != null)
                {
                    // An obj that is not a Message, including null, makes the result false.
                    if (obj is Message message)
                    {
                        // Both tags come from the _tag fields before any cast, so a mismatch
                        // returns false without reading any case field. For example,
                        // GetInstitutionUsers (tag 3) and GetInstitutionInvitations (tag 4) with
                        // the same institution id stop here as unequal.
                        int tag = _tag;
                        int tag2 = message._tag;
                        // Different cases are never equal. Because both tags are equal from here
                        // on, each cast below matches the runtime type of both this and obj.
                        if (tag == tag2)
                        {
                            // The switch reads Tag rather than the _tag values compared above.
                            // Each branch chooses which fields decide equality for its case, and a
                            // field left out of a branch has no effect on the result.
                            int tag3 = Tag;
                            switch (tag3)
                            {
                                case 2:
                                    {
                                        // Both casts name the case class for tag 2. obj is cast
                                        // again instead of reusing message, but both refer to the
                                        // same object, so the tag check above guarantees the cast
                                        // succeeds.
                                        Message.CreateClass left = (Message.CreateClass)this;
                                        Message.CreateClass right = (Message.CreateClass)obj;
                                        // string.Equals is ordinal and case-sensitive, and two
                                        // null strings count as equal. "Year 7" and "year 7" are
                                        // therefore different requests.
                                        return string.Equals(left._className, right._className) && left._institutionId == right._institutionId;
                                    }
                                // Tags 3 to 6 each compare only an institution id. Two
                                // GetInstitutionUsers requests for institution 5 are equal, while
                                // requests for 5 and for 6 are not.
                                case 3:
                                    {
                                        Message.GetInstitutionUsers left = (Message.GetInstitutionUsers)this;
                                        Message.GetInstitutionUsers right = (Message.GetInstitutionUsers)obj;
                                        return left._institutionId == right._institutionId;
                                    }
                                case 4:
                                    {
                                        Message.GetInstitutionInvitations left = (Message.GetInstitutionInvitations)this;
                                        Message.GetInstitutionInvitations right = (Message.GetInstitutionInvitations)obj;
                                        return left._institutionId == right._institutionId;
                                    }
                                case 5:
                                    {
                                        Message.GetInstitutionClasses left = (Message.GetInstitutionClasses)this;
                                        Message.GetInstitutionClasses right = (Message.GetInstitutionClasses)obj;
                                        return left._institutionId == right._institutionId;
                                    }
                                case 6:
                                    {
                                        Message.GetInstitutionalTests left = (Message.GetInstitutionalTests)this;
                                        Message.GetInstitutionalTests right = (Message.GetInstitutionalTests)obj;
                                        return left._institutionId == right._institutionId;
                                    }
                                // Only the class id is compared, so two requests for the users of
                                // class 12 are equal whatever else they hold.
                                case 7:
                                    {
                                        Message.GetClassUsers left = (Message.GetClassUsers)this;
                                        Message.GetClassUsers right = (Message.GetClassUsers)obj;
                                        return left._classId == right._classId;
                                    }
                                // The user id and the class id must both match. Adding user 4 to
                                // class 9 and adding user 4 to class 10 are different requests,
                                // and && skips the class check once the user ids differ.
                                case 8:
                                    {
                                        Message.AddUserToClassByUserId left = (Message.AddUserToClassByUserId)this;
                                        Message.AddUserToClassByUserId right = (Message.AddUserToClassByUserId)obj;
                                        return left._userId == right._userId && left._classId == right._classId;
                                    }
                                // The fields are compared exactly as for AddUserToClassByUserId.
                                // An add and a remove with the same ids are still never equal,
                                // because the tag check above has already separated them.
                                case 9:
                                    {
                                        Message.RemoveUserFromClassByUserId left = (Message.RemoveUserFromClassByUserId)this;
                                        Message.RemoveUserFromClassByUserId right = (Message.RemoveUserFromClassByUserId)obj;
                                        return left._userId == right._userId && left._classId == right._classId;
                                    }
                                case 10:
                                    {
                                        Message.InviteUserToInstitution left = (Message.InviteUserToInstitution)this;
                                        Message.InviteUserToInstitution right = (Message.InviteUserToInstitution)obj;
                                        // The whole invitation payload is compared through comp,
                                        // so every nested field must match.
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left.item, right.item);
                                    }
                                // The email is compared ordinally, so two addresses that differ
                                // only in letter case count as different cancellations. The
                                // institution id must also match, so one email cancelled at two
                                // institutions gives two distinct requests.
                                case 11:
                                    {
                                        Message.CancelInvitation left = (Message.CancelInvitation)this;
                                        Message.CancelInvitation right = (Message.CancelInvitation)obj;
                                        return string.Equals(left._email, right._email) && left._institutionId == right._institutionId;
                                    }
                                // Only the institution id decides equality.
                                case 12:
                                    {
                                        Message.AcceptInvitationToInstitution left = (Message.AcceptInvitationToInstitution)this;
                                        Message.AcceptInvitationToInstitution right = (Message.AcceptInvitationToInstitution)obj;
                                        return left._institutionId == right._institutionId;
                                    }
                                case 13:
                                    {
                                        Message.UnAssignTest left = (Message.UnAssignTest)this;
                                        Message.UnAssignTest right = (Message.UnAssignTest)obj;
                                        // The class id and the test sync id must both match. The
                                        // Guid goes through comp like the other non-integer
                                        // fields.
                                        return left._classId == right._classId && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, left._testSyncId, right._testSyncId);
                                    }
                                // Only the institution id is compared. Tag 15 has no branch, so a
                                // tag-15 message reaches the default below and is equal to any
                                // other tag-15 message.
                                case 14:
                                    {
                                        Message.GetMyTestAssignmentsAtInstitution left = (Message.GetMyTestAssignmentsAtInstitution)this;
                                        Message.GetMyTestAssignmentsAtInstitution right = (Message.GetMyTestAssignmentsAtInstitution)obj;
                                        return left._institutionId == right._institutionId;
                                    }
                                case 16:
                                    {
                                        Message.GetTestAssignmentsAtInstitution left = (Message.GetTestAssignmentsAtInstitution)this;
                                        Message.GetTestAssignmentsAtInstitution right = (Message.GetTestAssignmentsAtInstitution)obj;
                                        return left._institutionId == right._institutionId;
                                    }
                                // Two requests for the same test assignment id are equal. Tag 18
                                // has no branch and falls to the default.
                                case 17:
                                    {
                                        Message.GetAllStudentTestAssignmentAttempts left = (Message.GetAllStudentTestAssignmentAttempts)this;
                                        Message.GetAllStudentTestAssignmentAttempts right = (Message.GetAllStudentTestAssignmentAttempts)obj;
                                        return left._testAssignmentId == right._testAssignmentId;
                                    }
                                // The whole user value goes through comp, so equality depends on
                                // every field that comp inspects inside it, not on reference
                                // identity.
                                case 19:
                                    {
                                        Message.CreateOrUpdateUser left = (Message.CreateOrUpdateUser)this;
                                        Message.CreateOrUpdateUser right = (Message.CreateOrUpdateUser)obj;
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._user, right._user);
                                    }
                                case 20:
                                    {
                                        Message.Sync left = (Message.Sync)this;
                                        Message.Sync right = (Message.Sync)obj;
                                        // The upload and the row version must both match. The same
                                        // upload sent against a different row version counts as a
                                        // different request.
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._upload, right._upload) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._rowVersion, right._rowVersion);
                                    }
                                case 21:
                                    {
                                        Message.CreateInstitutionTest left = (Message.CreateInstitutionTest)this;
                                        Message.CreateInstitutionTest right = (Message.CreateInstitutionTest)obj;
                                        // The test payload is compared through comp, and the
                                        // institution id must also match.
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left.item1, right.item1) && left._institutionId == right._institutionId;
                                    }
                                // The test Guid is compared through comp rather than with ==, like
                                // the other Guid fields in this switch.
                                case 22:
                                    {
                                        Message.DeleteTest left = (Message.DeleteTest)this;
                                        Message.DeleteTest right = (Message.DeleteTest)obj;
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._testGuid, right._testGuid);
                                    }
                                // Tags 23 and 24 have no branch and fall to the default. Here only
                                // the access code string is compared, ordinally and
                                // case-sensitively, so codes that differ only in letter case are
                                // different requests.
                                case 25:
                                    {
                                        Message.TryConnectAccessCode left = (Message.TryConnectAccessCode)this;
                                        Message.TryConnectAccessCode right = (Message.TryConnectAccessCode)obj;
                                        return string.Equals(left._code, right._code);
                                    }
                                case 26:
                                    {
                                        Message.CreateCodeToAddToInstitution left = (Message.CreateCodeToAddToInstitution)this;
                                        Message.CreateCodeToAddToInstitution right = (Message.CreateCodeToAddToInstitution)obj;
                                        // All three fields must match. The class id and email
                                        // domain go through comp, so comp decides how they
                                        // compare, not reference identity.
                                        return left._institutionId == right._institutionId && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._classId, right._classId) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._emailDomain, right._emailDomain);
                                    }
                                // Only the code string is compared, ordinally. Two attempts to
                                // join with the same code are equal requests.
                                case 27:
                                    {
                                        Message.UseCodeToJoinInstitution left = (Message.UseCodeToJoinInstitution)this;
                                        Message.UseCodeToJoinInstitution right = (Message.UseCodeToJoinInstitution)obj;
                                        return string.Equals(left._code, right._code);
                                    }
                                // Only the institution id is compared.
                                case 28:
                                    {
                                        Message.GetCodesForJoiningInstitution left = (Message.GetCodesForJoiningInstitution)this;
                                        Message.GetCodesForJoiningInstitution right = (Message.GetCodesForJoiningInstitution)obj;
                                        return left._institutionId == right._institutionId;
                                    }
                                // The code and the institution id must both match, so removing the
                                // same code string from two institutions gives two different
                                // requests.
                                case 29:
                                    {
                                        Message.RemoveInviteCode left = (Message.RemoveInviteCode)this;
                                        Message.RemoveInviteCode right = (Message.RemoveInviteCode)obj;
                                        return string.Equals(left._code, right._code) && left._institutionId == right._institutionId;
                                    }
                                // The user id and the institution id must both match. Tag 9
                                // compares a user with a class instead. The two share the label
                                // RemUsr but never compare equal, because their tags differ.
                                case 30:
                                    {
                                        Message.RemoveUserFromInstitution left = (Message.RemoveUserFromInstitution)this;
                                        Message.RemoveUserFromInstitution right = (Message.RemoveUserFromInstitution)obj;
                                        return left._userId == right._userId && left._institutionId == right._institutionId;
                                    }
                                // The receipt is compared as a whole through comp, so two receipts
                                // are equal only when every part that comp inspects matches.
                                case 31:
                                    {
                                        Message.VerifyAppPurchase left = (Message.VerifyAppPurchase)this;
                                        Message.VerifyAppPurchase right = (Message.VerifyAppPurchase)obj;
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._inAppReceipt, right._inAppReceipt);
                                    }
                                // Both ids must match. Removing class 3 from institution 1 differs
                                // from removing class 3 from institution 2.
                                case 32:
                                    {
                                        Message.RemoveClass left = (Message.RemoveClass)this;
                                        Message.RemoveClass right = (Message.RemoveClass)obj;
                                        return left._classId == right._classId && left._institutionId == right._institutionId;
                                    }
                                case 33:
                                    {
                                        Message.UpdateUserRole left = (Message.UpdateUserRole)this;
                                        Message.UpdateUserRole right = (Message.UpdateUserRole)obj;
                                        // The user, the role and the institution must all match.
                                        // The same user given another role is a different request.
                                        return left._userId == right._userId && left._role == right._role && left._institutionId == right._institutionId;
                                    }
                                // Only the test assignment id is compared. Tag 35 has no branch
                                // and falls to the default.
                                case 34:
                                    {
                                        Message.DeleteTestAssignment left = (Message.DeleteTestAssignment)this;
                                        Message.DeleteTestAssignment right = (Message.DeleteTestAssignment)obj;
                                        return left._testAssignmentId == right._testAssignmentId;
                                    }
                                // Tag 37 has no branch and falls to the default. The feedback
                                // string is compared ordinally before the second field, so comp is
                                // reached only when the texts match.
                                case 36:
                                    {
                                        Message.SubmitFeedback left = (Message.SubmitFeedback)this;
                                        Message.SubmitFeedback right = (Message.SubmitFeedback)obj;
                                        // The feedback text and the second field must both match.
                                        // The second field is compared with comp.
                                        return string.Equals(left._feedback, right._feedback) && left.item2.Equals(right.item2, comp);
                                    }
                                // The subscription id string is compared ordinally, and nothing
                                // else in the case is read.
                                case 38:
                                    {
                                        Message.CancelStripeSubscription left = (Message.CancelStripeSubscription)this;
                                        Message.CancelStripeSubscription right = (Message.CancelStripeSubscription)obj;
                                        return string.Equals(left._stripeSubId, right._stripeSubId);
                                    }
                                // Tag 39 has no branch. Here all three fields must match, and the
                                // name is compared last: renaming class 3 in institution 1 to
                                // "Maths" and to "maths" gives two different requests.
                                case 40:
                                    {
                                        Message.RenameClass left = (Message.RenameClass)this;
                                        Message.RenameClass right = (Message.RenameClass)obj;
                                        return left._classId == right._classId && left._institutionId == right._institutionId && string.Equals(left._name, right._name);
                                    }
                                // Only the test assignment id decides equality.
                                case 41:
                                    {
                                        Message.GetTestAssignment left = (Message.GetTestAssignment)this;
                                        Message.GetTestAssignment right = (Message.GetTestAssignment)obj;
                                        return left._testAssignmentId == right._testAssignmentId;
                                    }
                                // The record Guid is compared through comp.
                                case 42:
                                    {
                                        Message.GetTestRecord left = (Message.GetTestRecord)this;
                                        Message.GetTestRecord right = (Message.GetTestRecord)obj;
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._testRecordGuid, right._testRecordGuid);
                                    }
                                case 43:
                                    {
                                        Message.GetContent left = (Message.GetContent)this;
                                        Message.GetContent right = (Message.GetContent)obj;
                                        ContentByCode item = left.item;
                                        ContentByCode item2 = right.item;
                                        // The content key decides equality through its own
                                        // structural Equals, using the same comparer.
                                        return item.Equals(item2, comp);
                                    }
                                case 44:
                                    {
                                        Message.AssignQuestionSet left = (Message.AssignQuestionSet)this;
                                        Message.AssignQuestionSet right = (Message.AssignQuestionSet)obj;
                                        // The class id, the test sync id and the settings must all
                                        // match. The cheap integer check runs first, and the order
                                        // changes only cost, not the result.
                                        if (left._classId == right._classId)
                                        {
                                            // The Guid is compared through comp only after the
                                            // class ids match. A false here skips the settings
                                            // entirely.
                                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._testSyncId, right._testSyncId))
                                            {
                                                // The settings are compared last, with their own
                                                // structural Equals and the same comp, so nested
                                                // settings values follow the caller's comparer too.
                                                AssignmentSettings settings = left._settings;
                                                AssignmentSettings settings2 = right._settings;
                                                return settings.Equals(settings2, comp);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                case 45:
                                    {
                                        Message.UpdateAssignedQuestionSet left = (Message.UpdateAssignedQuestionSet)this;
                                        Message.UpdateAssignedQuestionSet right = (Message.UpdateAssignedQuestionSet)obj;
                                        // The settings are compared only when the assignment ids
                                        // already match. A mismatch returns false at once without
                                        // reading either settings value.
                                        if (left._testAssignmentId == right._testAssignmentId)
                                        {
                                            AssignmentSettings settings3 = left.item2;
                                            AssignmentSettings settings4 = right.item2;
                                            // The assignment id and the new settings must both
                                            // match. Two updates to one assignment with different
                                            // settings are distinct.
                                            return settings3.Equals(settings4, comp);
                                        }
                                        return false;
                                    }
                                case 46:
                                    {
                                        Message.SyncActivities left = (Message.SyncActivities)this;
                                        Message.SyncActivities right = (Message.SyncActivities)obj;
                                        // Compared the same way as Sync: the activity payload and
                                        // the row version must both match.
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._activities, right._activities) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._rowVersion, right._rowVersion);
                                    }
                                case 47:
                                    {
                                        Message.GetUserActivityReports left = (Message.GetUserActivityReports)this;
                                        Message.GetUserActivityReports right = (Message.GetUserActivityReports)obj;
                                        // The user and both ends of the range must match. The same
                                        // range for another user, or the same start with another
                                        // end, is a different request.
                                        if (left._userId == right._userId)
                                        {
                                            // Each Instant is compared with its own structural
                                            // Equals and the same comp. The start dates go first,
                                            // and the end dates are read only when the starts
                                            // match.
                                            Instant startDate = left._startDate;
                                            Instant startDate2 = right._startDate;
                                            if (startDate.Equals(startDate2, comp))
                                            {
                                                Instant endDate = left._endDate;
                                                Instant endDate2 = right._endDate;
                                                return endDate.Equals(endDate2, comp);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                case 48:
                                    {
                                        Message.GetUserQuestionSetAttempts left = (Message.GetUserQuestionSetAttempts)this;
                                        Message.GetUserQuestionSetAttempts right = (Message.GetUserQuestionSetAttempts)obj;
                                        // The integer user id is checked first, and the Guid is
                                        // compared only when the ids match.
                                        if (left._userId == right._userId)
                                        {
                                            // The user id and the test Guid must both match.
                                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, left._testGuid, right._testGuid);
                                        }
                                        return false;
                                    }
                                case 49:
                                    {
                                        Message.InviteMultipleUsers left = (Message.InviteMultipleUsers)this;
                                        Message.InviteMultipleUsers right = (Message.InviteMultipleUsers)obj;
                                        // The invitation list and the optional class id must both
                                        // match. Both are compared through comp.
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._invs, right._invs) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, left._classIdOpt, right._classIdOpt);
                                    }
                                // Every case without a branch above is equal whenever the tags
                                // match, so its field values are never inspected. A field added to
                                // such a case needs its own branch here, or requests that differ
                                // only in that field will still compare equal.
                                default:
                                    // This default covers tags 0, 1, 15, 18, 23, 24, 35, 37 and
                                    // 39, plus any tag above 49. Two messages that share one of
                                    // these tags are always equal here, whatever their fields
                                    // hold.
                                    return true;
                            }
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Short label for each message case, one per tag. Labels are not unique: tags 9 and 30
            /// both give "RemUsr". A label therefore cannot be used to tell cases apart.
            /// </summary>
            public string Abbreviation
            {
                get
                {
                    // The switch reads Tag and returns a literal string. No field value is read,
                    // so two messages of one case always share a label: any Sync message, tag 20,
                    // gives "Sync".
                    int tag = Tag;
                    switch (tag)
                    {
                        case 1:
                            return "MyCls";
                        case 2:
                            return "CreateCls";
                        case 3:
                            return "InstUsr";
                        case 4:
                            return "InstInvs";
                        case 5:
                            return "InstCls";
                        case 6:
                            return "InstTests";
                        case 7:
                            return "ClsUsr";
                        case 8:
                            return "AdUsr";
                        // Tag 9 shares this label with tag 30, a different case. One removes a
                        // user from a class and the other from an institution, so the label alone
                        // cannot show which one was meant.
                        case 9:
                            return "RemUsr";
                        case 10:
                            return "InvUsr";
                        case 11:
                            return "CanInv";
                        case 12:
                            return "AccInv";
                        case 13:
                            return "UnasgnTst";
                        case 14:
                            return "MyAsgnAtInst";
                        case 15:
                            return "AsgnByMe";
                        case 16:
                            return "AsgnAtInst";
                        case 17:
                            return "AsgnAttmpts";
                        case 18:
                            return "UsrData";
                        case 19:
                            return "CreateUsr";
                        case 20:
                            return "Sync";
                        case 21:
                            return "CreateInstTst";
                        case 22:
                            return "DelTest";
                        case 23:
                            return "TstsICreated";
                        case 24:
                            return "DelMyQA";
                        case 25:
                            return "CnctAccCode";
                        case 26:
                            return "CreateCode";
                        case 27:
                            return "UseCode";
                        case 28:
                            return "GetCodes";
                        case 29:
                            return "RemCode";
                        // This is the same text as tag 9. Any lookup from label back to tag would
                        // find two matches for "RemUsr".
                        case 30:
                            return "RemUsr";
                        case 31:
                            return "VerifyPurch";
                        case 32:
                            return "RemCls";
                        case 33:
                            return "UpdUsrRole";
                        case 34:
                            return "DelAsgn";
                        case 35:
                            return "RfrshUsr";
                        case 36:
                            return "SbmtFdbk";
                        case 37:
                            return "OwnedAcc";
                        case 38:
                            return "CanStpSub";
                        case 39:
                            return "PurchasableSubs";
                        case 40:
                            return "RenamCls";
                        case 41:
                            return "GetTA";
                        case 42:
                            return "GetTR";
                        case 43:
                            return "GetCtnt";
                        case 44:
                            return "AsgnQs";
                        case 45:
                            return "UpdAsQs";
                        case 46:
                            return "SyncActv";
                        case 47:
                            return "UsrActRep";
                        case 48:
                            return "UsrQsAtts";
                        // Tag 49 is the highest tag with its own label here, and it is also the
                        // highest tag with a branch in Equals.
                        case 49:
                            return "InvMultUsrs";
                        // This branch covers tag 0 and any tag not listed above. A case added
                        // without its own label here will read as "MyInst".
                        default:
                            return "MyInst";
                    }
                }
            }
        }
    }
}
