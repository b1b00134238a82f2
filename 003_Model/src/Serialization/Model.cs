/*
 * Converts activity, navigation-page, folder and content values to and from CBOR using
 * PeterO.Cbor. Each union value is written as a CBOR array whose first element is an integer case
 * number, followed by that case's fields. Each union decoder reads that number back in a switch,
 * rebuilds the case, and throws MatchFailureException for numbers it does not know. Larger values
 * are built from smaller ones: a timed activity report nests an activity report and a score, a
 * navigation record can nest another navigation record, and a folder nests a list of content items
 * that other serializers encode. The FSharpFunc subclasses at the end wrap single-value
 * conversions as F# functions, so Core's list and option helpers can apply them one value at a
 * time.
 */
using System;
using Instant = FSUtils.Instant;
using CBORObject = PeterO.Cbor.CBORObject;
using Activity = Model.Activity.Activity;
using ActivityReport = Model.Activity.ActivityReport;
using AttemptContext = Model.Activity.AttemptContext;
using TimedActivity = Model.Activity.TimedActivity;
using TimedActivityReport = Model.Activity.TimedActivityReport;
using NavPageRecord = Model.Navigation.NavPageRecord;
using NavPageRecordEnum = Model.Navigation.NavPageRecordEnum;
using System.Drawing;
using System.Numerics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;

namespace Serialization
{
static public partial class Model
{
/// <summary>
/// Writes [1, test Guid] for the QuestionSet case and [0, assignment id] for every other case.
/// DeserializeAttemptContext switches on these same numbers, so changing either number stops
/// previously written CBOR from reading back correctly.
/// </summary>
internal static CBORObject SerializeAttemptContext(AttemptContext ctx)
    {
        if (ctx.IsQuestionSet)
        {
            // The cast goes through object so the compiler accepts the downcast to the nested case
            // class; IsQuestionSet has already checked the case.
            var questionSet = (AttemptContext.QuestionSet)(object)ctx;
            var tG = questionSet._testGuid;
            return CBORObject.FromObject(new CBORObject[]{CBORObject.FromObject(1), CBORObject.FromObject(tG)});
        }
        else
        {
            // Any context that is not QuestionSet takes this branch and is cast to Assignment.
            var assignment = (AttemptContext.Assignment)(object)ctx;
            var tA = assignment._taId;
            return CBORObject.FromObject(new CBORObject[]{CBORObject.FromObject(0), CBORObject.FromObject(tA)});

        }
    }
    /// <summary>
    /// Writes [1, attempt context array] for Attempt, or [0, assignment id] for any other case. For
    /// example, an attempt on question set g becomes [1, [1, g]], and an assignment started with id
    /// 7 becomes [0, 7]. δActivity reverses this.
    /// </summary>
    public static CBORObject σActivity(Activity a)
    {
        if (a.IsAttempt)
        {
            var attempt = (Activity.Attempt)(object)a;
            var ctx = attempt._context;
            return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(1), SerializeAttemptContext(ctx)});
        }
        else
        {
            var assignmentStarted = (Activity.AssignmentStarted)(object)a;
            var i = assignmentStarted._taId;
            return CBORObject.FromObject(new CBORObject[] {CBORObject.FromObject(0), CBORObject.FromObject(i)});
        }
    }

    /// <summary>
    /// Element 0 is the case number. For 0, element 1 is read as an int assignment id; for 1, it is
    /// read as a Guid. Any other number throws MatchFailureException.
    /// </summary>
    internal static AttemptContext DeserializeAttemptContext(CBORObject cb)
    {
        var tag = cb[0];
        // AsInt32 throws if element 0 is not a number, so malformed input fails before any case is
        // chosen.
        switch (tag.AsInt32())
        {
            case 0:
                var taId = cb[1].AsInt32();
                return AttemptContext.NewAssignment(taId);
            case 1:
                // ToObject<Guid> is the reverse of the CBORObject.FromObject(Guid) call used when
                // writing.
                var tG = cb[1].ToObject<Guid>();
                return AttemptContext.NewQuestionSet(tG);
            default:
                throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationModel.fs", 37, 14);
        }
    }
    /// <summary>
    /// Reverses σActivity. For 0, element 1 is an int that rebuilds AssignmentStarted. For 1,
    /// element 1 is itself an array, which is handed to DeserializeAttemptContext.
    /// </summary>
    public static Activity δActivity(CBORObject cb)
    {
        var tag = cb[0];
        switch (tag.AsInt32())
        {
            case 0:
                var i = cb[1].AsInt32();
                return Activity.NewAssignmentStarted(i);
            case 1:
                var cb1 = cb[1];
                var attemptContext = DeserializeAttemptContext(cb1);
                return Activity.NewAttempt(attemptContext);
            default:
                throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationModel.fs", 42, 10);
        }
    }
    /// <summary>
    /// Produces the two-element array [activity, time]. The time is DateTime.ToBinary of
    /// ta.time.DT, a 64-bit value that keeps both the ticks and the DateTimeKind, so a reader must
    /// use DateTime.FromBinary rather than treat it as plain ticks.
    /// </summary>
    public static CBORObject σTimedActivity(TimedActivity ta)
    {
        var ser_a = ta.activity;
        var cbor_a = σActivity(ser_a);
        // The array passes through two local names before being wrapped. Both names refer to the
        // same array, and the same pattern recurs in the encoders below.
        var __loop_tuple__ = new CBORObject[] {cbor_a, CBORObject.FromObject(ta.time.DT.ToBinary())};
        var _loop_tuple_ = __loop_tuple__;
        return CBORObject.FromObject(_loop_tuple_);
    }
    /// <summary>
    /// Uses the same layout as the activity encoders: [1, test Guid] for QuestionSetActive and [0,
    /// assignment id] for every other case. δActivityReport reads it back.
    /// </summary>
    public static CBORObject σActivityReport(ActivityReport ar)
    {
        if (ar.IsQuestionSetActive)
        {
            var q = ar._testGuid;
            var __loop_tuple__ = new CBORObject[] {CBORObject.FromObject(1), CBORObject.FromObject(q)};
            var _loop_tuple_ = __loop_tuple__;
            return CBORObject.FromObject(_loop_tuple_);
        }
        else
        {
            var ta = ar._taId;
            var __loop_tuple__ = new CBORObject[] {CBORObject.FromObject(0), CBORObject.FromObject(ta) };
            var _loop_tuple_ = __loop_tuple__;
            return CBORObject.FromObject(_loop_tuple_);
        }
    }
    /// <summary>
    /// Rebuilds AssignmentActive from an int when element 0 is 0, and QuestionSetActive from a Guid
    /// when it is 1. Other numbers throw MatchFailureException.
    /// </summary>
    public static ActivityReport δActivityReport(CBORObject cb)
    {
        var cbor_tupledArg = cb[0];
        switch (cbor_tupledArg.AsInt32())
        {
            case 0:
                var cb1_1 = cb[1];
                var i = cb1_1.AsInt32();
                return ActivityReport.NewAssignmentActive(i);
            case 1:
                var cb1 = cb[1];
                var tG = cb1.ToObject<Guid>();
                return ActivityReport.NewQuestionSetActive(tG);
            default:
                throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationModel.fs", 62, 10);
        }
    }
    /// <summary>
    /// Encodes a score as [Marks, MarksAvailable] in that order. The fields carry no names, so a
    /// reader must use the same positions.
    /// </summary>
    public static CBORObject σScore(global::Questions.Score s)
    {
        return CBORObject.FromObject(new CBORObject
        []{CBORObject.FromObject(s.Marks), CBORObject.FromObject(s.MarksAvailable)});
    }
    /// <summary>
    /// Writes a five-element array: [activity report array, DateTime.ToBinary of the time, name,
    /// score array, progress.Value]. For example, a report named "Quiz" scoring 3 of 5 has [3, 5]
    /// at index 3. δTimedActivityReport, called from δNavPageRecord, must read the same positions.
    /// </summary>
    public static CBORObject σTimedActivityReport(TimedActivityReport tar)
    {
        var cbor_a = σActivityReport(tar.activityReport);
        var __loop_tuple__ = new CBORObject[]
        {
            cbor_a, CBORObject.FromObject(tar.time.DT.ToBinary()),
            CBORObject.FromObject(tar.name), σScore(tar.score),
            CBORObject.FromObject(tar.progress.Value)
        };
        var _loop_tuple_ = __loop_tuple__;
        return CBORObject.FromObject(_loop_tuple_);
    }
    /// <summary>
    /// Encodes a navigation record as an array that starts with the NavPageRecordEnum number for
    /// its case, followed by that case's fields. The switch is on p.Tag, but the number written is
    /// the enum value, so the case labels here need not match the numbers stored. The literal case
    /// numbers in δNavPageRecord must equal these enum values. Cases with no fields become a
    /// one-element array.
    /// </summary>
    public static CBORObject σNavPageRecord(NavPageRecord p)
    {
        switch (p.Tag)
        {
            // Tag 0 and any tag not listed below share the AssignedTest branch.
            case 0:
            default:
                {
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.AssignedTest), CBORObject.FromObject((p as NavPageRecord.AssignedTest)._testAssignmentId)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 1:
                {
                    // The Test case stores its record Guid as element 1.
                    var _test = (NavPageRecord.Test)(object)p;
                    var testGuid = _test._testRecordGuid;
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.Test), CBORObject.FromObject(testGuid)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 2:
                {
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.GraphPanel), CBORObject.FromObject((p as NavPageRecord.GraphPanel)._code)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 3:
                {
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.Document), CBORObject.FromObject((p as NavPageRecord.Document)._code)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            // A folder becomes [enum, folder Guid, path Guid list]. pathGuids is passed to
            // Core.σFromList with GuidToCborConverter as the per-Guid function, and δNavPageRecord
            // reads it back with Core.δToList.
            case 6:
                {
                    var folder = (NavPageRecord.Folder)(object)p;
                    var folderGuid = folder._folderGuid;
                    var pathGuids = folder._pathGuids;
                    var __loop_tuple__ = new CBORObject
                    []{CBORObject.FromObject((int)NavPageRecordEnum.Folder), CBORObject.FromObject(folderGuid), Core.σFromList<Guid>(GuidToCborConverter.Instance, pathGuids)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            // Element 1 is whatever Core.σOpt produces for the optional initial test Guid.
            // δNavPageRecord reads it back with Core.δOpt and CborToGuidConverter.
            case 5:
                {
                    var tC = (NavPageRecord.TestCreator)(object)p;
                    var opt_testGuid = tC._initTestGuidOpt;
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.TestCreator), Core.σOpt<Guid>(OptionalGuidToCborConverter.Instance, opt_testGuid)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            // NotFound stores the desired view type, the desired id, and then the attempted
            // record, encoded by a recursive call, giving a four-element array. The recursion
            // stops once it reaches a case with no nested record.
            case 20:
                {
                    var nf = (NavPageRecord.NotFound)(object)p;
                    var viewTypeDesired = nf._viewType;
                    var slugDesired = nf._id;
                    var attempted = nf._attempted;
                    var __loop_tuple__ = new CBORObject[]
                    {
                        CBORObject.FromObject((int)NavPageRecordEnum.NotFound),
                        CBORObject.FromObject(viewTypeDesired), CBORObject.FromObject(slugDesired), σNavPageRecord(attempted)
                    };
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            // Account, AdminPage, Home, Classes, Assignments, Login, Members and Blank carry no
            // data, so each is written as a one-element array holding only its enum number.
            case 7:
                return CBORObject.FromObject(new CBORObject[]{CBORObject.FromObject((int)NavPageRecordEnum.Account)});
            case 8:
                return CBORObject.FromObject(new CBORObject[]{CBORObject.FromObject((int)NavPageRecordEnum.AdminPage)});
            case 9:
                return CBORObject.FromObject(new CBORObject[]{CBORObject.FromObject((int)NavPageRecordEnum.Home)});
            case 10:
                return CBORObject.FromObject(new CBORObject[]
                {CBORObject.FromObject((int)NavPageRecordEnum.Classes)});
            case 11:
                return CBORObject.FromObject(new CBORObject
                []{CBORObject.FromObject((int)NavPageRecordEnum.Assignments)});
            case 12:
                {
                    // Results stores its test assignment id as element 1.
                    var results = (NavPageRecord.Results)(object)p;
                    var taId = results._testAssignmentId;
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.Results), CBORObject.FromObject(taId)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 13:
                return CBORObject.FromObject(new CBORObject[]{CBORObject.FromObject((int)NavPageRecordEnum.Login)});
            case 14:
                {
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.Q), CBORObject.FromObject((p as NavPageRecord.Q)._code)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 15:
                {
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.RQL), CBORObject.FromObject((p as NavPageRecord.RQL)._code)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            // PermissionDenied gives a three-element array: enum number, reason, then the
            // attempted record, encoded by a recursive call.
            case 19:
                {
                    var pd = (NavPageRecord.PermissionDenied)(object)p;
                    var reason = pd._reason;
                    var attempted = pd._attempted;
                    var __loop_tuple__ = new CBORObject[]
                    {
                        CBORObject.FromObject((int)NavPageRecordEnum.PermissionDenied),
                        CBORObject.FromObject(reason), σNavPageRecord(attempted)
                    };
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 17:
                {
                    // Member stores only the user id as element 1.
                    var member = (NavPageRecord.Member)(object)p;
                    var userId = member._userId;
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.Member), CBORObject.FromObject(userId)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            // MemberActivityReport stores the user id, then the whole five-element timed activity
            // report as element 2.
            case 18:
                {
                    var mar = (NavPageRecord.MemberActivityReport)(object)p;
                    var userId = mar._userId;
                    var tar = mar._tar;
                    var __loop_tuple__ = new CBORObject[]
                    {
                        CBORObject.FromObject((int)NavPageRecordEnum.MemberActivityReport), CBORObject.FromObject(userId),
                        σTimedActivityReport(tar)
                    };
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 16:
                return CBORObject.FromObject(new CBORObject
                []{CBORObject.FromObject((int)NavPageRecordEnum.Members)});
            // Element 1 is Core.σOpt's encoding of the optional search filter. Each present
            // SearchFor value is written by Model.σSearchFor through SearchForToCborConverter.
            case 4:
                {
                    var search = (NavPageRecord.Search)(object)p;
                    var sfo = search._sfo;
                    var __loop_tuple__ = new CBORObject[]
                    {CBORObject.FromObject((int)NavPageRecordEnum.Search), Core.σOpt<EduTypes.SearchFor>(SearchForToCborConverter.Instance, sfo)};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 21:
                return CBORObject.FromObject(new CBORObject
                []{CBORObject.FromObject((int)NavPageRecordEnum.Blank)});
        }
    }
    /// <summary>
    /// Reads element 0 as the case number and rebuilds the matching record, reading the other
    /// elements from the positions σNavPageRecord writes. For example, 16 builds PermissionDenied
    /// from a reason string at element 1 and a nested record at element 2. Unknown numbers throw
    /// MatchFailureException.
    /// </summary>
    public static NavPageRecord δNavPageRecord(CBORObject cb)
    {
        var cbor_t = cb[0];
        switch (cbor_t.AsInt32())
        {
            case 0:
                // Ids here are read with AsInt32, which throws if the stored number does not fit
                // in a 32-bit int.
                return NavPageRecord.NewAssignedTest(cb[1].AsInt32());
            case 1:
                return NavPageRecord.NewTest(cb[1].ToObject<Guid>());
            case 2:
                return NavPageRecord.NewGraphPanel(cb[1].AsInt32());
            case 3:
                return NavPageRecord.NewDocument(cb[1].AsInt32());
            case 4:
                // The optional search filter is decoded by Core.δOpt, with
                // CborToSearchForConverter applied to the stored value.
                return NavPageRecord.NewSearch(Core.δOpt<EduTypes.SearchFor>(CborToSearchForConverter.Instance, cb[1]));
            case 19:
                var member_userId = cb[1].AsInt32();
                return NavPageRecord.NewMember(member_userId);
            case 20:
                var cb1 = cb[1];
                var userId = cb1.AsInt32();
                // Element 2 holds the nested five-element timed activity report.
                return NavPageRecord.NewMemberActivityReport(userId, δTimedActivityReport(cb[2]));
            case 5:
                return NavPageRecord.NewTestCreator(Core.δOpt<Guid>(CborToGuidConverter.Instance, cb[1]));
            case 6:
                // The folder's path list at element 2 is read one element at a time with
                // CborToGuidElementConverter.
                return NavPageRecord.NewFolder(cb[1].ToObject<Guid>(), Core.δToList<Guid>(CborToGuidElementConverter.Instance, cb[2]));
            case 7:
                // Cases with no data return the union's field-less values and ignore any further
                // array elements.
                return NavPageRecord.Account;
            case 21:
                return NavPageRecord.Blank;
            case 10:
                return NavPageRecord.Classes;
            case 11:
                return NavPageRecord.Assignments;
            case 12:
                return NavPageRecord.NewResults(cb[1].AsInt32());
            case 13:
                return NavPageRecord.Login;
            case 14:
                return NavPageRecord.NewQ(cb[1].AsInt32());
            case 15:
                return NavPageRecord.NewRQL(cb[1].AsInt32());
            case 16:
                // Each nested record is decoded by a recursive call, so the depth matches the
                // nesting σNavPageRecord wrote.
                return NavPageRecord.NewPermissionDenied(cb[1].AsString(), δNavPageRecord(cb[2]));
            case 17:
                return NavPageRecord.NewNotFound(cb[1].AsString(), cb[2].AsString(), δNavPageRecord(cb[3]));
            case 18:
                return NavPageRecord.Members;
            case 8:
                return NavPageRecord.AdminPage;
            case 9:
                return NavPageRecord.Home;
            default:
                throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationModel.fs", 169, 10);
        }
    }

    /// <summary>
    /// Writes a folder as [Guid, name, description, contents, icon]. Each content item is encoded
    /// through ContentToCborConverter, which calls σContent with storeQuestionsByCodeInDocs set to
    /// false, so documents inside a folder are written with false whatever flag the outer caller
    /// used.
    /// </summary>
    public static CBORObject σFolder(EduTypes.Folder f)
    {
        var g = f.Guid;
        var name = f.Name;
        var description = f.Description;
        var contents = f.Contents;
        var gc = Core.σFromList<EduTypes.Content>(ContentToCborConverter.Instance, contents);
        var icon = f.Icon;
        // The icon is passed to EduTypesRecords.σIcon as it is. δFolder reads element 4 with
        // EduTypesRecords.δIcon and always wraps the result in Some.
        var ser_icon = EduTypesRecords.σIcon(icon);
        return CBORObject.FromObject(new CBORObject[]{CBORObject.FromObject(g), CBORObject.FromObject(name), CBORObject.FromObject(description), gc, ser_icon});
    }
    /// <summary>
    /// Writes content as [ContentEnum number, item encoding], and each case delegates to its own
    /// serializer. Only the Document case uses storeQuestionsByCodeInDocs, passing it on to
    /// Documents.σDoc. A folder item goes to σFolder, which comes back into this method for its
    /// children through ContentToCborConverter.
    /// </summary>
    public static CBORObject σContent(
bool storeQuestionsByCodeInDocs, EduTypes.Content c)
    {
        switch (c.Tag)
        {
            // Tag 1 and any unlisted tag share the Document branch. The switch uses Content.Tag,
            // while the first element written is the ContentEnum value, which δContent reads with
            // the literals 0 to 5.
            case 1:
            default:
                {
                    var d = (EduTypes.Content.D)(object)c;
                    var item = d.Item;
                    var cbor_item = Documents.σDoc(storeQuestionsByCodeInDocs, item);
                    var __loop_tuple__ = new CBORObject
                    []{CBORObject.FromObject((int)EduTypesRecords.ContentByCode.ContentEnum.Document), cbor_item};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 2:
                {
                    var g = (EduTypes.Content.G)(object)c;
                    var item = g.Item;
                    var cbor_item = GPanels.σGPanel(item);
                    var __loop_tuple__ = new CBORObject
                    []{CBORObject.FromObject((int)EduTypesRecords.ContentByCode.ContentEnum.GraphPanel), cbor_item};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 0:
                {
                    var t = (EduTypes.Content.T)(object)c;
                    var item = t.Item;
                    var cbor_item = Tests.σTest(item);
                    var __loop_tuple__ = new CBORObject
                    []{CBORObject.FromObject((int)EduTypesRecords.ContentByCode.ContentEnum.Test), cbor_item};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 3:
                {
                    var q = (EduTypes.Content.Q)(object)c;
                    var item = q.Item;
                    var cbor_item = Questions.σQuestion(item);
                    var __loop_tuple__ = new CBORObject
                    []{CBORObject.FromObject((int)EduTypesRecords.ContentByCode.ContentEnum.Question), cbor_item};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 4:
                {
                    var rql = (EduTypes.Content.RQL)(object)c;
                    var item = rql.Item;
                    var cbor_item = RandomQuestions.σRQL(item);
                    var __loop_tuple__ = new CBORObject
                    []{CBORObject.FromObject((int)EduTypesRecords.ContentByCode.ContentEnum.RQL), cbor_item};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
            case 5:
                {
                    var f = (EduTypes.Content.F)(object)c;
                    var item = f.Item;
                    var cbor_item = σFolder(item);
                    var __loop_tuple__ = new CBORObject
                    []{CBORObject.FromObject((int)EduTypesRecords.ContentByCode.ContentEnum.Folder), cbor_item};
                    var _loop_tuple_ = __loop_tuple__;
                    return CBORObject.FromObject(_loop_tuple_);
                }
        }
    }
    /// <summary>
    /// Reads the five positions σFolder writes. Contents are decoded one at a time by
    /// CborToContentConverter, which calls δContent, so a nested folder recurses back into this
    /// method.
    /// </summary>
    public static EduTypes.Folder δFolder(CBORObject cb)
    {
        // The values are gathered into a Tuple and then passed to the Folder constructor in the
        // same order: Guid, name, description, contents, icon.
        var __loop_tuple__ = new Tuple<Guid, string, string, Microsoft.FSharp.Collections.FSharpList
        <EduTypes.Content>, Microsoft.FSharp.Core.FSharpOption<EduTypes.Icon>>
        (cb[0].ToObject<Guid>(), cb[1].AsString(), cb[2].AsString(),
         Core.δToList<EduTypes.Content>(CborToContentConverter.Instance, cb[3]), Microsoft.FSharp.Core.FSharpOption<EduTypes.Icon>.Some(EduTypesRecords.δIcon(cb[4])));
        var _loop_tuple_ = __loop_tuple__;
        return new EduTypes.Folder(_loop_tuple_.Item1, _loop_tuple_.Item2, _loop_tuple_.Item3,
                                   _loop_tuple_.Item4, _loop_tuple_.Item5);
    }
    /// <summary>
    /// Reverses σContent. The values 0 to 5 build T, D, G, Q, RQL and F, each from its own decoder.
    /// δDoc takes no storeQuestionsByCodeInDocs flag, so either form written by σDoc must be
    /// readable by that one method.
    /// </summary>
    public static EduTypes.Content δContent(CBORObject cb)
    {
        switch (cb[0].AsInt32())
        {
            case 0:
                return EduTypes.Content.NewT(Tests.δTest(cb[1]));
            case 1:
                return EduTypes.Content.NewD(Documents.δDoc(cb[1]));
            case 2:
                return EduTypes.Content.NewG(GPanels.δGPanel(cb[1]));
            case 3:
                return EduTypes.Content.NewQ(Questions.δQuestion(cb[1]));
            case 4:
                return EduTypes.Content.NewRQL(RandomQuestions.δRQL(cb[1]));
            case 5:
                return EduTypes.Content.NewF(δFolder(cb[1]));
            default:
                throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationModel.fs", 250, 10);
        }
    }
    /// <summary>
    /// Reads [0, content, flag] as FoundContent, taking the content from element 1 and the boolean
    /// from element 2, and reads [1] as UnknownContent. Any other leading number throws
    /// MatchFailureException.
    /// </summary>
    public static EduTypes.ContentResult<EduTypes.Content> δContentResult(CBORObject cb)
    {
        switch (cb[0].AsInt32())
        {
            case 0:
                var c = δContent(cb[1]);
                var cbor_identical = cb[2].AsBoolean();
                return EduTypes.ContentResult<EduTypes.Content>.NewFoundContent(c, cbor_identical);
            case 1:
                return EduTypes.ContentResult<EduTypes.Content>.UnknownContent;
            default:
                throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationModel.fs", 276, 10);
        }
    }
    /// <summary>
    /// Wraps CBORObject.FromObject(Guid) as an F# function so that Core.σFromList can apply it to
    /// each path Guid of a folder record.
    /// </summary>
    [Serializable]
    internal sealed class GuidToCborConverter:FSharpFunc<Guid, CBORObject>
    {
        internal GuidToCborConverter()
        {
        }
        public override CBORObject Invoke(Guid g)
        {
            return CBORObject.FromObject(g);
        }
        
        /// <summary>
        /// The converter holds no state, so one shared instance serves every call instead of
        /// allocating a new one each time.
        /// </summary>
        internal static readonly GuidToCborConverter Instance = new GuidToCborConverter();
    }
    /// <summary>
    /// Does the same Guid-to-CBOR conversion as GuidToCborConverter. It is the per-value function
    /// passed to Core.σOpt for TestCreator's optional Guid.
    /// </summary>
    [Serializable]
    internal sealed class OptionalGuidToCborConverter:FSharpFunc<Guid, CBORObject>
    {
        internal OptionalGuidToCborConverter()
        {
        }
        public override CBORObject Invoke(Guid g)
        {
            return CBORObject.FromObject(g);
        }
        
        internal static readonly OptionalGuidToCborConverter Instance = new OptionalGuidToCborConverter();
    }
    /// <summary>
    /// Adapts Model.σSearchFor into an F# function for Core.σOpt when encoding the Search record's
    /// optional filter. CborToSearchForConverter is its reverse, used with Core.δOpt.
    /// </summary>
    [Serializable]
    internal sealed class SearchForToCborConverter:FSharpFunc<EduTypes.SearchFor, CBORObject>
    {
        internal SearchForToCborConverter()
        {
        }
        public override CBORObject Invoke(EduTypes.SearchFor sf)
        {
            return Model.σSearchFor(sf);
        }
        
        internal static readonly SearchForToCborConverter Instance = new SearchForToCborConverter();
    }
    [Serializable]
    internal sealed class CborToSearchForConverter:FSharpFunc<CBORObject, EduTypes.SearchFor>
    {
        internal CborToSearchForConverter()
        {
        }
        public override EduTypes.SearchFor Invoke(CBORObject a)
        {
            return Model.δSearchFor(a);
        }
        
        internal static readonly CborToSearchForConverter Instance = new CborToSearchForConverter();
    }
    /// <summary>
    /// Reads a Guid with ToObject&lt;Guid&gt;. It is used with Core.δOpt for TestCreator's optional
    /// Guid.
    /// </summary>
    [Serializable]
    internal sealed class CborToGuidConverter:FSharpFunc<CBORObject, Guid>
    {
        internal CborToGuidConverter()
        {
        }
        public override Guid Invoke(CBORObject cb)
        {
            return cb.ToObject<Guid>();
        }
        
        internal static readonly CborToGuidConverter Instance = new CborToGuidConverter();
    }
    /// <summary>
    /// Does the same conversion as CborToGuidConverter and is used with Core.δToList for a folder
    /// record's path Guids.
    /// </summary>
    [Serializable]
    internal sealed class CborToGuidElementConverter:FSharpFunc<CBORObject, Guid>
    {
        internal CborToGuidElementConverter()
        {
        }
        public override Guid Invoke(CBORObject cb)
        {
            return cb.ToObject<Guid>();
        }
        
        internal static readonly CborToGuidElementConverter Instance = new CborToGuidElementConverter();
    }
    /// <summary>
    /// An FSharpFunc receives only the content item, so storeQuestionsByCodeInDocs is fixed to
    /// false here. σFolder uses this converter for every child item.
    /// </summary>
    [Serializable]
    internal sealed class ContentToCborConverter:FSharpFunc<EduTypes.Content, CBORObject>
    {
        internal ContentToCborConverter()
        {
        }
        public override CBORObject Invoke(EduTypes.Content c)
        {
            return Serialization.Model.σContent(false, c);
        }
        
        internal static readonly ContentToCborConverter Instance = new ContentToCborConverter();
    }
    /// <summary>
    /// Reverses ContentToCborConverter. δFolder uses it through Core.δToList to decode each child
    /// item.
    /// </summary>
    [Serializable]
    internal sealed class CborToContentConverter:FSharpFunc<CBORObject, EduTypes.Content>
    {
        internal CborToContentConverter()
        {
        }
        public override EduTypes.Content Invoke(CBORObject a)
        {
            return Serialization.Model.δContent(a);
        }
        
        internal static readonly CborToContentConverter Instance = new CborToContentConverter();
    }
    /// <summary>
    /// Element converter for pairs of Guids. It delegates to σCourseAndSyllabus.
    /// </summary>
    [Serializable]
    internal sealed class GuidPairToCborConverter:FSharpFunc<Tuple<Guid, Guid>, CBORObject>
    {
        internal GuidPairToCborConverter()
        {
        }
        public override CBORObject Invoke(Tuple<Guid, Guid> tupledArg)
        {
            return Model.σCourseAndSyllabus(tupledArg);
        }
        
        internal static readonly GuidPairToCborConverter Instance = new GuidPairToCborConverter();
    }
    /// <summary>
    /// Expects a two-element array and reads it as (first Guid, second Guid). The order must match
    /// whatever σCourseAndSyllabus writes.
    /// </summary>
    [Serializable]
    internal sealed class CborToGuidPairConverter:FSharpFunc<CBORObject, Tuple<Guid, Guid>>
    {
        internal CborToGuidPairConverter()
        {
        }
        public override Tuple<Guid, Guid> Invoke(CBORObject b)
        {
            // Elements after index 1 are not read. Both Guids use the same ToObject<Guid>
            // conversion as the other Guid readers.
            var __loop_tuple__ = new Tuple<Guid, Guid>(b[0].ToObject<Guid>(),
                b[1].ToObject<Guid>());
            var _loop_tuple_ = __loop_tuple__;
            return _loop_tuple_;
        }
        
        internal static readonly CborToGuidPairConverter Instance = new CborToGuidPairConverter();
    }
}
}
