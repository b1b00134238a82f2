// The replacement backend: tests, assignments, synced attempts and activities, reports, access, content and the latest version.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EduTypes;
using FSUtils;
using Model.Activity;
using Model.UsersAndInstitutions;
using Questions;
using Questions.Attempts;
using static Model.ApiMessage;
using static Model.Subscriptions;

namespace ReplacementBackend
{
    public sealed partial class ServerState
    {
        sealed class AssignmentRecord
        {
            public int Id;
            public TestRecord Test;
            public int ClassId;
            public int AssignedBy;
            public Instant TimeAssigned;
            public AssignmentSettings Settings;
        }

        sealed class Stored<T>
        {
            public long RowVersion;
            public int UserId;
            public T Item;
        }

        sealed class AccessCodeRecord
        {
            public string Code;
            public AppAccessGrant Grant;
            public string BillPayerId;
            public string SubscriptionId;
            public int Attempts;
            public int? ActivatedBy;
        }

        readonly Dictionary<Guid, TestRecord> institutionTests = new Dictionary<Guid, TestRecord>();
        readonly Dictionary<int, AssignmentRecord> assignments = new Dictionary<int, AssignmentRecord>();
        readonly List<Stored<QorSampledRQLAttempt>> attempts = new List<Stored<QorSampledRQLAttempt>>();
        readonly List<Stored<TimedActivity>> activities = new List<Stored<TimedActivity>>();
        readonly List<Tuple<int, string, FeedbackType, Instant>> feedback = new List<Tuple<int, string, FeedbackType, Instant>>();
        readonly List<PurchasableSubscription> purchasable = new List<PurchasableSubscription>();
        readonly Dictionary<string, InAppReceipt> storePurchases = new Dictionary<string, InAppReceipt>();
        readonly Dictionary<string, int> verifiedPurchases = new Dictionary<string, int>();
        readonly Dictionary<string, AccessCodeRecord> accessCodes = new Dictionary<string, AccessCodeRecord>();
        readonly Dictionary<int, List<OwnedAccess>> owned = new Dictionary<int, List<OwnedAccess>>();
        int nextAssignmentId = 1;
        long rowVersion;

        // ------------------------------------------------------------ set-up by whoever runs the backend

        /// <summary>Offers a subscription for sale.</summary>
        public void AddPurchasableSubscription(PurchasableSubscription p)
        {
            lock (gate) purchasable.Add(p);
        }

        /// <summary>
        /// Offers each course of the content data file but the free sample (the library's course,
        /// which every user has) as a monthly in-app subscription on both stores; only a verified
        /// store purchase grants it.
        /// </summary>
        public void OfferContentCourses()
        {
            using (var realm = ContentRealmTypes.ContentConfig.GetAppReadOnlyRealm())
                foreach (var c in realm.All<ContentRealmTypes.R_Course>().ToList().Where(c => c.Guid != AnswerStore.LibraryInfo.LibraryGuid))
                {
                    var course = new CourseRecord(ListModule.OfSeq(c.Syllabi.Select(s => new SyllabusRecord(s.Name, s.RFolder.Guid))), c.Name, c.Guid, c.Description);
                    var info = new PurchasableSubscriptionCommonInfo(SubscriptionPeriod.NewMonthly(1), 4.99m, null, "GBP", AppAccessBundle.SingleCourse(course));
                    foreach (var store in new[] { InAppPurchasePlatform.Apple, InAppPurchasePlatform.Droid })
                        AddPurchasableSubscription(PurchasableSubscription.NewInApp(info, store, "course." + c.Guid.ToString("N") + ".monthly"));
                }
        }

        /// <summary>Issues the access code of a subscription paid for outside the app; TryConnectAccessCode takes it once.</summary>
        public string IssueAccessCode(AppAccessGrant grant, string billPayerId)
        {
            lock (gate)
            {
                var code = NewCode();
                accessCodes[code] = new AccessCodeRecord { Code = code, Grant = grant, BillPayerId = billPayerId, SubscriptionId = "sub_" + Guid.NewGuid().ToString("N") };
                return code;
            }
        }

        /// <summary>The feedback received: (user id, text, kind, when).</summary>
        public IReadOnlyList<Tuple<int, string, FeedbackType, Instant>> Feedback
        {
            get { lock (gate) return feedback.ToList(); }
        }

        // ------------------------------------------------------------ answering

        Response AnswerWork(UserRecord me, Message m)
        {
            switch (m)
            {
                case Message.GetInstitutionalTests x:
                    RequireStaff(me, x._institutionId);
                    return TestRecordsResponse(institutionTests.Values.Where(t => t.InstitutionId != null && t.InstitutionId.Value == x._institutionId));
                case Message.CreateInstitutionTest x: return CreateInstitutionTest(me, x.item1, x._institutionId);
                case Message.DeleteTest x: return DeleteTest(me, x._testGuid);
                case Message.GetTestRecord x: return TestRecordsResponse(new[] { TestRecordFor(me, x._testRecordGuid) });
                case Message.AssignQuestionSet x: return Assign(me, x._classId, x._testSyncId, x._settings);
                case Message.UpdateAssignedQuestionSet x:
                    AssignmentForStaff(me, x._testAssignmentId).Settings = x.item2;
                    return Response.Ok;
                case Message.DeleteTestAssignment x:
                    assignments.Remove(AssignmentForStaff(me, x._testAssignmentId).Id);
                    return Response.Ok;
                case Message.UnAssignTest x: return UnAssign(me, x._classId, x._testSyncId);
                case Message.GetMyTestAssignmentsAtInstitution x:
                    RequireMember(me, x._institutionId);
                    return AssignmentsResponse(assignments.Values.Where(a => classes[a.ClassId].InstitutionId == x._institutionId && classes[a.ClassId].Members.Contains(me.Id)));
                case Message.GetTestAssignmentsAtInstitution x:
                    RequireStaff(me, x._institutionId);
                    return AssignmentsResponse(assignments.Values.Where(a => classes[a.ClassId].InstitutionId == x._institutionId));
                case Message.GetTestAssignment x: return GetAssignment(me, x._testAssignmentId);
                case Message.GetAllStudentTestAssignmentAttempts x: return AllStudentAttempts(me, x._testAssignmentId);
                case Message.Sync x: return Sync(me, x._upload, x._rowVersion);
                case Message.SyncActivities x: return SyncActivities(me, x._activities, x._rowVersion);
                case Message.GetUserQuestionSetAttempts x: return UserQuestionSetAttempts(me, x._userId, x._testGuid);
                case Message.GetUserActivityReports x: return ActivityReports(me, x._userId, x._startDate, x._endDate);
                case Message.SubmitFeedback x:
                    feedback.Add(Tuple.Create(me.Id, x._feedback, x.item2, Instant.Now));
                    return Response.Ok;
                case Message.TryConnectAccessCode x: return ConnectAccessCode(me, x._code);
                case Message.VerifyAppPurchase x: return VerifyPurchase(me, x._inAppReceipt);
                case Message.CancelStripeSubscription x: return CancelStripe(me, x._stripeSubId);
                case Message.GetContent x: return Response.NewContent(GetContent(me, x.item));
                default: throw new Refusal("Unsupported message " + m);
            }
        }

        // ------------------------------------------------------------ tests

        static Response TestRecordsResponse(IEnumerable<TestRecord> ts) =>
            Response.NewTestRecords(ImmutableArray.CreateRange(ts.OrderBy(t => t.Title, StringComparer.CurrentCultureIgnoreCase)));

        Response TestsICreated(UserRecord me) =>
            TestRecordsResponse(institutionTests.Values.Where(t => t.CreatedByUser != null && t.CreatedByUser.Value == me.Id));

        /// <summary>Saves the test as the institution's, made by the caller; the same Guid again replaces it.</summary>
        Response CreateInstitutionTest(UserRecord me, TestRecord t, short inst)
        {
            RequireStaff(me, inst);
            if (institutionTests.TryGetValue(t.Guid, out var old) && (old.InstitutionId == null || old.InstitutionId.Value != inst))
                throw new Refusal("This test belongs to another institution.");
            var createdBy = old != null ? old.CreatedByUser : FSharpOption<int>.Some(me.Id);
            institutionTests[t.Guid] = new TestRecord(t.Guid, t.Title, t.ItemsByCode, t.Tags, createdBy, FSharpOption<short>.Some(inst));
            return Response.Ok;
        }

        Response DeleteTest(UserRecord me, Guid guid)
        {
            if (!institutionTests.TryGetValue(guid, out var t)) throw new Refusal("Unknown test.");
            RequireStaff(me, t.InstitutionId.Value);
            institutionTests.Remove(guid);
            return Response.Ok;
        }

        /// <summary>An institution's test (for its members) or a test of the content.</summary>
        TestRecord TestRecordFor(UserRecord me, Guid guid)
        {
            if (institutionTests.TryGetValue(guid, out var t))
            {
                RequireMember(me, t.InstitutionId.Value);
                return t;
            }
            var content = LocalDbTypesQueries.ContentLookup.TestByGuid(guid);
            if (content.IsSome) return content.Value.ToTestRecord;
            throw new Refusal("Unknown test.");
        }

        /// <summary>The test with its questions and lists taken from the content; items the content lacks are left out.</summary>
        static Test TestFromRecord(TestRecord t)
        {
            var items = new List<TestItem>();
            foreach (var ic in t.ItemsByCode)
            {
                if (ic.Type == TestItemType.Q)
                {
                    var q = LocalDbTypesQueries.ContentLookup.QuestionByCode(ic.Code);
                    if (q.IsSome) items.Add(TestItem.NewQ(q.Value));
                }
                else
                {
                    var rql = LocalDbTypesQueries.ContentLookup.RQLByCode(ic.Code);
                    if (rql.IsSome) items.Add(TestItem.NewRQL(rql.Value));
                }
            }
            return new Test(t.Guid, t.Title, ImmutableArray.CreateRange(items), t.Tags, "", t.CreatedByUser, t.InstitutionId);
        }

        static TestItemByCode ItemOf(QorSampledRQLAttempt a) =>
            a.QOrSampledRQLId is QorSampledRQLId.Q q
                ? new TestItemByCode(TestItemType.Q, q.qCode)
                : new TestItemByCode(TestItemType.RQL, ((QorSampledRQLId.RQL)a.QOrSampledRQLId).Item.Code);

        IEnumerable<QorSampledRQLAttempt> AttemptsOn(int userId, TestRecord t)
        {
            var items = new HashSet<TestItemByCode>(t.ItemsByCode);
            return attempts.Where(s => s.UserId == userId && items.Contains(ItemOf(s.Item))).OrderBy(s => s.Item.Timestamp).Select(s => s.Item);
        }

        // ------------------------------------------------------------ assignments

        TestAssignment ToAssignment(AssignmentRecord a) =>
            new TestAssignment(a.Id, a.Test, classes[a.ClassId].ToClass(), users[a.AssignedBy].ToUser(), a.TimeAssigned, a.Settings);

        Response AssignmentsResponse(IEnumerable<AssignmentRecord> xs) =>
            Response.NewTestAssignments(ImmutableArray.CreateRange(xs.OrderBy(a => a.TimeAssigned).ThenBy(a => a.Id).Select(ToAssignment)));

        AssignmentRecord AssignmentById(int id) =>
            assignments.TryGetValue(id, out var a) ? a : throw new Refusal("Unknown assignment.");

        AssignmentRecord AssignmentForStaff(UserRecord me, int id)
        {
            var a = AssignmentById(id);
            RequireStaff(me, classes[a.ClassId].InstitutionId);
            return a;
        }

        Response Assign(UserRecord me, int classId, Guid testGuid, AssignmentSettings settings)
        {
            var c = ClassById(classId);
            RequireStaff(me, c.InstitutionId);
            var t = TestRecordFor(me, testGuid);
            if (t.InstitutionId != null && t.InstitutionId.Value != c.InstitutionId) throw new Refusal("This test belongs to another institution.");
            var a = new AssignmentRecord { Id = nextAssignmentId++, Test = t, ClassId = classId, AssignedBy = me.Id, TimeAssigned = Instant.Now, Settings = settings };
            assignments[a.Id] = a;
            return Response.Ok;
        }

        Response UnAssign(UserRecord me, int classId, Guid testGuid)
        {
            RequireStaff(me, ClassById(classId).InstitutionId);
            var gone = assignments.Values.Where(a => a.ClassId == classId && a.Test.Guid == testGuid).ToList();
            if (gone.Count == 0) throw new Refusal("This test is not assigned to the class.");
            foreach (var a in gone) assignments.Remove(a.Id);
            return Response.Ok;
        }

        Response GetAssignment(UserRecord me, int id)
        {
            var a = AssignmentById(id);
            var c = classes[a.ClassId];
            if (!c.Members.Contains(me.Id)) RequireStaff(me, c.InstitutionId);
            return Response.NewTestAssignments(ImmutableArray.Create(ToAssignment(a)));
        }

        /// <summary>Each student of the class with their attempts on the assignment's items.</summary>
        Response AllStudentAttempts(UserRecord me, int id)
        {
            var a = AssignmentForStaff(me, id);
            var c = classes[a.ClassId];
            var rows = c.Members.Where(u => RoleAt(c.InstitutionId, u) == Role.Student)
                .Select(u => users[u]).OrderBy(u => u.LastName).ThenBy(u => u.FirstName)
                .Select(u => Tuple.Create(u.ToUser(), ImmutableArray.CreateRange(AttemptsOn(u.Id, a.Test))));
            return Response.NewTestAssignmentAllAttempts(ImmutableArray.CreateRange(rows));
        }

        // ------------------------------------------------------------ synced attempts and activities

        /// <summary>Row versions are a counter that every stored row advances, written as 8 bytes, most significant first.</summary>
        static RowVersion ToRowVersion(long v)
        {
            var b = BitConverter.GetBytes(v);
            if (BitConverter.IsLittleEndian) Array.Reverse(b);
            return new RowVersion(b);
        }

        static long FromRowVersion(RowVersion rv)
        {
            if (rv == null || rv.Data == null) return 0;
            long v = 0;
            foreach (var b in rv.Data) v = (v << 8) | b;
            return v;
        }

        /// <summary>
        /// Stores what the client sends (each row once) and answers the caller's rows stored after
        /// the client's row version, other than those it has just sent, with the row version now.
        /// </summary>
        Tuple<T[], RowVersion> SyncRows<T>(List<Stored<T>> table, UserRecord me, IEnumerable<T> upload, RowVersion since, Func<T, object> key)
        {
            long from = FromRowVersion(since);
            var sent = new HashSet<object>();
            foreach (var item in upload)
            {
                var k = key(item);
                if (!sent.Add(k)) continue;
                if (!table.Any(s => s.UserId == me.Id && key(s.Item).Equals(k)))
                    table.Add(new Stored<T> { RowVersion = ++rowVersion, UserId = me.Id, Item = item });
            }
            var download = table.Where(s => s.UserId == me.Id && s.RowVersion > from && !sent.Contains(key(s.Item))).Select(s => s.Item).ToArray();
            return Tuple.Create(download, ToRowVersion(rowVersion));
        }

        /// <summary>An attempt is one answer to one part at one moment.</summary>
        static object AttemptKey(QorSampledRQLAttempt a) => Tuple.Create(a.QOrSampledRQLId, a.PartNumber, a.Timestamp);

        Response Sync(UserRecord me, ImmutableArray<QorSampledRQLAttempt> upload, RowVersion since)
        {
            var r = SyncRows(attempts, me, upload.IsDefault ? Enumerable.Empty<QorSampledRQLAttempt>() : upload, since, AttemptKey);
            return Response.NewSync(r.Item1, r.Item2);
        }

        Response SyncActivities(UserRecord me, ImmutableArray<TimedActivity> upload, RowVersion since)
        {
            var r = SyncRows(activities, me, upload.IsDefault ? Enumerable.Empty<TimedActivity>() : upload, since, x => x);
            return Response.NewSyncActivities(r.Item1, r.Item2);
        }

        Response UserQuestionSetAttempts(UserRecord me, int userId, Guid testGuid)
        {
            RequireMayView(me, userId);
            var t = TestRecordFor(me, testGuid);
            return Response.NewUserQuestionSetAttempts(users[userId].ToUser(), ImmutableArray.CreateRange(AttemptsOn(userId, t)));
        }

        // ------------------------------------------------------------ activity reports

        /// <summary>
        /// One report for each assignment or question set the user was active in between start and
        /// end, at the latest activity: the score of the user's attempts on its items (an
        /// assignment's from when it was assigned) and the share of its items finished.
        /// </summary>
        Response ActivityReports(UserRecord me, int userId, Instant start, Instant end)
        {
            RequireMayView(me, userId);
            var inRange = activities.Where(s => s.UserId == userId && s.Item.Time >= start && s.Item.Time <= end).Select(s => s.Item);
            var latest = new Dictionary<ActivityReport, Instant>();
            foreach (var ta in inRange)
            {
                var key = ReportKey(ta.Activity);
                if (!latest.TryGetValue(key, out var t) || ta.Time > t) latest[key] = ta.Time;
            }
            var reports = new List<TimedActivityReport>();
            foreach (var kv in latest.OrderByDescending(kv => kv.Value))
            {
                TestRecord record;
                Instant from = start;
                if (kv.Key.IsAssignmentActive)
                {
                    if (!assignments.TryGetValue(kv.Key.taId, out var a)) continue;
                    record = a.Test;
                    from = a.TimeAssigned;
                }
                else if (institutionTests.TryGetValue(kv.Key.testGuid, out var it)) record = it;
                else
                {
                    var ct = LocalDbTypesQueries.ContentLookup.TestByGuid(kv.Key.testGuid);
                    if (ct.IsNone) continue;
                    record = ct.Value.ToTestRecord;
                }
                var test = TestFromRecord(record);
                var userAttempts = ImmutableArray.CreateRange(AttemptsOn(userId, record).Where(x => x.Timestamp >= from && x.Timestamp <= end));
                var evals = TestItemAttempts.AttemptsFromTest(test, userAttempts, FuncConvert.FromFunc<QorSampledRQLAttempt, bool>(_ => true))
                    .Select(TestItemEvaluation.FromTestItemAttempts).ToList();
                var score = evals.Aggregate(new Score(0.0, 0.0), (s, e) => s + e.Score);
                double progress = evals.Count == 0 ? 0.0 : evals.Count(e => !QuestionStatusModule.isUnfinished(e.QuestionStatus)) / (double)evals.Count;
                reports.Add(new TimedActivityReport(kv.Key, kv.Value, record.Title, score, new Progress(progress)));
            }
            return Response.NewUserActivityReports(users[userId].ToUser(), ImmutableArray.CreateRange(reports));
        }

        static ActivityReport ReportKey(Activity a)
        {
            if (a is Activity.AssignmentStarted s) return ActivityReport.NewAssignmentActive(s._taId);
            var context = ((Activity.Attempt)a)._context;
            return context is AttemptContext.Assignment ac
                ? ActivityReport.NewAssignmentActive(ac._taId)
                : ActivityReport.NewQuestionSetActive(((AttemptContext.QuestionSet)context)._testGuid);
        }

        // ------------------------------------------------------------ access

        List<OwnedAccess> OwnedBy(int userId)
        {
            if (!owned.TryGetValue(userId, out var list)) owned[userId] = list = new List<OwnedAccess>();
            return list;
        }

        static AppAccessGrant GrantOf(OwnedAccess o)
        {
            switch (o)
            {
                case OwnedAccess.Subscribed s:
                    return s.item is PurchasedSubscription.Stripe st ? st.item1 : ((PurchasedSubscription.InApp)s.item).item1;
                case OwnedAccess.Trial t: return t.item;
                default: return ((OwnedAccess.ViaSchool)o).item1;
            }
        }

        /// <summary>The courses of the caller's grants that have begun and not ended.</summary>
        CourseRecord[] CoursesOf(int userId)
        {
            var now = Instant.Now;
            return OwnedBy(userId).Select(GrantOf)
                .Where(g => g.StartDate <= now && (g.EndDate == null || g.EndDate.Value > now))
                .SelectMany(g => g.AppAccessBundle.CourseAccesses)
                .GroupBy(c => c.Guid).Select(grp => grp.First()).ToArray();
        }

        /// <summary>A code this backend issued, taken once; its subscription becomes the caller's.</summary>
        Response ConnectAccessCode(UserRecord me, string code)
        {
            var valid = global::AccessCode.AccessCode.IsValid(code ?? "");
            if (valid.IsError) throw new Refusal(valid.ErrorValue);
            if (!accessCodes.TryGetValue(Normalise(code), out var ac)) throw new Refusal("Unknown access code.");
            ac.Attempts++;
            if (ac.ActivatedBy == me.Id) return Response.Ok;
            if (ac.ActivatedBy != null) throw new Refusal("This access code has already been used.");
            ac.ActivatedBy = me.Id;
            OwnedBy(me.Id).Add(OwnedAccess.NewSubscribed(PurchasedSubscription.NewStripe(ac.Grant, ac.BillPayerId, ac.SubscriptionId, ac.Code, ac.Attempts, true)));
            return Response.Ok;
        }

        /// <summary>
        /// A receipt passes only when the store recorded that very purchase of a subscription on
        /// offer (no store records any here: every receipt is refused); it would then grant the
        /// subscription's bundle for its period, to one user only.
        /// </summary>
        Response VerifyPurchase(UserRecord me, InAppReceipt r)
        {
            if (r == null || r.TransactionId == null || !storePurchases.TryGetValue(r.TransactionId, out var recorded)
                || recorded.Platform != r.Platform || recorded.ProductId != r.ProductId
                || recorded.SignedData != r.SignedData || recorded.Signature != r.Signature)
                throw new Refusal("The purchase could not be verified.");
            if (verifiedPurchases.TryGetValue(r.TransactionId, out var owner))
            {
                if (owner == me.Id) return Response.Ok;
                throw new Refusal("This purchase belongs to another account.");
            }
            var product = purchasable.OfType<PurchasableSubscription.InApp>().FirstOrDefault(p => p._productId == r.ProductId && p.item2 == r.Platform)
                ?? throw new Refusal("Unknown product " + r.ProductId + ".");
            var now = Instant.Now;
            var until = product.item1.subPeriod is SubscriptionPeriod.Monthly m
                ? Instant.FromUTCDateTime(now.DT.AddMonths(m.item))
                : Instant.FromUTCDateTime(now.DT.AddYears(1));
            var grant = new AppAccessGrant(product.item1.appAccessBundle, now, FSharpOption<Instant>.Some(until));
            verifiedPurchases[r.TransactionId] = me.Id;
            OwnedBy(me.Id).Add(OwnedAccess.NewSubscribed(PurchasedSubscription.NewInApp(grant, r.Platform, r.TransactionId, r.TransactionId, r.SignedData)));
            return Response.Ok;
        }

        /// <summary>The caller's subscription paid outside the app ends now.</summary>
        Response CancelStripe(UserRecord me, string subscriptionId)
        {
            var list = OwnedBy(me.Id);
            int i = list.FindIndex(o => o is OwnedAccess.Subscribed s && s.item is PurchasedSubscription.Stripe st && st._stripeSubscriptionId == subscriptionId);
            if (i < 0) throw new Refusal("No such subscription.");
            var old = (PurchasedSubscription.Stripe)((OwnedAccess.Subscribed)list[i]).item;
            var ended = new AppAccessGrant(old.item1.AppAccessBundle, old.item1.StartDate, FSharpOption<Instant>.Some(Instant.Now));
            list[i] = OwnedAccess.NewSubscribed(PurchasedSubscription.NewStripe(ended, old._stripeBillPayerId, old._stripeSubscriptionId, old._accessCode, old._codeAttempts, old._isActivated));
            return Response.Ok;
        }

        // ------------------------------------------------------------ content

        /// <summary>
        /// An institution's test, for its members (always authorized), or an item of the content
        /// data file, authorized when it lies in a course the caller has access to.
        /// </summary>
        ContentResult<EduTypes.Content> GetContent(UserRecord me, EduTypes.ContentByCode code)
        {
            if (code is EduTypes.ContentByCode.T t && institutionTests.TryGetValue(t.testGuid, out var record))
            {
                RequireMember(me, record.InstitutionId.Value);
                return ContentResult<EduTypes.Content>.NewFoundContent(EduTypes.Content.NewT(TestFromRecord(record)), true);
            }
            var found = global::ContentByCode.tryGetLocalContent(code);
            if (found.IsNone) return ContentResult<EduTypes.Content>.UnknownContent;
            return ContentResult<EduTypes.Content>.NewFoundContent(found.Value, LocalDbTypesQueries.Access.ExistsInCourses(code, CoursesOf(me.Id)));
        }

        // ------------------------------------------------------------ not authenticated

        /// <summary>The latest version of the app that the nonauth endpoint announces: the app's current one unless set.</summary>
        public Version LatestVersion { get; set; } = AppVersions.currentVersion;

        /// <summary>
        /// The latest version is LatestVersion; an upgrade is required of versions older
        /// than the oldest release in the version history.
        /// </summary>
        public NonAuthenticatedResponse Answer(NonAuthenticatedMessage m)
        {
            var latest = LatestVersion;
            var oldest = global::App.VersionHistory.Releases.Select(r => r.Item1).Min();
            return NonAuthenticatedResponse.NewLatestVersionInfo(latest, m.appVersion < oldest);
        }
    }
}
