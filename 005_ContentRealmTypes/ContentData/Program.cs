// Writes the content data file that ships with the app (FileTools.contentRealmPath): the sample-content
// course, its folder, sub-folder and the items in them, and a second course that needs a subscription,
// encoded with the project's own codecs and compressed.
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

/// <summary>
/// Builds the whole content graph in memory, then adds the two course objects to a new Realm file
/// in one write; the folders, contents, questions and tags are reached through the courses'
/// references.
/// </summary>
static class Program
{
    /// <summary>
    /// Parses a TeX literal with the default parsing context and takes ResultValue directly; every
    /// formula in the content goes through here.
    /// </summary>
    static Formula F(string tex) => TeX.Parse.parseFormula(TeX.ParsingContext.Default, tex).ResultValue;
    /// <summary>
    /// Wraps a value in F# Some, for the many optional constructor arguments.
    /// </summary>
    static FSharpOption<T> Some<T>(T v) => FSharpOption<T>.Some(v);
    /// <summary>
    /// Builds an F# list in argument order, e.g. L(3.0, 5.0) gives [3.0; 5.0].
    /// </summary>
    static FSharpList<T> L<T>(params T[] xs) => ListModule.OfArray(xs);
    /// <summary>
    /// Encodes a CBOR value and compresses it; every serialized byte field on the R_ records here
    /// is filled this way.
    /// </summary>
    static byte[] Z(CBORObject cb) => Compression.EncodeAndCompress(cb);

    /// <summary>
    /// Cache from Tag to its record, so each Tag has exactly one R_Tag object, shared by every item
    /// that carries it.
    /// </summary>
    static readonly Dictionary<Tag, R_Tag> tags = new Dictionary<Tag, R_Tag>();
    /// <summary>
    /// On a miss, the record is made from the enum's integer and its name, then stored and returned
    /// by the same assignment expression; e.g. Tag.Matrix gets SearchString "Matrix".
    /// </summary>
    static R_Tag RTag(Tag t) => tags.TryGetValue(t, out var r) ? r : tags[t] = new R_Tag { TagInt = (int)t, SearchString = t.ToString() };
    /// <summary>
    /// The single difficulty used by every question, the random question, the list record and both
    /// courses: GCSE Foundation level, easy.
    /// </summary>
    static readonly Difficulty easy = new Difficulty(Level.GCSEFoundation, RelativeDifficulty.Easy);

    // One question of one part, stored as R_Question with its part's answer and solution encoded.
    static (Question, R_Question) Q(int code, string title, string mainTex, string partTex, Question2 qp, string solution, string hint, params Tag[] ts)
    {
        // The worked solution is one TeX term in a one-element SS list; the same list goes into
        // the model part and, encoded, into the record's part.
        var ss = L(SS.NewFromFT(FormulaTerm.NewTeX(solution)));
        // A null hint becomes None through OptionModule.OfObj; each part is worth 1.0 mark.
        var part = new QPart(partTex, qp, OptionModule.OfObj(hint), Some(ss), Some(1.0));
        // The model question has one part, the given tags and the shared difficulty; its
        // QData.Links is what gets encoded onto the record below.
        var q = new Question(code, mainTex, ImmutableArray.Create(part), ts.ToImmutableArray(), easy, null, Some(title), null);
        // The enums are stored as ints, and the links are encoded one by one with σLink and
        // compressed.
        var r = new R_Question { Code = code, MainTeX = mainTex, Title = title, Level = (int)easy.Level, RelativeDifficulty = (int)easy.RelativeDifficulty,
            LinksSerialization = Z(Serialization.Core.σFromSeq(FuncConvert.FromFunc<Link, CBORObject>(Serialization.EduTypesRecords.Links.σLink), q.QData.Links)) };
        // The record part repeats the TeX, hint and marks of the model part, and stores the answer
        // kind and the solution list as compressed CBOR.
        r.QParts.Add(new R_QPart { TeX = partTex, Hint = hint, Marks = 1.0, QPSerialization = Z(Serialization.Questions.σQP(qp)), SSListSerialization = Z(Serialization.Questions.σSSList(ss)) });
        // Tags go through RTag, so two questions with the same tag point to the same R_Tag.
        foreach (var t in ts) r.Tags.Add(RTag(t));
        // Item1 is the model question and Item2 the record; the code below uses only the record.
        return (q, r);
    }

    /// <summary>
    /// Builds the content and writes the file. Codes must match their links: the document's G(1)
    /// link points to panel code 1, and the test looks questions up by code.
    /// </summary>
    static void Main(string[] args)
    {
        // The first argument is the output path, defaulting to Content.realm; the path is made
        // absolute so the printed location is unambiguous.
        var path = Path.GetFullPath(args.Length > 0 ? args[0] : "Content.realm");
        // Any earlier file is deleted so the output holds only what this run writes, instead of
        // adding to an existing database.
        if (File.Exists(path)) File.Delete(path);
        // Used as both the sample course's Guid and its top folder's Guid.
        var library = AnswerStore.LibraryInfo.LibraryGuid;

        // Makes an axis from the TeX of its lower and upper bounds, with every other setting null;
        // e.g. axis("-3", "3") spans -3 to 3.
        var axis = new Func<string, string, AxisSettings>((lo, hi) => new AxisSettings(F(lo), F(hi), null, null, null, null, null, null));
        // Guid of the second course and of its folder; the document's "More to explore" section
        // links to that folder by this Guid.
        var paid = new Guid("7b0e4a52-93d1-4c6f-b8a2-5e1f0c9d3a64");

        // The answer of the graph question is where the learner drags the point (a, b), snapped to whole numbers.
        var dragGraph = new Graph(ImmutableArray.Create(
                Tuple.Create(Graph2.NewѪPlot(F("x^2"), null, null), new GStyle(null, null, null), GAppear.Always),
                Tuple.Create(Graph2.NewDraggablePointGeneral(new DraggablePoint(new Point(F("0"), F("0")), DragOptions.NewNormal(Some('a'), Some('b'), Some(1.0)),
                    FSharpList<char>.Empty, FSharpList<char>.Empty, null)), new GStyle(null, null, null), GAppear.Always)),
            new BoundingBox(axis("-3", "3"), axis("-1", "9"), null, null, null), null, null, null);
        // Panel code 0 is used only inside question 14's answer and is never stored as an
        // R_GPanel.
        var dragPanel = new GPanel(0, "Drag the point", GSteps.None, L(Figure.NewG(dragGraph)), ImmutableArray<GraphControl>.Empty, null, null, null);

        // Codes run from 1 to 24 in array order, so questions[code - 1] finds a question by its
        // code; the quick test below depends on this.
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
            Q(6, "Multiply complex numbers", "Work out $(1+2i)(3-i)$.", "Give your answer as $a+bi$.",
                Question2.NewComplex(new System.Numerics.Complex(5, 5), 0.001),
                "$3-i+6i-2i^2=3+5i+2=5+5i$", "Remember that $i^2=-1$.", Tag.Complex),
            Q(7, "A number in words", "Write the number $7$ in words, in lower case.", "Type the word.",
                Question2.NewStr("seven"),
                "$7$ is written seven.", null),
            Q(8, "Double a matrix", "Work out $2\\begin{pmatrix}x&1\\\\0&y\\end{pmatrix}$.", "Give the matrix.",
                Question2.NewѪMatFormulas(new[,] { { F("2x"), F("2") }, { F("0"), F("2y") } }, FormulaProperty.True, null),
                "Multiply each entry by $2$: $\\begin{pmatrix}2x&2\\\\0&2y\\end{pmatrix}$.", null, Tag.Matrix),
            Q(9, "Midpoint", "Find the midpoint of $(1,2)$ and $(5,8)$.", "Give its coordinates.",
                Question2.NewCoordsFl(L(3.0, 5.0), FloatPrecision.NewAbsolute(0.001)),
                "Average the coordinates: $(\\frac{1+5}{2},\\frac{2+8}{2})=(3,5)$.", "Add the coordinates and halve.", Tag.CoordinateGeometry),
            Q(10, "Translate a point", "The point $(x,y)$ is moved $2$ right and $1$ down.", "Where is it now?",
                Question2.NewCoordsFormulas(L(F("x+2"), F("y-1")), FormulaProperty.True),
                "Add $2$ to $x$ and take $1$ from $y$: $(x+2,y-1)$.", null, Tag.Transformation),
            Q(11, "Pick the primes", "Which of these numbers are prime?", "Select all that apply.",
                Question2.NewѪMCs(L(Tuple.Create("$2$", true), Tuple.Create("$4$", false), Tuple.Create("$7$", true), Tuple.Create("$9$", false)), false),
                "$2$ and $7$ have no factors but $1$ and themselves; $4=2\\times2$ and $9=3\\times3$.", "A prime has exactly two factors.", Tag.Sets),
            Q(12, "Order the numbers", "Put $\\frac{3}{4}$, $0.3$ and $\\frac{1}{2}$ in order.", "From smallest to largest.",
                Question2.NewOrder(L(Tuple.Create("$0.3$", FSharpOption<Question2>.None), Tuple.Create("$\\frac{1}{2}$", FSharpOption<Question2>.None), Tuple.Create("$\\frac{3}{4}$", FSharpOption<Question2>.None)), null),
                "As decimals: $0.3<0.5<0.75$.", null, Tag.Fractions, Tag.Decimals),
            Q(13, "A prime over ten", "Write down a prime number greater than $10$.", "Any one will do.",
                Question2.NewFormulaCondition(FormulaProperty.NewAnd(L(FormulaProperty.IsPrime, FormulaProperty.NewRelation(Mathematics.Results.Relation.Greater, F("10")))), F("11"), null),
                "For example $11$, $13$ or $17$.", null),
            Q(14, "A point on a parabola", "Drag the point onto the curve $y=x^2$ where $x=2$.", "Move the point.",
                Question2.NewGraph(dragPanel, Statement.NewAnd(L(Statement.NewRel(Mathematics.Results.Relation.Equals, F("a"), F("2")), Statement.NewRel(Mathematics.Results.Relation.Equals, F("b"), F("4")))),
                    L(Tuple.Create('a', 2.0), Tuple.Create('b', 4.0))),
                "When $x=2$, $y=2^2=4$: the point $(2,4)$.", "Work out $y$ first.", Tag.Quadratic, Tag.Graphs),
            Q(15, "Factors of a quadratic", "Factorise $x^2-5x+6$.", "Give each factor.",
                Question2.NewFaSetCond(L(Tuple.Create(FormulaProperty.NewRelation(Mathematics.Results.Relation.Equals, F("x-2")), F("x-2")),
                    Tuple.Create(FormulaProperty.NewRelation(Mathematics.Results.Relation.Equals, F("x-3")), F("x-3"))), true),
                "Two numbers that multiply to $6$ and add to $-5$ are $-2$ and $-3$: $(x-2)(x-3)$.", "Look for two numbers that multiply to $6$.", Tag.Quadratic, Tag.Factorize),
            Q(16, "Square roots", "Solve $x^2=9$.", "Give every solution.",
                Question2.NewFlSet(L(3.0, -3.0), true, FloatPrecision.NewAbsolute(0.001), null),
                "$x=\\pm\\sqrt{9}=\\pm3$", null, Tag.Roots),
            Q(17, "Sum and difference", "$A=\\begin{pmatrix}3&1\\\\2&4\\end{pmatrix}$ and $B=\\begin{pmatrix}1&1\\\\1&1\\end{pmatrix}$.", "Work out $A+B$ and $A-B$.",
                Question2.NewSetMatFl(L(new double[,] { { 4, 2 }, { 3, 5 } }, new double[,] { { 2, 0 }, { 1, 3 } }), true, FloatPrecision.NewAbsolute(0.001), null),
                "$A+B=\\begin{pmatrix}4&2\\\\3&5\\end{pmatrix}$, $A-B=\\begin{pmatrix}2&0\\\\1&3\\end{pmatrix}$.", null, Tag.Matrix),
            Q(18, "Double and transpose", "$M=\\begin{pmatrix}x&1\\\\0&y\\end{pmatrix}$.", "Write down $2M$ and $M^T$.",
                Question2.NewSetMatFa(L(Tuple.Create(new[,] { { F("2x"), F("2") }, { F("0"), F("2y") } }, FormulaProperty.True),
                    Tuple.Create(new[,] { { F("x"), F("0") }, { F("1"), F("y") } }, FormulaProperty.True)), true, null),
                "$2M=\\begin{pmatrix}2x&2\\\\0&2y\\end{pmatrix}$; the transpose swaps rows and columns: $M^T=\\begin{pmatrix}x&0\\\\1&y\\end{pmatrix}$.", null, Tag.Matrix),
            Q(19, "A line meets a circle", "Where does the line $y=x$ meet the circle $x^2+y^2=8$?", "Give each point.",
                Question2.NewSetCoordsFl(L(L(2.0, 2.0), L(-2.0, -2.0)), true, FloatPrecision.NewAbsolute(0.001)),
                "Put $y=x$ in: $2x^2=8$, so $x=\\pm2$: $(2,2)$ and $(-2,-2)$.", "Substitute $y=x$ into the circle.", Tag.Circle, Tag.Intersect),
            Q(20, "Points at a height", "Where does the curve $y=x^2$ meet the line $y=a^2$ (with $a>0$)?", "Give each point.",
                Question2.NewSetCoordsFa(L(Tuple.Create(L(F("a"), F("a^2")), FormulaProperty.True), Tuple.Create(L(F("-a"), F("a^2")), FormulaProperty.True)), true),
                "$x^2=a^2$ gives $x=\\pm a$: $(a,a^2)$ and $(-a,a^2)$.", null, Tag.Quadratic, Tag.Intersect),
            Q(21, "Complex square roots", "Solve $z^2=-4$.", "Give every solution.",
                Question2.NewComplexSet(L(new System.Numerics.Complex(0, 2), new System.Numerics.Complex(0, -2)), true, 0.001),
                "$z=\\pm\\sqrt{-4}=\\pm2i$", null, Tag.Complex),
            Q(22, "Change the subject", "Rearrange $y-2x=1$ to make $y$ the subject.", "Give the equation.",
                Question2.NewEquation(new Equation(F("y"), F("2x+1"))),
                "Add $2x$ to both sides: $y=2x+1$.", "Add $2x$ to both sides.", Tag.LineEquation),
            Q(23, "An inequality", "Solve $2x+1>5$.", "Give the solution as an inequality or an interval.",
                Question2.NewIntervals(L(new Intervals.Interval(Intervals.IntervalBound.NewOpenBounded(F("2")), Intervals.IntervalBound.Infinite)), true, Intervals.RangeInputType.NewIntervalOrInequality('x')),
                "$2x>4$, so $x>2$, that is $(2,\\infty)$.", null, Tag.Inequality),
            Q(24, "Simplify a ratio", "Write $6:9$ in its simplest form.", "Give the ratio.",
                Question2.NewRatio(F("2"), F("3")),
                "Divide both parts by $3$: $2:3$.", "Divide both parts by the same number.", Tag.Ratio),
        };

        // A question with a figure, in the sub-folder: the histogram of ten dice rolls.
        var rollsGraph = new Graph(ImmutableArray.Create(Tuple.Create(Graph2.NewDiscreteHistogram(UnivariateDataF.NewDataset(ImmutableArray.Create(1.0, 2, 2, 3, 3, 3, 4, 5, 6, 6)), null, false), new GStyle(null, null, null), GAppear.Always)),
            new BoundingBox(axis("0", "7"), axis("0", "4"), null, null, null), null, null, null);
        // Its code 3 matches the R_GPanel attached to question 25 below.
        var rollsPanel = new GPanel(3, "Ten dice rolls", GSteps.None, L(Figure.NewG(rollsGraph)), ImmutableArray<GraphControl>.Empty, null, null, null);
        // Question 25 is kept out of the array so that it goes into the sub-folder, not the top
        // folder. The data contains three 3s, more than any other value, hence the answer 3.
        var rolls = Q(25, "The commonest roll", "The histogram shows ten rolls of a dice.", "Which number was rolled most often?",
            Question2.NewѪInt(3, NamedVarCond.Default, Subs.Empty),
            "The tallest bar is at $3$: it was rolled three times.", "Find the tallest bar.", Tag.Statistics, Tag.Data);
        // Attaches the figure to the question record, and the title doubles as the search string.
        // ShowInSearch is left unset here, while panels 1, 2 and 4 set it to true.
        rolls.Item2.GPanel = new R_GPanel { Code = 3, Title = rollsPanel.Title, SearchString = rollsPanel.Title, Serialization = Z(Serialization.GPanels.σGPanel(rollsPanel)) };

        // The paid course's questions: not in the sample, so behind access without a subscription.
        var paidQuestions = new[] {
            Q(101, "Expand two brackets", "Expand $(x+1)(x+2)$.", "Give the expanded form.",
                Question2.NewѪFaEqualPlusCond(F("x^2+3x+2"), FormulaProperty.IsExpandedPolynomial, null, NamedVarCond.Default, Subs.Empty),
                "$x^2+2x+x+2=x^2+3x+2$", "Multiply each term in the first bracket by each in the second.", Tag.Expand, Tag.Quadratic),
            Q(102, "Difference of two squares", "Solve $x^2-16=0$.", "Give every solution.",
                Question2.NewFlSet(L(4.0, -4.0), true, FloatPrecision.NewAbsolute(0.001), null),
                "$(x-4)(x+4)=0$, so $x=4$ or $x=-4$.", "Factorise as $(x-4)(x+4)$.", Tag.Quadratic, Tag.Factorize),
        };

        // A random question list: a + b with a and b drawn from 1 to 9, a different from b.
        var sum = new RandomQuestion(FSharpList<Tag>.Empty,
            L(new RQPart(QPF.NewѪInt(F("a+b"), NamedVarCond.Default, Subs.Empty), FormulaTerm.NewTeX("Work out the sum."), FSharpList<SS>.Empty,
                Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Full, 1.0, null)),
            new RandomSubstitution(ImmutableArray.Create(Tuple.Create('a', RandomFormula.NewInt(1, 9)), Tuple.Create('b', RandomFormula.NewInt(1, 9))),
                ImmutableArray<Tuple<char, StatisticalTypes.RandomDataset>>.Empty,
                Statement.NewNot(Statement.NewRel(Mathematics.Results.Relation.Equals, F("a"), F("b")))),
            FormulaTerm.NewѪFormula(F("a+b"), Some(FSharpList<FTran>.Empty), null, true), null, easy, FSharpList<FormulaTerm>.Empty, ImmutableArray<Link>.Empty);
        // The list is titled Sums and holds the single random question with weight 1.0, completing
        // under CompletionCondition.Streak(2).
        var rql = new RandomQuestionList(Some("Sums"), L(Tuple.Create(1.0, sum)), 1, CompletionCondition.NewStreak(2), 1.0);
        // Record code 1 is also the test item's QOrRQLCode below; its difficulty value comes from
        // the shared easy difficulty through DisplayDifficulty.
        var r_rql = new R_RQL { Code = 1, Title = "Sums", SampleTex = "$3+5$", SearchString = "Sums: add two whole numbers, a+b",
            DifficultyValue = new DifficultyModule.DisplayDifficulty(easy).DifficultyValue, Serialization = Z(Serialization.RandomQuestions.σRQL(rql)) };

        // Document code 1 has two sections: the first links to stored panel 1 through
        // ContentByCode.G(1), and the nested second one links to the other course's folder through
        // ContentByCode.F(paid). It is tagged Differentiation.
        var doc = Document.Document.Construct(1,
            new Document.Section("Getting started", Document.DocumentElement.NewSeq(L(
                Document.DocumentElement.NewTeX("The derivative of $x^n$ is $nx^{n-1}$, so the derivative of $x^2$ is $2x$."),
                Document.DocumentElement.NewFT(FormulaTerm.NewѪList(ImmutableArray.Create(FormulaTerm.NewTeX("A derivative is a gradient function."),
                    FormulaTerm.NewFootnote("It gives the gradient of the curve at each $x$."), FormulaTerm.NewTeX(" See it on a graph:")))),
                Document.DocumentElement.NewContentLink(Link.NewContentByCode(EduTypes.ContentByCode.NewG(1))),
                Document.DocumentElement.NewTip("Try the questions in this folder, then take the quick test."))),
                Some(L(new Document.Section("More to explore", Document.DocumentElement.NewSeq(L(
                    Document.DocumentElement.NewTeX("The Algebra course goes further, with expanding and factorising:"),
                    Document.DocumentElement.NewContentLink(Link.NewContentByCode(EduTypes.ContentByCode.NewF(paid))))),
                    Some(FSharpList<Document.Section>.Empty), null))), null),
            L(Tag.Differentiation), false);
        // The record code 1 repeats the document's own code, and the body is encoded with
        // σDoc(false, doc).
        var r_doc = new R_Document { Code = 1, Title = "Getting started", SearchString = "Getting started: the derivative of x^n is nx^{n-1}",
            Serialization = Z(Serialization.Documents.σDoc(false, doc)) };
        // The record's tag matches the document's Differentiation tag.
        r_doc.Tags.Add(RTag(Tag.Differentiation));

        // Panel 1 plots x^2 with x from -3 to 3 and y from -1 to 9, so the curve reaches the top
        // corners at x = ±3, where x^2 = 9.
        var graph = new Graph(ImmutableArray.Create(Tuple.Create(Graph2.NewѪPlot(F("x^2"), null, null), new GStyle(null, null, null), GAppear.Always)),
            new BoundingBox(axis("-3", "3"), axis("-1", "9"), null, null, null), null, null, null);
        // Code 1 is the target of the document's G(1) link.
        var gpanel = new GPanel(1, "The graph of y = x^2", GSteps.None, L(Figure.NewG(graph)), ImmutableArray<GraphControl>.Empty,
            Some(L(Tag.Quadratic, Tag.Graphs)), null, null);
        // ShowInSearch is true, so this panel is marked for search, as panels 2 and 4 are.
        var r_gp = new R_GPanel { Code = 1, Title = "The graph of y = x^2", SearchString = "The graph of y = x^2, a parabola", ShowInSearch = true,
            Serialization = Z(Serialization.GPanels.σGPanel(gpanel)) };
        // Same tags as the model panel, Quadratic and Graphs, both through the RTag cache.
        r_gp.Tags.Add(RTag(Tag.Quadratic));
        r_gp.Tags.Add(RTag(Tag.Graphs));

        // Controls: a slider that plays, a slider, an entry, a formula in x, a point to drag and a dice sampled n times.
        var controlsGraph = new Graph(ImmutableArray.Create(
                Tuple.Create(Graph2.NewѪPlot(F("af+c"), null, null), new GStyle(null, null, null), GAppear.Always),
                Tuple.Create(Graph2.NewѪPoint(new Point(F("k"), F("0")), 4.0, null), new GStyle(null, null, null), GAppear.Always),
                Tuple.Create(Graph2.NewDraggablePointGeneral(new DraggablePoint(new Point(F("1"), F("1")), DragOptions.NewNormal(Some('p'), Some('q'), null),
                    FSharpList<char>.Empty, FSharpList<char>.Empty, null)), new GStyle(null, null, null), GAppear.Always)),
            new BoundingBox(axis("-4", "4"), axis("-4", "8"), null, null, null), null, null, null);
        // Histogram of the sampled variable d, the same letter as the sampled-data control that
        // fills it.
        var diceGraph = new Graph(ImmutableArray.Create(Tuple.Create(Graph2.NewDiscreteHistogram(UnivariateDataF.NewVar('d'), null, false), new GStyle(null, null, null), GAppear.Always)),
            new BoundingBox(axis("0", "7"), axis("0", "15"), null, null, null), null, null, null);
        // Each control's letter is a variable used in the figures: a and c in af+c, k in the point
        // (k, 0), f as the formula in x, and d for dice rolls drawn uniformly from 1 to 6.
        var controls = ImmutableArray.Create(
            GraphControl.NewѪSlider(new SliderData('a', -2, 2, 1, Some("a"), Some(Tuple.Create(5.0, true)), null, 2, GAppear.Always, null)),
            GraphControl.NewѪSlider(new SliderData('c', -3, 3, 0, Some("c"), null, Some(0.5), 1, GAppear.Always, null)),
            GraphControl.NewѪEntry(new EntryData('k', 1, Some("k"), false, GAppear.Always, null)),
            GraphControl.NewѪFormula(new GCFormulaInput('f', F("x^2"), Some("f"), L('x'), GAppear.Always)),
            GraphControl.NewѪSampledData(new GCSampledData('d', 30, StatisticalTypes.Distribution.NewDiscrete(StatisticalTypes.DiscreteDistribution.NewUniform(F("1"), F("6"))), GAppear.Always)));
        // Panel 2 holds both figures and all five controls.
        var gpanel2 = new GPanel(2, "Sliders, a formula and a dice", GSteps.None, L(Figure.NewG(controlsGraph), Figure.NewG(diceGraph)), controls,
            Some(L(Tag.Graphs, Tag.Statistics)), null, null);
        // Code 2 keeps this record distinct from panels 1, 3 and 4.
        var r_gp2 = new R_GPanel { Code = 2, Title = gpanel2.Title, SearchString = "Sliders, a formula and a dice: y = af(x)+c, dice rolls", ShowInSearch = true,
            Serialization = Z(Serialization.GPanels.σGPanel(gpanel2)) };
        // Same tags as the model panel: Graphs and Statistics.
        r_gp2.Tags.Add(RTag(Tag.Graphs));
        r_gp2.Tags.Add(RTag(Tag.Statistics));

        // The quick test holds questions 1, 2 and 3, then the random list.
        var test = new R_Test { Guid = new Guid("3f1c2d4e-5a6b-4c7d-8e9f-0a1b2c3d4e5f"), Title = "Quick test",
            Description = "A derivative, a decimal, a product and a random sum." };
        // Each question is found by code - 1; e.g. code 2 gives questions[1], "A third as a
        // decimal". The same R_Question object is also added to the folder below.
        foreach (var code in new[] { 1, 2, 3 }) test.Items.Add(new R_TestItem { Question = questions[code - 1].Item2, QOrRQLCode = code });
        // This item sets RQL rather than Question, so here code 1 refers to the list record, not
        // to question 1.
        test.Items.Add(new R_TestItem { RQL = r_rql, QOrRQLCode = 1 });

        // The top folder takes the library Guid, as its course does.
        var folder = new R_Folder { Guid = library, Name = "Sample Content", Description = "A short tour of the app's main features.",
            Icon = Z(Serialization.EduTypesRecords.σIcon(Icon.NewMathTeX("x^2"))) };
        // Contents order: the document, the test, panels 1 and 2, questions 1 to 24, the random
        // list, then the sub-folder.
        folder.Contents.Add(new R_Content { Document = r_doc });
        folder.Contents.Add(new R_Content { Test = test });
        folder.Contents.Add(new R_Content { GPanel = r_gp });
        folder.Contents.Add(new R_Content { GPanel = r_gp2 });
        // The tuple is deconstructed, keeping only the record of each question.
        foreach (var (_, r) in questions) folder.Contents.Add(new R_Content { Question = r });
        folder.Contents.Add(new R_Content { RQL = r_rql });
        // The sub-folder has its own Guid and holds only question 25.
        var subfolder = new R_Folder { Guid = new Guid("c4a7e2d1-6b3f-4e8a-9d05-2f1b8c7e6a30"), Name = "Data", Description = "Reading a histogram.",
            Icon = Z(Serialization.EduTypesRecords.σIcon(Icon.NewMathTeX("\\bar{x}"))) };
        subfolder.Contents.Add(new R_Content { Question = rolls.Item2 });
        // The sub-folder is added twice: once to Subfolders and once as a content entry, so it is
        // both a child folder and a listed item.
        folder.Subfolders.Add(subfolder);
        folder.Contents.Add(new R_Content { Folder = subfolder });

        // The course copies its name and description from the folder and stores the shared level
        // as an int.
        var course = new R_Course { Guid = library, Name = folder.Name, Description = folder.Description, DifficultyLevel = (int)easy.Level };
        // One syllabus, whose root is the top folder.
        course.Syllabi.Add(new R_Syllabus { Name = folder.Name, RFolder = folder });

        // A second course, not the free sample (its Guid is not LibraryInfo.LibraryGuid): its items need a subscription.
        var paidFolder = new R_Folder { Guid = paid, Name = "Algebra", Description = "Expanding brackets and factorising.",
            Icon = Z(Serialization.EduTypesRecords.σIcon(Icon.NewMathTeX("(x+1)^2"))) };
        // Questions 101 and 102 go only into this folder, never into the sample folder.
        foreach (var (_, r) in paidQuestions) paidFolder.Contents.Add(new R_Content { Question = r });
        // Plots (x+a)^2 with x from -5 to 5, so a slider value of a within ±3 keeps the vertex at
        // x = -a inside the view.
        var shiftGraph = new Graph(ImmutableArray.Create(Tuple.Create(Graph2.NewѪPlot(F("(x+a)^2"), null, null), new GStyle(null, null, null), GAppear.Always)),
            new BoundingBox(axis("-5", "5"), axis("-1", "9"), null, null, null), null, null, null);
        // Panel code 4, with one slider for a.
        var gpanel3 = new GPanel(4, "Shifting y = (x+a)^2", GSteps.None, L(Figure.NewG(shiftGraph)),
            ImmutableArray.Create(GraphControl.NewѪSlider(new SliderData('a', -3, 3, 0, Some("a"), null, Some(0.5), 1, GAppear.Always, null))),
            Some(L(Tag.Quadratic, Tag.Graphs)), null, null);
        // Code 4 matches the model panel, and ShowInSearch is true.
        var r_gp3 = new R_GPanel { Code = 4, Title = gpanel3.Title, SearchString = "Shifting y = (x+a)^2 with a slider", ShowInSearch = true,
            Serialization = Z(Serialization.GPanels.σGPanel(gpanel3)) };
        // Same tags as the model panel, through the shared cache.
        r_gp3.Tags.Add(RTag(Tag.Quadratic));
        r_gp3.Tags.Add(RTag(Tag.Graphs));
        paidFolder.Contents.Add(new R_Content { GPanel = r_gp3 });
        // Built the same way as the sample course, under the paid Guid.
        var paidCourse = new R_Course { Guid = paid, Name = paidFolder.Name, Description = paidFolder.Description, DifficultyLevel = (int)easy.Level };
        paidCourse.Syllabi.Add(new R_Syllabus { Name = paidFolder.Name, RFolder = paidFolder });

        // The configuration uses the ObjectClasses of ContentConfig.AppConfig, so the file's
        // schema is limited to those classes.
        var config = new RealmConfiguration(path) { ObjectClasses = ContentConfig.AppConfig.ObjectClasses };
        // Both courses are added in one write transaction; adding a course also adds the unmanaged
        // objects it references.
        using (var realm = Realm.GetInstance(config))
            realm.Write(() => { realm.Add(course); realm.Add(paidCourse); });
        // Prints the absolute path of the file that was written.
        Console.WriteLine("Wrote " + path);
    }
}
