/*
 * Maps search results to display icons. Icons are built once as static fields of an internal class
 * and exposed as read-only properties of a public class through a using-static import.
 * iconFromSearchResult picks one by the result's tag, while folders supply their own icon.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using EduTypes;

namespace ViewModel{
using static ab.ad.IconVM;
public static class IconVM{
    public static EduTypes.Icon testIcon => TestIcon;
    public static EduTypes.Icon examIcon => ExamIcon;
    public static EduTypes.Icon qIcon => QuestionIcon;
    public static EduTypes.Icon rqlIcon => RqlIcon;
    public static EduTypes.Icon gpanelIcon => GpanelIcon;
    public static EduTypes.Icon docIcon => DocIcon;
    public static EduTypes.Icon iconFromSearchResult(EduTypes.SearchResult sr){
        // Switches on the union tag instead of type-testing each case; a Test result, for example,
        // returns the shared testIcon instance.
        switch (sr.Tag){
            case EduTypes.SearchResult.Tags.Question: {
                return qIcon;
            }
            case EduTypes.SearchResult.Tags.RandomQuestionList: {
                return rqlIcon;
            }
            case EduTypes.SearchResult.Tags.GPanel: {
                return gpanelIcon;
            }
            case EduTypes.SearchResult.Tags.Test: {
                return testIcon;
            }
            case EduTypes.SearchResult.Tags.Document: {
                return docIcon;
            }
            // Any tag not listed above is treated as a folder, and the icon stored on its record
            // is returned, so folders can each carry a different icon.
            default: {
                var folder = (EduTypes.SearchResult.Folder)sr;
                var rec = folder.Item;
                return rec.Icon;
            }
        }
    }
}
}

namespace ab.ad{
internal static class IconVM{
    /// <summary>
    /// Each icon is created once at type initialization, so every property read returns the same
    /// instance.
    /// </summary>
    internal static readonly EduTypes.Icon TestIcon = EduTypes.Icon.NewSVG(0.0, Svg.ContentIcon.test);
    internal static readonly EduTypes.Icon ExamIcon = EduTypes.Icon.NewSVG(0.0, Svg.ContentIcon.exam);
    internal static readonly EduTypes.Icon QuestionIcon = EduTypes.Icon.NewSVG(0.125, Svg.ContentIcon.question);
    internal static readonly EduTypes.Icon RqlIcon = EduTypes.Icon.NewSVG(0.0, Svg.ContentIcon.RqlIcon);
    internal static readonly EduTypes.Icon GpanelIcon = EduTypes.Icon.NewSVG(0.125, Svg.ContentIcon.GpIcon);
    internal static readonly EduTypes.Icon DocIcon = EduTypes.Icon.NewSVG(0.02, Svg.ContentIcon.doc);
}
}
