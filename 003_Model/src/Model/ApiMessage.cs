/*
 * Computes structural hash codes for the API message union. A message's integer tag picks its
 * concrete case, the message is cast to that case, and its fields are folded one by one into a
 * running hash that starts from the tag. Small local helpers turn shorts, strings and other values
 * into ints, and one mixing function combines them. The comparer-taking overload does all the
 * work. The parameterless override only supplies F#'s default generic equality comparer, so both
 * paths give the same value for the same message.
 */
using EduTypes;
using Microsoft.FSharp.Core;
using Model.Activity;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using FSUtils;
using Model.UsersAndInstitutions;
using Questions;
using static Model.Subscriptions;

namespace Model
{
    public static partial class ApiMessage
    {
        public partial class Message
        {
            /// <summary>
            /// Hash tables rely on equal messages giving equal hashes. The comp argument is passed
            /// down to every nested hash (through OfGeneric and the fields' own GetHashCode(comp)
            /// calls), so values inside a message are hashed by the same comparer as the message
            /// itself.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                // Folds one value into the accumulator. It shifts acc left by 6 and right by 2
                // (arithmetic, so the sign is kept), adds both to value, then adds a fixed
                // constant; overflow wraps silently in the default unchecked context. Example:
                // Mix(2, 5) = -1640531527 + (5 + (128 + 0)) = -1640531394. Because acc is shifted
                // before each add, swapping the order of two fields changes the result.
                int Mix(int acc, int value) => -1640531527 + (value + ((acc << 6) + (acc >> 2)));
                // Widens a short by placing its bits in both halves of an int. The low half is the
                // unsigned 16-bit pattern, and the high half comes from the sign-extended value
                // shifted left 16. Example: 1 gives 1 | 65536 = 65537, and -1 gives 65535 | -65536
                // = -1.
                int OfShort(short value) => (ushort)value | value << 16;
                // Null strings hash to 0 instead of throwing. string.GetHashCode is not guaranteed
                // stable across processes or runtime versions, so hashes of messages that carry
                // strings should stay in memory and not be stored or sent.
                int OfString(string value) => value != null ? value.GetHashCode() : 0;
                // Every field not handled by the helpers above goes through F#'s structural
                // hashing with the same comparer, so nested collections and records are hashed by
                // content rather than by reference.
                int OfGeneric<T>(T value) => LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, value);

                // Each case assigns and returns hash itself; only the default branch returns
                // without touching it.
                int hash;
                // The cast inside each case is valid only because Tag identifies the concrete
                // case. Seeding with the tag keeps two cases with the same field values apart.
                switch (this.Tag)
                {
                    // Example: institution id 1 with a null class name gives Mix(2, 65537) =
                    // -1640531527 + (65537 + 128) = -1640465862, which is then mixed with 0 for
                    // the null string.
                    case 2:
                    {
                        var msg = (CreateClass)this;
                        hash = 2;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        hash = Mix(hash, OfString(msg._className));
                        return hash;
                    }
                    // Cases 3 to 6 all hash only an institution id, so for the same institution
                    // they differ only through their tag seeds.
                    case 3:
                    {
                        var msg = (GetInstitutionUsers)this;
                        hash = 3;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        return hash;
                    }
                    case 4:
                    {
                        var msg = (GetInstitutionInvitations)this;
                        hash = 4;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        return hash;
                    }
                    case 5:
                    {
                        var msg = (GetInstitutionClasses)this;
                        hash = 5;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        return hash;
                    }
                    case 6:
                    {
                        var msg = (GetInstitutionalTests)this;
                        hash = 6;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        return hash;
                    }
                    case 7:
                    {
                        // Class and user ids are already ints and are mixed in unchanged, with no
                        // widening helper.
                        var msg = (GetClassUsers)this;
                        hash = 7;
                        hash = Mix(hash, msg._classId);
                        return hash;
                    }
                    case 8:
                    {
                        // Same fields, in the same order, as the remove case below; only the seed
                        // 8 versus 9 separates an add from a remove for the same pair.
                        var msg = (AddUserToClassByUserId)this;
                        hash = 8;
                        hash = Mix(hash, msg._classId);
                        hash = Mix(hash, msg._userId);
                        return hash;
                    }
                    case 9:
                    {
                        var msg = (RemoveUserFromClassByUserId)this;
                        hash = 9;
                        hash = Mix(hash, msg._classId);
                        hash = Mix(hash, msg._userId);
                        return hash;
                    }
                    case 10:
                    {
                        var msg = (InviteUserToInstitution)this;
                        hash = 10;
                        // The whole invitation payload is hashed structurally as one value, not
                        // field by field.
                        hash = Mix(hash, OfGeneric(msg.item));
                        return hash;
                    }
                    case 11:
                    {
                        var msg = (CancelInvitation)this;
                        hash = 11;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        hash = Mix(hash, OfString(msg._email));
                        return hash;
                    }
                    case 12:
                    {
                        var msg = (AcceptInvitationToInstitution)this;
                        hash = 12;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        return hash;
                    }
                    case 13:
                    {
                        var msg = (UnAssignTest)this;
                        hash = 13;
                        // The sync id goes through structural hashing, while the int class id is
                        // mixed directly.
                        hash = Mix(hash, OfGeneric(msg._testSyncId));
                        hash = Mix(hash, msg._classId);
                        return hash;
                    }
                    case 14:
                    {
                        var msg = (GetMyTestAssignmentsAtInstitution)this;
                        hash = 14;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        return hash;
                    }
                    // Tag 15 has no case here, so it falls to the default branch.
                    case 16:
                    {
                        var msg = (GetTestAssignmentsAtInstitution)this;
                        hash = 16;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        return hash;
                    }
                    case 17:
                    {
                        var msg = (GetAllStudentTestAssignmentAttempts)this;
                        hash = 17;
                        hash = Mix(hash, msg._testAssignmentId);
                        return hash;
                    }
                    case 19:
                    {
                        var msg = (CreateOrUpdateUser)this;
                        hash = 19;
                        hash = Mix(hash, OfGeneric(msg._user));
                        return hash;
                    }
                    case 20:
                    {
                        var msg = (Sync)this;
                        hash = 20;
                        // Both the row version and the upload are hashed structurally, so the cost
                        // grows with the size of the upload.
                        hash = Mix(hash, OfGeneric(msg._rowVersion));
                        hash = Mix(hash, OfGeneric(msg._upload));
                        return hash;
                    }
                    case 21:
                    {
                        var msg = (CreateInstitutionTest)this;
                        hash = 21;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        hash = Mix(hash, OfGeneric(msg.item1));
                        return hash;
                    }
                    case 22:
                    {
                        var msg = (DeleteTest)this;
                        hash = 22;
                        hash = Mix(hash, OfGeneric(msg._testGuid));
                        return hash;
                    }
                    case 25:
                    {
                        var msg = (TryConnectAccessCode)this;
                        hash = 25;
                        hash = Mix(hash, OfString(msg._code));
                        return hash;
                    }
                    case 26:
                    {
                        var msg = (CreateCodeToAddToInstitution)this;
                        hash = 26;
                        // Field order here is email domain, class id, then institution id;
                        // reordering these lines would change every hash for this case.
                        hash = Mix(hash, OfGeneric(msg._emailDomain));
                        hash = Mix(hash, OfGeneric(msg._classId));
                        hash = Mix(hash, OfShort(msg._institutionId));
                        return hash;
                    }
                    case 27:
                    {
                        var msg = (UseCodeToJoinInstitution)this;
                        hash = 27;
                        hash = Mix(hash, OfString(msg._code));
                        return hash;
                    }
                    case 28:
                    {
                        var msg = (GetCodesForJoiningInstitution)this;
                        hash = 28;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        return hash;
                    }
                    case 29:
                    {
                        var msg = (RemoveInviteCode)this;
                        hash = 29;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        hash = Mix(hash, OfString(msg._code));
                        return hash;
                    }
                    case 30:
                    {
                        var msg = (RemoveUserFromInstitution)this;
                        hash = 30;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        hash = Mix(hash, msg._userId);
                        return hash;
                    }
                    case 31:
                    {
                        var msg = (VerifyAppPurchase)this;
                        hash = 31;
                        hash = Mix(hash, OfGeneric(msg._inAppReceipt));
                        return hash;
                    }
                    case 32:
                    {
                        var msg = (RemoveClass)this;
                        hash = 32;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        hash = Mix(hash, msg._classId);
                        return hash;
                    }
                    case 33:
                    {
                        var msg = (UpdateUserRole)this;
                        hash = 33;
                        hash = Mix(hash, OfShort(msg._institutionId));
                        // The role is hashed through its underlying integer value, so two roles
                        // with the same numeric value hash alike.
                        hash = Mix(hash, (int)msg._role);
                        hash = Mix(hash, msg._userId);
                        return hash;
                    }
                    case 34:
                    {
                        var msg = (DeleteTestAssignment)this;
                        hash = 34;
                        hash = Mix(hash, msg._testAssignmentId);
                        return hash;
                    }
                    case 36:
                    {
                        var msg = (SubmitFeedback)this;
                        hash = 36;
                        // item2 supplies its own comparer-taking GetHashCode, which keeps the same
                        // comp flowing into its fields.
                        hash = Mix(hash, msg.item2.GetHashCode(comp));
                        hash = Mix(hash, OfString(msg._feedback));
                        return hash;
                    }
                    case 38:
                    {
                        var msg = (CancelStripeSubscription)this;
                        hash = 38;
                        hash = Mix(hash, OfString(msg._stripeSubId));
                        return hash;
                    }
                    case 40:
                    {
                        var msg = (RenameClass)this;
                        hash = 40;
                        hash = Mix(hash, OfString(msg._name));
                        hash = Mix(hash, OfShort(msg._institutionId));
                        hash = Mix(hash, msg._classId);
                        return hash;
                    }
                    case 41:
                    {
                        var msg = (GetTestAssignment)this;
                        hash = 41;
                        hash = Mix(hash, msg._testAssignmentId);
                        return hash;
                    }
                    case 42:
                    {
                        var msg = (GetTestRecord)this;
                        hash = 42;
                        hash = Mix(hash, OfGeneric(msg._testRecordGuid));
                        return hash;
                    }
                    case 43:
                    {
                        var msg = (GetContent)this;
                        hash = 43;
                        // Like the feedback case, the content key is hashed through its own
                        // GetHashCode(comp) rather than through OfGeneric.
                        hash = Mix(hash, msg.item.GetHashCode(comp));
                        return hash;
                    }
                    case 44:
                    {
                        var msg = (AssignQuestionSet)this;
                        hash = 44;
                        // Settings, then sync id, then class id; all three must match for two
                        // assignments to share a hash in the usual case.
                        hash = Mix(hash, msg._settings.GetHashCode(comp));
                        hash = Mix(hash, OfGeneric(msg._testSyncId));
                        hash = Mix(hash, msg._classId);
                        return hash;
                    }
                    case 45:
                    {
                        var msg = (UpdateAssignedQuestionSet)this;
                        hash = 45;
                        hash = Mix(hash, msg.item2.GetHashCode(comp));
                        hash = Mix(hash, msg._testAssignmentId);
                        return hash;
                    }
                    case 46:
                    {
                        var msg = (SyncActivities)this;
                        hash = 46;
                        hash = Mix(hash, OfGeneric(msg._rowVersion));
                        hash = Mix(hash, OfGeneric(msg._activities));
                        return hash;
                    }
                    case 47:
                    {
                        var msg = (GetUserActivityReports)this;
                        hash = 47;
                        // The end date is mixed before the start date, so swapping the two Instant
                        // values generally gives a different hash.
                        Instant endDate = msg._endDate;
                        hash = Mix(hash, endDate.GetHashCode(comp));
                        Instant startDate = msg._startDate;
                        hash = Mix(hash, startDate.GetHashCode(comp));
                        hash = Mix(hash, msg._userId);
                        return hash;
                    }
                    case 48:
                    {
                        var msg = (GetUserQuestionSetAttempts)this;
                        hash = 48;
                        hash = Mix(hash, OfGeneric(msg._testGuid));
                        hash = Mix(hash, msg._userId);
                        return hash;
                    }
                    case 49:
                    {
                        var msg = (InviteMultipleUsers)this;
                        hash = 49;
                        // The optional class id is hashed structurally, so an absent class and a
                        // present one hash differently in the usual case.
                        hash = Mix(hash, OfGeneric(msg._classIdOpt));
                        hash = Mix(hash, OfGeneric(msg._invs));
                        return hash;
                    }
                    // Tags without a branch here, including 0, 1, 15, 18, 23, 24, 35, 37 and 39,
                    // hash to the bare tag. Every message with such a tag therefore shares one
                    // hash code.
                    default:
                        return this._tag;
                }
            }

            /// <summary>
            /// Sealed, so derived case types cannot replace the structural hash.
            /// </summary>
            public sealed override int GetHashCode()
            {
                // Using F#'s default generic equality comparer here makes hashing in ordinary .NET
                // collections match the comparer-based path above.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
        }
    }
}
