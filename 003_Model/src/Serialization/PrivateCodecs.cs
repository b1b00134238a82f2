using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using Instant = FSUtils.Instant;
using TimedActivityReport = Model.Activity.TimedActivityReport;
using TimedActivity = Model.Activity.TimedActivity;

// The codecs that the Serialization classes call and do not hold: each is the reverse of its
// partner in the class it belongs to, written to the same positions.

namespace Serialization
{
    /// <summary>Wire tags of the header settings: Off, On, OnStyled.</summary>
    internal enum HeaderSettingEnum { Off = 0, On = 1, OnStyled = 2 }

    /// <summary>Wire tags of the table cells: formula text, input, image.</summary>
    internal enum TTEnum { FromFT = 0, Input = 1, Image = 2 }

    /// <summary>Wire tags of the images: inline SVG, SVG file, JPEG address.</summary>
    internal enum ImageEnum { SVGContent = 0, SVGFile = 1, JPEG = 2 }

    /// <summary>Wire tags of the figures: graph, table, image.</summary>
    public enum FigureEnum { G = 0, T = 1, I = 2 }

    public static partial class EduTypesRecords
    {
        /// <summary>Wire tags of the icons.</summary>
        public enum IconEnum { TextSymbol = 0, MathTeX = 1, SVG = 2 }

        /// <summary>Reads [name, description, icon, Guid], as σFolderRecord writes.</summary>
        public static EduTypes.FolderRecord δFolderRecord(CBORObject a) =>
            new EduTypes.FolderRecord(a[0].AsString(), a[1].AsString(), δIcon(a[2]), a[3].ToObject<Guid>());

        /// <summary>Reads [Guid, title, difficulty], as σTestSearchRecord writes.</summary>
        public static EduTypes.TestSearchRecord δTestSearchRecord(CBORObject a) =>
            new EduTypes.TestSearchRecord(a[0].ToObject<Guid>(), a[1].AsString(), new EduTypes.DifficultyModule.DisplayDifficulty(a[2].AsDouble()));

        public static EduTypes.DocumentRecord δDocumentRecord(CBORObject a) => new EduTypes.DocumentRecord(a[0].AsInt32(), a[1].AsString());

        public static EduTypes.GPanelRecord δGPanelRecord(CBORObject a) => new EduTypes.GPanelRecord(a[0].AsInt32(), a[1].AsString());

        public static partial class Links
        {
            /// <summary>A link to content by code is [0, code]; to a search result [1, result], as δLink reads.</summary>
            public static CBORObject σLink(EduTypes.Link l) =>
                l is EduTypes.Link.ContentByCode c
                    ? CBORObject.FromObject(new[] { CBORObject.FromObject(0), ContentByCode.σContentByCode(c.Item) })
                    : CBORObject.FromObject(new[] { CBORObject.FromObject(1), SearchResult.σSearchResult(((EduTypes.Link.SearchResult)l).Item) });
        }
    }

    internal static partial class Tables
    {
        internal static Table.TableCellStyle δTableCellStyle(CBORObject a) =>
            new Table.TableCellStyle(System.Drawing.Color.FromArgb(a[0].AsInt32()), System.Drawing.Color.FromArgb(a[1].AsInt32()));

        internal static Table.TableMargin δTableMargin(CBORObject a) => new Table.TableMargin((float)a[0].AsDouble(), (float)a[1].AsDouble());

        /// <summary>All is [0, style]; EvenOdd is [1, even, odd], as δMainTableStyling reads.</summary>
        internal static CBORObject σMainTableStyling(Table.MainTableStyling m) =>
            m is Table.MainTableStyling.EvenOdd eo
                ? CBORObject.FromObject(new[] { CBORObject.FromObject(1), σTableCellStyle(eo.evenRows), σTableCellStyle(eo.oddRows) })
                : CBORObject.FromObject(new[] { CBORObject.FromObject(0), σTableCellStyle(((Table.MainTableStyling.All)m).Item) });
    }

    public static partial class GPanels
    {
        private static FSharpOption<T> δOpt<T>(FSharpFunc<CBORObject, T> δ, CBORObject cb) => Core.δOpt(δ, cb);

        /// <summary>Reads [variable, seconds, from, to, sticky before, sticky after], as σTransition writes.</summary>
        internal static GraphTypes.Transition δTransition(CBORObject a) =>
            new GraphTypes.Transition((char)a[0].AsInt32(), a[1].AsDouble(), a[2].AsDouble(), a[3].AsDouble(), a[4].AsBoolean(), a[5].AsBoolean());
    }

    public static partial class Documents
    {
        /// <summary>Absolute is [0, width]; Relative is [1, share], as δCW reads.</summary>
        internal static CBORObject σCW(Document.ColumnWidth cw) =>
            cw is Document.ColumnWidth.Absolute abs
                ? CBORObject.FromObject(new[] { CBORObject.FromObject(0), CBORObject.FromObject(abs.Item) })
                : CBORObject.FromObject(new[] { CBORObject.FromObject(1), CBORObject.FromObject(((Document.ColumnWidth.Relative)cw).Item) });
    }

    internal static partial class Graphs
    {
        /// <summary>Reads [graphs with style and appearance, bounding box, width, height, caption], as σGraph writes.</summary>
        internal static GraphTypes.Graph δGraph(CBORObject a) =>
            new GraphTypes.Graph(
                Core.δToImmArray(
                    FSharpFunc<CBORObject, Tuple<GraphTypes.Graph2, GraphTypes.GStyle, GraphTypes.GAppear>>.FromConverter(
                        t => new Tuple<GraphTypes.Graph2, GraphTypes.GStyle, GraphTypes.GAppear>(δG(t[0]), δGStyle(t[1]), δGAppear(t[2]))), a[0]),
                δBoundingBox(a[1]), Mathematics.δFormula(a[2]), Mathematics.δFormula(a[3]), Core.δOpt(δFTFn, a[4]));

        internal static GraphTypes.Vector2D δV2D(CBORObject a) => new GraphTypes.Vector2D(a[0].AsDouble(), a[1].AsDouble());

        internal static GraphTypes.Point δP(CBORObject a) => new GraphTypes.Point(Mathematics.δFormula(a[0]), Mathematics.δFormula(a[1]));

        /// <summary>Reads [formula text, position, offset], as σLabel writes.</summary>
        internal static GraphTypes.Label δLabel(CBORObject a) => new GraphTypes.Label(Mathematics.δFT(a[0]), δLPos(a[1]), δV2D(a[2]));

        /// <summary>Adaptive is [0], Hidden [1] and Fixed [2, formula], as δAxisNums reads.</summary>
        internal static CBORObject σAxisNums(GraphTypes.AxisNums n) =>
            n is GraphTypes.AxisNums.Fixed f
                ? CBORObject.FromObject(new[] { CBORObject.FromObject(2), Mathematics.σFormula(f.Item) })
                : CBORObject.FromObject(new[] { CBORObject.FromObject(n.Equals(GraphTypes.AxisNums.Hidden) ? 1 : 0) });

        internal static CBORObject σGridSep(GraphTypes.GridSep g) =>
            g is GraphTypes.GridSep.Fixed f
                ? CBORObject.FromObject(new[] { CBORObject.FromObject(2), Mathematics.σFormula(f.Item) })
                : CBORObject.FromObject(new[] { CBORObject.FromObject(g.Equals(GraphTypes.GridSep.Hidden) ? 1 : 0) });

        /// <summary>Heterogeneous is [0, dividers], Uniform [1, start, interval, n], Infinite [2, interval].</summary>
        internal static CBORObject σHistogramDividers(GraphTypes.HistogramDividers h)
        {
            switch (h)
            {
                case GraphTypes.HistogramDividers.Heterogeneous x:
                    return CBORObject.FromObject(new[] { CBORObject.FromObject(0), Core.σFromList(σDouble, x.Item) });
                case GraphTypes.HistogramDividers.Uniform x:
                    return CBORObject.FromObject(new[] { CBORObject.FromObject(1), Mathematics.σFormula(x.start), Mathematics.σFormula(x.interval), Mathematics.σFormula(x.n) });
                default:
                    return CBORObject.FromObject(new[] { CBORObject.FromObject(2), Mathematics.σFormula(((GraphTypes.HistogramDividers.Infinite)h).interval) });
            }
        }
    }

    public static partial class AnsAndEvals
    {
        private static Formulas.Equation δEquation(CBORObject a) => Mathematics.δEquation(a);
    }

    public static partial class Tests
    {
        /// <summary>A question is [0, question]; a random question list [1, list], as δTestItem reads.</summary>
        public static CBORObject σTestItem(global::Questions.TestItem ti) =>
            ti is global::Questions.TestItem.QuestionItem q
                ? CBORObject.FromObject(new[] { CBORObject.FromObject(0), Questions.σQuestion(q.Item) })
                : CBORObject.FromObject(new[] { CBORObject.FromObject(1), RandomQuestions.σRQL(((global::Questions.TestItem.RandomListItem)ti).Item) });
    }

    public static partial class Model
    {
        public static CBORObject σSearchFor(EduTypes.SearchFor sf) => Structural.σ(sf);
        public static EduTypes.SearchFor δSearchFor(CBORObject a) => Structural.δ<EduTypes.SearchFor>(a);

        public static global::Questions.Score δScore(CBORObject a) => new global::Questions.Score(a[0].AsDouble(), a[1].AsDouble());

        /// <summary>Reads [report, time, name, score, progress], as σTimedActivityReport writes.</summary>
        public static TimedActivityReport δTimedActivityReport(CBORObject a) =>
            new TimedActivityReport(δActivityReport(a[0]), Core.δInstant(a[1]), a[2].AsString(), δScore(a[3]), new global::Questions.Progress(a[4].AsDouble()));

        public static TimedActivity δTimedActivity(CBORObject a) => new TimedActivity(δActivity(a[0]), Core.δInstant(a[1]));

        /// <summary>A (course, syllabus) pair of Guids.</summary>
        internal static CBORObject σCourseAndSyllabus(Tuple<Guid, Guid> t) => CBORObject.FromObject(new[] { CBORObject.FromObject(t.Item1), CBORObject.FromObject(t.Item2) });

        /// <summary>[current (course, syllabus), the other (course, syllabus) pairs].</summary>
        public static CBORObject σCourseSelectionStatus(global::Model.CourseSelectionStatus css) =>
            CBORObject.FromObject(new[] { σCourseAndSyllabus(css.CurrentCourseAndSyllabusId), Core.σFromList(GuidPairToCborConverter.Instance, css.OtherCoursesAndSyllabi) });

        public static global::Model.CourseSelectionStatus δCourseSelectionStatus(CBORObject a) =>
            new global::Model.CourseSelectionStatus(CborToGuidPairConverter.Instance.Invoke(a[0]), Core.δToList(CborToGuidPairConverter.Instance, a[1]));
    }
}
