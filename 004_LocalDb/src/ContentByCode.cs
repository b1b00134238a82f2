/*
 * Resolves content codes through the local lookups in LocalDbTypesQueries.ContentLookup and wraps
 * each record found in the matching case of Content, SearchResult or TestItem. Each lookup returns
 * a value option, and ValueOption.Map turns a miss into ValueNone instead of throwing. Folder
 * listing builds on the search-result resolver: it fetches a folder's child codes, resolves each
 * one, and drops the ones that fail.
 */
using EduTypes;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Immutable;

public static partial class ContentByCode {
    /// <summary>
    /// Dispatches on the union tag: 0 is a test looked up by guid, 1 a document, 2 a graphic panel,
    /// 3 a question and 4 a random question list. Every other tag goes to the folder branch and is
    /// cast to the folder case.
    /// </summary>
    public static FSharpValueOption<EduTypes.Content> tryGetLocalContent(EduTypes.ContentByCode cbc) {
        switch(cbc.Tag) {
            case 0:
                var testID  = (EduTypes.ContentByCode.T) cbc;
                return ValueOption.Map(FuncConvert.FromFunc((Questions.Test test) => EduTypes.Content.NewT(test)), LocalDbTypesQueries.ContentLookup.TestByGuid(testID.testGuid));
            case 1:
                var docId = (EduTypes.ContentByCode.D) cbc;
                return ValueOption.Map(FuncConvert.FromFunc((Document.Document doc) => EduTypes.Content.NewD(doc)), LocalDbTypesQueries.ContentLookup.DocumentByCode(docId.docCode));
            case 2:
                var graphicID = (EduTypes.ContentByCode.G) cbc;
                return ValueOption.Map(FuncConvert.FromFunc((GraphTypes.GPanel gp) => EduTypes.Content.NewG(gp)), LocalDbTypesQueries.ContentLookup.GPanelByCode(graphicID.code));
            case 3:
                var questionID = (EduTypes.ContentByCode.Q) cbc;
                return ValueOption.Map(FuncConvert.FromFunc((Questions.Question gp) => EduTypes.Content.NewQ(gp)), LocalDbTypesQueries.ContentLookup.QuestionByCode(questionID.code));
            case 4:
                var rqlID = (EduTypes.ContentByCode.RQL)cbc;
                return ValueOption.Map(FuncConvert.FromFunc((Questions.RandomQuestionList gp) => EduTypes.Content.NewRQL(gp)), LocalDbTypesQueries.ContentLookup.RQLByCode(rqlID.code));
            default:
                var folderID  = (EduTypes.ContentByCode.F) cbc;
                return ValueOption.Map(FuncConvert.FromFunc((Folder fld) => EduTypes.Content.NewF(fld)), LocalDbTypesQueries.ContentLookup.FindFolder(folderID.folderGuid));
        }
    }
    
    /// <summary>
    /// Uses the same tag order as tryGetLocalContent but fetches the record types used for search
    /// results, so the two switches must be changed together when a case is added.
    /// </summary>
    public static FSharpValueOption<SearchResult> tryGetLocalSearchResult(EduTypes.ContentByCode cbc) {
        switch(cbc.Tag) {
        case 0:
            var testID  = (EduTypes.ContentByCode.T) cbc;
            return ValueOption.Map(FuncConvert.FromFunc((TestSearchRecord test) => SearchResult.NewTest(test)), LocalDbTypesQueries.ContentLookup.TestSearchRecordByGuid(testID.testGuid));
        case 1:
            var docId = (EduTypes.ContentByCode.D) cbc;
            return ValueOption.Map(FuncConvert.FromFunc((DocumentRecord doc) => SearchResult.NewDocument(doc)), LocalDbTypesQueries.ContentLookup.DocumentRecordByCode(docId.docCode));
        case 2:
            var graphicID = (EduTypes.ContentByCode.G) cbc;
            return ValueOption.Map(FuncConvert.FromFunc((GPanelRecord gp) => SearchResult.NewGPanel(gp)), LocalDbTypesQueries.ContentLookup.GPanelRecordByCode(graphicID.code));
        case 3:
            var questionID = (EduTypes.ContentByCode.Q) cbc;
            return ValueOption.Map(FuncConvert.FromFunc((QuestionRecord gp) => SearchResult.NewQuestion(gp)), LocalDbTypesQueries.ContentLookup.QuestionRecordByCode(questionID.code));
        case 4:
            var rqlID = (EduTypes.ContentByCode.RQL)cbc;
            return ValueOption.Map(FuncConvert.FromFunc((RQLRecord gp) => SearchResult.NewRandomQuestionList(gp)), LocalDbTypesQueries.ContentLookup.RQLRecordByCode(rqlID.code));
        default:
            var folderID  = (EduTypes.ContentByCode.F) cbc;
            return ValueOption.Map(FuncConvert.FromFunc((FolderRecord fld) => SearchResult.NewFolder(fld)), LocalDbTypesQueries.ContentLookup.FindFolderRecord(folderID.folderGuid));
        }
    }

    public static FSharpAsync<FSharpValueOption<ImmutableArray<SearchResult>>> tryGetLocalFolderContents(Guid guid) {
        // Because of Delay, the folder lookup runs each time the returned async is started, not
        // when this method is called.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc((Unit unit) => {
            var contents = LocalDbTypesQueries.ContentLookup.FindFolderContents(guid);
            // ValueNone here means the folder has no contents entry at all. An empty folder passes
            // this check and returns ValueSome with an empty array.
            if(contents.IsValueNone)
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(FSharpValueOption<ImmutableArray<SearchResult>>.ValueNone);

            ImmutableArray<SearchResult>.Builder b = ImmutableArray.CreateBuilder<SearchResult>();
            // Every child code is resolved through tryGetLocalSearchResult. For example, a folder
            // listing three codes where one has no local record yields two results plus one logged
            // error.
            var mapResult = FSUtils.ImmArray.map(FuncConvert.FromFunc<EduTypes.ContentByCode, FSharpValueOption<SearchResult>>(tryGetLocalSearchResult), contents.Value);
            foreach(var contentResult in mapResult)
            {
                // A child that cannot be resolved is logged and skipped, so one bad entry does not
                // make the whole folder ValueNone.
                if(contentResult.IsValueNone) {
                    Log.Error("ContentResult not found for folder: "+ guid);
                    continue;
                }
            
                var sr = contentResult.Value;
                b.Add(sr);
            }

            return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(FSharpValueOption < ImmutableArray < SearchResult >>.NewValueSome(b.ToImmutable()));
        }));
    }

    /// <summary>
    /// Only questions and random question lists can be test items. Type selects which lookup table
    /// the code is searched in.
    /// </summary>
    public static FSharpValueOption<Questions.TestItem> tryGetLocalTestItem(TestItemByCode tibc) {
        switch(tibc.Type) {
        case TestItemType.Q:
            return ValueOption.Map(FuncConvert.FromFunc((Questions.Question q) => Questions.TestItem.NewQ(q)), LocalDbTypesQueries.ContentLookup.QuestionByCode(tibc.Code));
        case TestItemType.RQL:
            return ValueOption.Map(FuncConvert.FromFunc((Questions.RandomQuestionList rql) => Questions.TestItem.NewRQL(rql)), LocalDbTypesQueries.ContentLookup.RQLByCode(tibc.Code));
        default:
            // Any other TestItemType throws MatchFailureException instead of returning ValueNone,
            // so callers see an exception rather than a miss.
            throw new MatchFailureException("D:\\a\\1\\s\\AppStorage\\ContentByCode.fs", 57, 10);
        }
    }

}
