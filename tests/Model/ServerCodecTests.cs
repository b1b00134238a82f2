/*
 * Checks the CBOR codecs used between client and server. A list of messages and a list of
 * responses are each encoded, passed through bytes, decoded and compared with the originals. The
 * values cover classes, invitations, exams and homework, activity sync with a row version, owned
 * accesses and content lookups, built with the shared helpers in Wire. Test assignments and synced
 * attempts lack value equality, so they are decoded separately and compared as tuples of their
 * fields. A CBOR value that matches no response case must make decoding throw.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using Xunit;
using EduTypes;
using Model.Activity;
using Model.Navigation;
using Model.UsersAndInstitutions;
using Questions;
using static Model.ApiMessage;
using static Model.Subscriptions;
using FSUtils;
using static Tests.Model.Wire;

namespace Tests.Model
{
    public class ServerCodecTests
    {
        // The client's batch goes out as bytes and the server reads it; the answers come back the same way.
        [Fact]
        public void ABatchOfMessagesAndItsResponsesSurviveTheWire()
        {
            // An invitation carrying an institutional status (school and student role), a time and
            // an invitation type.
            var invitation = new Invitation("Ada", "Byron", "ada@school.test", new InstitutionalStatus(School, Role.Student), At(3), InvitationType.SuggestUseSchoolAccount);
            // An exam window from At(4) to At(4, 12) with a 45-minute length, and homework with a
            // due time and its flag set.
            var exam = AssignmentSettings.NewExam(new ExamSettings(At(4), At(4, 12), TimeSpan.FromMinutes(45)));
            var homework = AssignmentSettings.NewAssignment(FSharpOption<AssignmentDueSettings>.Some(new AssignmentDueSettings(At(5), true)));
            // The same row version goes out with the activities and comes back in both sync
            // responses, where it is compared.
            var rowVersion = new RowVersion(new byte[] { 0, 0, 0, 0, 0, 0, 7, 209 });
            var activities = ImmutableArray.Create(
                new TimedActivity(Activity.NewAssignmentStarted(12), At(4, 10)),
                new TimedActivity(Activity.NewAttempt(AttemptContext.NewQuestionSet(Fractions.Guid)), At(4, 11)));
            // Options appear both set and as null (None), so both encodings of an option are
            // exercised.
            var messages = ListModule.OfArray(new[]
            {
                Message.GetMyInstitutions,
                Message.NewCreateClass("9B", 2),
                Message.NewInviteMultipleUsers(ImmutableArray.Create(invitation), FSharpOption<int>.Some(31)),
                Message.NewCreateCodeToAddToInstitution(2, null, FSharpOption<string>.Some("school.test")),
                Message.NewSync(ImmutableArray<QorSampledRQLAttempt>.Empty, null),
                Message.NewSyncActivities(activities, rowVersion),
                Message.NewAssignQuestionSet(31, Fractions.Guid, exam),
                Message.NewUpdateAssignedQuestionSet(12, homework),
                Message.NewUpdateUserRole(7, Role.Admin, 2),
                Message.NewGetUserActivityReports(8, At(1), At(28)),
                Message.NewGetContent(EduTypes.ContentByCode.NewRQL(9)),
                Message.NewSubmitFeedback("The graph is hard to drag.", FeedbackType.NewFromNavPageRecord(NavPageRecord.NewGraphPanel(4))),
            });
            var report = new TimedActivityReport(ActivityReport.NewAssignmentActive(12), At(4, 11), "Fractions", new Score(3, 4), new Progress(0.75));
            var course = new CourseRecord(FSharpList<SyllabusRecord>.Empty, "GCSE", new Guid("0c8a4f3e-5b7d-4e21-a9c6-3d2f1e0b7a94"), "All of GCSE");
            // This one grant is wrapped below as a trial, a school access and a paid subscription.
            var grant = new AppAccessGrant(AppAccessBundle.SingleCourse(course), At(1), FSharpOption<Instant>.Some(At(28)));
            // The content response appears twice, to cover both a found question and unknown
            // content.
            var responses = ListModule.OfArray(new[]
            {
                Response.Ok,
                Response.NewError("Class name taken"),
                Response.NewInstitutions(ListModule.Singleton(new InstitutionalStatus(School, Role.Teacher)), FSharpList<InstitutionalStatus>.Empty),
                Response.NewClassUsers(new[] { Tuple.Create(Teacher, Role.Teacher) }),
                Response.NewTestAssignmentAllAttempts(ImmutableArray.Create(Tuple.Create(Teacher, ImmutableArray<QorSampledRQLAttempt>.Empty))),
                Response.NewCodesForJoiningInstitution(new[] { new InviteCodeDisplayData("ABCDE12345", FSharpOption<string>.Some("9B"), null) }),
                Response.NewSyncActivities(activities.ToArray(), rowVersion),
                Response.NewUserActivityReports(Teacher, ImmutableArray.Create(report)),
                Response.NewOwnedAccesses(new[] { OwnedAccess.NewTrial(grant), OwnedAccess.NewViaSchool(grant, AccessLevel.Full),
                    OwnedAccess.NewSubscribed(PurchasedSubscription.NewStripe(grant, "cus_1", "sub_1", "ABCDE12345", 1, true)) }),
                Response.NewContent(ContentResult<EduTypes.Content>.NewFoundContent(EduTypes.Content.NewQ(SumQuestion), true)),
                Response.NewContent(ContentResult<EduTypes.Content>.UnknownContent),
            });

            // Each list is compared as a whole with F# list equality, which checks every element
            // in order.
            Assert.Equal(messages, Serialization.Server.δMessages(Sent(Serialization.Server.σMessages(messages))));
            Assert.Equal(responses, Serialization.Server.δResponses(Sent(Serialization.Server.σResponses(responses))));

            // Test records and attempts have no value equality of their own: compared field by field.
            var more = Serialization.Server.δResponses(Sent(Serialization.Server.σResponses(ListModule.OfArray(new[]
                { Response.NewTestAssignments(ImmutableArray.Create(Assignment(12, homework))), Response.NewSync(Attempts.ToArray(), rowVersion) }))));
            // Single also asserts that the response held exactly one assignment.
            var ta = ((Response.TestAssignments)more[0]).Item.Single();
            Assert.Equal((12, homework, Class9, Teacher, At(1)), (ta.Id, ta.AssignmentSettings, ta.Class, ta.AssignedBy, ta.TimeAssigned));
            // The test record is compared through Fields, with its items turned into an F# list so
            // they compare by content.
            Assert.Equal(Fields(Fractions), Fields(ta.TestRecord));
            var synced = (Response.Sync)more[1];
            // Each attempt in the download is compared field by field with those sent, in order.
            Assert.Equal(Attempts.Select(Fields), synced.download.Select(Fields));
            Assert.Equal(rowVersion, synced.rowVersion);
        }

        /// <summary>
        /// Encoding to bytes and decoding again is the trip each value makes between client and
        /// server in these tests.
        /// </summary>
        static CBORObject Sent(CBORObject cb) => CBORObject.DecodeFromBytes(cb.EncodeToBytes());

        /// <summary>
        /// Tuples have structural equality, so two records with equal fields compare equal;
        /// ListModule.OfSeq gives the items the same.
        /// </summary>
        static object Fields(TestRecord t) => (t.Guid, t.Title, ListModule.OfSeq(t.ItemsByCode), t.Tags, t.CreatedByUser, t.InstitutionId);

        /// <summary>
        /// The id, part number, timestamp, answer and hint flag of an attempt are compared as one
        /// tuple.
        /// </summary>
        static object Fields(QorSampledRQLAttempt a) => (a.QOrSampledRQLId, a.PartNumber, a.Timestamp, a.Answer, a.HintUsed);

        // CBOR that holds no known response is refused.
        [Fact]
        public void AnUnknownResponseIsRefused() =>
            Assert.Throws<MatchFailureException>(() => Serialization.Server.δResponses(CBORObject.DecodeFromBytes(new byte[] { 0x81, 0x81, 0x18, 0x63 })));
    }
}
