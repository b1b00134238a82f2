/*
 * Looks up single records in the read-only content realm. Every public method hands lookup a
 * finder and a converter: lookup opens the realm, runs the finder, converts the record while the
 * realm is still open, and then disposes the realm. Records come back as plain values that do not
 * depend on the realm. The two intro lookups find their record by walking the sample-content
 * library folder depth-first.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Realms;
using ContentRealmTypes;
using EduTypes;
using Questions;

namespace LocalDbTypesQueries
{
    /// <summary>
    /// Lookups in the read-only content realm by code or Guid. ValueNone when nothing has the key.
    /// </summary>
    public static class ContentLookup
    {
        /// <summary>
        /// Opens the content realm for one lookup and converts the record found while it is open.
        /// </summary>
        static FSharpValueOption<b> lookup<a, b>(Func<Realm, a> find, Func<a, b> convert) where a : class
        {
            // Each call opens and disposes its own realm instance, so lookups share no state and
            // can be called in any order.
            using (var realm = ContentConfig.GetAppReadOnlyRealm())
            {
                // The finder may return null: Find returns null for a key that is not stored, and
                // FirstOrDefault returns null when nothing matches.
                var found = find(realm);
                // The converter runs only on a non-null record, so converters never see null; a
                // missing key becomes ValueNone.
                return found == null ? FSharpValueOption<b>.ValueNone : FSharpValueOption<b>.NewValueSome(convert(found));
            }
        }

        /// <summary>
        /// Each pair of methods reads the same stored record through two converters, one giving the
        /// full value and one giving the lighter record type.
        /// </summary>
        public static FSharpValueOption<Questions.Test> TestByGuid(Guid guid) =>
            lookup(realm => realm.Find<R_Test>(guid), r_t => r_t.ToTest());

        public static FSharpValueOption<TestSearchRecord> TestSearchRecordByGuid(Guid guid) =>
            lookup(realm => realm.Find<R_Test>(guid), r_t => r_t.ToTestSearchRecord());

        public static FSharpValueOption<Document.Document> DocumentByCode(int code) =>
            lookup(realm => realm.Find<R_Document>(code), r_d => r_d.ToDocument());

        public static FSharpValueOption<DocumentRecord> DocumentRecordByCode(int code) =>
            lookup(realm => realm.Find<R_Document>(code), r_d => r_d.ToDocumentRecord());

        public static FSharpValueOption<GraphTypes.GPanel> GPanelByCode(int code) =>
            lookup(realm => realm.Find<R_GPanel>(code), r_gp => r_gp.ToGPanel());

        public static FSharpValueOption<GPanelRecord> GPanelRecordByCode(int code) =>
            lookup(realm => realm.Find<R_GPanel>(code), r_gp => r_gp.ToGPanelRecord());

        public static FSharpValueOption<Questions.Question> QuestionByCode(int code) =>
            lookup(realm => realm.Find<R_Question>(code), r_q => r_q.ToQuestion());

        public static FSharpValueOption<QuestionRecord> QuestionRecordByCode(int code) =>
            lookup(realm => realm.Find<R_Question>(code), r_q => r_q.ToQuestionRecord());

        public static FSharpValueOption<Questions.RandomQuestionList> RQLByCode(int code) =>
            lookup(realm => realm.Find<R_RQL>(code), r_rql => r_rql.ToRQL());

        public static FSharpValueOption<RQLRecord> RQLRecordByCode(int code) =>
            lookup(realm => realm.Find<R_RQL>(code), r_rql => r_rql.ToRQLRecord());

        /// <summary>
        /// Folders and tests are keyed by Guid; documents, panels, questions and random question
        /// lists are keyed by int code.
        /// </summary>
        public static FSharpValueOption<Folder> FindFolder(Guid guid) =>
            lookup(realm => realm.Find<R_Folder>(guid), r_f => r_f.ToFolder());

        public static FSharpValueOption<FolderRecord> FindFolderRecord(Guid guid) =>
            lookup(realm => realm.Find<R_Folder>(guid), r_f => r_f.ToFolderRecord());

        public static FSharpValueOption<PreviewableFolderRecord> FindPreviewableFolderRecord(Guid guid) =>
            lookup(realm => realm.Find<R_Folder>(guid), r_f => r_f.ToPreviewableFolderRecord());

        /// <summary>
        /// The codes of the folder's direct contents, in stored order; ValueNone when there is no
        /// such folder.
        /// </summary>
        public static FSharpValueOption<ImmutableArray<EduTypes.ContentByCode>> FindFolderContents(Guid guid) =>
            lookup(realm => realm.Find<R_Folder>(guid), r_f => r_f.FolderContents());

        /// <summary>
        /// The first document of the sample-content library folder, searched depth-first.
        /// </summary>
        public static FSharpValueOption<DocumentRecord> GetIntroDoc() =>
            lookup(realm => libraryContents(realm).Select(c => c.Document).FirstOrDefault(d => d != null),
                r_d => r_d.ToDocumentRecord());

        /// <summary>
        /// The first test of the sample-content library folder, searched depth-first.
        /// </summary>
        public static FSharpValueOption<TestSearchRecord> GetIntroTest() =>
            lookup(realm => libraryContents(realm).Select(c => c.Test).FirstOrDefault(t => t != null),
                r_t => r_t.ToTestSearchRecord());

        /// <summary>
        /// This runs inside a finder passed to lookup, so it uses the realm that lookup opened; the
        /// caller's FirstOrDefault reads the sequence before that realm is disposed.
        /// </summary>
        static System.Collections.Generic.IEnumerable<R_Content> libraryContents(Realm realm)
        {
            // A missing library folder gives an empty sequence, so the intro lookups return
            // ValueNone rather than throwing.
            var library = realm.Find<R_Folder>(AnswerStore.LibraryInfo.LibraryGuid);
            // The false flag matches what the document and test searches pass, so the items inside
            // tests are not walked.
            return library == null ? Enumerable.Empty<R_Content>() : library.AllContents(realm, false);
        }
    }
}
