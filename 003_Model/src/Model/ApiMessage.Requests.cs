/*
 * Declares the request messages that clients send to the server, each a class nested inside
 * Message and derived from it. Every class only carries data: an internal constructor stores its
 * arguments in internal readonly fields and passes a fixed integer to the base Message
 * constructor, a different value for each class in this file. Because the constructors are
 * internal, only code in this library can build these requests. No constructor checks its
 * arguments, so null strings, empty arrays or out-of-range ids are stored as given.
 */
using System;
using EduTypes;
using Questions;
using FSUtils;
using System.Collections.Immutable;
using Model.Activity;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using static Model.Subscriptions;


namespace Model {
	public static partial class ApiMessage {
		///<summary>Requests are messages sent by clients to the web server. A request must be serializable in both CBOR and Json. This serialization is how messages are sent over the network. All members other than those needed for actually sending are internal to hide them from most users of the library.</summary>
		public partial class Message {

			/// <summary>
			/// Names the assignment by the pair of class id and test sync guid, whereas
			/// DeleteTestAssignment and GetTestAssignment use a single test assignment id.
			/// </summary>
			public class UnAssignTest : Message {
				internal readonly int _classId;
				internal readonly Guid _testSyncId;
				/// <summary>
				/// Passes 13 to the base constructor; the fields are readonly, so a message cannot
				/// be retargeted after it is built.
				/// </summary>
				internal UnAssignTest(int _classId, Guid _testSyncId) : base(13) { this._classId = _classId; this._testSyncId = _testSyncId; }
			}

			/// <summary>
			/// Carries only an institution id, the same payload as GetTestAssignmentsAtInstitution;
			/// the two differ in the number given to the base constructor, 14 here and 16 there.
			/// </summary>
			public class GetMyTestAssignmentsAtInstitution : Message {
				internal readonly short _institutionId;
				internal GetMyTestAssignmentsAtInstitution(short _institutionId) : base(14) { this._institutionId = _institutionId; }
			}

			public class GetTestAssignmentsAtInstitution : Message {
				internal readonly short _institutionId;
				internal GetTestAssignmentsAtInstitution(short _institutionId) : base(16) { this._institutionId = _institutionId; }
			}

			/// <summary>
			/// Selects the attempts by one test assignment id, an int, whereas institutions in this
			/// file are always keyed by a short.
			/// </summary>
			public class GetAllStudentTestAssignmentAttempts : Message {
				internal readonly int _testAssignmentId;
				internal GetAllStudentTestAssignmentAttempts(int _testAssignmentId) : base(17) { this._testAssignmentId = _testAssignmentId; }
			}

			/// <summary>
			/// Carries a whole UserInfo value rather than separate user fields.
			/// </summary>
			public class CreateOrUpdateUser : Message {
				internal readonly UserInfo _user;
				internal CreateOrUpdateUser(UserInfo _user) : base(19) { this._user = _user; }
			}

			///<summary>Exchange data sets from client and server of the types given.</summary>
			public class Sync : Message {
				/// <summary>
				/// A default ImmutableArray is not the same as an empty one: a default value has no
				/// backing array, while ImmutableArray.Empty holds zero attempts.
				/// </summary>
				internal readonly ImmutableArray<QorSampledRQLAttempt> _upload;
				/// <summary>
				/// SyncActivities carries a RowVersion in the same way next to its own upload.
				/// </summary>
				internal readonly RowVersion _rowVersion;
				internal Sync(ImmutableArray<QorSampledRQLAttempt> _upload, RowVersion _rowVersion) : base(20) { this._upload = _upload; this._rowVersion = _rowVersion; }
			}

			public class CreateInstitutionTest : Message {
				/// <summary>
				/// This field is named item1, not in the underscore style of its neighbour, so code
				/// reading it must use that name.
				/// </summary>
				internal readonly TestRecord item1;
				/// <summary>
				/// A short limits institution ids to the range from -32768 to 32767.
				/// </summary>
				internal readonly short _institutionId;
				internal CreateInstitutionTest(TestRecord item1, short _institutionId) : base(21) { this.item1 = item1; this._institutionId = _institutionId; }
			}

			public class DeleteTest : Message {
				internal readonly Guid _testGuid;
				internal DeleteTest(Guid _testGuid) : base(22) { this._testGuid = _testGuid; }
			}

			public class TryConnectAccessCode : Message {
				internal readonly string _code;
				internal TryConnectAccessCode(string _code) : base(25) { this._code = _code; }
			}

			public class CreateCodeToAddToInstitution : Message {
				internal readonly short _institutionId;
				/// <summary>
				/// FSharpOption represents None as null, so a null here means no class was given.
				/// </summary>
				internal readonly FSharpOption<int> _classId;
				/// <summary>
				/// Like the class id, None is stored as null when no email domain is given.
				/// </summary>
				internal readonly FSharpOption<string> _emailDomain;
				internal CreateCodeToAddToInstitution(short _institutionId, FSharpOption<int> _classId, FSharpOption<string> _emailDomain) : base(26) { this._institutionId = _institutionId; this._classId = _classId; this._emailDomain = _emailDomain; }
			}

			public class UseCodeToJoinInstitution : Message {
				internal readonly string _code;
				internal UseCodeToJoinInstitution(string _code) : base(27) { this._code = _code; }
			}

			public class GetCodesForJoiningInstitution : Message {
				internal readonly short _institutionId;
				internal GetCodesForJoiningInstitution(short _institutionId) : base(28) { this._institutionId = _institutionId; }
			}

			/// <summary>
			/// A code is removed by the pair of code and institution id rather than by the code
			/// alone.
			/// </summary>
			public class RemoveInviteCode : Message {
				internal readonly string _code;
				internal readonly short _institutionId;
				internal RemoveInviteCode(string _code, short _institutionId) : base(29) { this._code = _code; this._institutionId = _institutionId; }
			}

			public class RemoveUserFromInstitution : Message {
				internal readonly int _userId;
				internal readonly short _institutionId;
				internal RemoveUserFromInstitution(int _userId, short _institutionId) : base(30) { this._userId = _userId; this._institutionId = _institutionId; }
			}

			///<summary>Apple requires purchases be verified (to make sure someone isn't making a fake purchase on their iPad).</summary>
			public class VerifyAppPurchase : Message {
				/// <summary>
				/// The whole receipt travels in one field, to be checked on the server side.
				/// </summary>
				internal readonly InAppReceipt _inAppReceipt;
				internal VerifyAppPurchase(InAppReceipt _inAppReceipt) : base(31) { this._inAppReceipt = _inAppReceipt; }
			}

			public class RemoveClass : Message {
				internal readonly int _classId;
				internal readonly short _institutionId;
				internal RemoveClass(int _classId, short _institutionId) : base(32) { this._classId = _classId; this._institutionId = _institutionId; }
			}

			public class UpdateUserRole : Message {
				internal readonly int _userId;
				/// <summary>
				/// Holds the role to assign together with the user and the institution where it
				/// applies.
				/// </summary>
				internal readonly Role _role;
				internal readonly short _institutionId;
				internal UpdateUserRole(int _userId, Role _role, short _institutionId) : base(33) { this._userId = _userId; this._role = _role; this._institutionId = _institutionId; }
			}

			///<summary>You can delete a test assignment if you are it's teacher or if it's a personal test and belongs to you.</summary>
			public class DeleteTestAssignment : Message {
				internal readonly int _testAssignmentId;
				internal DeleteTestAssignment(int _testAssignmentId) : base(34) { this._testAssignmentId = _testAssignmentId; }
			}

			public class SubmitFeedback : Message {
				internal readonly string _feedback;
				/// <summary>
				/// Named item2, not with the underscore prefix of the other fields.
				/// </summary>
				internal readonly FeedbackType item2;
				internal SubmitFeedback(string _feedback, FeedbackType item2) : base(36) { this._feedback = _feedback; this.item2 = item2; }
			}

			public class CancelStripeSubscription : Message {
				/// <summary>
				/// The subscription is named by a string id; the constructor accepts any string,
				/// including empty.
				/// </summary>
				internal readonly string _stripeSubId;
				internal CancelStripeSubscription(string _stripeSubId) : base(38) { this._stripeSubId = _stripeSubId; }
			}

			public class RenameClass : Message {
				internal readonly int _classId;
				internal readonly short _institutionId;
				internal readonly string _name;
				/// <summary>
				/// The new name is stored as given; an empty or null name is not rejected here.
				/// </summary>
				internal RenameClass(int _classId, short _institutionId, string _name) : base(40) { this._classId = _classId; this._institutionId = _institutionId; this._name = _name; }
			}

			///<summary>Get an assigment based on it's ID. User must have this assignment.</summary>
			public class GetTestAssignment : Message {
				internal readonly int _testAssignmentId;
				internal GetTestAssignment(int _testAssignmentId) : base(41) { this._testAssignmentId = _testAssignmentId; }
			}

			///<summary>Simple request to retreive a specific test record.</summary>
			public class GetTestRecord : Message {
				internal readonly Guid _testRecordGuid;
				internal GetTestRecord(Guid _testRecordGuid) : base(42) { this._testRecordGuid = _testRecordGuid; }
			}

			public class GetContent : Message {
				/// <summary>
				/// Named item; the whole ContentByCode value is the request's only payload.
				/// </summary>
				internal readonly ContentByCode item;
				internal GetContent(ContentByCode item) : base(43) { this.item = item; }
			}

			public class AssignQuestionSet : Message {
				internal readonly int _classId;
				internal readonly Guid _testSyncId;
				/// <summary>
				/// Shares the AssignmentSettings type with UpdateAssignedQuestionSet, which targets
				/// an existing assignment by id instead.
				/// </summary>
				internal readonly AssignmentSettings _settings;
				internal AssignQuestionSet(int _classId, Guid _testSyncId, AssignmentSettings _settings) : base(44) { this._classId = _classId; this._testSyncId = _testSyncId; this._settings = _settings; }
			}

			public class UpdateAssignedQuestionSet : Message {
				internal readonly int _testAssignmentId;
				/// <summary>
				/// Named item2 and holds the replacement settings for the assignment given by the
				/// id above.
				/// </summary>
				internal readonly AssignmentSettings item2;
				internal UpdateAssignedQuestionSet(int _testAssignmentId, AssignmentSettings item2) : base(45) { this._testAssignmentId = _testAssignmentId; this.item2 = item2; }
			}

			///<summary>Activities generated by the current user is synced to the server.</summary>
			public class SyncActivities : Message {
				/// <summary>
				/// Holds the activity records being uploaded; a default array and an empty one are
				/// distinct states, as in Sync.
				/// </summary>
				internal readonly ImmutableArray<TimedActivity> _activities;
				internal readonly RowVersion _rowVersion;
				internal SyncActivities(ImmutableArray<TimedActivity> _activities, RowVersion _rowVersion) : base(46) { this._activities = _activities; this._rowVersion = _rowVersion; }
			}

			///<summary>Request user activity reports.</summary>
			public class GetUserActivityReports : Message {
				internal readonly int _userId;
				/// <summary>
				/// Start and end bound the reporting period; the constructor does not require start
				/// to be before end.
				/// </summary>
				internal readonly Instant _startDate;
				internal readonly Instant _endDate;
				internal GetUserActivityReports(int _userId, Instant _startDate, Instant _endDate) : base(47) { this._userId = _userId; this._startDate = _startDate; this._endDate = _endDate; }
			}

			///<summary>Returns a combination of metadata for each question set and attempt reports for each set.</summary>
			public partial class GetUserQuestionSetAttempts : Message {
				/// <summary>
				/// Pairs the user whose attempts are wanted with the guid of one question set.
				/// </summary>
				internal readonly int _userId;
				internal readonly Guid _testGuid;
			}
		}
	}
}
