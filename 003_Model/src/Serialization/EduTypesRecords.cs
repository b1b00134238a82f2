/*
 * Converts EduTypes records and union values to and from CBOR using positional arrays rather than
 * maps, so each field is known only by its index. Union types (Icon, SearchResult, ContentByCode)
 * are written as arrays whose first element is an integer tag and whose remaining elements carry
 * that case's payload. Each δ function switches on that tag and throws MatchFailureException on an
 * unknown one. SearchResult and Link values nest whole record arrays inside the tagged array, so
 * the outer decoder calls the matching inner δ function on element 1. Options, lists and immutable
 * arrays are handled by Core helpers that take an FSharpFunc element converter. The encoder and
 * decoder for a type must agree on slot order and tag values, or stored data decodes into the
 * wrong fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Numerics;
using PeterO.Cbor;

namespace Serialization {
  /// <summary>
  /// Functions for serialization and deserialization
  /// EduTypes-types
  /// </summary>
  public static partial class EduTypesRecords {
    /// <summary>
    /// Convert Icon data to CBOR
    /// </summary>
    public static CBORObject σIcon(EduTypes.Icon icon) {
      // Picks the wire tag for the case; any Icon that is neither TextSymbol nor MathTeX falls
      // through to SVG, so any further Icon case would also be tagged SVG here.
      var cc =
        icon.IsTextSymbol
        ? IconEnum.TextSymbol
        : icon.IsMathTeX
        ? IconEnum.MathTeX
        : //icon.IsSVG
        IconEnum.SVG;
      string s;
      // SVG is the only case with two payload fields, giving a three-element array [tag, margin,
      // svg]; δIcon reads the margin from slot 1 and the SVG text from slot 2, so this order must
      // stay as it is.
      if (icon.IsSVG) {
        var svg = (EduTypes.Icon.SVG)icon;
        s = svg.svg;
        var m = svg.margin;
        return CBORObject.FromObject(new CBORObject[] {
          CBORObject.FromObject((int)cc),
          CBORObject .FromObject(m),
          CBORObject.FromObject(s)
        });
      }
      else {
        // The other two cases each carry a single string, so one cast picks the right item and the
        // array is just [tag, text].
        s = icon.IsTextSymbol ?
            ((EduTypes.Icon.TextSymbol)icon).Item :
            ((EduTypes.Icon.MathTeX)icon).Item;
        return CBORObject.FromObject(new CBORObject[] {
          CBORObject.FromObject((int)cc), CBORObject.FromObject(s)
        });
      }
    }

    /// <summary>
    /// Convert serialized data to Icon record
    /// </summary>
    public static EduTypes.Icon δIcon(CBORObject a) {
      // Element 0 is the tag written by σIcon; how many elements follow depends on it (two for
      // SVG, one otherwise).
      CBORObject cc = a[0];
      switch (cc.AsInt32()) {
        // MathTeX and TextSymbol share the [tag, text] shape and differ only in the constructor
        // used.
        case (int)IconEnum.MathTeX:
          return EduTypes.Icon.NewMathTeX(a[1].AsString());
        case (int)IconEnum.TextSymbol:
          return EduTypes.Icon.NewTextSymbol(a[1].AsString());
        // Margin is read first as a double, then the SVG markup, matching the [tag, margin, svg]
        // layout.
        case (int)IconEnum.SVG:
          return EduTypes.Icon.NewSVG(a[1].AsDouble(), a[2].AsString());
        // An unrecognized tag throws instead of producing a default icon.
        default:
          throw new MatchFailureException(
            "D:\\a\\1\\s\\Models\\Serialization\\SerializationEduRecords.fs", 30, 10);
      }
    }

    /// <summary>
    /// Convert Folder to data
    /// </summary>
    public static CBORObject σFolderRecord(EduTypes.FolderRecord fr) {
      // Four slots in fixed order: name, description, nested icon array and Guid; the folder
      // decoder must read them in this same order.
      var a = new CBORObject[4];
      a[0] = CBORObject.FromObject(fr.Name);
      a[1] = CBORObject.FromObject(fr.Description);
      // The icon is embedded as its own tagged array, so a folder encodes as, for example, [name,
      // description, [tag, text], guid].
      a[2] = σIcon(fr.Icon);
      a[3] = CBORObject.FromObject(fr.Guid);
      return CBORObject.FromObject(a);
    }

    /// <summary>
    /// Convert Test to data
    /// </summary>
    public static CBORObject σTestRecord(EduTypes.TestRecord tr) {
      // Per-item converter: each TestItemByCode becomes [type as int, code]; an item whose Type
      // casts to 2 with Code 17 is written as [2, 17].
      FSharpFunc<EduTypes.TestItemByCode, CBORObject> σa =
        FSharpFunc<EduTypes.TestItemByCode, CBORObject>.FromConverter(a => {
          var x = new CBORObject[] {
            CBORObject.FromObject((int)a.Type),
            CBORObject.FromObject(a.Code) };
          return CBORObject.FromObject(x);
        });
      // Slot layout: 0 Guid, 1 title, 2 items, 3 optional creating user id, 4 tags, 5 optional
      // institution id; δTestRecord reads the same slots.
      var t = new CBORObject[6];
      t[0] = CBORObject.FromObject(tr.Guid);
      t[1] = CBORObject.FromObject(tr.Title);
      // Items go through Core.σFromRow with the converter above, producing an array of two-element
      // item arrays.
      t[2] = Core.σFromRow<EduTypes.TestItemByCode>(σa, tr.ItemsByCode);
      // Optional values go through Core.σOpt with an element converter, so how None is represented
      // is decided there.
      t[3] = Core.σOpt(FSharpFunc<int, CBORObject>.FromConverter(i => CBORObject.FromObject(i)), tr.CreatedByUser);
      // Test tags are written as integer enum values through σFromList and read back with δToList,
      // while question and RQL records use σFromRow for their tags.
      t[4] = Core.σFromList(FSharpFunc<EduTypes.Tag, CBORObject>.FromConverter(o => CBORObject.FromObject((int)o)), tr.Tags);
      t[5] = Core.σOpt(FSharpFunc<short, CBORObject>.FromConverter(i => CBORObject.FromObject(i)), tr.InstitutionId);
      return CBORObject.FromObject(t);
    }

    /// <summary>
    /// Convert data to Test record
    /// </summary>
    public static EduTypes.TestRecord δTestRecord(CBORObject a) {
      // Inverse of the item converter in σTestRecord: slot 0 is cast straight back to TestItemType
      // and slot 1 is the code.
      FSharpFunc<CBORObject, EduTypes.TestItemByCode> δa =
        FSharpFunc<CBORObject, EduTypes.TestItemByCode>.FromConverter(x => {
          CBORObject x0 = x[0];
          return new EduTypes.TestItemByCode((EduTypes.TestItemType)x0.AsInt32(), x[1].AsInt32());
        });
      // The fourth constructor argument comes from slot 4 (tags) and the fifth from slot 3
      // (creating user), so array layout and argument order differ and both must be kept in step.
      // The institution id is read through ToInt16Checked, which throws if the stored number does
      // not fit in a short.
      return new EduTypes.TestRecord(
        a[0].ToObject<Guid>(),
        a[1].AsString(),
        Core.δToImmArray(δa, a[2]),
        Core.δToList(FSharpFunc<CBORObject, EduTypes.Tag>.FromConverter(v => (EduTypes.Tag)v.AsInt32()), a[4]),
        Core.δOpt(FSharpFunc<CBORObject, int>.FromConverter(cb => cb.AsInt32()), a[3]),
        Core.δOpt(FSharpFunc<CBORObject, short>.FromConverter(cb => cb.AsNumber().ToInt16Checked()), a[5])
        );
    }

    /// <summary>
    /// Convert Difficulty to data
    /// </summary>
    public static CBORObject σDifficulty(EduTypes.Difficulty d) =>
      CBORObject.FromObject(new CBORObject[] {
        CBORObject.FromObject((int)d.Level),
        CBORObject.FromObject((int)d.RelativeDifficulty)
      });

    ///<summary>
    /// TestSearchRecord to CBOR
    /// </summary>
    public static CBORObject σTestSearchRecord(EduTypes.TestSearchRecord tr) {
      // Search records keep only the Guid, the title and the difficulty number, in a three-slot
      // array.
      var a = new CBORObject[3];
      a[0] = CBORObject.FromObject(tr.Guid);
      a[1] = CBORObject.FromObject(tr.Title);
      // Only the raw DifficultyValue number is stored, not the DisplayDifficulty wrapper.
      a[2] = CBORObject.FromObject(tr.DisplayDifficulty.DifficultyValue);
      return CBORObject.FromObject(a);
    }

    ///<summary>
    /// Convert Document Record to data
    /// </summary>
    public static CBORObject σDocumentRecord(EduTypes.DocumentRecord dr) =>
      CBORObject.FromObject(new CBORObject[] {
        CBORObject.FromObject(dr.Code),
        CBORObject.FromObject(dr.Title)
      });

    ///<summary>
    /// Convert GPanel Record to data
    /// </summary>
    public static CBORObject σGPanelRecord(EduTypes.GPanelRecord gpr) =>
      CBORObject.FromObject(new CBORObject[] {
        CBORObject.FromObject(gpr.Code),
        CBORObject.FromObject(gpr.Title)
      });

    ///<summary>
    /// Convert Question Record to data
    /// </summary>
    public static CBORObject σQuestionRecord(EduTypes.QuestionRecord qr) {
      // Five slots: code, main TeX text, optional title, tags, difficulty value; δQuestionRecord
      // reads them in the same order and rebuilds DisplayDifficulty from slot 4 as a double.
      var a = new CBORObject[5];
      a[0] = CBORObject.FromObject(qr.Code);
      a[1] = CBORObject.FromObject(qr.MainTex);
      a[2] = Core.σOpt(FSharpFunc<string, CBORObject>.FromConverter(s => CBORObject.FromObject(s)), qr.Title);
      // Tags are stored as integer enum values through σFromRow and come back through δToImmArray.
      a[3] = Core.σFromRow<EduTypes.Tag>(FSharpFunc<EduTypes.Tag, CBORObject>.FromConverter(o => CBORObject.FromObject((int)o)), qr.Tags);
      a[4] = CBORObject.FromObject(qr.DisplayDifficulty.DifficultyValue);
      return CBORObject.FromObject(a);
    }

    ///<summary>
    /// Convert data to Question Record
    /// </summary>
    public static EduTypes.QuestionRecord δQuestionRecord(CBORObject a) =>
      new EduTypes.QuestionRecord(
        a[0].AsInt32(),
        a[1].AsString(),
        Core.δOpt(FSharpFunc<CBORObject, string>.FromConverter(cb => cb.AsString()), a[2]),
        Core.δToImmArray(
          FSharpFunc<CBORObject, EduTypes.Tag>.FromConverter(v => (EduTypes.Tag)v.AsInt32()), a[3]),
        new EduTypes.DifficultyModule.DisplayDifficulty(a[4].AsDouble())
        );

    ///<summary>
    /// Convert RQL Record to data
    /// </summary>
    public static CBORObject σRQLRecord(EduTypes.RQLRecord rqlR) {
      // Same five-slot layout as question records, with the sample TeX in slot 1, so the two
      // decoders differ only in the record type they build.
      var a = new CBORObject[5];
      a[0] = CBORObject.FromObject(rqlR.Code);
      a[1] = CBORObject.FromObject(rqlR.SampleTex);
      a[2] = Core.σOpt(FSharpFunc<string, CBORObject>.FromConverter(s => CBORObject.FromObject(s)), rqlR.Title);
      a[3] = Core.σFromRow<EduTypes.Tag>(FSharpFunc<EduTypes.Tag, CBORObject>.FromConverter(o => CBORObject.FromObject((int)o)), rqlR.Tags);
      a[4] = CBORObject.FromObject(rqlR.DisplayDifficulty.DifficultyValue);
      return CBORObject.FromObject(a);
    }

    ///<summary>
    /// Convert data to RQL Record
    /// </summary>
    public static EduTypes.RQLRecord δRQLRecord(CBORObject a) =>
      new EduTypes.RQLRecord(
        a[0].AsInt32(),
        a[1].AsString(),
        Core.δOpt(FSharpFunc<CBORObject, string>.FromConverter(cb => cb.AsString()), a[2]),
        Core.δToImmArray(
          FSharpFunc<CBORObject, EduTypes.Tag>.FromConverter(v => (EduTypes.Tag)v.AsInt32()), a[3]),
        new EduTypes.DifficultyModule.DisplayDifficulty(a[4].AsDouble())
        );

    /// <summary>
    /// Serialization of Links
    /// </summary>
    public static partial class Links {
      /// <summary>
      /// Convert data (CBOR) to Link
      /// </summary>
      public static EduTypes.Link δLink(CBORObject a) {
        // A link is [kind, payload]: kind 0 wraps a ContentByCode array and kind 1 a SearchResult
        // array; a link to document code 7 arrives as [0, [1, 7]].
        CBORObject linkTag = a[0];
        switch (linkTag.AsInt32()) {
          case 0:
            return EduTypes.Link.NewContentByCode(
              ContentByCode.δContentByCode(a[1]));
          case 1:
            return
              EduTypes.Link.NewSearchResult(SearchResult.δSearchResult(a[1]));
          // Any other kind throws MatchFailureException.
          default:
            throw new MatchFailureException(
              "D:\\a\\1\\s\\Models\\Serialization\\SerializationEduRecords.fs", 190, 14);
        }
      }

      /// <summary>
      /// Convert data (CBOR) to Link array
      /// </summary>
      public static IReadOnlyCollection<EduTypes.Link> δLinks(CBORObject a) =>
        Core.δToImmArray(
          FSharpFunc<CBORObject, EduTypes.Link>.FromConverter(δLink), a);
    }

    /// <summary>
    /// SearchResult serialization
    /// </summary>
    public static class SearchResult {
      /// <summary>
      /// Tags of the search result variants
      /// </summary>
      public enum SearchResultEnum {
        /// <summary>
        /// Values are the wire tags; Test is 5 and RandomQuestionList 4, so declaration order
        /// differs from numeric order, and these numbers differ from ContentEnum, where Test is 0.
        /// </summary>
        Document = 0, Folder = 1, GPanel = 2,
        Question = 3, Test = 5, RandomQuestionList = 4
      }

      /// <summary>
      /// Convert EduType SearchResul to CBORObject
      /// </summary>
      public static CBORObject σSearchResult(EduTypes.SearchResult sr) {
        // Each case writes [tag, record array] with the matching record encoder; Test uses the
        // reduced search record, not the full TestRecord.
        switch (sr.Tag) {
          case EduTypes.SearchResult.Tags.Document:
            var sr_Doc = (EduTypes.SearchResult.Document)sr;
            var dr = sr_Doc.Item;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject(
                (int)SearchResultEnum.Document),
              EduTypesRecords.σDocumentRecord(dr)
            });
          case EduTypes.SearchResult.Tags.Folder:
            var sr_Folder = (EduTypes.SearchResult.Folder)sr;
            var fr = sr_Folder.Item;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject(
                (int)SearchResultEnum.Folder),
              EduTypesRecords.σFolderRecord(fr)
            });
          case EduTypes.SearchResult.Tags.GPanel:
            var sr_GP = (EduTypes.SearchResult.GPanel)sr;
            var gpr = sr_GP.Item;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject(
                (int)SearchResultEnum.GPanel),
              EduTypesRecords.σGPanelRecord(gpr)
            });
          case EduTypes.SearchResult.Tags.Question:
            var sr_Q = (EduTypes.SearchResult.Question)sr;
            var qr = sr_Q.Item;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject(
                (int)SearchResultEnum.Question),
              EduTypesRecords.σQuestionRecord(qr)
            });
          case EduTypes.SearchResult.Tags.Test:
            var sr_T = (EduTypes.SearchResult.Test)sr;
            var tr = sr_T.Item;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject(
                (int)SearchResultEnum.Test),
              EduTypesRecords.σTestSearchRecord(tr)
            });
          // Every remaining tag is treated as RandomQuestionList, and the cast throws
          // InvalidCastException if some other case reaches here.
          default: //EduTypes.SearchResult.Tags.RandomQuestionList
              var sr_RQL =
                (EduTypes.SearchResult.RandomQuestionList)sr;
              var rqlR = sr_RQL.Item;
              return CBORObject.FromObject(new CBORObject[] {
                CBORObject.FromObject(
                  (int)SearchResultEnum.RandomQuestionList),
                EduTypesRecords.σRQLRecord(rqlR)
              });
        }
      }

      /// <summary>
      /// Convert CBORObject to EduTypes.SearchResult
      /// </summary>
      public static EduTypes.SearchResult δSearchResult(CBORObject a) {
        // The tag in slot 0 selects the record decoder for slot 1; for example [3, [code, tex,
        // title, tags, 0.5]] becomes a Question.
        CBORObject cb = a[0];
        switch (cb.AsInt32()) {
          case (int)SearchResultEnum.Document:
            return EduTypes.SearchResult.NewDocument(
              δDocumentRecord(a[1]));
          case (int)SearchResultEnum.Folder:
            return EduTypes.SearchResult.NewFolder(
              δFolderRecord(a[1]));
          case (int)SearchResultEnum.GPanel:
            return EduTypes.SearchResult.NewGPanel(
              δGPanelRecord(a[1]));
          case (int)SearchResultEnum.Question:
            return EduTypes.SearchResult.NewQuestion(
              δQuestionRecord(a[1]));
          case (int)SearchResultEnum.RandomQuestionList:
            return EduTypes.SearchResult.NewRandomQuestionList(
              δRQLRecord(a[1]));
          case (int)SearchResultEnum.Test:
            return EduTypes.SearchResult.NewTest(
              δTestSearchRecord(a[1]));
          // Unknown tags throw MatchFailureException.
          default:
            throw new MatchFailureException(
              "D:\\a\\1\\s\\Models\\Serialization\\SerializationEduRecords.fs", 173, 14);
        }
      }
    }

    /// <summary>
    /// Serialization of ContentByCode
    /// </summary>
    public static class ContentByCode {
      /// <summary>
      /// Content tags
      /// </summary>
      public enum ContentEnum { D = 1, G = 2, Q = 3, RQL = 4, T = 0, F = 5, Test = T, Document = D, GraphPanel = G, Question = Q, Folder = F };

      /// <summary>
      /// Convert EduTypes.ContentByCode to CBORObject
      /// </summary>
      public static CBORObject σContentByCode(EduTypes.ContentByCode cbc) {
        // Each case writes a two-element [tag, identifier] array, and δContentByCode reads T and F
        // back as Guid and D, G, Q and RQL as Int32; for example question code 42 becomes [3, 42].
        switch (cbc.Tag) {
          case EduTypes.ContentByCode.Tags.T:
            var cbc_T = (EduTypes.ContentByCode.T)cbc;
            var g = cbc_T.testGuid;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject((int)ContentEnum.T),
              CBORObject.FromObject(g)
            });
          case EduTypes.ContentByCode.Tags.D:
            var cbc_D = (EduTypes.ContentByCode.D)cbc;
            var di = cbc_D.docCode;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject((int)ContentEnum.D),
              CBORObject.FromObject(di)
            });
          case EduTypes.ContentByCode.Tags.G:
            var cbc_G = (EduTypes.ContentByCode.G)cbc;
            var gi = cbc_G.code;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject((int)ContentEnum.G),
              CBORObject.FromObject(gi)
            });
          case EduTypes.ContentByCode.Tags.Q:
            var cbc_Q = (EduTypes.ContentByCode.Q)cbc;
            var qi = cbc_Q.code;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject((int)ContentEnum.Q),
              CBORObject.FromObject(qi)
            });
          case EduTypes.ContentByCode.Tags.RQL:
            var cbc_RQL = (EduTypes.ContentByCode.RQL)cbc;
            var rqli = cbc_RQL.code;
            return CBORObject.FromObject(new CBORObject[] {
              CBORObject.FromObject((int)ContentEnum.RQL),
              CBORObject.FromObject(rqli)
            });
          // All tags not listed above are treated as F (folder), through a cast that throws if
          // another case arrives.
          default: //EduTypes.ContentByCode.Tags.F
              var cbc_F = (EduTypes.ContentByCode.F)cbc;
              var fi = cbc_F.folderGuid;
              return CBORObject.FromObject(new CBORObject[] {
                CBORObject.FromObject((int)ContentEnum.F),
                CBORObject.FromObject(fi)
              });
        }
      }
      /// <summary>
      /// Convert CBORObject to EduTypes.ContentByCode
      /// </summary>
      public static EduTypes.ContentByCode δContentByCode(CBORObject a) {
        // Tag values come from ContentEnum, whose long names (Test, Document, and so on) are
        // aliases with the same numbers as the short ones.
        CBORObject i = a[0];
        switch (i.AsInt32()) {
          // ToObject<Guid> reads back the value that CBORObject.FromObject wrote from the Guid in
          // σContentByCode.
          case (int)ContentEnum.T:
            return EduTypes.ContentByCode.NewT(
              a[1].ToObject<Guid>());
          case (int)ContentEnum.D:
            return EduTypes.ContentByCode.NewD(
              a[1].AsInt32());
          case (int)ContentEnum.G:
            return EduTypes.ContentByCode.NewG(
              a[1].AsInt32());
          case (int)ContentEnum.Q:
            return EduTypes.ContentByCode.NewQ(
              a[1].AsInt32());
          case (int)ContentEnum.RQL:
            return EduTypes.ContentByCode.NewRQL(
              a[1].AsInt32());
          case (int)ContentEnum.F:
            return EduTypes.ContentByCode.NewF(
              a[1].ToObject<Guid>());
          // Unknown tags throw MatchFailureException.
          default:
            throw new MatchFailureException(
              "D:\\a\\1\\s\\Models\\Serialization\\SerializationEduRecords.fs", 69, 14);
        }
      }
    }
  } //EduTypesRecords
}
