// Writes the content data file that ships with the app (FileTools.contentRealmPath): the sample-content
// course, its folder and the items in it, encoded with the project's own codecs and compressed.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using Realms;
using ContentRealmTypes;
using EduTypes;
using Formulas;
using GraphTypes;
using Questions;
using Subs = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

static class Program
{
    static Formula F(string tex) => TeX.Parse.parseFormula(TeX.ParsingContext.Default, tex).ResultValue;
    static FSharpOption<T> Some<T>(T v) => FSharpOption<T>.Some(v);
    static FSharpList<T> L<T>(params T[] xs) => ListModule.OfArray(xs);
    static byte[] Z(CBORObject cb) => Compression.EncodeAndCompress(cb);

    static readonly Dictionary<Tag, R_Tag> tags = new Dictionary<Tag, R_Tag>();
    static R_Tag RTag(Tag t) => tags.TryGetValue(t, out var r) ? r : tags[t] = new R_Tag { TagInt = (int)t, SearchString = t.ToString() };
    static readonly Difficulty easy = new Difficulty(Level.GCSEFoundation, RelativeDifficulty.Easy);

    // One question of one part, stored as R_Question with its part's answer and solution encoded.
    static (Question, R_Question) Q(int code, string title, string mainTex, string partTex, Question2 qp, string solution, string hint, params Tag[] ts)
    {
        var ss = L(SS.NewFromFT(FormulaTerm.NewTeX(solution)));
        var part = new QPart(partTex, qp, OptionModule.OfObj(hint), Some(ss), Some(1.0));
        var q = new Question(code, mainTex, ImmutableArray.Create(part), ts.ToImmutableArray(), easy, null, Some(title), null);
        var r = new R_Question { Code = code, MainTeX = mainTex, Title = title, Level = (int)easy.Level, RelativeDifficulty = (int)easy.RelativeDifficulty,
            LinksSerialization = Z(Serialization.Core.σFromSeq(FuncConvert.FromFunc<Link, CBORObject>(Serialization.EduTypesRecords.Links.σLink), q.QData.Links)) };
        r.QParts.Add(new R_QPart { TeX = partTex, Hint = hint, Marks = 1.0, QPSerialization = Z(Serialization.Questions.σQP(qp)), SSListSerialization = Z(Serialization.Questions.σSSList(ss)) });
        foreach (var t in ts) r.Tags.Add(RTag(t));
        return (q, r);
    }

    static void Main(string[] args)
    {
        var path = Path.GetFullPath(args.Length > 0 ? args[0] : "Content.realm");
        if (File.Exists(path)) File.Delete(path);
        var library = AnswerStore.LibraryInfo.LibraryGuid;

        var questions = new[] {
            Q(1, "Differentiate a square", "Differentiate $x^2$ with respect to $x$.", "$\\frac{d}{dx}x^2=$",
                Question2.NewѪFaEqualPlusCond(F("2x"), FormulaProperty.True, null, NamedVarCond.Default, Subs.Empty),
                "Bring the power down and lower it by one: $2x^{1}=2x$.", "Multiply by the power.", Tag.Calculus, Tag.Differentiation),
            Q(2, "A third as a decimal", "Write $\\frac{1}{3}$ as a decimal.", "Give your answer to 2 decimal places.",
                Question2.NewѪFlPrec(1.0 / 3.0, FloatPrecision.NewDP(2), null, NamedVarCond.Default, Subs.Empty),
                "$1\\div3=0.333\\ldots\\approx0.33$", null, Tag.Fractions, Tag.Decimals),
            Q(3, "Times table", "Work out $7\\times8$.", "$7\\times8=$",
                Question2.NewѪInt(56, NamedVarCond.Default, Subs.Empty),
                "$7\\times8=56$", null),
            Q(4, "Solve a linear equation", "Solve $2x+1=7$.", "Choose the solution.",
                Question2.NewѪMCf(L(Tuple.Create("$x=2$", false), Tuple.Create("$x=3$", false), Tuple.Create("$x=4$", false)), 1, null, false),
                "$2x=6$, so $x=3$.", null, Tag.LineEquation),
            Q(5, "Add two matrices", "Work out $\\begin{pmatrix}1&2\\\\3&4\\end{pmatrix}+\\begin{pmatrix}1&0\\\\0&1\\end{pmatrix}$.", "Give the sum.",
                Question2.NewѪMat(new double[,] { { 2, 2 }, { 3, 5 } }, 0, null),
                "Add entry by entry: $\\begin{pmatrix}2&2\\\\3&5\\end{pmatrix}$.", null, Tag.Matrix),
        };

        // A random question list: a + b with a and b drawn from 1 to 9, a different from b.
        var sum = new RandomQuestion(FSharpList<Tag>.Empty,
            L(new RQPart(QPF.NewѪInt(F("a+b"), NamedVarCond.Default, Subs.Empty), FormulaTerm.NewTeX("Work out the sum."), FSharpList<SS>.Empty,
                Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Full, 1.0, null)),
            new RandomSubstitution(ImmutableArray.Create(Tuple.Create('a', RandomFormula.NewInt(1, 9)), Tuple.Create('b', RandomFormula.NewInt(1, 9))),
                ImmutableArray<Tuple<char, StatisticalTypes.RandomDataset>>.Empty,
                Statement.NewNot(Statement.NewRel(Mathematics.Results.Relation.Equals, F("a"), F("b")))),
            FormulaTerm.NewѪFormula(F("a+b"), null, null, true), null, easy, FSharpList<FormulaTerm>.Empty, ImmutableArray<Link>.Empty);
        var rql = new RandomQuestionList(Some("Sums"), L(Tuple.Create(1.0, sum)), 1, CompletionCondition.NewStreak(2), 1.0);
        var r_rql = new R_RQL { Code = 1, Title = "Sums", SampleTex = "$3+5$", SearchString = "Sums: add two whole numbers, a+b",
            DifficultyValue = new DifficultyModule.DisplayDifficulty(easy).DifficultyValue, Serialization = Z(Serialization.RandomQuestions.σRQL(rql)) };

        var doc = Document.Document.Construct(1,
            new Document.Section("Getting started", Document.DocumentElement.NewSeq(L(
                Document.DocumentElement.NewTeX("The derivative of $x^n$ is $nx^{n-1}$, so the derivative of $x^2$ is $2x$."),
                Document.DocumentElement.NewTip("Try the questions in this folder, then take the quick test."))),
                Some(FSharpList<Document.Section>.Empty), null),
            L(Tag.Differentiation), false);
        var r_doc = new R_Document { Code = 1, Title = "Getting started", SearchString = "Getting started: the derivative of x^n is nx^{n-1}",
            Serialization = Z(Serialization.Documents.σDoc(false, doc)) };
        r_doc.Tags.Add(RTag(Tag.Differentiation));

        var axis = new Func<string, string, AxisSettings>((lo, hi) => new AxisSettings(F(lo), F(hi), null, null, null, null, null, null));
        var graph = new Graph(ImmutableArray.Create(Tuple.Create(Graph2.NewѪPlot(F("x^2"), null, null), new GStyle(null, null, null), GAppear.Always)),
            new BoundingBox(axis("-3", "3"), axis("-1", "9"), null, null, null), null, null, null);
        var gpanel = new GPanel(1, "The graph of y = x^2", GSteps.None, L(Figure.NewG(graph)), ImmutableArray<GraphControl>.Empty,
            Some(L(Tag.Quadratic, Tag.Graphs)), null, null);
        var r_gp = new R_GPanel { Code = 1, Title = "The graph of y = x^2", SearchString = "The graph of y = x^2, a parabola", ShowInSearch = true,
            Serialization = Z(Serialization.GPanels.σGPanel(gpanel)) };
        r_gp.Tags.Add(RTag(Tag.Quadratic));
        r_gp.Tags.Add(RTag(Tag.Graphs));

        var test = new R_Test { Guid = new Guid("3f1c2d4e-5a6b-4c7d-8e9f-0a1b2c3d4e5f"), Title = "Quick test",
            Description = "A derivative, a decimal, a product and a random sum." };
        foreach (var code in new[] { 1, 2, 3 }) test.Items.Add(new R_TestItem { Question = questions[code - 1].Item2, QOrRQLCode = code });
        test.Items.Add(new R_TestItem { RQL = r_rql, QOrRQLCode = 1 });

        var folder = new R_Folder { Guid = library, Name = "Sample Content", Description = "A short tour of the app's main features.",
            Icon = Z(Serialization.EduTypesRecords.σIcon(Icon.NewMathTeX("x^2"))) };
        folder.Contents.Add(new R_Content { Document = r_doc });
        folder.Contents.Add(new R_Content { Test = test });
        folder.Contents.Add(new R_Content { GPanel = r_gp });
        foreach (var (_, r) in questions) folder.Contents.Add(new R_Content { Question = r });
        folder.Contents.Add(new R_Content { RQL = r_rql });

        var course = new R_Course { Guid = library, Name = folder.Name, Description = folder.Description, DifficultyLevel = (int)easy.Level };
        course.Syllabi.Add(new R_Syllabus { Name = folder.Name, RFolder = folder });

        var config = new RealmConfiguration(path) { ObjectClasses = ContentConfig.AppConfig.ObjectClasses };
        using (var realm = Realm.GetInstance(config))
            realm.Write(() => realm.Add(course));
        Console.WriteLine("Wrote " + path);
    }
}
