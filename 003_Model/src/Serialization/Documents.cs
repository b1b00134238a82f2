/*
 * Converts the document model to and from CBOR. A document is a four-item array holding its code,
 * root section, tags and numbered-sections flag, and a section is a four-item array of title,
 * content, subsections and display mode. Every document element and every column width is an array
 * whose first item is an integer tag, and that tag decides how the remaining items are read. The σ
 * methods encode and the δ methods decode, each recursing into nested elements and sections and
 * handing tables, graphs, images, panels, formulas, links and questions to their own serializers.
 * The storeQuestionsByCode flag is passed from σDoc through σSection into every σDE call; for
 * Question and RQL elements it chooses tags 10 and 11, which hold only the code and the
 * completeToContinue flag, over tags 20 and 21, which embed the whole serialized question.
 * Decoding takes no flag because the tag alone fixes the layout, and an unknown element or
 * column-width tag throws MatchFailureException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using PeterO.Cbor;

using EduTypes;
using Questions;
using static Serialization.EduTypesRecords;

namespace Serialization {
    public static partial class Documents {

    /// <summary>
    /// Wraps a C# lambda as an F# function value, because the Core, OptionModule and list helpers
    /// used in this class take FSharpFunc arguments rather than Func delegates.
    /// </summary>
    private static FSharpFunc<T, U> Fn<T, U>(Func<T, U> f) => FSharpFunc<T, U>.FromConverter(new Converter<T, U>(f));

    // COLUMN-WIDTH ===================================================================================

    internal static Document.ColumnWidth δCW(CBORObject a) =>
        a[0].AsInt32() switch {
            0 => Document.ColumnWidth.NewAbsolute(a[1].AsDouble()),
            1 => Document.ColumnWidth.NewRelative(a[1].AsDouble()),
            _ => throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationDocument.fs", 59, 14)
        };

    // DE -----------------------------------------------------------------------------------------

    internal static CBORObject σDE(bool storeQuestionsByCode, Document.DocumentElement d) => 
        d switch {
            _ when d.IsEmpty => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(0) }),
            Document.DocumentElement.VerticalSpacing dve => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (1), CBORObject.FromObject(dve.Item) }),
            Document.DocumentElement.TeX dtex => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (2), CBORObject.FromObject(dtex.tex) }),
            Document.DocumentElement.FT dft => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (27), Mathematics.σFT(dft.Item) }),
            Document.DocumentElement.Quote q => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (23), CBORObject.FromObject(q.quote), Core.σOpt(Fn((string s) => CBORObject.FromObject(s)), q.reference) }),
            Document.DocumentElement.Insight q => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (24), CBORObject.FromObject(q.tex) }),
            Document.DocumentElement.ѪDefinition ed => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(3), CBORObject.FromObject(ed.tex),
                                                                                    Core.σOpt(Fn((string s) => CBORObject.FromObject(s)), ed.title) }),
            Document.DocumentElement.ѪResult ed => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (5), CBORObject.FromObject(ed.tex),
                                                                                    Core.σOpt(Fn((string s) => CBORObject.FromObject(s)), ed.title) }),
            Document.DocumentElement.ѪMethod ed => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (29), σDE(storeQuestionsByCode, ed.de),
                                                                                    Core.σOpt(Fn((string s) => CBORObject.FromObject(s)), ed.title) }),
            Document.DocumentElement.Warning w => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (25), CBORObject.FromObject(w.tex) }),
            Document.DocumentElement.Tip w => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (26), CBORObject.FromObject(w.tex) }),
            Document.DocumentElement.Table dt => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (8), Tables.σTable(dt.Item) }),
            Document.DocumentElement.Graph dg => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (9), Graphs.σGraph(dg.Item) }),
            Document.DocumentElement.Question dq => storeQuestionsByCode
                                        ? CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (10), CBORObject.FromObject(dq.Item1.Code),
                                                                                        CBORObject.FromObject(dq.completeToContinue) })
                                        : CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (20), Questions.σQuestion(dq.Item1), 
                                                                                        CBORObject.FromObject(dq.completeToContinue) }),
            Document.DocumentElement.RQL dq => storeQuestionsByCode
                                        ? CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(11), CBORObject.FromObject(dq.Item1.Code),
                                                                                        CBORObject.FromObject(dq.completeToContinue) })
                                        : CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(21), RandomQuestions.σRQL(dq.Item1), 
                                                                                        CBORObject.FromObject(dq.completeToContinue) }),
            Document.DocumentElement.QuestionByCodeInternal dq => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(10), CBORObject.FromObject(dq.code),
                                                                                                CBORObject.FromObject(dq.completeToContinue) }),
            Document.DocumentElement.RQLByCodeInternal dq => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(11), CBORObject.FromObject(dq.code),
                                                                                         CBORObject.FromObject(dq.completeToContinue) }),
            Document.DocumentElement.GPanel gp => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (12), GPanels.σGPanel(gp.Item) }),
            Document.DocumentElement.Image gi => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject (13), Images.σImage(gi.Item1),
                                                                                Core.σOpt(Fn((double f) => CBORObject.FromObject(f)), gi.maxWidth) }),
            Document.DocumentElement.ѪExample v => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(14), σDE(storeQuestionsByCode, v.Item1), CBORObject.FromObject(v.plural) }),
            Document.DocumentElement.Seq s => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(15), Core.σFromList(Fn((Document.DocumentElement a) => σDE(storeQuestionsByCode, a)), s.Item) }),
            Document.DocumentElement.ѪProofDE p => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(7), σDE(storeQuestionsByCode, p.Item1), CBORObject.FromObject(p.initShown) }),
            Document.DocumentElement.SizedColumns s => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(16), CBORObject.FromObject((from x in s.Item
                                                                                                                     select CBORObject.FromObject(new CBORObject[] { σCW(x.Item1), σDE(storeQuestionsByCode, x.Item2) })).ToArray()) }),
            Document.DocumentElement.List l => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(17), CBORObject.FromObject((int)l.Item1), Core.σFromList(Fn((Document.DocumentElement a) => σDE(storeQuestionsByCode, a)), l.Item2) }),
            Document.DocumentElement.TheoryExample l => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(18), CBORObject.FromObject((from x in l.Item
                                                                                                                     select CBORObject.FromObject(new CBORObject[] { σDE(storeQuestionsByCode, x.Item1), σDE(storeQuestionsByCode, x.Item2) })).ToArray()) }),
            Document.DocumentElement.ColoredTexBox ds => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(4),
                                                                                     CBORObject.FromObject(ds.tex),
                                                                                     CBORObject.FromObject(ds.texColour.ToArgb()),
                                                                                     CBORObject.FromObject(ds.backgroundColor.ToArgb()) }),
            Document.DocumentElement.Reveal v => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(19), σDE(storeQuestionsByCode, v.Item) }),
            Document.DocumentElement.ContentLink v => CBORObject.FromObject(new CBORObject[] { CBORObject.FromObject(30), EduTypesRecords.Links.σLink(v.Item) })
        };

    /// <summary>
    /// Reads the tag in item 0 and builds the matching case; the numbers mirror σDE, but σDE never
    /// writes tags 6, 22 or 28, which are only read here and become a ProofDE around bare TeX, a
    /// ContentLink to a search result, and a Method around bare TeX. Tags 10 and 11 decode to the
    /// ByCodeInternal cases, not to Question or RQL: a Question with code 42 and completeToContinue
    /// true, encoded with storeQuestionsByCode, becomes [10, 42, true] and decodes as
    /// QuestionByCodeInternal(42, true). For tags 7 and 14 a missing item 2 yields false.
    /// </summary>
    internal static Document.DocumentElement δDE(CBORObject a) => 
        a[0].AsInt32() switch {
            0 => Document.DocumentElement.Empty,
            1 => Document.DocumentElement.NewVerticalSpacing(a[1].AsDouble()),
            2 => Document.DocumentElement.NewTeX(a[1].AsString()),
            3 => Document.DocumentElement.NewѪDefinition(a[1].AsString(), Core.δOpt(Fn((CBORObject x) => x.AsString()), a[2])),
            4 => Document.DocumentElement.NewColoredTexBox(a[1].AsString(), Color.FromArgb(a[2].AsInt32()), Color.FromArgb(a[3].AsInt32())),
            5 => Document.DocumentElement.NewѪResult(a[1].AsString(), Core.δOpt(Fn((CBORObject x) => x.AsString()), a[2])),
            6 => Document.DocumentElement.NewѪProofDE(Document.DocumentElement.NewTeX(a[1].AsString()), false),
            7 => Document.DocumentElement.NewѪProofDE(δDE(a[1]), Microsoft.FSharp.Core.Operators.DefaultArg(Microsoft.FSharp.Core.OptionModule.Map(Fn((CBORObject cb) => cb.AsBoolean()), Core.TryItem(a, 2)), false)),
            8 => Document.DocumentElement.NewTable(Tables.δTable(a[1])),
            9 => Document.DocumentElement.NewGraph(Graphs.δGraph(a[1])),
            10 => Document.DocumentElement.NewQuestionByCodeInternal(a[1].AsInt32(), a[2].AsBoolean()),
            11 => Document.DocumentElement.NewRQLByCodeInternal(a[1].AsInt32(), a[2].AsBoolean()),
            12 => Document.DocumentElement.NewGPanel(GPanels.δGPanel(a[1])),
            13 => Document.DocumentElement.NewImage(Images.δImage(a[1]), Core.δOpt(Fn((CBORObject cb) => cb.AsDouble()), a[2])),
            14 => Document.DocumentElement.NewѪExample(δDE(a[1]), Core.TryItem(a, 2)?.Value.AsBoolean() ?? false),
            15 => Document.DocumentElement.NewSeq(Core.δToList(Fn((CBORObject x) => δDE(x)), a[1])),
            16 => Document.DocumentElement.NewSizedColumns(Core.δToList(Fn((CBORObject ar) => new Tuple<Document.ColumnWidth, Document.DocumentElement>(δCW(ar[0]), δDE(ar[1]))), a[1])),
            17 => Document.DocumentElement.NewList((Document.ListType)a[1].AsInt32(), Core.δToList(Fn((CBORObject ar) => δDE(ar)), a[2])),
            18 => Document.DocumentElement.NewTheoryExample(Core.δToList(Fn((CBORObject ar) => new Tuple<Document.DocumentElement, Document.DocumentElement>(δDE(ar[0]), δDE(ar[1]))), a[1])),
            19 => Document.DocumentElement.NewReveal(δDE(a[1])),
            20 => Document.DocumentElement.NewQuestion(Questions.δQuestion(a[1]), a[2].AsBoolean()),
            21 => Document.DocumentElement.NewRQL(RandomQuestions.δRQL(a[1]), a[2].AsBoolean()),
            22 => Document.DocumentElement.NewContentLink(Link.NewSearchResult(EduTypesRecords.SearchResult.δSearchResult(a[1]))),
            23 => Document.DocumentElement.NewQuote(a[1].AsString(), Core.δOpt(Fn((CBORObject cb) => cb.AsString()), a[2])),
            24 => Document.DocumentElement.NewInsight(a[1].AsString()),
            25 => Document.DocumentElement.NewWarning(a[1].AsString()),
            26 => Document.DocumentElement.NewTip(a[1].AsString()),
            27 => Document.DocumentElement.NewFT(Mathematics.δFT(a[1])),
            28 => Document.DocumentElement.NewѪMethod(Document.DocumentElement.NewTeX(a[1].AsString()), Core.δOpt(Fn((CBORObject cb) => cb.AsString()), a[2])),
            29 => Document.DocumentElement.NewѪMethod(δDE(a[1]), Core.δOpt(Fn((CBORObject cb) => cb.AsString()), a[2])),
            30 => Document.DocumentElement.NewContentLink(EduTypesRecords.Links.δLink(a[1])),
            _ => throw new MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationDocument.fs", 135, 14)
        };

    // SECTION --------------------------------------------------------------------------------------
    internal static CBORObject σSection(bool storeQuestionsByCode, Document.Section section) {
        // The slots are positional and δSection reads them by the same indexes, so the order
        // title, content, subsections, display mode must stay the same on both sides.
        CBORObject[] array = new CBORObject[4];
        // The title is written as a plain CBOR string and read back with AsString.
        array[0] = CBORObject.FromObject(section.Title);
        // The section body is a single element tree; passing the same flag keeps every question
        // nested anywhere inside it on one storage choice.
        array[1] = σDE(storeQuestionsByCode, section.Content);
        // Each subsection is encoded by recursing into σSection, so the result nests as deep as
        // the section tree and every level receives the same flag.
        array[2] = Core.σFromList(
            Fn((Document.Section section) => σSection(storeQuestionsByCode, section)),
            section.Subsections);
        // ar refers to the same array object rather than a copy, so the write through it below
        // fills slot 3 of the array that is returned.
        var ar = array;
        int a = 3;
        Document.InitSubsectionDisplay initSubsectionDisplay = section.InitSubsectionDisplay;
        // The display mode is stored as its underlying integer; δSection casts that integer back
        // without checking that it names a defined value, and treats a missing slot 3 as None.
        ar[a] = CBORObject.FromObject((int)initSubsectionDisplay);
        // The four slots become one CBOR array whose items are the nested arrays built by σDE and
        // σSection, kept as items rather than flattened.
        return CBORObject.FromObject(array);
    }

    /// <summary>
    /// Indexes mirror σSection: 0 title, 1 content, 2 subsections, 3 display mode. Subsections are
    /// always wrapped in Some, even when the list is empty, so None never comes back here. The
    /// display mode is read through Core.TryItem, so a record without index 3 yields None rather than
    /// failing.
    /// </summary>
    internal static Document.Section δSection(CBORObject a) => 
        new Document.Section(   a[0].AsString(), 
                                δDE(a[1]), 
                                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpList<Document.Section>>.Some(Core.δToList(Fn((CBORObject ar) => δSection(ar)), a[2])),
                                Microsoft.FSharp.Core.OptionModule.Map(Fn((CBORObject cb) => (Document.InitSubsectionDisplay)cb.AsInt32()), Core.TryItem(a, 3)));

    // DOCUMENT -------------------------------------------------------------------------------------
    public static CBORObject σDoc(bool storeQuestionsByCode, Document.Document doc) => 
        CBORObject.FromObject(new CBORObject[] {
            CBORObject.FromObject(doc.Code),
            σSection(storeQuestionsByCode, doc.Section),
            Core.σFromList(Fn((EduTypes.Tag o) => CBORObject.FromObject((int)o)), doc.Tags),
            CBORObject.FromObject(doc.HasNumberedSections)
        });

    /// <summary>
    /// Reads the four positions σDoc writes: the code as an int, the root section through δSection,
    /// each tag as an integer cast to Tag, and the numbered-sections flag, none of them optional
    /// here, unlike slot 3 of a section. For example, a document with code 7, two tags and numbered
    /// sections is stored as [7, [title, content, subsections, mode], [t1, t2], true], and reading
    /// that array gives back code 7, the same section tree, both tags in their original order and
    /// the flag true.
    /// </summary>
    public static Document.Document δDoc(CBORObject a) =>
        Document.Document.Construct(a[0].AsInt32(), δSection(a[1]), Core.δToList(Fn((CBORObject v) => (EduTypes.Tag)v.AsInt32()), a[2]), a[3].AsBoolean());
    }
}
