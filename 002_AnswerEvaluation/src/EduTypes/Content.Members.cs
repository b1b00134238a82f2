/*
 * Gives a case test for Content and named tag numbers for the cases of ContentByCode and
 * SearchResult, so that code switching on a tag can use these names instead of bare numbers. IsT
 * holds exactly when the tag is 0.
 */
namespace EduTypes
{
    public abstract partial class Content
    {
        public bool IsT => _tag == 0;
    }

    public abstract partial class ContentByCode
    {
        public static class Tags
        {
            public const int T = 0;
            public const int D = 1;
            public const int G = 2;
            public const int Q = 3;
            public const int RQL = 4;
            public const int F = 5;
        }
    }

    public abstract partial class SearchResult
    {
        public static class Tags
        {
            public const int Question = 0;
            public const int RandomQuestionList = 1;
            public const int GPanel = 2;
            public const int Test = 3;
            public const int Document = 4;
            public const int Folder = 5;
        }
    }
}
