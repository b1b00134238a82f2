/*
 * Fills in partial record classes, mostly with a constructor that stores each argument in its
 * field and read-only properties over those fields. Most of them also get structural Equals and
 * GetHashCode. Those records list their fields in a new object array on every read of Fields.
 * Equals and GetHashCode both pass that array to RecordEquality, which walks it slot by slot with
 * F# generic equality and hashing. Because both methods read the same array, two records that
 * compare equal also hash equal. Progress is a plain struct that wraps a double and formats it as
 * a rounded percentage.
 */
using System;
using Microsoft.FSharp.Core;
using FSUtils;
using EduTypes;
using Model.UsersAndInstitutions;

// The record types keep their fields under the F# names; these halves give them the constructors
// and the PascalCase members that the callers use.

namespace Model.Activity
{
    public partial class TimedActivity
    {
        public TimedActivity(Activity activity, Instant time) { this.activity = activity; this.time = time; }
        /// <summary>
        /// The order of this array drives both equality and hashing, and a new array is built on
        /// each read, so every comparison or hash allocates. A record field left out of this array
        /// takes no part in Equals or GetHashCode.
        /// </summary>
        internal object[] Fields => new object[] { activity, time };
        /// <summary>
        /// The type test makes null, or an object of another type, compare unequal. A match then
        /// compares the two Fields arrays slot by slot.
        /// </summary>
        public override bool Equals(object obj) => obj is TimedActivity o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public Activity Activity => activity;
        public Instant Time => time;
    }

    public partial class TimedActivityReport
    {
        /// <summary>
        /// Name and score take part in equality, so two reports of one activity at one time still
        /// differ if their names or scores differ.
        /// </summary>
        public TimedActivityReport(ActivityReport activityReport, Instant time, string name, global::Questions.Score score, global::Questions.Progress progress)
        { this.activityReport = activityReport; this.time = time; this.name = name; this.score = score; this.progress = progress; }
        internal object[] Fields => new object[] { activityReport, time, name, score, progress };
        public override bool Equals(object obj) => obj is TimedActivityReport o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public ActivityReport ActivityReport => activityReport;
        public Instant Time => time;
        public string Name => name;
        public global::Questions.Score Score => score;
        /// <summary>
        /// Exposes the progress field under a name that differs from the field's.
        /// </summary>
        public global::Questions.Progress ActivityProgress => progress;
    }
}

namespace Questions
{
    /// <summary>How far through a question set a user got, as a fraction from 0 to 1.</summary>
    [Serializable]
    public struct Progress : IEquatable<Progress>
    {
        internal readonly double progress;
        /// <summary>
        /// Stores the value as given, without clamping to 0..1, so 1.5 is kept and later shows as
        /// "150%".
        /// </summary>
        public Progress(double progress) { this.progress = progress; }
        public double Value => progress;
        /// <summary>
        /// Scales to percent and rounds with Math.Round's default round-half-to-even rule. For
        /// example, 0.4567 gives 45.67, which becomes 46 and "46%", and 0.125 gives 12.5, which
        /// rounds to 12 and shows "12%". Invariant culture keeps the digits free of locale
        /// formatting.
        /// </summary>
        public string PercentageStr => Math.Round(progress * 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture) + "%";
        /// <summary>
        /// Uses double.Equals, under which two NaN values are equal (unlike with the == operator),
        /// so a NaN progress still equals itself.
        /// </summary>
        public bool Equals(Progress other) => progress.Equals(other.progress);
        public override bool Equals(object obj) => obj is Progress p && Equals(p);
        /// <summary>
        /// Hashes the same double that Equals compares, so equal values share a hash.
        /// </summary>
        public override int GetHashCode() => progress.GetHashCode();
    }

    public partial class AssignmentDueSettings
    {
        /// <summary>
        /// The due instant and the flag for showing solutions before it both take part in equality.
        /// </summary>
        public AssignmentDueSettings(Instant due, bool allowShowSolutionsBeforeDue) { this.due = due; this.allowShowSolutionsBeforeDue = allowShowSolutionsBeforeDue; }
        internal object[] Fields => new object[] { due, allowShowSolutionsBeforeDue };
        public override bool Equals(object obj) => obj is AssignmentDueSettings o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public Instant Due => due;
        public bool AllowShowSolutionsBeforeDue => allowShowSolutionsBeforeDue;
    }

    public partial class ExamSettings
    {
        /// <summary>
        /// Stores the three values as given, with no check that the end follows the start or that
        /// the length fits between them.
        /// </summary>
        public ExamSettings(Instant startTime, Instant endTime, TimeSpan examLength) { this.startTime = startTime; this.endTime = endTime; this.examLength = examLength; }
        internal object[] Fields => new object[] { startTime, endTime, examLength };
        public override bool Equals(object obj) => obj is ExamSettings o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public Instant StartTime => startTime;
        public Instant EndTime => endTime;
        public TimeSpan ExamLength => examLength;
    }

    public partial class TestAssignment
    {
        /// <summary>
        /// Classroom is a differently named member. The Class property returns it, and Fields
        /// includes it in equality.
        /// </summary>
        public TestAssignment(int id, TestRecord testRecord, Class classroom, User assignedBy, Instant timeAssigned, AssignmentSettings assignmentSettings)
        { this.id = id; this.testRecord = testRecord; Classroom = classroom; this.assignedBy = assignedBy; this.timeAssigned = timeAssigned; this.assignmentSettings = assignmentSettings; }
        internal object[] Fields => new object[] { id, testRecord, Classroom, assignedBy, timeAssigned, assignmentSettings };
        public override bool Equals(object obj) => obj is TestAssignment o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public int Id => id;
        public TestRecord TestRecord => testRecord;
        /// <summary>
        /// Named the same as its type, which C# allows; it returns the Classroom member.
        /// </summary>
        public Class Class => Classroom;
        public User AssignedBy => assignedBy;
        public Instant TimeAssigned => timeAssigned;
        public AssignmentSettings AssignmentSettings => assignmentSettings;
    }
}

namespace Model.UsersAndInstitutions
{
    public partial class B2CData
    {
        /// <summary>
        /// Equality covers the access token and its expiration, so the same account before and
        /// after a token refresh gives unequal records.
        /// </summary>
        public B2CData(string accessToken, Instant accessTokenExpiration, string userName, string email, string accountIdentifier, AuthenticationProvider authProvider)
        { this.accessToken = accessToken; this.accessTokenExpiration = accessTokenExpiration; this.userName = userName; this.email = email; this.accountIdentifier = accountIdentifier; this.authProvider = authProvider; }
        internal object[] Fields => new object[] { accessToken, accessTokenExpiration, userName, email, accountIdentifier, authProvider };
        public override bool Equals(object obj) => obj is B2CData o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public string AccessToken => accessToken;
        public Instant AccessTokenExpiration => accessTokenExpiration;
        public string UserName => userName;
        public string Email => email;
        public string AccountIdentifier => accountIdentifier;
        public AuthenticationProvider AuthenticationProvider => authProvider;
        /// <summary>
        /// A second name for the same field as AuthenticationProvider, so both always return the
        /// same value.
        /// </summary>
        public AuthenticationProvider AuthProvider => authProvider;
    }

    public partial class UserInfo
    {
        /// <summary>
        /// Equality covers all five fields, including the Guid and the provider, so two entries
        /// that differ only in provider are unequal.
        /// </summary>
        public UserInfo(string firstName, string lastName, string email, Guid aDUserId, AuthenticationProvider authProvider)
        { this.firstName = firstName; this.lastName = lastName; this.email = email; this.aDUserId = aDUserId; this.authProvider = authProvider; }
        internal object[] Fields => new object[] { firstName, lastName, email, aDUserId, authProvider };
        public override bool Equals(object obj) => obj is UserInfo o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public string FirstName => firstName;
        public string LastName => lastName;
        public string Email => email;
        public Guid ADUserId => aDUserId;
        public AuthenticationProvider AuthProvider => authProvider;
    }

    public partial class User
    {
        /// <summary>
        /// User gets only read-only properties here, with no constructor and no Equals or
        /// GetHashCode override.
        /// </summary>
        public int Id => id;
        public string FirstName => firstName;
        public string LastName => lastName;
        public string Email => email;
    }

    public partial class Class
    {
        /// <summary>
        /// Forwards to the constructor that takes the name first and the id third, while callers of
        /// this overload pass id, institution id, name, then the ad hoc flag. Because a short
        /// converts to int implicitly, a swap of the two ids in the forwarding call could still
        /// compile.
        /// </summary>
        public Class(int id, short institutionId, string name, bool adHoc) : this(name, institutionId, id, adHoc) { }
        public int Id => id;
        public short InstitutionId => institutionId;
        public string Name => name;
        public bool AdHoc => adHoc;
    }

    public partial class Invitation
    {
        public Invitation(string firstName, string lastName, string email, InstitutionalStatus instStatus, Instant invitationDate, InvitationType invitationType)
        { this.firstName = firstName; this.lastName = lastName; this.email = email; this.instStatus = instStatus; this.invitationDate = invitationDate; this.invitationType = invitationType; }
        internal object[] Fields => new object[] { firstName, lastName, email, instStatus, invitationDate, invitationType };
        public override bool Equals(object obj) => obj is Invitation o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public string FirstName => firstName;
        public string LastName => lastName;
        public string Email => email;
        public InstitutionalStatus InstitutionalStatus => instStatus;
        public Instant InvitationDate => invitationDate;
        public InvitationType InvitationType => invitationType;
    }

    public partial class InviteCodeDisplayData
    {
        /// <summary>
        /// At runtime an F# None option is null, so a missing class name or domain reaches
        /// RecordEquality as null. Two None values then compare equal and add 0 to the hash before
        /// mixing.
        /// </summary>
        public InviteCodeDisplayData(string code, FSharpOption<string> className, FSharpOption<string> domain) { this.code = code; this.className = className; this.domain = domain; }
        internal object[] Fields => new object[] { code, className, domain };
        public override bool Equals(object obj) => obj is InviteCodeDisplayData o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public string Code => code;
        public FSharpOption<string> ClassName => className;
        public FSharpOption<string> Domain => domain;
    }

    public partial class RowVersion
    {
        /// <summary>
        /// Keeps the caller's array itself, so changing that array later changes this record's
        /// equality and hash. F# generic equality compares the bytes rather than the reference, so
        /// two separate arrays with the same content are equal.
        /// </summary>
        public RowVersion(byte[] data) { this.data = data; }
        internal object[] Fields => new object[] { data };
        public override bool Equals(object obj) => obj is RowVersion o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
        public byte[] Data => data;
    }
}

namespace Model
{
    /// <summary>
    /// Structural equality of the records: equal when every field is equal under F# generic
    /// equality (so lists, options, arrays and nested records compare by content).
    /// </summary>
    internal static class RecordEquality
    {
        /// <summary>
        /// Walks only a's length and indexes b at the same position, so both arrays must come from
        /// the same record type's Fields, with equal length and order. Returns false at the first
        /// slot that differs. F# generic equality compares arrays and F# records by content and
        /// treats two nulls as equal.
        /// </summary>
        internal static bool FieldsEqual(object[] a, object[] b)
        {
            for (int i = 0; i < a.Length; i++)
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(a[i], b[i])) return false;
            return true;
        }

        /// <summary>
        /// Folds the fields in order. Each step shifts the running value left by 6 and right by 2,
        /// adds the field's hash, then adds the constant. With a single null field, num goes from 0
        /// to -1640531527. Swapping two fields generally changes the result, because earlier hashes
        /// get shifted further. The sums overflow for most inputs and rely on C#'s default
        /// unchecked arithmetic to wrap.
        /// </summary>
        internal static int FieldsHash(object[] fields)
        {
            int num = 0;
            foreach (var f in fields)
                num = -1640531527 + ((f == null ? 0 : LanguagePrimitives.HashCompare.GenericHashIntrinsic(f)) + ((num << 6) + (num >> 2)));
            return num;
        }
    }

    public static partial class Subscriptions
    {
        public partial class AppAccessGrant
        {
            /// <summary>
            /// A None end date is null at runtime and compares equal to another None. A Some end
            /// date compares by the Instant inside it.
            /// </summary>
            public AppAccessGrant(AppAccessBundle appAccessBundle, Instant startDate, FSharpOption<Instant> endDate) { this.appAccessBundle = appAccessBundle; this.startDate = startDate; this.endDate = endDate; }
        internal object[] Fields => new object[] { appAccessBundle, startDate, endDate };
        public override bool Equals(object obj) => obj is AppAccessGrant o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
            public AppAccessBundle AppAccessBundle => appAccessBundle;
            public Instant StartDate => startDate;
            public FSharpOption<Instant> EndDate => endDate;
        }

        public partial class PurchasableSubscriptionCommonInfo
        {
            /// <summary>
            /// Only a constructor is added here, with no Fields array or Equals override. The
            /// introductory price and period count arrive together as one optional tuple.
            /// </summary>
            public PurchasableSubscriptionCommonInfo(SubscriptionPeriod subPeriod, decimal localizedPrice, FSharpOption<Tuple<decimal, int>> introductoryPriceAndPeriods, string currencyCode, AppAccessBundle appAccessBundle)
            { this.subPeriod = subPeriod; this.localizedPrice = localizedPrice; this.introductoryPriceAndPeriods = introductoryPriceAndPeriods; this.currencyCode = currencyCode; this.appAccessBundle = appAccessBundle; }
        }

        public partial class InAppReceipt
        {
            /// <summary>
            /// The platform is stored as iarp and exposed as Platform. The signed data and
            /// signature are kept as the strings passed in, and all five values take part in
            /// equality.
            /// </summary>
            public InAppReceipt(InAppPurchasePlatform iarp, string signedData, string signature, string productId, string transactionId)
            { this.iarp = iarp; this.signedData = signedData; this.signature = signature; this.productId = productId; this.transactionId = transactionId; }
        internal object[] Fields => new object[] { iarp, signedData, signature, productId, transactionId };
        public override bool Equals(object obj) => obj is InAppReceipt o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
            public InAppPurchasePlatform Platform => iarp;
            public string SignedData => signedData;
            public string Signature => signature;
            public string ProductId => productId;
            public string TransactionId => transactionId;
        }

        public partial class SavedInAppBillingPendingPurchase
        {
            /// <summary>
            /// Equality spans id, product id and purchase token, so two saved purchases match only
            /// when all three strings match under the ordinal comparison used by F# generic
            /// equality.
            /// </summary>
            public SavedInAppBillingPendingPurchase(string id, string productId, string purchaseToken) { this.id = id; this.productId = productId; this.purchaseToken = purchaseToken; }
        internal object[] Fields => new object[] { id, productId, purchaseToken };
        public override bool Equals(object obj) => obj is SavedInAppBillingPendingPurchase o && Model.RecordEquality.FieldsEqual(Fields, o.Fields);
        public override int GetHashCode() => Model.RecordEquality.FieldsHash(Fields);
            public string Id => id;
            public string ProductId => productId;
            public string PurchaseToken => purchaseToken;
        }
    }
}
