/*
 * Converts the client-server protocol's messages and responses to and from CBOR, along with the
 * assignment, receipt, feedback and subscription records inside them. Each writer builds a
 * positional array, usually led by an integer tag that picks the union case, and its reader
 * indexes the same positions. Adding, removing or reordering a field or case therefore means
 * changing both sides together. Nested records go through their own writers and readers here or in
 * Core, Model, Questions, EduTypesRecords and UsersAndInstitutions. Collections and options go
 * through Core's generic helpers, which take FSharpFunc values, so the converters they need are
 * wrapped once and kept in static fields.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using EduTypes;
using FSUtils;
using Model;
using Model.Activity;
using Model.UsersAndInstitutions;
using static Model.ApiMessage;
using static Model.Subscriptions;
using TestAssignment = Questions.TestAssignment;
using AssignmentSettings = Questions.AssignmentSettings;
using AssignmentDueSettings = Questions.AssignmentDueSettings;
using ExamSettings = Questions.ExamSettings;
using QorSampledRQLAttempt = Questions.QorSampledRQLAttempt;

namespace Serialization
{
    /// <summary>
    /// The codecs of the client-server protocol: the messages the app sends, the responses the
    /// server gives, and the records inside them. A message or response is the array
    /// [tag, field0, field1, ...] with the union's own tag; each σ has the δ that reads it back.
    /// </summary>
    public static class Server
    {
        /// <summary>
        /// Wraps a plain delegate as the FSharpFunc that Core's generic sequence and option helpers
        /// take as their element codec.
        /// </summary>
        static FSharpFunc<T, U> Fn<T, U>(Converter<T, U> f) => FSharpFunc<T, U>.FromConverter(f);
        /// <summary>
        /// The params array becomes one CBOR array, so Arr(C(2), x) writes the two-element array
        /// [2, x] and readers can index it as a[0] and a[1].
        /// </summary>
        static CBORObject Arr(params CBORObject[] items) => CBORObject.FromObject(items);
        /// <summary>
        /// Boxes any primitive, string, Guid or byte array through CBORObject.FromObject; the
        /// matching reader must use the As… accessor of the same kind.
        /// </summary>
        static CBORObject C(object o) => CBORObject.FromObject(o);
        /// <summary>
        /// Reads an institution id as a 16-bit number; the checked conversion throws instead of
        /// wrapping when the value does not fit, so 40000 fails rather than turning negative.
        /// </summary>
        static short Short(CBORObject cb) => cb.AsNumber().ToInt16Checked();

        /// <summary>
        /// The element codecs below are built once and shared by every call, instead of wrapping a
        /// new delegate each time a message with an optional int, string or instant is written or
        /// read.
        /// </summary>
        static readonly FSharpFunc<int, CBORObject> σInt = Fn<int, CBORObject>(i => CBORObject.FromObject(i));
        static readonly FSharpFunc<CBORObject, int> δInt = Fn<CBORObject, int>(cb => cb.AsInt32());
        static readonly FSharpFunc<string, CBORObject> σStr = Fn<string, CBORObject>(s => CBORObject.FromObject(s));
        static readonly FSharpFunc<CBORObject, string> δStr = Fn<CBORObject, string>(cb => cb.AsString());
        static readonly FSharpFunc<Instant, CBORObject> σInstantFn = Fn<Instant, CBORObject>(Core.σInstant);
        static readonly FSharpFunc<CBORObject, Instant> δInstantFn = Fn<CBORObject, Instant>(Core.δInstant);

        // ---------------------------------------------------------------- records

        public static CBORObject σRowVersion(RowVersion rv) => CBORObject.FromObject(rv.data ?? new byte[0]);

        /// <summary>
        /// Reads the byte string σRowVersion writes; a row version written with null data was
        /// written as an empty byte string, so it comes back holding an empty array rather than
        /// null.
        /// </summary>
        public static RowVersion δRowVersion(CBORObject cb) => new RowVersion(cb.GetByteString());

        /// <summary>
        /// An exam is [1, [start, end, length]], with the three values nested in their own array;
        /// an assignment is [0, due option], where the option is [] for no due date or [[due, allow
        /// solutions before due]].
        /// </summary>
        public static CBORObject σAssignmentSettings(AssignmentSettings s)
        {
            // The exam case is tested first; any value that is not Exam is cast to Assignment, so
            // a new case of AssignmentSettings would throw InvalidCastException here.
            if (s is AssignmentSettings.Exam exam)
            {
                var e = exam.item;
                // The exam length goes through σTimeSpan as a tick count, which
                // δAssignmentSettings reads back through Core.δTimeSpan.
                return Arr(C(1), Arr(Core.σInstant(e.startTime), Core.σInstant(e.endTime), Core.σTimeSpan(e.examLength)));
            }
            var due = ((AssignmentSettings.Assignment)s)._due;
            // For an assignment due at some instant with solutions hidden, this writes [0,
            // [[instant, false]]]; without a due date it writes [0, []].
            return Arr(C(0), Core.σOpt(Fn<AssignmentDueSettings, CBORObject>(d => Arr(Core.σInstant(d.due), C(d.allowShowSolutionsBeforeDue))), due));
        }

        /// <summary>
        /// Reads the tags σAssignmentSettings writes; tags other than 0 and 1 throw
        /// MatchFailureException.
        /// </summary>
        public static AssignmentSettings δAssignmentSettings(CBORObject a)
        {
            switch (a[0].AsInt32())
            {
                case 0:
                    // Core.δOpt turns [] (or a CBOR null) into None, and otherwise reads d = [due,
                    // flag] from the option's single element.
                    return AssignmentSettings.NewAssignment(Core.δOpt(Fn<CBORObject, AssignmentDueSettings>(d => new AssignmentDueSettings(Core.δInstant(d[0]), d[1].AsBoolean())), a[1]));
                case 1:
                    var e = a[1];
                    // e[2] holds the exam length in ticks, so 90 minutes comes back from
                    // 54,000,000,000 ticks.
                    return AssignmentSettings.NewExam(new ExamSettings(Core.δInstant(e[0]), Core.δInstant(e[1]), Core.δTimeSpan.Invoke(e[2])));
                default:
                    throw new MatchFailureException("SerializationServer.fs", 0, 0);
            }
        }

        /// <summary>[id, test record, class, assigned by, time assigned, settings].</summary>
        public static CBORObject σTestAssignment(TestAssignment ta) => Arr(
            C(ta.id),
            EduTypesRecords.σTestRecord(ta.testRecord),
            UsersAndInstitutions.σClass(ta.Classroom),
            UsersAndInstitutions.σUser(ta.assignedBy),
            Core.σInstant(ta.timeAssigned),
            σAssignmentSettings(ta.assignmentSettings));

        /// <summary>
        /// Positions 0 to 5 must stay in the order σTestAssignment writes them, since each reader
        /// takes its field by index.
        /// </summary>
        public static TestAssignment δTestAssignment(CBORObject a) => new TestAssignment(
            a[0].AsInt32(),
            EduTypesRecords.δTestRecord(a[1]),
            UsersAndInstitutions.δClass(a[2]),
            UsersAndInstitutions.δUser(a[3]),
            Core.δInstant(a[4]),
            δAssignmentSettings(a[5]));

        /// <summary>
        /// The platform enum is written as its integer value and the four strings follow in a fixed
        /// order: signed data, signature, product id, transaction id.
        /// </summary>
        public static CBORObject σInAppReceipt(InAppReceipt r) =>
            Arr(C((int)r.iarp), C(r.signedData), C(r.signature), C(r.productId), C(r.transactionId));

        /// <summary>
        /// Casts the integer back to InAppPurchasePlatform without checking that it names a defined
        /// member.
        /// </summary>
        public static InAppReceipt δInAppReceipt(CBORObject a) =>
            new InAppReceipt((InAppPurchasePlatform)a[0].AsInt32(), a[1].AsString(), a[2].AsString(), a[3].AsString(), a[4].AsString());

        /// <summary>
        /// A feedback about a page is [2, page record]; the two field-less cases are [1] for
        /// DontLikeApp and [0] for anything else, which covers General.
        /// </summary>
        public static CBORObject σFeedbackType(FeedbackType ft)
        {
            if (ft is FeedbackType.FromNavPageRecord npr) return Arr(C(2), Model.σNavPageRecord(npr._npr));
            return Arr(C(ft.IsDontLikeApp ? 1 : 0));
        }

        /// <summary>
        /// Tag 2 is the only case with a second element; tags outside 0 to 2 throw
        /// MatchFailureException.
        /// </summary>
        public static FeedbackType δFeedbackType(CBORObject a)
        {
            switch (a[0].AsInt32())
            {
                case 0: return FeedbackType.General;
                case 1: return FeedbackType.DontLikeApp;
                case 2: return FeedbackType.NewFromNavPageRecord(Model.δNavPageRecord(a[1]));
                default: throw new MatchFailureException("SerializationServer.fs", 0, 0);
            }
        }

        // ---------------------------------------------------------------- subscriptions

        /// <summary>A bundle with its courses and their syllabi, written whole.</summary>
        public static CBORObject σAppAccessBundle(AppAccessBundle b) => Structural.σ(b);

        /// <summary>
        /// Reads what Structural.σ wrote for the bundle, case by case, through the same generic
        /// path.
        /// </summary>
        public static AppAccessBundle δAppAccessBundle(CBORObject a) => Structural.δ<AppAccessBundle>(a);

        /// <summary>
        /// A grant is [bundle, start, end option]; an open-ended grant writes its end as [], and
        /// one ending at an instant writes [instant].
        /// </summary>
        public static CBORObject σAppAccessGrant(AppAccessGrant g) =>
            Arr(σAppAccessBundle(g.appAccessBundle), Core.σInstant(g.startDate), Core.σOpt(σInstantFn, g.endDate));

        /// <summary>
        /// The end date is read through Core.δOpt, so a missing end comes back as None.
        /// </summary>
        public static AppAccessGrant δAppAccessGrant(CBORObject a) =>
            new AppAccessGrant(δAppAccessBundle(a[0]), Core.δInstant(a[1]), Core.δOpt(δInstantFn, a[2]));

        /// <summary>
        /// Stripe is [0, grant, bill payer id, subscription id, access code, code attempts,
        /// activated], seven elements; InApp is [1, grant, platform, transaction id, original
        /// transaction id, receipt], six elements.
        /// </summary>
        public static CBORObject σPurchasedSubscription(PurchasedSubscription p)
        {
            // The Stripe case is checked first; every other value is cast to InApp, so a third
            // case would throw here.
            if (p is PurchasedSubscription.Stripe s)
                return Arr(C(0), σAppAccessGrant(s.item1), C(s._stripeBillPayerId), C(s._stripeSubscriptionId), C(s._accessCode), C(s._codeAttempts), C(s._isActivated));
            var i = (PurchasedSubscription.InApp)p;
            return Arr(C(1), σAppAccessGrant(i.item1), C((int)i.item2), C(i._transactionId), C(i._originalTransactionId), C(i._receipt));
        }

        /// <summary>
        /// Tag 0 reads the seven-element Stripe form; any other tag is read with the InApp layout,
        /// with the platform enum at position 2.
        /// </summary>
        public static PurchasedSubscription δPurchasedSubscription(CBORObject a) =>
            a[0].AsInt32() == 0
                ? PurchasedSubscription.NewStripe(δAppAccessGrant(a[1]), a[2].AsString(), a[3].AsString(), a[4].AsString(), a[5].AsInt32(), a[6].AsBoolean())
                : PurchasedSubscription.NewInApp(δAppAccessGrant(a[1]), (InAppPurchasePlatform)a[2].AsInt32(), a[3].AsString(), a[4].AsString(), a[5].AsString());

        /// <summary>
        /// Subscribed is [0, purchased subscription], Trial [1, grant] and ViaSchool [2, grant,
        /// access level as an integer].
        /// </summary>
        public static CBORObject σOwnedAccess(OwnedAccess o)
        {
            switch (o)
            {
                case OwnedAccess.Subscribed s: return Arr(C(0), σPurchasedSubscription(s.item));
                case OwnedAccess.Trial t: return Arr(C(1), σAppAccessGrant(t.item));
                default:
                    // Reached for every value that is neither Subscribed nor Trial; the cast
                    // throws for anything other than ViaSchool.
                    var v = (OwnedAccess.ViaSchool)o;
                    return Arr(C(2), σAppAccessGrant(v.item1), C((int)v.item2));
            }
        }

        /// <summary>
        /// Tag 2 carries one more element than the others, the access level cast back from its
        /// integer; tags other than 0 to 2 throw MatchFailureException.
        /// </summary>
        public static OwnedAccess δOwnedAccess(CBORObject a)
        {
            switch (a[0].AsInt32())
            {
                case 0: return OwnedAccess.NewSubscribed(δPurchasedSubscription(a[1]));
                case 1: return OwnedAccess.NewTrial(δAppAccessGrant(a[1]));
                case 2: return OwnedAccess.NewViaSchool(δAppAccessGrant(a[1]), (AccessLevel)a[2].AsInt32());
                default: throw new MatchFailureException("SerializationServer.fs", 0, 0);
            }
        }

        /// <summary>
        /// Monthly is [0, month count] and Yearly is [1]; a three-month plan writes [0, 3].
        /// </summary>
        static CBORObject σSubscriptionPeriod(SubscriptionPeriod p) =>
            p is SubscriptionPeriod.Monthly m ? Arr(C(0), C(m.item)) : Arr(C(1));

        /// <summary>
        /// Only tag 0 reads a count; any other tag is read as Yearly.
        /// </summary>
        static SubscriptionPeriod δSubscriptionPeriod(CBORObject a) =>
            a[0].AsInt32() == 0 ? SubscriptionPeriod.NewMonthly(a[1].AsInt32()) : SubscriptionPeriod.Yearly;

        /// <summary>
        /// Prices are written as invariant-culture strings, so 4.99 goes out as "4.99" with a point
        /// whatever the machine's culture, and the decimal keeps its exact digits instead of
        /// passing through a double.
        /// </summary>
        static CBORObject σCommonInfo(PurchasableSubscriptionCommonInfo c) => Arr(
            σSubscriptionPeriod(c.subPeriod),
            C(c.localizedPrice.ToString(System.Globalization.CultureInfo.InvariantCulture)),
            Core.σOpt(Fn<Tuple<decimal, int>, CBORObject>(t => Arr(C(t.Item1.ToString(System.Globalization.CultureInfo.InvariantCulture)), C(t.Item2))), c.introductoryPriceAndPeriods),
            C(c.currencyCode),
            σAppAccessBundle(c.appAccessBundle));

        /// <summary>
        /// Parses the invariant-culture text that σCommonInfo writes; text that is not a decimal
        /// number throws FormatException.
        /// </summary>
        static decimal Dec(CBORObject cb) => decimal.Parse(cb.AsString(), System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// The optional introductory offer is [] when absent, or [[price text, period count]] when
        /// present, mirroring σCommonInfo.
        /// </summary>
        static PurchasableSubscriptionCommonInfo δCommonInfo(CBORObject a) => new PurchasableSubscriptionCommonInfo(
            δSubscriptionPeriod(a[0]),
            Dec(a[1]),
            Core.δOpt(Fn<CBORObject, Tuple<decimal, int>>(t => new Tuple<decimal, int>(Dec(t[0]), t[1].AsInt32())), a[2]),
            a[3].AsString(),
            δAppAccessBundle(a[4]));

        /// <summary>
        /// Stripe is [0, common info, product id, pricing plan id]; InApp is [1, common info,
        /// platform as integer, product id].
        /// </summary>
        public static CBORObject σPurchasableSubscription(PurchasableSubscription p)
        {
            if (p is PurchasableSubscription.Stripe s) return Arr(C(0), σCommonInfo(s.item1), C(s._productId), C(s._pricingPlanId));
            var i = (PurchasableSubscription.InApp)p;
            return Arr(C(1), σCommonInfo(i.item1), C((int)i.item2), C(i._productId));
        }

        /// <summary>
        /// Any tag other than 0 is read with the InApp layout.
        /// </summary>
        public static PurchasableSubscription δPurchasableSubscription(CBORObject a) =>
            a[0].AsInt32() == 0
                ? PurchasableSubscription.NewStripe(δCommonInfo(a[1]), a[2].AsString(), a[3].AsString())
                : PurchasableSubscription.NewInApp(δCommonInfo(a[1]), (InAppPurchasePlatform)a[2].AsInt32(), a[3].AsString());

        // ---------------------------------------------------------------- messages

        static readonly FSharpFunc<QorSampledRQLAttempt, CBORObject> σAttemptFn = Fn<QorSampledRQLAttempt, CBORObject>(Questions.σQorSampledRQLAttempt);
        /// <summary>
        /// The cached converters below let Core's sequence and option helpers encode and decode
        /// attempts, activities and invitations without building a new delegate for each message.
        /// </summary>
        static readonly FSharpFunc<CBORObject, QorSampledRQLAttempt> δAttemptFn = Fn<CBORObject, QorSampledRQLAttempt>(Questions.δQorSampledRQLAttempt);
        static readonly FSharpFunc<TimedActivity, CBORObject> σTimedActivityFn = Fn<TimedActivity, CBORObject>(Model.σTimedActivity);
        static readonly FSharpFunc<CBORObject, TimedActivity> δTimedActivityFn = Fn<CBORObject, TimedActivity>(Model.δTimedActivity);
        static readonly FSharpFunc<Invitation, CBORObject> σInvitationFn = Fn<Invitation, CBORObject>(UsersAndInstitutions.σInvitation);
        static readonly FSharpFunc<CBORObject, Invitation> δInvitationFn = Fn<CBORObject, Invitation>(UsersAndInstitutions.δInvitation);

        /// <summary>
        /// The tag written first is the union case's own Tag, so δMessage's case numbers must
        /// follow the order of Message's cases; field-less cases fall to the default and are
        /// written as the one-element array [tag].
        /// </summary>
        public static CBORObject σMessage(Message m)
        {
            // For example, GetMyInstitutions, with tag 0, is written as [0] by the default branch,
            // and CreateClass("Maths", 3) as [2, "Maths", 3].
            var t = C(m.Tag);
            switch (m)
            {
                case Message.CreateClass x: return Arr(t, C(x._className), C(x._institutionId));
                case Message.GetInstitutionUsers x: return Arr(t, C(x._institutionId));
                case Message.GetInstitutionInvitations x: return Arr(t, C(x._institutionId));
                case Message.GetInstitutionClasses x: return Arr(t, C(x._institutionId));
                case Message.GetInstitutionalTests x: return Arr(t, C(x._institutionId));
                case Message.GetClassUsers x: return Arr(t, C(x._classId));
                case Message.AddUserToClassByUserId x: return Arr(t, C(x._userId), C(x._classId));
                case Message.RemoveUserFromClassByUserId x: return Arr(t, C(x._userId), C(x._classId));
                case Message.InviteUserToInstitution x: return Arr(t, UsersAndInstitutions.σInvitation(x.item));
                case Message.CancelInvitation x: return Arr(t, C(x._email), C(x._institutionId));
                case Message.AcceptInvitationToInstitution x: return Arr(t, C(x._institutionId));
                case Message.UnAssignTest x: return Arr(t, C(x._classId), C(x._testSyncId));
                case Message.GetMyTestAssignmentsAtInstitution x: return Arr(t, C(x._institutionId));
                case Message.GetTestAssignmentsAtInstitution x: return Arr(t, C(x._institutionId));
                case Message.GetAllStudentTestAssignmentAttempts x: return Arr(t, C(x._testAssignmentId));
                case Message.CreateOrUpdateUser x: return Arr(t, UsersAndInstitutions.σUserInfo(x._user));
                // The row version may be null for a client that has never synced;
                // OptionModule.OfObj turns that null into None, so it is written as [] and read
                // back as null by δRowVersionOpt.
                case Message.Sync x: return Arr(t, Core.σFromSeq(σAttemptFn, x._upload), Core.σOpt(Fn<RowVersion, CBORObject>(σRowVersion), OptionModule.OfObj(x._rowVersion)));
                case Message.CreateInstitutionTest x: return Arr(t, EduTypesRecords.σTestRecord(x.item1), C(x._institutionId));
                case Message.DeleteTest x: return Arr(t, C(x._testGuid));
                case Message.TryConnectAccessCode x: return Arr(t, C(x._code));
                // Both the class id and the email domain are optional, each written as [] or
                // [value], so a code with neither is [tag, institution, [], []].
                case Message.CreateCodeToAddToInstitution x: return Arr(t, C(x._institutionId), Core.σOpt(σInt, x._classId), Core.σOpt(σStr, x._emailDomain));
                case Message.UseCodeToJoinInstitution x: return Arr(t, C(x._code));
                case Message.GetCodesForJoiningInstitution x: return Arr(t, C(x._institutionId));
                case Message.RemoveInviteCode x: return Arr(t, C(x._code), C(x._institutionId));
                case Message.RemoveUserFromInstitution x: return Arr(t, C(x._userId), C(x._institutionId));
                case Message.VerifyAppPurchase x: return Arr(t, σInAppReceipt(x._inAppReceipt));
                case Message.RemoveClass x: return Arr(t, C(x._classId), C(x._institutionId));
                // The role enum is written as its integer value and cast back to Role in δMessage.
                case Message.UpdateUserRole x: return Arr(t, C(x._userId), C((int)x._role), C(x._institutionId));
                case Message.DeleteTestAssignment x: return Arr(t, C(x._testAssignmentId));
                case Message.SubmitFeedback x: return Arr(t, C(x._feedback), σFeedbackType(x.item2));
                case Message.CancelStripeSubscription x: return Arr(t, C(x._stripeSubId));
                case Message.RenameClass x: return Arr(t, C(x._classId), C(x._institutionId), C(x._name));
                case Message.GetTestAssignment x: return Arr(t, C(x._testAssignmentId));
                case Message.GetTestRecord x: return Arr(t, C(x._testRecordGuid));
                case Message.GetContent x: return Arr(t, EduTypesRecords.ContentByCode.σContentByCode(x.item));
                case Message.AssignQuestionSet x: return Arr(t, C(x._classId), C(x._testSyncId), σAssignmentSettings(x._settings));
                case Message.UpdateAssignedQuestionSet x: return Arr(t, C(x._testAssignmentId), σAssignmentSettings(x.item2));
                case Message.SyncActivities x: return Arr(t, Core.σFromSeq(σTimedActivityFn, x._activities), Core.σOpt(Fn<RowVersion, CBORObject>(σRowVersion), OptionModule.OfObj(x._rowVersion)));
                case Message.GetUserActivityReports x: return Arr(t, C(x._userId), Core.σInstant(x._startDate), Core.σInstant(x._endDate));
                case Message.GetUserQuestionSetAttempts x: return Arr(t, C(x._userId), C(x._testGuid));
                case Message.InviteMultipleUsers x: return Arr(t, Core.σFromSeq(σInvitationFn, x._invs), Core.σOpt(σInt, x._classIdOpt));
                // Every case that has fields must have its own branch above; a case that reaches
                // this default has only its tag written, and δMessage would then read past the
                // array's end.
                default: return Arr(t);
            }
        }

        /// <summary>
        /// A row version is optional on the wire: a client that has never synced sends None, which
        /// reads back as null (start from the beginning).
        /// </summary>
        static RowVersion δRowVersionOpt(CBORObject cb)
        {
            // Reads the optional row version written by σMessage for Sync and SyncActivities; []
            // or a CBOR null gives None.
            var o = Core.δOpt(Fn<CBORObject, RowVersion>(δRowVersion), cb);
            // Unwraps the option into the nullable reference the Sync message cases take, so None
            // becomes null.
            return o == null ? null : o.Value;
        }

        /// <summary>
        /// Case numbers here must equal the Tag values σMessage writes; an unknown tag throws
        /// MatchFailureException. Institution ids are read through Short and class, user and
        /// assignment ids as 32-bit ints.
        /// </summary>
        public static Message δMessage(CBORObject a)
        {
            int tag = a[0].AsInt32();
            switch (tag)
            {
                // The field-less cases return their shared singleton values and read nothing past
                // a[0].
                case 0: return Message.GetMyInstitutions;
                case 1: return Message.GetMyClasses;
                case 2: return Message.NewCreateClass(a[1].AsString(), Short(a[2]));
                case 3: return Message.NewGetInstitutionUsers(Short(a[1]));
                case 4: return Message.NewGetInstitutionInvitations(Short(a[1]));
                case 5: return Message.NewGetInstitutionClasses(Short(a[1]));
                case 6: return Message.NewGetInstitutionalTests(Short(a[1]));
                case 7: return Message.NewGetClassUsers(a[1].AsInt32());
                case 8: return Message.NewAddUserToClassByUserId(a[1].AsInt32(), a[2].AsInt32());
                case 9: return Message.NewRemoveUserFromClassByUserId(a[1].AsInt32(), a[2].AsInt32());
                case 10: return Message.NewInviteUserToInstitution(UsersAndInstitutions.δInvitation(a[1]));
                case 11: return Message.NewCancelInvitation(a[1].AsString(), Short(a[2]));
                case 12: return Message.NewAcceptInvitationToInstitution(Short(a[1]));
                case 13: return Message.NewUnAssignTest(a[1].AsInt32(), a[2].ToObject<Guid>());
                case 14: return Message.NewGetMyTestAssignmentsAtInstitution(Short(a[1]));
                case 15: return Message.GetTestAssignmentsAssignedByMe;
                case 16: return Message.NewGetTestAssignmentsAtInstitution(Short(a[1]));
                case 17: return Message.NewGetAllStudentTestAssignmentAttempts(a[1].AsInt32());
                case 18: return Message.GetUserData;
                case 19: return Message.NewCreateOrUpdateUser(UsersAndInstitutions.δUserInfo(a[1]));
                // Attempts are read into an immutable array in the order they were written; an
                // empty upload array gives an empty array.
                case 20: return Message.NewSync(Core.δToImmArray(δAttemptFn, a[1]), δRowVersionOpt(a[2]));
                case 21: return Message.NewCreateInstitutionTest(EduTypesRecords.δTestRecord(a[1]), Short(a[2]));
                case 22: return Message.NewDeleteTest(a[1].ToObject<Guid>());
                case 23: return Message.GetTestsICreated;
                case 24: return Message.DeleteUserQuestionAttempts;
                case 25: return Message.NewTryConnectAccessCode(a[1].AsString());
                case 26: return Message.NewCreateCodeToAddToInstitution(Short(a[1]), Core.δOpt(δInt, a[2]), Core.δOpt(δStr, a[3]));
                case 27: return Message.NewUseCodeToJoinInstitution(a[1].AsString());
                case 28: return Message.NewGetCodesForJoiningInstitution(Short(a[1]));
                case 29: return Message.NewRemoveInviteCode(a[1].AsString(), Short(a[2]));
                case 30: return Message.NewRemoveUserFromInstitution(a[1].AsInt32(), Short(a[2]));
                case 31: return Message.NewVerifyAppPurchase(δInAppReceipt(a[1]));
                case 32: return Message.NewRemoveClass(a[1].AsInt32(), Short(a[2]));
                case 33: return Message.NewUpdateUserRole(a[1].AsInt32(), (Role)a[2].AsInt32(), Short(a[3]));
                case 34: return Message.NewDeleteTestAssignment(a[1].AsInt32());
                case 35: return Message.RefreshUserData;
                case 36: return Message.NewSubmitFeedback(a[1].AsString(), δFeedbackType(a[2]));
                case 37: return Message.GetOwnedAccess;
                case 38: return Message.NewCancelStripeSubscription(a[1].AsString());
                case 39: return Message.GetPurchasableSubscriptions;
                case 40: return Message.NewRenameClass(a[1].AsInt32(), Short(a[2]), a[3].AsString());
                case 41: return Message.NewGetTestAssignment(a[1].AsInt32());
                case 42: return Message.NewGetTestRecord(a[1].ToObject<Guid>());
                case 43: return Message.NewGetContent(EduTypesRecords.ContentByCode.δContentByCode(a[1]));
                case 44: return Message.NewAssignQuestionSet(a[1].AsInt32(), a[2].ToObject<Guid>(), δAssignmentSettings(a[3]));
                case 45: return Message.NewUpdateAssignedQuestionSet(a[1].AsInt32(), δAssignmentSettings(a[2]));
                case 46: return Message.NewSyncActivities(Core.δToImmArray(δTimedActivityFn, a[1]), δRowVersionOpt(a[2]));
                case 47: return Message.NewGetUserActivityReports(a[1].AsInt32(), Core.δInstant(a[2]), Core.δInstant(a[3]));
                case 48: return Message.NewGetUserQuestionSetAttempts(a[1].AsInt32(), a[2].ToObject<Guid>());
                // The optional class id is [] when the invitations go to the institution only.
                case 49: return Message.NewInviteMultipleUsers(Core.δToImmArray(δInvitationFn, a[1]), Core.δOpt(δInt, a[2]));
                default: throw new MatchFailureException("SerializationServer.fs", 0, 0);
            }
        }

        /// <summary>A batch of messages, as the authenticated endpoint takes them.</summary>
        public static CBORObject σMessages(FSharpList<Message> ms) => Core.σFromList(Fn<Message, CBORObject>(σMessage), ms);

        /// <summary>
        /// Reads each element with δMessage and keeps the batch's order, which σResponses relies on
        /// to answer messages position by position.
        /// </summary>
        public static FSharpList<Message> δMessages(CBORObject a) => Core.δToList(Fn<CBORObject, Message>(δMessage), a);

        // ---------------------------------------------------------------- responses

        static readonly FSharpFunc<Tuple<User, Role>, CBORObject> σUserRoleFn = Fn<Tuple<User, Role>, CBORObject>(UsersAndInstitutions.σUserAndRole);
        /// <summary>
        /// These cached converters serve the response codecs, which carry lists, arrays and
        /// immutable arrays of users, statuses, classes, assignments, test records and activity
        /// reports.
        /// </summary>
        static readonly FSharpFunc<CBORObject, Tuple<User, Role>> δUserRoleFn = Fn<CBORObject, Tuple<User, Role>>(UsersAndInstitutions.δUserAndRole);
        static readonly FSharpFunc<InstitutionalStatus, CBORObject> σStatusFn = Fn<InstitutionalStatus, CBORObject>(UsersAndInstitutions.σInstitutionalStatus);
        static readonly FSharpFunc<CBORObject, InstitutionalStatus> δStatusFn = Fn<CBORObject, InstitutionalStatus>(UsersAndInstitutions.δInstitutionalStatus);
        static readonly FSharpFunc<Class, CBORObject> σClassFn = Fn<Class, CBORObject>(UsersAndInstitutions.σClass);
        static readonly FSharpFunc<CBORObject, Class> δClassFn = Fn<CBORObject, Class>(UsersAndInstitutions.δClass);
        static readonly FSharpFunc<TestAssignment, CBORObject> σTestAssignmentFn = Fn<TestAssignment, CBORObject>(σTestAssignment);
        static readonly FSharpFunc<CBORObject, TestAssignment> δTestAssignmentFn = Fn<CBORObject, TestAssignment>(δTestAssignment);
        static readonly FSharpFunc<TestRecord, CBORObject> σTestRecordFn = Fn<TestRecord, CBORObject>(EduTypesRecords.σTestRecord);
        static readonly FSharpFunc<CBORObject, TestRecord> δTestRecordFn = Fn<CBORObject, TestRecord>(EduTypesRecords.δTestRecord);
        static readonly FSharpFunc<TimedActivityReport, CBORObject> σTarFn = Fn<TimedActivityReport, CBORObject>(Model.σTimedActivityReport);
        static readonly FSharpFunc<CBORObject, TimedActivityReport> δTarFn = Fn<CBORObject, TimedActivityReport>(Model.δTimedActivityReport);

        /// <summary>
        /// One student's attempts are [user, attempts], with the attempts written in sequence
        /// order.
        /// </summary>
        static CBORObject σUserAttempts(Tuple<User, ImmutableArray<QorSampledRQLAttempt>> ua) =>
            Arr(UsersAndInstitutions.σUser(ua.Item1), Core.σFromSeq(σAttemptFn, ua.Item2));

        /// <summary>
        /// Reads the pair back in the same positions and rebuilds the attempts as an immutable
        /// array.
        /// </summary>
        static Tuple<User, ImmutableArray<QorSampledRQLAttempt>> δUserAttempts(CBORObject a) =>
            new Tuple<User, ImmutableArray<QorSampledRQLAttempt>>(UsersAndInstitutions.δUser(a[0]), Core.δToImmArray(δAttemptFn, a[1]));

        /// <summary>Found content is [0, content, authorized] and unknown content [1], as Model.δContentResult reads.</summary>
        public static CBORObject σContentResult(ContentResult<EduTypes.Content> cr)
        {
            // Found content is written with false as the first argument to Model.σContent; this
            // writer and Model.δContentResult must agree on that layout.
            if (cr is ContentResult<EduTypes.Content>.FoundContent f)
                return Arr(C(0), Model.σContent(false, f.Item1), C(f.authorized));
            // Any result that is not FoundContent is written as [1] with no further elements.
            return Arr(C(1));
        }

        /// <summary>
        /// Uses the same tag scheme as σMessage: the case's own Tag first, field-less cases such as
        /// Ok written as [tag] by the default branch.
        /// </summary>
        public static CBORObject σResponse(Response r)
        {
            // The Tag values must match δResponse's case numbers, so Ok is 0 and Error 1, and
            // reordering Response's cases shifts every tag.
            var t = C(r.Tag);
            switch (r)
            {
                case Response.Error x: return Arr(t, C(x.item));
                case Response.Institutions x: return Arr(t, Core.σFromList(σStatusFn, x._institutions), Core.σFromList(σStatusFn, x._invitations));
                case Response.Classes x: return Arr(t, Core.σFromList(σClassFn, x.item));
                case Response.ClassUsers x: return Arr(t, Core.σFromArray(σUserRoleFn, x.item));
                case Response.InstitutionUsers x: return Arr(t, Core.σFromList(σUserRoleFn, x.item));
                case Response.TestAssignments x: return Arr(t, Core.σFromSeq(σTestAssignmentFn, x.item));
                case Response.TestAssignmentAllAttempts x: return Arr(t, Core.σFromSeq(Fn<Tuple<User, ImmutableArray<QorSampledRQLAttempt>>, CBORObject>(σUserAttempts), x.item));
                case Response.UserData x: return Arr(t, UsersAndInstitutions.σUser(x.item));
                case Response.UserQuestionSetAttempts x: return Arr(t, UsersAndInstitutions.σUser(x.item1), Core.σFromSeq(σAttemptFn, x.item2));
                case Response.Invitations x: return Arr(t, Core.σFromList(σInvitationFn, x.item));
                // Unlike the Sync message, the response always carries a row version, written
                // directly rather than as an option, and δResponse reads it without an option
                // wrapper.
                case Response.Sync x: return Arr(t, Core.σFromArray(σAttemptFn, x._download), σRowVersion(x._rowVersion));
                case Response.TestRecords x: return Arr(t, Core.σFromSeq(σTestRecordFn, x.item));
                case Response.CodeString x: return Arr(t, C(x._code));
                case Response.CodesForJoiningInstitution x: return Arr(t, Core.σFromArray(Fn<InviteCodeDisplayData, CBORObject>(UsersAndInstitutions.σInviteCodeDisplayData), x.item));
                case Response.OwnedAccesses x: return Arr(t, Core.σFromArray(Fn<OwnedAccess, CBORObject>(σOwnedAccess), x.item));
                case Response.PurchasableSubscriptions x: return Arr(t, Core.σFromArray(Fn<PurchasableSubscription, CBORObject>(σPurchasableSubscription), x.item));
                case Response.Content x: return Arr(t, σContentResult(x.item));
                // SyncActivities follows the same layout as Sync: the downloaded items, then a
                // required row version.
                case Response.SyncActivities x: return Arr(t, Core.σFromArray(σTimedActivityFn, x._download), σRowVersion(x._rowVersion));
                case Response.UserActivityReports x: return Arr(t, UsersAndInstitutions.σUser(x.item1), Core.σFromSeq(σTarFn, x._tars));
                default: return Arr(t);
            }
        }

        /// <summary>
        /// Each case reads its collection back into the kind the response case holds, lists through
        /// δToList, arrays through δToArray and immutable arrays through δToImmArray; an unknown
        /// tag throws MatchFailureException.
        /// </summary>
        public static Response δResponse(CBORObject a)
        {
            switch (a[0].AsInt32())
            {
                // Ok has no fields and is returned as the shared singleton value.
                case 0: return Response.Ok;
                case 1: return Response.NewError(a[1].AsString());
                case 2: return Response.NewInstitutions(Core.δToList(δStatusFn, a[1]), Core.δToList(δStatusFn, a[2]));
                case 3: return Response.NewClasses(Core.δToList(δClassFn, a[1]));
                case 4: return Response.NewClassUsers(Core.δToArray(δUserRoleFn, a[1]));
                case 5: return Response.NewInstitutionUsers(Core.δToList(δUserRoleFn, a[1]));
                case 6: return Response.NewTestAssignments(Core.δToImmArray(δTestAssignmentFn, a[1]));
                case 7: return Response.NewTestAssignmentAllAttempts(Core.δToImmArray(Fn<CBORObject, Tuple<User, ImmutableArray<QorSampledRQLAttempt>>>(δUserAttempts), a[1]));
                case 8: return Response.NewUserData(UsersAndInstitutions.δUser(a[1]));
                case 9: return Response.NewUserQuestionSetAttempts(UsersAndInstitutions.δUser(a[1]), Core.δToImmArray(δAttemptFn, a[2]));
                case 10: return Response.NewInvitations(Core.δToList(δInvitationFn, a[1]));
                case 11: return Response.NewSync(Core.δToArray(δAttemptFn, a[1]), δRowVersion(a[2]));
                case 12: return Response.NewTestRecords(Core.δToImmArray(δTestRecordFn, a[1]));
                case 13: return Response.NewCodeString(a[1].AsString());
                case 14: return Response.NewCodesForJoiningInstitution(Core.δToArray(Fn<CBORObject, InviteCodeDisplayData>(UsersAndInstitutions.δInviteCodeDisplayData), a[1]));
                case 15: return Response.NewOwnedAccesses(Core.δToArray(Fn<CBORObject, OwnedAccess>(δOwnedAccess), a[1]));
                case 16: return Response.NewPurchasableSubscriptions(Core.δToArray(Fn<CBORObject, PurchasableSubscription>(δPurchasableSubscription), a[1]));
                // Content is read by Model.δContentResult, the partner of σContentResult in this
                // class.
                case 17: return Response.NewContent(Model.δContentResult(a[1]));
                case 18: return Response.NewSyncActivities(Core.δToArray(δTimedActivityFn, a[1]), δRowVersion(a[2]));
                case 19: return Response.NewUserActivityReports(UsersAndInstitutions.δUser(a[1]), Core.δToImmArray(δTarFn, a[2]));
                default: throw new MatchFailureException("SerializationServer.fs", 0, 0);
            }
        }

        /// <summary>The answers to a batch, in the order of its messages.</summary>
        public static CBORObject σResponses(FSharpList<Response> rs) => Core.σFromList(Fn<Response, CBORObject>(σResponse), rs);

        /// <summary>
        /// Reads the responses in batch order, so the response at position i answers message i of
        /// the batch.
        /// </summary>
        public static FSharpList<Response> δResponses(CBORObject a) => Core.δToList(Fn<CBORObject, Response>(δResponse), a);

        // ---------------------------------------------------------------- not authenticated

        public static CBORObject σNonAuthenticatedMessage(NonAuthenticatedMessage m) =>
            Arr(C(0), C(m._appVersion.ToString()), C((int)m._platform));

        /// <summary>
        /// The tag at a[0] is not read, since GetLatestVersionInfo is the only case; the version
        /// round-trips as text, so "2.3.1" is written by Version.ToString and parsed back by
        /// Version.Parse, and text that does not parse throws.
        /// </summary>
        public static NonAuthenticatedMessage δNonAuthenticatedMessage(CBORObject a) =>
            NonAuthenticatedMessage.NewGetLatestVersionInfo(Version.Parse(a[1].AsString()), (PlatformType.OS)a[2].AsInt32());

        /// <summary>
        /// Uses fixed tags rather than the union's Tag: LatestVersionInfo is [1, version text,
        /// required upgrade] and Error is [0, message].
        /// </summary>
        public static CBORObject σNonAuthenticatedResponse(NonAuthenticatedResponse r)
        {
            // Any value that is not LatestVersionInfo is cast to Error, so a new case would throw
            // InvalidCastException here.
            if (r is NonAuthenticatedResponse.LatestVersionInfo v)
                return Arr(C(1), C(v._latestVersion.ToString()), C(v._requiredUpgrade));
            return Arr(C(0), C(((NonAuthenticatedResponse.Error)r).item));
        }

        /// <summary>
        /// Tag 1 is read as LatestVersionInfo; any other tag is read as Error with its message at
        /// position 1.
        /// </summary>
        public static NonAuthenticatedResponse δNonAuthenticatedResponse(CBORObject a) =>
            a[0].AsInt32() == 1
                ? NonAuthenticatedResponse.NewLatestVersionInfo(Version.Parse(a[1].AsString()), a[2].AsBoolean())
                : NonAuthenticatedResponse.NewError(a[1].AsString());
    }
}
