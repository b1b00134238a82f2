using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Xunit;
using EduTypes;
using Questions;
using LocalDbTypesQueries;
using CBC = EduTypes.ContentByCode;

namespace Tests.LocalDb
{
    /// <summary>The shipped content data, read through the content realm.</summary>
    public class ContentTests
    {
        static readonly Guid library = AnswerStore.LibraryInfo.LibraryGuid;
        static readonly Guid quickTest = new Guid("3f1c2d4e-5a6b-4c7d-8e9f-0a1b2c3d4e5f");
        static CourseRecord LibraryCourse => CourseRecord.SingleSyllabus("Sample Content", "", library);
        static readonly SearchRestriction inLibrary = SearchRestriction.NewInCourses(new[] { LibraryCourse });

        [Fact]
        public void ContentIsFoundByCodeAndTheLibraryCourseListsIt()
        {
            var folder = (EduTypes.Content.F)global::ContentByCode.tryGetLocalContent(CBC.NewF(library)).Value;
            Assert.Equal(30, folder.Item.Contents.Length);
            var listed = global::ContentByCode.tryGetLocalFolderContents(library);
            Assert.Equal(30, Microsoft.FSharp.Control.FSharpAsync.RunSynchronously(listed, null, null).Value.Length);
            foreach (var cbc in new[] { CBC.NewT(quickTest), CBC.NewD(1), CBC.NewG(1), CBC.NewQ(5), CBC.NewRQL(1) })
                Assert.True(global::ContentByCode.tryGetLocalContent(cbc).IsValueSome, cbc.ToString());
            Assert.True(global::ContentByCode.tryGetLocalContent(CBC.NewQ(99)).IsValueNone);
            Assert.Equal("Getting started", ContentLookup.GetIntroDoc().Value.Title);
            Assert.Equal("Quick test", ContentLookup.GetIntroTest().Value.Title);
        }

        static FloatProperties Fl(string tex) => FloatPropertiesModule.fromTex(tex).Value;

        // Each shipped question is answered right by its worked answer, so the data and the evaluator agree.
        [Theory]
        [InlineData(1, "Fa 2x")]
        [InlineData(2, "Fl 0.33")]
        [InlineData(3, "Int 56")]
        [InlineData(4, "Choice 1")]
        [InlineData(5, "Mat 2 2 3 5")]
        public void ShippedQuestionsTakeTheirRightAnswer(int code, string answer)
        {
            var part = ContentLookup.QuestionByCode(code).Value.QData.QParts.Single();
            var w = answer.Split(' ');
            var ans = w[0] switch
            {
                "Fa" => QPAns.NewFa(TeX.Parse.parseFormula(TeX.ParsingContext.Default, w[1]).ResultValue),
                "Fl" => QPAns.NewFl(Fl(w[1])),
                "Int" => QPAns.NewInt(int.Parse(w[1])),
                "Choice" => QPAns.NewChoice(int.Parse(w[1]), null),
                _ => QPAns.NewMatFl(new[,] { { Fl(w[1]), Fl(w[2]) }, { Fl(w[3]), Fl(w[4]) } }),
            };
            Assert.Equal(QPAttemptEval.Right, QPAttemptEval.EvaluateQPAns(part.QP, ans).Value);
        }

        [Fact]
        public void SearchFindsEachKindInTheCoursesGiven()
        {
            Assert.Equal(new[] { 5, 8, 17, 18 }, ContentSearch.QuestionSearch(new[] { "MATRIX" }, inLibrary).Select(q => q.Code));
            // Questions inside the test are found once; every term must match.
            Assert.Equal(new[] { 1 }, ContentSearch.QuestionSearch(new[] { "differentiate", "x^2" }, inLibrary).Select(q => q.Code));
            Assert.Equal(new[] { 1 }, ContentSearch.RQLSearch(new[] { "sum" }, inLibrary).Select(r => r.Code));
            Assert.Equal(new[] { quickTest }, ContentSearch.TestSearch(new[] { "7\\times8" }, inLibrary).Select(t => t.Guid));
            Assert.Equal(new[] { 1 }, ContentSearch.GPanelSearch(new[] { "parabola" }, inLibrary).Select(g => g.Code));
            Assert.Equal(new[] { 1 }, ContentSearch.DocumentSearch(new[] { "derivative" }, inLibrary).Select(d => d.Code));
            Assert.Equal(new[] { library }, ContentSearch.FolderSearchLite(new[] { "sample" }, inLibrary).Select(f => f.Guid));
            var elsewhere = SearchRestriction.NewInCourses(new[] { CourseRecord.SingleSyllabus("Other", "", Guid.NewGuid()) });
            Assert.Empty(ContentSearch.QuestionSearch(new[] { "matrix" }, elsewhere));
        }

        [Fact]
        public void AccessIsRefusedOutsideTheCoursesOwned()
        {
            var owned = new[] { LibraryCourse };
            Assert.True(Access.ExistsInCourses(CBC.NewQ(5), owned));
            Assert.True(Access.ExistsInCourses(CBC.NewF(library), owned));
            Assert.False(Access.ExistsInCourses(CBC.NewQ(99), owned));
            Assert.False(Access.ExistsInCourses(CBC.NewF(Guid.NewGuid()), owned));
            Assert.False(Access.ExistsInCourses(CBC.NewQ(5), new[] { CourseRecord.SingleSyllabus("Other", "", Guid.NewGuid()) }));
            Assert.False(Access.ExistsInCourses(CBC.NewT(quickTest), new CourseRecord[0]));
        }
    }
}
