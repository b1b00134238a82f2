/*
 * Defines two parallel closed unions of pages. NavPageRecord holds only the ids or codes needed to
 * load a page again. NavPage holds the loaded content plus the flags and ids a view needs. Both
 * use tag numbers 0 to 21 with the same meaning, and each case is a nested subclass that passes
 * its tag to the base constructor and lists its data in Fields. Equality, hashing and ToString all
 * read Fields, and cases without data are shared singletons. NavPage.ToNavPageRecord reduces a
 * loaded page to its record, and Param and Abbreviation derive short strings from a page.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using FSUtils;
using Model.Activity;
using Model.UsersAndInstitutions;

namespace Model.Navigation
{
    /// <summary>
    /// The wire numbers of the NavPageRecord cases, as Serialization.Model writes and reads them.
    /// </summary>
    public enum NavPageRecordEnum
    {
        /// <summary>
        /// Up to RQL = 15 and at Blank = 21 these numbers equal NavPageRecord.Tags, but 16 to 20
        /// differ: here PermissionDenied and NotFound are 16 and 17 and Members, Member and
        /// MemberActivityReport are 18 to 20, while the tags put Members, Member and
        /// MemberActivityReport at 16 to 18 and PermissionDenied and NotFound at 19 and 20. A tag
        /// therefore cannot be cast to this enum or back for those five cases; it needs a mapping
        /// by case.
        /// </summary>
        AssignedTest = 0, Test = 1, GraphPanel = 2, Document = 3, Search = 4, TestCreator = 5, Folder = 6,
        Account = 7, AdminPage = 8, Home = 9, Classes = 10, Assignments = 11, Results = 12, Login = 13,
        Q = 14, RQL = 15, PermissionDenied = 16, NotFound = 17, Members = 18, Member = 19,
        MemberActivityReport = 20, Blank = 21,
    }

    /// <summary>
    /// Shared structural equality of the navigation unions: equal tags and equal fields.
    /// </summary>
    internal static class UnionEquality
    {
        /// <summary>
        /// Compares two Fields arrays position by position with the given comparer, so a comparer
        /// passed in through IStructuralEquatable also governs nested values such as lists, options
        /// and nested records. Callers check the tags first, so both arrays normally come from the
        /// same case.
        /// </summary>
        internal static bool FieldsEqual(object[] a, object[] b, IEqualityComparer comp)
        {
            // Guards the loop below, which indexes b with a's indices, against arrays of different
            // lengths.
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, a[i], b[i])) return false;
            return true;
        }

        /// <summary>
        /// Combines the tag with each field's hash in order, so the same values in a different
        /// field order hash differently. A case with no fields hashes to its tag, for example Home
        /// gives 9. For Q with code 42, if the field hashes to 42: (14 &lt;&lt; 6) + (14 &gt;&gt;
        /// 2) is 896 + 3 = 899, plus 42 is 941, and adding the constant gives -1640530586.
        /// </summary>
        internal static int FieldsHash(int tag, object[] fields, IEqualityComparer comp)
        {
            int num = tag;
            // A null field, which is how an F# None option is stored, adds 0 instead of calling
            // the hash function.
            foreach (var f in fields)
                num = -1640531527 + ((f == null ? 0 : LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, f)) + ((num << 6) + (num >> 2)));
            return num;
        }
    }

    /// <summary>
    /// A page as it is remembered, shared and sent: only the codes and ids needed to load it again.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{ToString(),nq}")]
    public abstract class NavPageRecord : IEquatable<NavPageRecord>, IStructuralEquatable
    {
        /// <summary>
        /// The case number; it decides which names and abbreviations entry applies and is compared
        /// first in Equals.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// The internal constructor keeps every case among the nested classes below, and each of
        /// them fixes its own tag.
        /// </summary>
        internal NavPageRecord(int tag) { _tag = tag; }
        public int Tag => _tag;
        /// <summary>
        /// Cases without data keep this empty array, so they compare equal exactly when their tags
        /// match.
        /// </summary>
        internal virtual object[] Fields => Array.Empty<object>();

        /// <summary>
        /// These constants are the numbers passed to the case constructors and tested by the Is
        /// properties, and they index the names array, so all four must change together.
        /// </summary>
        public static class Tags
        {
            public const int AssignedTest = 0, Test = 1, GraphPanel = 2, Document = 3, Search = 4, TestCreator = 5, Folder = 6,
                Account = 7, AdminPage = 8, Home = 9, Classes = 10, Assignments = 11, Results = 12, Login = 13, Q = 14, RQL = 15,
                Members = 16, Member = 17, MemberActivityReport = 18, PermissionDenied = 19, NotFound = 20, Blank = 21;
        }

        /// <summary>
        /// One class serves every case without data; only the tag tells the instances apart.
        /// </summary>
        [Serializable] internal sealed class _Simple : NavPageRecord { internal _Simple(int tag) : base(tag) { } }

        /// <summary>
        /// One shared instance per data-free case. Equality is by tag, so another _Simple with the
        /// same tag would still compare equal, but the properties below always return these
        /// instances.
        /// </summary>
        internal static readonly NavPageRecord _unique_Account = new _Simple(7);
        internal static readonly NavPageRecord _unique_AdminPage = new _Simple(8);
        internal static readonly NavPageRecord _unique_Home = new _Simple(9);
        internal static readonly NavPageRecord _unique_Classes = new _Simple(10);
        internal static readonly NavPageRecord _unique_Assignments = new _Simple(11);
        internal static readonly NavPageRecord _unique_Login = new _Simple(13);
        internal static readonly NavPageRecord _unique_Members = new _Simple(16);
        internal static readonly NavPageRecord _unique_Blank = new _Simple(21);

        /// <summary>
        /// Unlike the cases with data, these cases are reached through properties instead of New
        /// methods.
        /// </summary>
        public static NavPageRecord Account => _unique_Account;
        public static NavPageRecord AdminPage => _unique_AdminPage;
        public static NavPageRecord Home => _unique_Home;
        public static NavPageRecord Classes => _unique_Classes;
        public static NavPageRecord Assignments => _unique_Assignments;
        public static NavPageRecord Login => _unique_Login;
        public static NavPageRecord Members => _unique_Members;
        public static NavPageRecord Blank => _unique_Blank;

        /// <summary>
        /// The factories return the base type, and with the internal constructors they are the only
        /// way outside code makes cases with data.
        /// </summary>
        public static NavPageRecord NewAssignedTest(int _testAssignmentId) => new AssignedTest(_testAssignmentId);
        public static NavPageRecord NewTest(Guid _testRecordGuid) => new Test(_testRecordGuid);
        public static NavPageRecord NewGraphPanel(int _code) => new GraphPanel(_code);
        public static NavPageRecord NewDocument(int _code) => new Document(_code);
        /// <summary>
        /// Passing null, which is F# None, gives a Search record with no initial query; ToString
        /// then shows it as "Search (None)".
        /// </summary>
        public static NavPageRecord NewSearch(FSharpOption<EduTypes.SearchFor> _sfo) => new Search(_sfo);
        public static NavPageRecord NewTestCreator(FSharpOption<Guid> _initTestGuidOpt) => new TestCreator(_initTestGuidOpt);
        /// <summary>
        /// pathGuids is stored as given, so the order in which callers list the path is kept in
        /// equality and hashing.
        /// </summary>
        public static NavPageRecord NewFolder(Guid _folderGuid, FSharpList<Guid> _pathGuids) => new Folder(_folderGuid, _pathGuids);
        public static NavPageRecord NewResults(int _testAssignmentId) => new Results(_testAssignmentId);
        public static NavPageRecord NewQ(int _code) => new Q(_code);
        public static NavPageRecord NewRQL(int _code) => new RQL(_code);
        public static NavPageRecord NewMember(int _userId) => new Member(_userId);
        public static NavPageRecord NewMemberActivityReport(int _userId, TimedActivityReport _tar) => new MemberActivityReport(_userId, _tar);
        /// <summary>
        /// PermissionDenied and NotFound nest the record the user tried to open, so ToString,
        /// Equals and GetHashCode recurse into it through Fields.
        /// </summary>
        public static NavPageRecord NewPermissionDenied(string _reason, NavPageRecord _attempted) => new PermissionDenied(_reason, _attempted);
        public static NavPageRecord NewNotFound(string _viewType, string _id, NavPageRecord _attempted) => new NotFound(_viewType, _id, _attempted);

        /// <summary>
        /// Each Is property compares _tag with the number in Tags; it does not test the runtime
        /// class.
        /// </summary>
        public bool IsAssignedTest => _tag == 0;
        public bool IsTest => _tag == 1;
        public bool IsGraphPanel => _tag == 2;
        public bool IsDocument => _tag == 3;
        public bool IsSearch => _tag == 4;
        public bool IsTestCreator => _tag == 5;
        public bool IsFolder => _tag == 6;
        public bool IsAccount => _tag == 7;
        public bool IsAdminPage => _tag == 8;
        public bool IsHome => _tag == 9;
        public bool IsClasses => _tag == 10;
        public bool IsAssignments => _tag == 11;
        public bool IsResults => _tag == 12;
        public bool IsLogin => _tag == 13;
        public bool IsQ => _tag == 14;
        public bool IsRQL => _tag == 15;
        public bool IsMembers => _tag == 16;
        public bool IsMember => _tag == 17;
        public bool IsMemberActivityReport => _tag == 18;
        public bool IsPermissionDenied => _tag == 19;
        public bool IsNotFound => _tag == 20;
        public bool IsBlank => _tag == 21;

        /// <summary>
        /// The record of the page that a search result opens. Folders found from inside a folder
        /// keep the path that led to them.
        /// </summary>
        public static FSharpFunc<EduTypes.SearchResult, NavPageRecord> FromSearchResult(FSharpList<Guid> path) =>
            FSharpFunc<EduTypes.SearchResult, NavPageRecord>.FromConverter(sr =>
            {
                // Matches on the SearchResult case classes; each case reads the code or Guid of
                // its Item and builds the matching record.
                switch (sr)
                {
                    case EduTypes.SearchResult.Question q: return NewQ(q.Item.Code);
                    case EduTypes.SearchResult.RandomQuestionList r: return NewRQL(r.Item.Code);
                    case EduTypes.SearchResult.GPanel g: return NewGraphPanel(g.Item.Code);
                    case EduTypes.SearchResult.Test t: return NewTest(t.Item.Guid);
                    case EduTypes.SearchResult.Document d: return NewDocument(d.Item.Code);
                    // Only folder results use the captured path, and the found folder's own Guid
                    // is not added to it; every other kind ignores path.
                    case EduTypes.SearchResult.Folder f: return NewFolder(f.Item.Guid, path);
                    // Any other SearchResult case, or a null result, throws here; the file name
                    // and zero positions are only data carried by the exception.
                    default: throw new MatchFailureException("Navigation.fs", 0, 0);
                }
            });

        /// <summary>
        /// Indexed by _tag, so the order must follow Tags exactly: 22 names for tags 0 to 21.
        /// </summary>
        private static readonly string[] names =
        {
            "AssignedTest", "Test", "GraphPanel", "Document", "Search", "TestCreator", "Folder", "Account", "AdminPage",
            "Home", "Classes", "Assignments", "Results", "Login", "Q", "RQL", "Members", "Member", "MemberActivityReport",
            "PermissionDenied", "NotFound", "Blank",
        };

        /// <summary>
        /// Builds the case name, followed by the fields in parentheses if there are any.
        /// </summary>
        public override string ToString()
        {
            var fs = Fields;
            // Null fields print as "None", since F# None is null. For example NewQ(42) gives "Q
            // (42)", Home gives "Home", and NewSearch(null) gives "Search (None)".
            return fs.Length == 0 ? names[_tag] : names[_tag] + " (" + string.Join(", ", Array.ConvertAll(fs, f => f == null ? "None" : f.ToString())) + ")";
        }

        /// <summary>
        /// A null obj, another type or a different tag all give false before any field is compared.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is NavPageRecord o && o._tag == _tag && UnionEquality.FieldsEqual(Fields, o.Fields, comp);
        /// <summary>
        /// The typed overload uses the F# generic equality comparer for the fields.
        /// </summary>
        public bool Equals(NavPageRecord obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        /// <summary>
        /// Sealed so no case can change equality, and a non-record argument becomes null through as
        /// and then returns false.
        /// </summary>
        public sealed override bool Equals(object obj) => Equals(obj as NavPageRecord);
        /// <summary>
        /// Uses the same Fields and comparer as Equals, so equal records hash alike.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => UnionEquality.FieldsHash(_tag, Fields, comp);
        /// <summary>
        /// Sealed for the same reason as Equals(object), keeping hashing consistent with the sealed
        /// equality.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// The case classes are public so callers can match on them, but their constructors are
        /// internal.
        /// </summary>
        [Serializable]
        public class AssignedTest : NavPageRecord
        {
            internal readonly int _testAssignmentId;
            internal AssignedTest(int _testAssignmentId) : base(0) { this._testAssignmentId = _testAssignmentId; }
            public int testAssignmentId => _testAssignmentId;
            /// <summary>
            /// Each access builds a new array and boxes the value. The order of entries here fixes
            /// the order used for hashing and printing.
            /// </summary>
            internal override object[] Fields => new object[] { _testAssignmentId };
        }
        [Serializable]
        public class Test : NavPageRecord
        {
            internal readonly Guid _testRecordGuid;
            internal Test(Guid _testRecordGuid) : base(1) { this._testRecordGuid = _testRecordGuid; }
            public Guid testRecordGuid => _testRecordGuid;
            internal override object[] Fields => new object[] { _testRecordGuid };
        }
        [Serializable]
        public class GraphPanel : NavPageRecord
        {
            internal readonly int _code;
            internal GraphPanel(int _code) : base(2) { this._code = _code; }
            public int code => _code;
            internal override object[] Fields => new object[] { _code };
        }
        [Serializable]
        public class Document : NavPageRecord
        {
            internal readonly int _code;
            internal Document(int _code) : base(3) { this._code = _code; }
            public int code => _code;
            internal override object[] Fields => new object[] { _code };
        }
        [Serializable]
        public class Search : NavPageRecord
        {
            internal readonly FSharpOption<EduTypes.SearchFor> _sfo;
            internal Search(FSharpOption<EduTypes.SearchFor> _sfo) : base(4) { this._sfo = _sfo; }
            public FSharpOption<EduTypes.SearchFor> sfo => _sfo;
            internal override object[] Fields => new object[] { _sfo };
        }
        [Serializable]
        public class TestCreator : NavPageRecord
        {
            /// <summary>
            /// Null means None, that is a test creator opened without a starting test.
            /// </summary>
            internal readonly FSharpOption<Guid> _initTestGuidOpt;
            internal TestCreator(FSharpOption<Guid> _initTestGuidOpt) : base(5) { this._initTestGuidOpt = _initTestGuidOpt; }
            public FSharpOption<Guid> initTestGuidOpt => _initTestGuidOpt;
            internal override object[] Fields => new object[] { _initTestGuidOpt };
        }
        [Serializable]
        public class Folder : NavPageRecord
        {
            /// <summary>
            /// NavPage.ToNavPageRecord fills pathGuids by mapping the loaded folder path in order,
            /// so both lists line up one to one.
            /// </summary>
            internal readonly Guid _folderGuid;
            internal readonly FSharpList<Guid> _pathGuids;
            internal Folder(Guid _folderGuid, FSharpList<Guid> _pathGuids) : base(6) { this._folderGuid = _folderGuid; this._pathGuids = _pathGuids; }
            public Guid folderGuid => _folderGuid;
            public FSharpList<Guid> pathGuids => _pathGuids;
            internal override object[] Fields => new object[] { _folderGuid, _pathGuids };
        }
        [Serializable]
        public class Results : NavPageRecord
        {
            internal readonly int _testAssignmentId;
            internal Results(int _testAssignmentId) : base(12) { this._testAssignmentId = _testAssignmentId; }
            public int testAssignmentId => _testAssignmentId;
            internal override object[] Fields => new object[] { _testAssignmentId };
        }
        [Serializable]
        public class Q : NavPageRecord
        {
            internal readonly int _code;
            internal Q(int _code) : base(14) { this._code = _code; }
            public int code => _code;
            internal override object[] Fields => new object[] { _code };
        }
        [Serializable]
        public class RQL : NavPageRecord
        {
            internal readonly int _code;
            internal RQL(int _code) : base(15) { this._code = _code; }
            public int code => _code;
            internal override object[] Fields => new object[] { _code };
        }
        [Serializable]
        public class Member : NavPageRecord
        {
            internal readonly int _userId;
            internal Member(int _userId) : base(17) { this._userId = _userId; }
            public int userId => _userId;
            internal override object[] Fields => new object[] { _userId };
        }
        [Serializable]
        public class MemberActivityReport : NavPageRecord
        {
            internal readonly int _userId;
            /// <summary>
            /// The whole report is kept in the record, so equality and hashing include the report
            /// and not only the user id.
            /// </summary>
            internal readonly TimedActivityReport _tar;
            internal MemberActivityReport(int _userId, TimedActivityReport _tar) : base(18) { this._userId = _userId; this._tar = _tar; }
            public int userId => _userId;
            public TimedActivityReport tar => _tar;
            internal override object[] Fields => new object[] { _userId, _tar };
        }
        [Serializable]
        public class PermissionDenied : NavPageRecord
        {
            internal readonly string _reason;
            /// <summary>
            /// The nested record can itself be any case, including another PermissionDenied or
            /// NotFound.
            /// </summary>
            internal readonly NavPageRecord _attempted;
            internal PermissionDenied(string _reason, NavPageRecord _attempted) : base(19) { this._reason = _reason; this._attempted = _attempted; }
            public string reason => _reason;
            public NavPageRecord attempted => _attempted;
            internal override object[] Fields => new object[] { _reason, _attempted };
        }
        [Serializable]
        public class NotFound : NavPageRecord
        {
            internal readonly string _viewType;
            internal readonly string _id;
            internal readonly NavPageRecord _attempted;
            /// <summary>
            /// Fields lists viewType, id and attempted in that order, which fixes their order in
            /// ToString and in the hash.
            /// </summary>
            internal NotFound(string _viewType, string _id, NavPageRecord _attempted) : base(20) { this._viewType = _viewType; this._id = _id; this._attempted = _attempted; }
            public string viewType => _viewType;
            public string id => _id;
            public NavPageRecord attempted => _attempted;
            internal override object[] Fields => new object[] { _viewType, _id, _attempted };
        }
    }

    /// <summary>
    /// A page ready to be shown: the loaded content and what the view needs to build it. Its tags
    /// are those of NavPageRecord, and ToNavPageRecord gives back the record that loads it again.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{Abbreviation,nq}")]
    public abstract class NavPage : IEquatable<NavPage>, IStructuralEquatable
    {
        /// <summary>
        /// NavPage has no Tags class of its own; its Is properties and abbreviations use the same
        /// numbers as NavPageRecord.Tags.
        /// </summary>
        internal readonly int _tag;
        internal NavPage(int tag) { _tag = tag; }
        public int Tag => _tag;
        internal virtual object[] Fields => Array.Empty<object>();

        /// <summary>
        /// Plays the same role as NavPageRecord._Simple for the cases of this union without data.
        /// </summary>
        [Serializable] internal sealed class _Simple : NavPage { internal _Simple(int tag) : base(tag) { } }

        /// <summary>
        /// Only four page cases carry no data. AdminPage, Classes, Assignments and Members carry an
        /// institution or status here, although their records carry nothing.
        /// </summary>
        internal static readonly NavPage _unique_Account = new _Simple(7);
        internal static readonly NavPage _unique_Home = new _Simple(9);
        internal static readonly NavPage _unique_Login = new _Simple(13);
        internal static readonly NavPage _unique_Blank = new _Simple(21);

        /// <summary>
        /// These return the shared instances, and ToNavPageRecord maps them to the matching record
        /// singletons by tag.
        /// </summary>
        public static NavPage Account => _unique_Account;
        public static NavPage Home => _unique_Home;
        public static NavPage Login => _unique_Login;
        public static NavPage Blank => _unique_Blank;

        /// <summary>
        /// The flag decides nothing in this type; the view reads it through authorized, and
        /// ToNavPageRecord drops it.
        /// </summary>
        public static NavPage NewAssignedTest(global::Questions.TestAssignment item1, global::Questions.Test item2, bool _authorized) => new AssignedTest(item1, item2, _authorized);
        public static NavPage NewTest(global::Questions.Test _test, bool _authorized) => new Test(_test, _authorized);
        public static NavPage NewGraphPanel(GraphTypes.GPanel _gp, bool _authorized) => new GraphPanel(_gp, _authorized);
        public static NavPage NewDocument(global::Document.Document _d, bool _authorized) => new Document(_d, _authorized);
        public static NavPage NewSearch(FSharpOption<EduTypes.SearchFor> _initSearchFor) => new Search(_initSearchFor);
        /// <summary>
        /// The user and institution ids exist only on the page; the record keeps just the optional
        /// test's Guid.
        /// </summary>
        public static NavPage NewTestCreator(FSharpOption<global::Questions.Test> _tOpt, int _userId, short _instId) => new TestCreator(_tOpt, _userId, _instId);
        public static NavPage NewFolder(EduTypes.FolderRecord _f, FSharpList<EduTypes.FolderRecord> _path) => new Folder(_f, _path);
        public static NavPage NewAdminPage(Institution _inst) => new AdminPage(_inst);
        public static NavPage NewClasses(Institution _inst) => new Classes(_inst);
        public static NavPage NewAssignments(InstitutionalStatus _cis) => new Assignments(_cis);
        public static NavPage NewResults(global::Questions.TestAssignment _ta, global::Questions.Test _t) => new Results(_ta, _t);
        public static NavPage NewQ(global::Questions.Question _q, bool _authorized) => new Q(_q, _authorized);
        public static NavPage NewRQL(global::Questions.RandomQuestionList _rql, bool _authorized) => new RQL(_rql, _authorized);
        public static NavPage NewMembers(Institution _inst) => new Members(_inst);
        public static NavPage NewMember(int _userId) => new Member(_userId);
        public static NavPage NewMemberActivityReport(int _userId, TimedActivityReport _tar) => new MemberActivityReport(_userId, _tar);
        /// <summary>
        /// The Instant lives only on the page, so two denials of the same attempt at different
        /// instants are unequal pages but yield equal records.
        /// </summary>
        public static NavPage NewPermissionDenied(string _reason, NavPageRecord _attempted, Instant _inst) => new PermissionDenied(_reason, _attempted, _inst);
        public static NavPage NewNotFound(string _viewType, string _id, NavPageRecord _attempted, Instant _inst) => new NotFound(_viewType, _id, _attempted, _inst);

        /// <summary>
        /// As in NavPageRecord, these test _tag and not the runtime class.
        /// </summary>
        public bool IsAssignedTest => _tag == 0;
        public bool IsTest => _tag == 1;
        public bool IsGraphPanel => _tag == 2;
        public bool IsDocument => _tag == 3;
        public bool IsSearch => _tag == 4;
        public bool IsTestCreator => _tag == 5;
        public bool IsFolder => _tag == 6;
        public bool IsAccount => _tag == 7;
        public bool IsAdminPage => _tag == 8;
        public bool IsHome => _tag == 9;
        public bool IsClasses => _tag == 10;
        public bool IsAssignments => _tag == 11;
        public bool IsResults => _tag == 12;
        public bool IsLogin => _tag == 13;
        public bool IsQ => _tag == 14;
        public bool IsRQL => _tag == 15;
        public bool IsMembers => _tag == 16;
        public bool IsMember => _tag == 17;
        public bool IsMemberActivityReport => _tag == 18;
        public bool IsPermissionDenied => _tag == 19;
        public bool IsNotFound => _tag == 20;
        public bool IsBlank => _tag == 21;

        /// <summary>
        /// Indexed by _tag: 22 entries for tags 0 to 21 in the same order as NavPageRecord's names.
        /// </summary>
        private static readonly string[] abbreviations =
        {
            "AT", "T", "GP", "D", "S", "TC", "F", "Acc", "Adm", "H", "Cls", "Asgn",
            "Res", "L", "Q", "RQL", "Mbrs", "Mbr", "MAR", "PD", "NF", "B",
        };

        /// <summary>Short name of the page kind, used in analytics event names.</summary>
        public string Abbreviation => abbreviations[_tag];

        /// <summary>The id or code that identifies the page's content, if it has one.</summary>
        public FSharpOption<string> Param
        {
            get
            {
                // Goes through the record, so Param can only report what the record keeps. For
                // example a Q page for code 42 gives Some "42", and a Folder page gives the
                // folder's Guid but not its path.
                var npr = ToNavPageRecord;
                switch (npr)
                {
                    case NavPageRecord.AssignedTest x: return FSharpOption<string>.Some(x._testAssignmentId.ToString());
                    case NavPageRecord.Test x: return FSharpOption<string>.Some(x._testRecordGuid.ToString());
                    case NavPageRecord.GraphPanel x: return FSharpOption<string>.Some(x._code.ToString());
                    case NavPageRecord.Document x: return FSharpOption<string>.Some(x._code.ToString());
                    case NavPageRecord.Folder x: return FSharpOption<string>.Some(x._folderGuid.ToString());
                    case NavPageRecord.Results x: return FSharpOption<string>.Some(x._testAssignmentId.ToString());
                    case NavPageRecord.Q x: return FSharpOption<string>.Some(x._code.ToString());
                    case NavPageRecord.RQL x: return FSharpOption<string>.Some(x._code.ToString());
                    case NavPageRecord.Member x: return FSharpOption<string>.Some(x._userId.ToString());
                    case NavPageRecord.MemberActivityReport x: return FSharpOption<string>.Some(x._userId.ToString());
                    // Joins the two strings with a colon, so view type "Test" and id "x" give
                    // "Test:x".
                    case NavPageRecord.NotFound x: return FSharpOption<string>.Some(x._viewType + ":" + x._id);
                    // Gives the reason text itself; the attempted record is not included.
                    case NavPageRecord.PermissionDenied x: return FSharpOption<string>.Some(x._reason);
                    // Null is F# None. It covers Search and TestCreator, the data-free cases, and
                    // AdminPage, Classes, Assignments and Members, whose records carry no data.
                    default: return null;
                }
            }
        }

        /// <summary>The record that loads this page again.</summary>
        public NavPageRecord ToNavPageRecord
        {
            get
            {
                // The first switch handles pages whose record carries data. AdminPage, Classes,
                // Assignments and Members are not listed, so they fall through to the tag switch
                // below.
                switch (this)
                {
                    // Only the assignment's Id is kept; the loaded test and the authorized flag
                    // are dropped.
                    case AssignedTest x: return NavPageRecord.NewAssignedTest(x.item1.Id);
                    case Test x: return NavPageRecord.NewTest(x._test.Guid);
                    case GraphPanel x: return NavPageRecord.NewGraphPanel(x._gp.Code);
                    case Document x: return NavPageRecord.NewDocument(x._d.Code);
                    case Search x: return NavPageRecord.NewSearch(x._initSearchFor);
                    // Null stays null, so None maps to None, while Some test maps to Some of that
                    // test's Guid.
                    case TestCreator x: return NavPageRecord.NewTestCreator(x._tOpt == null ? null : FSharpOption<Guid>.Some(x._tOpt.Value.Guid));
                    // Keeps only each folder's Guid, in the same order as the loaded path.
                    case Folder x: return NavPageRecord.NewFolder(x._f.Guid, ListModule.Map(FSharpFunc<EduTypes.FolderRecord, Guid>.FromConverter(fr => fr.Guid), x._path));
                    case Results x: return NavPageRecord.NewResults(x._ta.Id);
                    case Q x: return NavPageRecord.NewQ(x._q.Code);
                    case RQL x: return NavPageRecord.NewRQL(x._rql.Code);
                    case Member x: return NavPageRecord.NewMember(x._userId);
                    case MemberActivityReport x: return NavPageRecord.NewMemberActivityReport(x._userId, x._tar);
                    // The Instant is dropped, so every denial of the same attempt for the same
                    // reason maps to one equal record.
                    case PermissionDenied x: return NavPageRecord.NewPermissionDenied(x._reason, x._attempted);
                    case NotFound x: return NavPageRecord.NewNotFound(x._viewType, x._id, x._attempted);
                }
                // Reached by the data-free singletons and by the four institution cases, whose
                // Institution or InstitutionalStatus is dropped here.
                switch (_tag)
                {
                    case 7: return NavPageRecord.Account;
                    case 8: return NavPageRecord.AdminPage;
                    case 9: return NavPageRecord.Home;
                    case 10: return NavPageRecord.Classes;
                    case 11: return NavPageRecord.Assignments;
                    case 13: return NavPageRecord.Login;
                    case 16: return NavPageRecord.Members;
                    // Tag 21 lands here, and so would any tag the cases above do not match.
                    default: return NavPageRecord.Blank;
                }
            }
        }

        /// <summary>
        /// Printing shows only the abbreviation, so two pages of the same kind print alike even
        /// when their content differs.
        /// </summary>
        public override string ToString() => Abbreviation;

        /// <summary>
        /// Compares the loaded content field by field with the comparer, so pages with equal
        /// records can still differ, as with two NotFound pages at different instants.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is NavPage o && o._tag == _tag && UnionEquality.FieldsEqual(Fields, o.Fields, comp);
        public bool Equals(NavPage obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public sealed override bool Equals(object obj) => Equals(obj as NavPage);
        /// <summary>
        /// Hashes the same Fields that Equals compares, so equal pages hash alike.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => UnionEquality.FieldsHash(_tag, Fields, comp);
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        [Serializable]
        public class AssignedTest : NavPage
        {
            /// <summary>
            /// These two fields are named item1 and item2, unlike the underscore names of the other
            /// cases. ToNavPageRecord reads item1's Id.
            /// </summary>
            internal readonly global::Questions.TestAssignment item1;
            internal readonly global::Questions.Test item2;
            internal readonly bool _authorized;
            internal AssignedTest(global::Questions.TestAssignment item1, global::Questions.Test item2, bool _authorized) : base(0) { this.item1 = item1; this.item2 = item2; this._authorized = _authorized; }
            public global::Questions.TestAssignment Item1 => item1;
            public global::Questions.Test Item2 => item2;
            public bool authorized => _authorized;
            internal override object[] Fields => new object[] { item1, item2, _authorized };
        }
        [Serializable]
        public class Test : NavPage
        {
            /// <summary>
            /// ToNavPageRecord keeps only this test's Guid.
            /// </summary>
            internal readonly global::Questions.Test _test;
            internal readonly bool _authorized;
            internal Test(global::Questions.Test _test, bool _authorized) : base(1) { this._test = _test; this._authorized = _authorized; }
            public global::Questions.Test test => _test;
            public bool authorized => _authorized;
            internal override object[] Fields => new object[] { _test, _authorized };
        }
        [Serializable]
        public class GraphPanel : NavPage
        {
            /// <summary>
            /// ToNavPageRecord keeps only the panel's Code.
            /// </summary>
            internal readonly GraphTypes.GPanel _gp;
            internal readonly bool _authorized;
            internal GraphPanel(GraphTypes.GPanel _gp, bool _authorized) : base(2) { this._gp = _gp; this._authorized = _authorized; }
            public GraphTypes.GPanel gp => _gp;
            public bool authorized => _authorized;
            internal override object[] Fields => new object[] { _gp, _authorized };
        }
        [Serializable]
        public class Document : NavPage
        {
            internal readonly global::Document.Document _d;
            internal readonly bool _authorized;
            internal Document(global::Document.Document _d, bool _authorized) : base(3) { this._d = _d; this._authorized = _authorized; }
            public global::Document.Document d => _d;
            public bool authorized => _authorized;
            internal override object[] Fields => new object[] { _d, _authorized };
        }
        [Serializable]
        public class Search : NavPage
        {
            /// <summary>
            /// Passed unchanged into the Search record, so page and record share the same option
            /// value.
            /// </summary>
            internal readonly FSharpOption<EduTypes.SearchFor> _initSearchFor;
            internal Search(FSharpOption<EduTypes.SearchFor> _initSearchFor) : base(4) { this._initSearchFor = _initSearchFor; }
            public FSharpOption<EduTypes.SearchFor> initSearchFor => _initSearchFor;
            internal override object[] Fields => new object[] { _initSearchFor };
        }
        [Serializable]
        public class TestCreator : NavPage
        {
            /// <summary>
            /// Null means None. When present, only the test's Guid reaches the record.
            /// </summary>
            internal readonly FSharpOption<global::Questions.Test> _tOpt;
            internal readonly int _userId;
            internal readonly short _instId;
            internal TestCreator(FSharpOption<global::Questions.Test> _tOpt, int _userId, short _instId) : base(5) { this._tOpt = _tOpt; this._userId = _userId; this._instId = _instId; }
            public FSharpOption<global::Questions.Test> tOpt => _tOpt;
            public int userId => _userId;
            public short instId => _instId;
            internal override object[] Fields => new object[] { _tOpt, _userId, _instId };
        }
        [Serializable]
        public class Folder : NavPage
        {
            /// <summary>
            /// The folder path is kept as full FolderRecord values, which ToNavPageRecord reduces
            /// to their Guids in order.
            /// </summary>
            internal readonly EduTypes.FolderRecord _f;
            internal readonly FSharpList<EduTypes.FolderRecord> _path;
            internal Folder(EduTypes.FolderRecord _f, FSharpList<EduTypes.FolderRecord> _path) : base(6) { this._f = _f; this._path = _path; }
            public EduTypes.FolderRecord f => _f;
            public FSharpList<EduTypes.FolderRecord> path => _path;
            internal override object[] Fields => new object[] { _f, _path };
        }
        [Serializable]
        public class AdminPage : NavPage
        {
            /// <summary>
            /// The institution is dropped when this page becomes the data-free AdminPage record.
            /// </summary>
            internal readonly Institution _inst;
            internal AdminPage(Institution _inst) : base(8) { this._inst = _inst; }
            public Institution inst => _inst;
            internal override object[] Fields => new object[] { _inst };
        }
        [Serializable]
        public class Classes : NavPage
        {
            internal readonly Institution _inst;
            internal Classes(Institution _inst) : base(10) { this._inst = _inst; }
            public Institution inst => _inst;
            internal override object[] Fields => new object[] { _inst };
        }
        [Serializable]
        public class Assignments : NavPage
        {
            /// <summary>
            /// Dropped when this page becomes the data-free Assignments record.
            /// </summary>
            internal readonly InstitutionalStatus _cis;
            internal Assignments(InstitutionalStatus _cis) : base(11) { this._cis = _cis; }
            public InstitutionalStatus cis => _cis;
            internal override object[] Fields => new object[] { _cis };
        }
        [Serializable]
        public class Results : NavPage
        {
            /// <summary>
            /// Both the assignment and its test are loaded, but the record keeps only the
            /// assignment's Id.
            /// </summary>
            internal readonly global::Questions.TestAssignment _ta;
            internal readonly global::Questions.Test _t;
            internal Results(global::Questions.TestAssignment _ta, global::Questions.Test _t) : base(12) { this._ta = _ta; this._t = _t; }
            public global::Questions.TestAssignment ta => _ta;
            public global::Questions.Test t => _t;
            internal override object[] Fields => new object[] { _ta, _t };
        }
        [Serializable]
        public class Q : NavPage
        {
            /// <summary>
            /// ToNavPageRecord keeps only the question's Code; Param reports that same code.
            /// </summary>
            internal readonly global::Questions.Question _q;
            internal readonly bool _authorized;
            internal Q(global::Questions.Question _q, bool _authorized) : base(14) { this._q = _q; this._authorized = _authorized; }
            public global::Questions.Question q => _q;
            public bool authorized => _authorized;
            internal override object[] Fields => new object[] { _q, _authorized };
        }
        [Serializable]
        public class RQL : NavPage
        {
            /// <summary>
            /// ToNavPageRecord keeps only the list's Code.
            /// </summary>
            internal readonly global::Questions.RandomQuestionList _rql;
            internal readonly bool _authorized;
            internal RQL(global::Questions.RandomQuestionList _rql, bool _authorized) : base(15) { this._rql = _rql; this._authorized = _authorized; }
            public global::Questions.RandomQuestionList rql => _rql;
            public bool authorized => _authorized;
            internal override object[] Fields => new object[] { _rql, _authorized };
        }
        [Serializable]
        public class Members : NavPage
        {
            /// <summary>
            /// Dropped when this page becomes the data-free Members record.
            /// </summary>
            internal readonly Institution _inst;
            internal Members(Institution _inst) : base(16) { this._inst = _inst; }
            public Institution inst => _inst;
            internal override object[] Fields => new object[] { _inst };
        }
        [Serializable]
        public class Member : NavPage
        {
            /// <summary>
            /// Member and MemberActivityReport carry the same values as their records and map
            /// across unchanged.
            /// </summary>
            internal readonly int _userId;
            internal Member(int _userId) : base(17) { this._userId = _userId; }
            public int userId => _userId;
            internal override object[] Fields => new object[] { _userId };
        }
        [Serializable]
        public class MemberActivityReport : NavPage
        {
            internal readonly int _userId;
            internal readonly TimedActivityReport _tar;
            internal MemberActivityReport(int _userId, TimedActivityReport _tar) : base(18) { this._userId = _userId; this._tar = _tar; }
            public int userId => _userId;
            public TimedActivityReport tar => _tar;
            internal override object[] Fields => new object[] { _userId, _tar };
        }
        [Serializable]
        public class PermissionDenied : NavPage
        {
            internal readonly string _reason;
            internal readonly NavPageRecord _attempted;
            /// <summary>
            /// This field is an Instant, unlike the Institution fields with the same name on
            /// AdminPage, Classes and Members.
            /// </summary>
            internal readonly Instant _inst;
            internal PermissionDenied(string _reason, NavPageRecord _attempted, Instant _inst) : base(19) { this._reason = _reason; this._attempted = _attempted; this._inst = _inst; }
            public string reason => _reason;
            public NavPageRecord attempted => _attempted;
            public Instant inst => _inst;
            internal override object[] Fields => new object[] { _reason, _attempted, _inst };
        }
        [Serializable]
        public class NotFound : NavPage
        {
            internal readonly string _viewType;
            internal readonly string _id;
            internal readonly NavPageRecord _attempted;
            /// <summary>
            /// The Instant is last in Fields, so it takes part in equality and hashing of the page
            /// but never reaches the record.
            /// </summary>
            internal readonly Instant _inst;
            internal NotFound(string _viewType, string _id, NavPageRecord _attempted, Instant _inst) : base(20) { this._viewType = _viewType; this._id = _id; this._attempted = _attempted; this._inst = _inst; }
            public string viewType => _viewType;
            public string id => _id;
            public NavPageRecord attempted => _attempted;
            public Instant inst => _inst;
            internal override object[] Fields => new object[] { _viewType, _id, _attempted, _inst };
        }
    }
}
