/*
 * Realm-stored records for tests, test items, documents and a content wrapper, each able to
 * rebuild its F# domain value and to answer keyword searches. R_Content links to six kinds of
 * stored object, and exactly one link must be set. Its converters check that rule, then dispatch
 * on whichever link is non-null. FromContentByCode goes the other way: it looks up the referenced
 * object by its key, then finds the R_Content that points at it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Realms;
using EduTypes;
using Questions;

namespace ContentRealmTypes {
  using Content = EduTypes.Content;
  using ContentByCode = EduTypes.ContentByCode;
  /// <summary>
  /// A test item holds a question or a random question list. Each is wrapped as an F# option, and
  /// TestItem.FromOptions decides how a present or absent value is used.
  /// </summary>
  public class R_TestItem : RealmObject {
    public R_Question Question { get; set; }
    public R_RQL RQL { get; set; }
    public int QOrRQLCode { get; set; }
    public double DifficultyValue { get; set; }
    public TestItem ToTestItem() {
      var q = (this.Question == null)
        ? FSharpOption<Question>.None
        : FSharpOption<Question>.Some(this.Question.ToQuestion());
      var r = (this.RQL == null)
        ? FSharpOption<RandomQuestionList>.None
        : FSharpOption<RandomQuestionList>.Some(this.RQL.ToRQL());
      return TestItem.FromOptions(q, r);
    }
    /// <summary>
    /// The question takes precedence. The list is searched only when no question is linked.
    /// </summary>
    public bool Contains(string[] searchStrings) {
      return
        (Question != null)
        ? Question.Contains(searchStrings)
        : RQL.Contains(searchStrings);
    }
  }

  public class R_Test : RealmObject {
    [PrimaryKey, Indexed]
    public Guid Guid { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Items and Tags have no setter, so they are filled by adding to the existing lists.
    /// </summary>
    public IList<R_TestItem> Items { get; }
    public IList<R_Tag> Tags { get; }
    public double DifficultyValue { get; set; }
    public Test ToTest() {
      var tags = ListModule.OfSeq(Tags.Select(r_t => r_t.ToTag()));
      var items = ImmutableArray.CreateRange(Items.Select(r_ti => r_ti.ToTestItem()));
      // Tags are copied into an F# list and items into an array, in stored order. The last two arguments are always
      // left as None here.
      Test t = new Test(Guid, Title, items, tags, Description,
        FSharpOption<int>.None, FSharpOption<short>.None);
      return t;
    }
    public TestSearchRecord ToTestSearchRecord() {
      return new TestSearchRecord(
          Guid,
          Title,
          new EduTypes.DifficultyModule.DisplayDifficulty(DifficultyValue)
          );
    }
    /// <summary>
    /// Each search string must be found in the title, the description or a tag, and different
    /// strings may hit different fields. Failing that, the test also matches if any single item
    /// contains all the strings. For example, ["algebra","easy"] matches a title with "Algebra"
    /// plus a tag matching "easy". An empty array matches, since All over no elements is true.
    /// </summary>
    public bool Contains(string[] searchStrings) {
      return
        searchStrings.All(s =>
          Title.Contains(s, 
            StringComparison.CurrentCultureIgnoreCase)
          || Description.Contains(s, 
            StringComparison.CurrentCultureIgnoreCase)
          || Tags.Any(t => t.Matches(s))
        )
        || Items.Any(item => item.Contains(searchStrings));
    }
  }

  public class R_Document : RealmObject {
    [PrimaryKey, Indexed]
    public int Code { get; set; }
    public string Title { get; set; }
    public byte[] Serialization { get; set; }
    public string SearchString { get; set; }
    public IList<R_Tag> Tags { get; }
    public double DifficultyValue { get; set; }
    public Document.Document ToDocument() {
      // Serialization holds compressed bytes. They are decompressed and decoded, and the result is
      // passed to δDoc to build the document.
      var ser = Compression.DecompressAndDecode(this.Serialization);
      return global::Serialization.Documents.δDoc(ser);
    }
    public DocumentRecord ToDocumentRecord() {
      return new DocumentRecord(Code, Title);
    }
    /// <summary>
    /// Every search string must occur in SearchString or match a tag. The comparison here is
    /// culture-invariant, while R_Test uses the current culture.
    /// </summary>
    public bool Contains(string[] searchStrings) {
      return
        searchStrings.All(s =>
          SearchString.Contains(s,
            StringComparison.InvariantCultureIgnoreCase)
          || Tags.Any(t => t.Matches(s))
        );
    }
  }

  public class R_Content : RealmObject {
    public R_Test Test { get; set; }
    public R_Document Document { get; set; }
    public R_GPanel GPanel { get; set; }
    public R_Question Question { get; set; }
    public R_RQL RQL { get; set; }
    public R_Folder Folder { get; set; }
    /// <summary>
    /// Returns null when realm is null, when no object has the given key, or when no R_Content
    /// links to the found object. Each case first does a primary-key Find, then takes the first
    /// R_Content whose link equals it. For example, D with docCode 7 finds R_Document 7, then the
    /// wrapper whose Document is that record. An unrecognised case throws ArgumentException.
    /// </summary>
    internal static R_Content FromContentByCode(ContentByCode cbc, Realm realm) {
      if (realm == null) return null;
      if (cbc is ContentByCode.D d) {
        R_Document r_d = realm.Find<R_Document>(d.docCode);
        if (r_d == null) return null;
        R_Content r_content = realm.All<R_Content>().FirstOrDefault(r_c => r_c.Document == r_d);
        return r_content;
      } else if (cbc is ContentByCode.G g) {
        R_GPanel r_gp = realm.Find<R_GPanel>(g.code);
        if (r_gp == null) return null;
        R_Content r_content = realm.All<R_Content>().FirstOrDefault(r_c => r_c.GPanel == r_gp);
        return r_content;
      } else if (cbc is ContentByCode.T t) {
        R_Test r_t = realm.Find<R_Test>(t.testGuid);
        if (r_t == null) return null;
        R_Content r_content = realm.All<R_Content>().FirstOrDefault(r_c => r_c.Test == r_t);
        return r_content;
      } else if (cbc is ContentByCode.Q q) {
        R_Question r_q = realm.Find<R_Question>(q.code);
        if (r_q == null) return null;
        R_Content r_content = realm.All<R_Content>().FirstOrDefault(r_c => r_c.Question == r_q);
        return r_content;
      } else if (cbc is ContentByCode.RQL rql) {
        R_RQL r_rql = realm.Find<R_RQL>(rql.code);
        if (r_rql == null) return null;
        R_Content r_content = realm.All<R_Content>().FirstOrDefault(r_c => r_c.RQL == r_rql);
        return r_content;
      } else if (cbc is ContentByCode.F f) {
        R_Folder r_folder = realm.Find<R_Folder>(f.folderGuid);
        if (r_folder == null) return null;
        R_Content r_content = realm.All<R_Content>().FirstOrDefault(r_c => r_c.Folder == r_folder);
        return r_content;
      } else {
        throw new ArgumentException("unknown DU type");
      }
    }

    /// <summary>
    /// Counts the non-null links and accepts only a count of exactly one. For example, a record
    /// with both Document and Folder set gives 2 and fails, so every converter below throws.
    /// </summary>
    private bool IsValidDU() {
      int count = 0;
      if (Document != null) count++;
      if (Test != null) count++;
      if (GPanel != null) count++;
      if (Question != null) count++;
      if (RQL != null) count++;
      if (Folder != null) count++;
      return (count == 1);
    }

    /// <summary>
    /// Once validity holds, the branches test Document, GPanel, Question, RQL and Folder in that
    /// order. Test is reached only by elimination, so it is non-null in the last branch.
    /// </summary>
    public ContentByCode ToContentByCode () {
      if (!IsValidDU()) {
        throw new Exception("Exactly one of types should be non-null");
      }
      else if (this.Document != null) {
        return ContentByCode.NewD(this.Document.Code);
      }
      else if (this.GPanel != null) {
        return ContentByCode.NewG(this.GPanel.Code);
      }
      else if (this.Question != null) {
        return ContentByCode.NewQ(this.Question.Code);
      }
      else if (this.RQL != null) {
        return ContentByCode.NewRQL(this.RQL.Code);
      }
      else if (this.Folder != null) {
        return ContentByCode.NewF(this.Folder.Guid);
      }
      else return ContentByCode.NewT(this.Test.Guid);
    }

    /// <summary>
    /// Uses the same dispatch but builds a lightweight record per kind for search listings, without
    /// decompressing documents or converting test items.
    /// </summary>
    public SearchResult ToSearchResult() {
      if (!IsValidDU()) {
        throw new Exception("Exactly one of types should be non-null");
      }
      else if (this.Document != null) {
        return SearchResult.NewDocument(this.Document.ToDocumentRecord());
      }
      else if (this.GPanel != null) {
        return SearchResult.NewGPanel(this.GPanel.ToGPanelRecord());
      }
      else if (this.Question != null) {
        return SearchResult.NewQuestion(this.Question.ToQuestionRecord());
      }
      else if (this.RQL != null) {
        return SearchResult.NewRandomQuestionList(this.RQL.ToRQLRecord());
      }
      else if (this.Folder != null) {
        return SearchResult.NewFolder(this.Folder.ToFolderRecord());
      }
      else return SearchResult.NewTest(this.Test.ToTestSearchRecord());
    }

    /// <summary>
    /// Builds the full value. A document is decompressed and parsed, and a test converts all its
    /// items and tags.
    /// </summary>
    public Content ToContent() {
      if (!IsValidDU()) {
        throw new Exception("Exactly one of types should be non-null");
      }
      else if (this.Document != null) {
        return Content.NewD(this.Document.ToDocument());
      }
      else if (this.GPanel != null) {
        return Content.NewG(this.GPanel.ToGPanel());
      }
      else if (this.Question != null) {
        return Content.NewQ(this.Question.ToQuestion());
      }
      else if (this.RQL != null) {
        return Content.NewRQL(this.RQL.ToRQL());
      }
      else if (this.Folder != null) {
        return Content.NewF(this.Folder.ToFolder());
      }
      else return Content.NewT(this.Test.ToTest());
    }
  }
}
