using EduTypes;
using Microsoft.FSharp.Core;

public static partial class ContentByCode {
    /// <summary>
    /// The local content in its previewable form: a folder as its record with the search results
    /// of its direct contents, anything else as the full item.
    /// </summary>
    public static FSharpValueOption<PreviewableContent> tryGetLocalPreviewableContent(EduTypes.ContentByCode cbc) {
        if (cbc is EduTypes.ContentByCode.F f)
            return ValueOption.Map(FuncConvert.FromFunc((PreviewableFolderRecord pfr) => PreviewableContent.NewFR(pfr)), LocalDbTypesQueries.ContentLookup.FindPreviewableFolderRecord(f.folderGuid));
        return ValueOption.Map(FuncConvert.FromFunc<EduTypes.Content, PreviewableContent>(PreviewableContent.FromContent), tryGetLocalContent(cbc));
    }
}
