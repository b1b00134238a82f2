/*
 * Models document content as a tagged union: each DocumentElement carries an integer Tag, and
 * every case here except Empty is a nested subclass whose constructor fixes that tag (1 to 27) and
 * keeps its payload in read-only fields behind getters. The case constructors are internal, so
 * code outside the assembly gets elements from the static New… factories or the shared Empty
 * instance. Structural hashing switches on Tag, casts to the matching subclass and folds each
 * field into a running integer, recursing into child elements with the same comparer. TestItems
 * and QuestionsRequiringCompletion walk the same container cases (Seq, List, SizedColumns,
 * TheoryExample, ѪExample) to gather the question items of a document and to count those that must
 * be completed before continuing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using EduTypes;
using AnswerEvaluation;
using TableTypes = Table;

namespace Document
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    public partial class DocumentElement : IEquatable<DocumentElement>, IStructuralEquatable
    {
        /// <summary>
        /// Case with tag 1 holding one double; like the other cases it is immutable once built,
        /// since its field is readonly and exposed only through a getter.
        /// </summary>
        [Serializable]
        public class VerticalSpacing : DocumentElement
        {
            internal readonly double item;

            internal VerticalSpacing(double item)
                : base(1)
            {
                this.item = item;
            }

            public double Item => item;
        }
        /// <summary>
        /// Case with tag 2 holding a TeX string; a null string is allowed here and hashes as 0.
        /// </summary>
        [Serializable]
        public class TeX : DocumentElement
        {
            internal readonly string _tex;

            internal TeX(string _tex)
                : base(2)
            {
                this._tex = _tex;
            }

            public string tex => _tex;
        }
        /// <summary>
        /// Case with tag 3 wrapping an EduTypes.FormulaTerm, which is hashed by calling its own
        /// GetHashCode(comp), so a null term makes hashing throw NullReferenceException.
        /// </summary>
        [Serializable]
        public class FT : DocumentElement
        {
            internal readonly EduTypes.FormulaTerm item;

            internal FT(EduTypes.FormulaTerm item)
                : base(3)
            {
                this.item = item;
            }

            public EduTypes.FormulaTerm Item => item;
        }
        /// <summary>
        /// Case with tag 4: quoted text plus an optional reference; an F# None option is
        /// represented as null, so a null _reference means no reference.
        /// </summary>
        [Serializable]
        public class Quote : DocumentElement
        {
            internal readonly string _quote;
            internal readonly FSharpOption<string> _reference;

            internal Quote(string _quote, FSharpOption<string> _reference)
                : base(4)
            {
                this._quote = _quote;
                this._reference = _reference;
            }

            public string quote => _quote;

            public FSharpOption<string> reference => _reference;
        }
        /// <summary>
        /// Case with tag 5 holding a TeX string; it has the same shape and hashing as TeX, Warning
        /// and Tip, and only the tag keeps their hashes apart.
        /// </summary>
        [Serializable]
        public class Insight : DocumentElement
        {
            internal readonly string _tex;

            internal Insight(string _tex)
                : base(5)
            {
                this._tex = _tex;
            }

            public string tex => _tex;
        }
        /// <summary>
        /// Case with tag 6: TeX text with an optional title, laid out and hashed exactly like
        /// ѪResult.
        /// </summary>
        [Serializable]
        public class ѪDefinition : DocumentElement
        {
            internal readonly string _tex;
            internal readonly FSharpOption<string> _title;

            internal ѪDefinition(string _tex, FSharpOption<string> _title)
                : base(6)
            {
                this._tex = _tex;
                this._title = _title;
            }

            public string tex => _tex;

            public FSharpOption<string> title => _title;
        }
        /// <summary>
        /// Case with tag 7: TeX text with a text colour and a background colour; both
        /// System.Drawing.Color values are hashed through the comparer before the string.
        /// </summary>
        [Serializable]
        public class ColoredTexBox : DocumentElement
        {
            internal readonly string _tex;
            internal readonly System.Drawing.Color _texColour;
            internal readonly System.Drawing.Color _backgroundColor;

            internal ColoredTexBox(string _tex, System.Drawing.Color _texColour, System.Drawing.Color _backgroundColor)
                : base(7)
            {
                this._tex = _tex;
                this._texColour = _texColour;
                this._backgroundColor = _backgroundColor;
            }

            public string tex => _tex;

            public System.Drawing.Color texColour => _texColour;

            public System.Drawing.Color backgroundColor => _backgroundColor;
        }
        /// <summary>
        /// Case with tag 8: TeX text with an optional title, shaped like ѪDefinition.
        /// </summary>
        [Serializable]
        public class ѪResult : DocumentElement
        {
            internal readonly string _tex;
            internal readonly FSharpOption<string> _title;

            internal ѪResult(string _tex, FSharpOption<string> _title)
                : base(8)
            {
                this._tex = _tex;
                this._title = _title;
            }

            public string tex => _tex;

            public FSharpOption<string> title => _title;
        }
        /// <summary>
        /// Case with tag 9 wrapping another element with an optional title; TestItems and
        /// QuestionsRequiringCompletion fall to their default branch here, so questions nested
        /// inside it are neither collected nor counted.
        /// </summary>
        [Serializable]
        public class ѪMethod : DocumentElement
        {
            internal readonly DocumentElement _de;
            internal readonly FSharpOption<string> _title;

            internal ѪMethod(DocumentElement _de, FSharpOption<string> _title)
                : base(9)
            {
                this._de = _de;
                this._title = _title;
            }

            public DocumentElement de => _de;

            public FSharpOption<string> title => _title;
        }
        /// <summary>
        /// Case with tag 10 holding a TeX string.
        /// </summary>
        [Serializable]
        public class Warning : DocumentElement
        {
            internal readonly string _tex;

            internal Warning(string _tex)
                : base(10)
            {
                this._tex = _tex;
            }

            public string tex => _tex;
        }
        /// <summary>
        /// Case with tag 11 holding a TeX string.
        /// </summary>
        [Serializable]
        public class Tip : DocumentElement
        {
            internal readonly string _tex;

            internal Tip(string _tex)
                : base(11)
            {
                this._tex = _tex;
            }

            public string tex => _tex;
        }
        /// <summary>
        /// Case with tag 12 wrapping another element plus an initShown flag; as with ѪMethod, the
        /// two walkers do not look inside it.
        /// </summary>
        [Serializable]
        public class ѪProofDE : DocumentElement
        {
            internal readonly DocumentElement item1;
            internal readonly bool _initShown;

            internal ѪProofDE(DocumentElement item1, bool _initShown)
                : base(12)
            {
                this.item1 = item1;
                this._initShown = _initShown;
            }

            public DocumentElement Item1 => item1;

            public bool initShown => _initShown;
        }
        /// <summary>
        /// Case with tag 13 wrapping a TableTypes.Table, hashed through the generic comparer.
        /// </summary>
        [Serializable]
        public class Table : DocumentElement
        {
            internal readonly TableTypes.Table item;

            internal Table(TableTypes.Table item)
                : base(13)
            {
                this.item = item;
            }

            public TableTypes.Table Item => item;
        }
        /// <summary>
        /// Case with tag 14 wrapping a GraphTypes.Graph.
        /// </summary>
        [Serializable]
        public class Graph : DocumentElement
        {
            internal readonly GraphTypes.Graph item;

            internal Graph(GraphTypes.Graph item)
                : base(14)
            {
                this.item = item;
            }

            public GraphTypes.Graph Item => item;
        }
        /// <summary>
        /// Case with tag 15 wrapping an EduTypes.Link, hashed via its own GetHashCode(comp), so the
        /// link must not be null when hashed.
        /// </summary>
        [Serializable]
        public class ContentLink : DocumentElement
        {
            internal readonly EduTypes.Link item;

            internal ContentLink(EduTypes.Link item)
                : base(15)
            {
                this.item = item;
            }

            public EduTypes.Link Item => item;
        }
        /// <summary>
        /// Case with tag 16: an image plus an optional maximum width, where null means no width was
        /// given.
        /// </summary>
        [Serializable]
        public class Image : DocumentElement
        {
            internal readonly GraphTypes.Image item1;
            internal readonly FSharpOption<double> _maxWidth;

            internal Image(GraphTypes.Image item1, FSharpOption<double> _maxWidth)
                : base(16)
            {
                this.item1 = item1;
                this._maxWidth = _maxWidth;
            }

            public GraphTypes.Image Item1 => item1;

            public FSharpOption<double> maxWidth => _maxWidth;
        }
        /// <summary>
        /// Case with tag 17 wrapping a GraphTypes.GPanel.
        /// </summary>
        [Serializable]
        public class GPanel : DocumentElement
        {
            internal readonly GraphTypes.GPanel item;

            internal GPanel(GraphTypes.GPanel item)
                : base(17)
            {
                this.item = item;
            }

            public GraphTypes.GPanel Item => item;
        }
        /// <summary>
        /// Case with tag 18 holding a question inline; TestItems pairs it with completeToContinue,
        /// and QuestionsRequiringCompletion counts it as 1 when that flag is true.
        /// </summary>
        [Serializable]
        public class Question : DocumentElement
        {
            internal readonly Questions.Question item1;
            internal readonly bool _completeToContinue;

            internal Question(Questions.Question item1, bool _completeToContinue)
                : base(18)
            {
                this.item1 = item1;
                this._completeToContinue = _completeToContinue;
            }

            public Questions.Question Item1 => item1;

            public bool completeToContinue => _completeToContinue;
        }
        /// <summary>
        /// Case with tag 19 naming a question only by integer code; TestItems turns it into a test
        /// item only when a lookup is supplied and finds a Q item for that code.
        /// </summary>
        [Serializable]
        public class QuestionByCodeInternal : DocumentElement
        {
            internal readonly int _code;
            internal readonly bool _completeToContinue;

            internal QuestionByCodeInternal(int _code, bool _completeToContinue)
                : base(19)
            {
                this._code = _code;
                this._completeToContinue = _completeToContinue;
            }

            public int code => _code;

            public bool completeToContinue => _completeToContinue;
        }
        /// <summary>
        /// Case with tag 20 holding a Questions.RandomQuestionList inline, handled by the walkers
        /// like Question but wrapped with TestItem.NewRQL.
        /// </summary>
        [Serializable]
        public class RQL : DocumentElement
        {
            internal readonly Questions.RandomQuestionList item1;
            internal readonly bool _completeToContinue;

            internal RQL(Questions.RandomQuestionList item1, bool _completeToContinue)
                : base(20)
            {
                this.item1 = item1;
                this._completeToContinue = _completeToContinue;
            }

            public Questions.RandomQuestionList Item1 => item1;

            public bool completeToContinue => _completeToContinue;
        }
        /// <summary>
        /// Case with tag 21 naming a random question list by integer code, resolved in TestItems
        /// with TestItemType.RQL the same way as QuestionByCodeInternal.
        /// </summary>
        [Serializable]
        public class RQLByCodeInternal : DocumentElement
        {
            internal readonly int _code;
            internal readonly bool _completeToContinue;

            internal RQLByCodeInternal(int _code, bool _completeToContinue)
                : base(21)
            {
                this._code = _code;
                this._completeToContinue = _completeToContinue;
            }

            public int code => _code;

            public bool completeToContinue => _completeToContinue;
        }
        /// <summary>
        /// Case with tag 22 wrapping one element with a plural flag; it is the only single-child
        /// wrapper that both walkers look through, and plural affects only the hash.
        /// </summary>
        [Serializable]
        public class ѪExample : DocumentElement
        {
            internal readonly DocumentElement item1;
            internal readonly bool _plural;

            internal ѪExample(DocumentElement item1, bool _plural)
                : base(22)
            {
                this.item1 = item1;
                this._plural = _plural;
            }

            public DocumentElement Item1 => item1;

            public bool plural => _plural;
        }
        /// <summary>
        /// Case with tag 23: an ordered list of child elements; walkers return children's results
        /// in list order, and an empty list yields no items and a count of 0.
        /// </summary>
        [Serializable]
        public class Seq : DocumentElement
        {
            internal readonly FSharpList<DocumentElement> item;

            internal Seq(FSharpList<DocumentElement> item)
                : base(23)
            {
                this.item = item;
            }

            public FSharpList<DocumentElement> Item => item;
        }
        /// <summary>
        /// Case with tag 24: children each paired with a ColumnWidth; the walkers ignore the widths
        /// and visit only the elements.
        /// </summary>
        [Serializable]
        public class SizedColumns : DocumentElement
        {
            internal readonly FSharpList<Tuple<ColumnWidth, DocumentElement>> item;

            internal SizedColumns(FSharpList<Tuple<ColumnWidth, DocumentElement>> item)
                : base(24)
            {
                this.item = item;
            }

            public FSharpList<Tuple<ColumnWidth, DocumentElement>> Item => item;
        }
        /// <summary>
        /// Case with tag 25: a ListType plus child elements; ListType is hashed by its integer
        /// value and the children are walked like Seq.
        /// </summary>
        [Serializable]
        public class List : DocumentElement
        {
            internal readonly ListType item1;
            internal readonly FSharpList<DocumentElement> item2;

            internal List(ListType item1, FSharpList<DocumentElement> item2)
                : base(25)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            public ListType Item1 => item1;

            public FSharpList<DocumentElement> Item2 => item2;
        }
        /// <summary>
        /// Case with tag 26: a list of element pairs, each pair handed to helper functions as a
        /// unit by both walkers.
        /// </summary>
        [Serializable]
        public class TheoryExample : DocumentElement
        {
            internal readonly FSharpList<Tuple<DocumentElement, DocumentElement>> item;

            internal TheoryExample(FSharpList<Tuple<DocumentElement, DocumentElement>> item)
                : base(26)
            {
                this.item = item;
            }

            public FSharpList<Tuple<DocumentElement, DocumentElement>> Item => item;
        }
        /// <summary>
        /// Case with tag 27 wrapping one element; it is not searched by TestItems or
        /// QuestionsRequiringCompletion.
        /// </summary>
        [Serializable]
        public class Reveal : DocumentElement
        {
            internal readonly DocumentElement item;

            internal Reveal(DocumentElement item)
                : base(27)
            {
                this.item = item;
            }

            public DocumentElement Item => item;
        }

        /// <summary>
        /// Set once at construction; 0 is Empty and 1 to 27 are the nested cases, and the switches
        /// below cast on these numbers, so renumbering a case breaks hashing and walking or raises
        /// InvalidCastException.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// Initialize the cases of this object    
        [DebuggerNonUserCode()]
        internal DocumentElement(int _tag)
        {
            this._tag = _tag;
        }
        /// The tag for the union case
        [DebuggerNonUserCode()]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag => _tag;

        /// <summary>
        /// Empty has no payload, so one instance, built by the static constructor, serves every
        /// request for it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DocumentElement _unique_Empty;

        /// <summary>
        /// Returns the same object on each call, so all Empty values share one reference.
        /// </summary>
        [DebuggerNonUserCode()]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DocumentElement Empty => _unique_Empty;

        /// <summary>
        /// Each New… factory returns its case typed as the base DocumentElement, so callers reach
        /// the payload by checking Tag or casting to the nested class.
        /// </summary>
        public static DocumentElement NewVerticalSpacing(double item)
            => new VerticalSpacing(item);

        public static DocumentElement NewTeX(string _tex)
            => new TeX(_tex);

        public static DocumentElement NewFT(EduTypes.FormulaTerm item)
            => new FT(item);

        public static DocumentElement NewQuote(string _quote, FSharpOption<string> _reference)
            => new Quote(_quote, _reference);

        public static DocumentElement NewInsight(string _tex)
            => new Insight(_tex);

        /// <summary>
        /// EditorBrowsable Never only hides this factory from editor completion lists; it stays
        /// public and callable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static DocumentElement NewѪDefinition(string _tex, FSharpOption<string> _title)
            => new ѪDefinition(_tex, _title);

        public static DocumentElement NewColoredTexBox(string _tex, System.Drawing.Color _texColour, System.Drawing.Color _backgroundColor)
            => new ColoredTexBox(_tex, _texColour, _backgroundColor);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static DocumentElement NewѪResult(string _tex, FSharpOption<string> _title)
            => new ѪResult(_tex, _title);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static DocumentElement NewѪMethod(DocumentElement _de, FSharpOption<string> _title)
            => new ѪMethod(_de, _title);

        public static DocumentElement NewWarning(string _tex)
            => new Warning(_tex);

        public static DocumentElement NewTip(string _tex)
            => new Tip(_tex);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static DocumentElement NewѪProofDE(DocumentElement item1, bool _initShown)
            => new ѪProofDE(item1, _initShown);

        public static DocumentElement NewTable(TableTypes.Table item)
            => new Table(item);

        public static DocumentElement NewGraph(GraphTypes.Graph item)
            => new Graph(item);

        public static DocumentElement NewContentLink(EduTypes.Link item)
            => new ContentLink(item);

        public static DocumentElement NewImage(GraphTypes.Image item1, FSharpOption<double> _maxWidth)
            => new Image(item1, _maxWidth);

        public static DocumentElement NewGPanel(GraphTypes.GPanel item)
            => new GPanel(item);

        public static DocumentElement NewQuestion(Questions.Question item1, bool _completeToContinue)
            => new Question(item1, _completeToContinue);

        /// <summary>
        /// The code is stored unchecked here; whether it names a real question is only found out
        /// when TestItems runs a lookup.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static DocumentElement NewQuestionByCodeInternal(int _code, bool _completeToContinue)
            => new QuestionByCodeInternal(_code, _completeToContinue);

        public static DocumentElement NewRQL(Questions.RandomQuestionList item1, bool _completeToContinue)
            => new RQL(item1, _completeToContinue);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static DocumentElement NewRQLByCodeInternal(int _code, bool _completeToContinue)
            => new RQLByCodeInternal(_code, _completeToContinue);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static DocumentElement NewѪExample(DocumentElement item1, bool _plural)
            => new ѪExample(item1, _plural);

        /// <summary>
        /// An empty list is accepted; both walkers then yield an empty result and a count of 0.
        /// </summary>
        public static DocumentElement NewSeq(FSharpList<DocumentElement> item)
            => new Seq(item);

        /// <summary>
        /// Widths are carried for layout; neither hashing nor the walkers interpret them beyond
        /// hashing the tuples.
        /// </summary>
        public static DocumentElement NewSizedColumns(FSharpList<Tuple<ColumnWidth, DocumentElement>> item)
            => new SizedColumns(item);

        public static DocumentElement NewList(ListType item1, FSharpList<DocumentElement> item2)
            => new List(item1, item2);

        /// <summary>
        /// Each tuple holds two elements that are searched and counted together as a pair.
        /// </summary>
        public static DocumentElement NewTheoryExample(FSharpList<Tuple<DocumentElement, DocumentElement>> item)
            => new TheoryExample(item);

        public static DocumentElement NewReveal(DocumentElement item)
            => new Reveal(item);

        /// <summary>
        /// FSUtils.ToStr.anyToString prints nested cases in full, including nonpublic members.
        /// </summary>
        public override string ToString()
            => FSUtils.ToStr.anyToString(this);

        /// <summary>
        /// Implements IStructuralEquatable hashing: it seeds num with the tag, then for each field
        /// computes num = -1640531527 + (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2)), passing
        /// comp down to nested elements and lists so the same comparer governs the whole tree. For
        /// example, a VerticalSpacing whose double hashes to h gives (1 &lt;&lt; 6) + (1 &gt;&gt;
        /// 2) = 64, so the result is h - 1640531463.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // Each branch casts this to the subclass matching its tag; the cast is valid only
                // while the tag numbers given to base(...) in the nested constructors match these
                // case labels.
                switch (Tag)
                {
                    // Empty carries no fields, so it leaves the switch and returns its tag, 0.
                    case 0:
                        break;
                    case 1:
                        num = 1;
                        // The seed is reset to the tag just before mixing, so equal payloads in
                        // different cases still hash differently.
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, ((VerticalSpacing)this).item) + ((num << 6) + (num >> 2)));
                        return num;
                    case 2:
                        {
                            num = 2;
                            int num2 = -1640531527;
                            string text = ((TeX)this)._tex;
                            int num3;
                            // A null string contributes 0 instead of throwing; for a TeX with null
                            // text the result is -1640531527 + 0 + (2 << 6) = -1640531399.
                            if (text != null)
                            {
                                // Strings use their own GetHashCode, so the comp argument has no
                                // effect on string fields.
                                num3 = text.GetHashCode();
                            }
                            else
                            {
                                num3 = 0;
                            }
                            num = num2 + (num3 + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 3:
                        num = 3;
                        num = -1640531527 + (((FT)this).item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    case 4:
                        {
                            Quote quote = (Quote)this;
                            num = 4;
                            // Fields are mixed from last declared to first, here _reference before
                            // _quote; since each step shifts the running value, swapping the order
                            // changes every hash for this case.
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote._reference) + ((num << 6) + (num >> 2)));
                            int num5 = -1640531527;
                            string text2 = quote._quote;
                            int num6;
                            if (text2 != null)
                            {
                                num6 = text2.GetHashCode();
                            }
                            else
                            {
                                num6 = 0;
                            }
                            num = num5 + (num6 + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 5:
                        {
                            num = 5;
                            int num7 = -1640531527;
                            string text3 = ((Insight)this)._tex;
                            int num8;
                            if (text3 != null)
                            {
                                num8 = text3.GetHashCode();
                            }
                            else
                            {
                                num8 = 0;
                            }
                            num = num7 + (num8 + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 6:
                        {
                            ѪDefinition quote = (ѪDefinition)this;
                            num = 6;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote._title) + ((num << 6) + (num >> 2)));
                            int num2 = -1640531527;
                            string text = quote._tex;
                            int num3;
                            if (text != null)
                            {
                                num3 = text.GetHashCode();
                            }
                            else
                            {
                                num3 = 0;
                            }
                            num = num2 + (num3 + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 7:
                        {
                            ColoredTexBox quote = (ColoredTexBox)this;
                            num = 7;
                            // The background colour is mixed first, then the text colour, then the
                            // string, matching the reverse-declaration order of the other cases.
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote._backgroundColor) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote._texColour) + ((num << 6) + (num >> 2)));
                            int num9 = -1640531527;
                            string text4 = quote._tex;
                            int num10;
                            if (text4 != null)
                            {
                                num10 = text4.GetHashCode();
                            }
                            else
                            {
                                num10 = 0;
                            }
                            num = num9 + (num10 + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 8:
                        {
                            ѪResult quote = (ѪResult)this;
                            num = 8;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote._title) + ((num << 6) + (num >> 2)));
                            int num2 = -1640531527;
                            string text = quote._tex;
                            int num3;
                            if (text != null)
                            {
                                num3 = text.GetHashCode();
                            }
                            else
                            {
                                num3 = 0;
                            }
                            num = num2 + (num3 + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 9:
                        {
                            ѪMethod quote = (ѪMethod)this;
                            num = 9;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote._title) + ((num << 6) + (num >> 2)));
                            // The nested element is hashed recursively with the same comparer, and
                            // a null _de throws NullReferenceException here.
                            num = -1640531527 + (quote._de.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 10:
                        {
                            Warning quote = (Warning)this;
                            num = 10;
                            int num2 = -1640531527;
                            string text = quote._tex;
                            int num3;
                            if (text != null)
                            {
                                num3 = text.GetHashCode();
                            }
                            else
                            {
                                num3 = 0;
                            }
                            num = num2 + (num3 + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 11:
                        {
                            Tip quote = (Tip)this;
                            num = 11;
                            int num2 = -1640531527;
                            string text = quote._tex;
                            int num3;
                            if (text != null)
                            {
                                num3 = text.GetHashCode();
                            }
                            else
                            {
                                num3 = 0;
                            }
                            num = num2 + (num3 + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 12:
                        {
                            ѪProofDE quote = (ѪProofDE)this;
                            num = 12;
                            // The flag contributes 1 or 0 before the nested element is mixed in.
                            num = -1640531527 + ((quote._initShown ? 1 : 0) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (quote.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 13:
                        {
                            Table quote = (Table)this;
                            num = 13;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote.item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 14:
                        {
                            Graph quote = (Graph)this;
                            num = 14;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote.item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 15:
                        num = 15;
                        num = -1640531527 + (((ContentLink)this).item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    case 16:
                        {
                            Image quote = (Image)this;
                            num = 16;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote._maxWidth) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (quote.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 17:
                        {
                            GPanel quote = (GPanel)this;
                            num = 17;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote.item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 18:
                        {
                            Question quote = (Question)this;
                            num = 18;
                            num = -1640531527 + ((quote._completeToContinue ? 1 : 0) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote.item1) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 19:
                        {
                            QuestionByCodeInternal quote = (QuestionByCodeInternal)this;
                            num = 19;
                            num = -1640531527 + ((quote._completeToContinue ? 1 : 0) + ((num << 6) + (num >> 2)));
                            // The code contributes its integer value directly, with no separate
                            // hashing step.
                            num = -1640531527 + (quote._code + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 20:
                        {
                            RQL quote = (RQL)this;
                            num = 20;
                            num = -1640531527 + ((quote._completeToContinue ? 1 : 0) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, quote.item1) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 21:
                        {
                            RQLByCodeInternal quote = (RQLByCodeInternal)this;
                            num = 21;
                            num = -1640531527 + ((quote._completeToContinue ? 1 : 0) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (quote._code + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 22:
                        {
                            ѪExample quote = (ѪExample)this;
                            num = 22;
                            num = -1640531527 + ((quote._plural ? 1 : 0) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (quote.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 23:
                        {
                            Seq quote = (Seq)this;
                            num = 23;
                            // The F# list hashes its elements with comp, so every child in the
                            // sequence affects the result.
                            num = -1640531527 + (quote.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 24:
                        {
                            SizedColumns quote = (SizedColumns)this;
                            num = 24;
                            num = -1640531527 + (quote.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 25:
                        num = 25;
                        num = -1640531527 + (((List)this).item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        // Here the children are mixed before the ListType, again last field first,
                        // and the enum-like ListType counts by its integer value.
                        num = -1640531527 + ((int)((List)this).item1 + ((num << 6) + (num >> 2)));
                        return num;
                    case 26:
                        {
                            num = 26;
                            num = -1640531527 + (((TheoryExample)this).item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 27:
                        num = 27;
                        num = -1640531527 + (((Reveal)this).item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                }
                // Reached only for Empty or a tag outside 1 to 27, in which case the tag itself is
                // the hash.
                return _tag;
            }
            return 0;
        }
        /// <summary>
        /// Sealed so that no case overrides it; plain hashing always goes through the structural
        /// overload with F#'s generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode()
            => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Collects, in document order, each question item reachable through the container cases,
        /// paired with its completeToContinue flag. lookup resolves by-code entries (tags 19 and
        /// 21); when it is None, those entries are dropped without a log, and when it finds
        /// nothing, they are dropped and logged. Leaf cases and the wrappers ѪMethod, ѪProofDE and
        /// Reveal give an empty list, and a null de throws on reading Tag.
        /// </summary>
        internal static FSharpList<Tuple<Questions.TestItem, bool>> TestItems(FSharpOption<FSharpFunc<TestItemByCode, FSharpValueOption<Questions.TestItem>>> lookup, DocumentElement de)
        {
            // Built once up front and shared by the Seq and List branches, which map every child
            // through it and concatenate the results.
            FSharpFunc<DocumentElement, FSharpList<Tuple<Questions.TestItem, bool>>> filterMap = new DocumentFunctions.ElementTestItemsFunction(lookup);
            // The loop lets ѪExample unwrap to its child without a recursive call; every other
            // branch returns.
            while (true)
            {
                switch (de.Tag)
                {
                    default:
                        return FSharpList<Tuple<Questions.TestItem, bool>>.Empty;
                    case 18:
                        {
                            Question question = (Question)de;
                            Questions.Question item = question.item1;
                            // An inline question gives a one-element list, keeping its own
                            // completeToContinue flag.
                            return FSharpList<Tuple<Questions.TestItem, bool>>.Cons(new Tuple<Questions.TestItem, bool>(Questions.TestItem.NewQ(item), question._completeToContinue), FSharpList<Tuple<Questions.TestItem, bool>>.Empty);
                        }
                    case 19:
                        {
                            QuestionByCodeInternal questionByCode = (QuestionByCodeInternal)de;
                            bool completeToContinue = questionByCode._completeToContinue;
                            int code = questionByCode._code;
                            // An F# None option is null, so with no lookup a by-code question
                            // contributes nothing.
                            if (lookup == null)
                            {
                                return FSharpList<Tuple<Questions.TestItem, bool>>.Empty;
                            }

                            FSharpFunc<TestItemByCode, FSharpValueOption<Questions.TestItem>> lookupFunction = lookup.Value;
                            // The lookup key pairs the item kind with the stored code, so a Q code
                            // is never matched against RQL items.
                            FSharpValueOption<Questions.TestItem> found = lookupFunction.Invoke(new TestItemByCode(TestItemType.Q, code));
                            // Tag 0 on an FSharpValueOption is ValueNone; the code is appended to
                            // the message with no separator, so code 42 logs "...DE.TestItems42".
                            if (found.Tag == 0)
                            {
                                Log.Error("Missing TestItem.Q in DE.TestItems" + code);
                                return FSharpList<Tuple<Questions.TestItem, bool>>.Empty;
                            }
                            Questions.TestItem testItem = found.Item;
                            // The found item is paired with the flag stored on this element, not
                            // anything carried by the looked-up item.
                            return FSharpList<Tuple<Questions.TestItem, bool>>.Cons(new Tuple<Questions.TestItem, bool>(testItem, completeToContinue), FSharpList<Tuple<Questions.TestItem, bool>>.Empty);
                        }
                    case 20:
                        {
                            RQL randomList = (RQL)de;
                            Questions.RandomQuestionList item = randomList.item1;
                            return FSharpList<Tuple<Questions.TestItem, bool>>.Cons(new Tuple<Questions.TestItem, bool>(Questions.TestItem.NewRQL(item), randomList._completeToContinue), FSharpList<Tuple<Questions.TestItem, bool>>.Empty);
                        }
                    case 21:
                        {
                            RQLByCodeInternal randomListByCode = (RQLByCodeInternal)de;
                            bool completeToContinue = randomListByCode._completeToContinue;
                            int code = randomListByCode._code;
                            // As with questions, a missing lookup silently yields nothing for an
                            // RQL code.
                            if (lookup == null)
                            {
                                return FSharpList<Tuple<Questions.TestItem, bool>>.Empty;
                            }

                            FSharpFunc<TestItemByCode, FSharpValueOption<Questions.TestItem>> lookupFunction = lookup.Value;
                            FSharpValueOption<Questions.TestItem> found = lookupFunction.Invoke(new TestItemByCode(TestItemType.RQL, code));
                            // A random list code with no match is logged and skipped, as for
                            // missing questions.
                            if (found.Tag == 0)
                            {
                                Log.Error("Missing TestItem.RQL in DE.TestItems" + code);
                                return FSharpList<Tuple<Questions.TestItem, bool>>.Empty;
                            }
                            Questions.TestItem testItem = found.Item;
                            return FSharpList<Tuple<Questions.TestItem, bool>>.Cons(new Tuple<Questions.TestItem, bool>(testItem, completeToContinue), FSharpList<Tuple<Questions.TestItem, bool>>.Empty);
                        }
                    case 22:
                        // Only the wrapped child is searched; the plural flag plays no part in
                        // which items are found.
                        de = ((ѪExample)de).item1;
                        continue;
                    case 23:
                        // ListModule.Collect maps each child to a list and concatenates them,
                        // keeping sibling order.
                        return ListModule.Collect<DocumentElement, Tuple<Questions.TestItem, bool>>(filterMap, ((Seq)de).item);
                    case 25:
                        return ListModule.Collect<DocumentElement, Tuple<Questions.TestItem, bool>>(filterMap, ((List)de).item2);
                    case 24:
                        {
                            SizedColumns scs = (SizedColumns)de;
                            // The column helper gets the same lookup and receives each
                            // width–element tuple whole.
                            return ListModule.Collect<Tuple<ColumnWidth, DocumentElement>, Tuple<Questions.TestItem, bool>>(new DocumentFunctions.ColumnElementTestItemsFunction(lookup), scs.item);
                        }
                    case 26:
                        {
                            TheoryExample xs = (TheoryExample)de;
                            // Each pair of elements is passed to the pair helper, which also
                            // receives the lookup.
                            return ListModule.Collect<Tuple<DocumentElement, DocumentElement>, Tuple<Questions.TestItem, bool>>(new DocumentFunctions.ElementPairTestItemsFunction(lookup), xs.item);
                        }
                }
            }
        }

        /// <summary>
        /// Counts the question and random-list entries flagged completeToContinue, recursing
        /// through the same containers as TestItems. Unlike TestItems it needs no lookup, so
        /// by-code entries count even when they could not be resolved, and the count can exceed the
        /// number of flagged pairs TestItems returns. Leaves and the wrappers ѪMethod, ѪProofDE and
        /// Reveal count 0.
        /// </summary>
        public static int QuestionsRequiringCompletion(DocumentElement de)
        {
            while (true)
            {
                switch (de.Tag)
                {
                    default:
                        return 0;
                    case 18:
                        // Each question-like case counts 1 only when its completeToContinue flag
                        // is set, otherwise 0.
                        return ((Question)de)._completeToContinue ? 1 : 0;
                    case 19:
                        // Counted from the stored flag alone; the code is never looked up here.
                        return ((QuestionByCodeInternal)de)._completeToContinue ? 1 : 0;
                    case 20:
                        return ((RQL)de)._completeToContinue ? 1 : 0;
                    case 21:
                        return ((RQLByCodeInternal)de)._completeToContinue ? 1 : 0;
                    case 22:
                        // Unwraps ѪExample in the loop rather than recursing.
                        de = ((ѪExample)de).item1;
                        continue;
                    case 23:
                    case 25:
                        {
                            // Seq and List share one branch, choosing the child list by tag; a
                            // List with three flagged questions and one unflagged gives 3.
                            FSharpList<DocumentElement> items = de.Tag == 23 ? ((Seq)de).item : ((List)de).item2;
                            int num = 0;
                            foreach (DocumentElement element in items)
                            {
                                // checked makes an int overflow throw OverflowException instead of
                                // wrapping to a negative count.
                                num = checked(num + QuestionsRequiringCompletion(element));
                            }
                            return num;
                        }
                    case 24:
                        {
                            int num = 0;
                            foreach (Tuple<ColumnWidth, DocumentElement> column in ((SizedColumns)de).item)
                            {
                                // Only the element half of each column tuple is counted.
                                num = checked(num + QuestionsRequiringCompletion(column.Item2));
                            }
                            return num;
                        }
                    case 26:
                        {
                            int num = 0;
                            foreach (Tuple<DocumentElement, DocumentElement> pair in ((TheoryExample)de).item)
                            {
                                // Each pair's two elements are passed to the helper together, and
                                // its result is added under the same overflow check.
                                num = checked(num + DocumentFunctions.SumQuestionsRequiringCompletion(pair.Item1, pair.Item2));
                            }
                            return num;
                        }
                }
            }
        }
        /// <summary>
        /// Anything that is not a DocumentElement, including null, is unequal; otherwise the
        /// comparison goes to the typed Equals overload.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            DocumentElement element = obj as DocumentElement;
            if (element != null)
            {
                return Equals(element);
            }
            return false;
        }

        /// <summary>
        /// Runs before any member is used, so Empty is set before any caller can read it.
        /// </summary>
        static DocumentElement()
        {
            _unique_Empty = new DocumentElement(0);
        }
    }
}
