/*
 * Models a closed choice among six kinds of content: test, document, graph panel, question, random
 * question list and folder, each a nested subclass holding one item. The integer tag each case
 * constructor fixes, 0 through 5, drives every switch: ToString builds a short label,
 * ToSearchResult converts the item to the matching search-result case, and Equals compares items
 * only after the tags match. Instances come from the static New methods, since the case
 * constructors are internal to the assembly. Hashing and comparer-based equality are delegated to
 * ContentOperations.
 */
using AnswerEvaluation;
using Microsoft.FSharp.Core;
using Questions;
using System;
using System.Collections;
using System.Diagnostics;

namespace EduTypes
{

    [Serializable]
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class Content : IEquatable<Content>, IStructuralEquatable
    {
        // cases
        [Serializable]
        public class T : Content
        {
            /// <summary>
            /// Payload of the test case; read-only after construction, like the item of every case.
            /// </summary>
            internal readonly Test item;

            /// <summary>
            /// Passes tag 0 to the base; ToString, ToSearchResult and Equals cast to T whenever
            /// they see this tag, so the number and the subclass must stay paired.
            /// </summary>
            internal T(Test item) : base(0)
            {
                this.item = item;
            }

            public Test Item => item;

        }


        [Serializable]
        public class D : Content
        {
            internal readonly Document.Document item;

            /// <summary>
            /// Tag 1 is what every switch in this class reads as a document.
            /// </summary>
            internal D(Document.Document item) : base(1)
            {
                this.item = item;
            }

            public Document.Document Item => item;

        }


        [Serializable]
        public class G : Content
        {
            internal readonly GraphTypes.GPanel item;

            /// <summary>
            /// Tag 2 marks graph panels in every switch.
            /// </summary>
            internal G(GraphTypes.GPanel item) : base(2)
            {
                this.item = item;
            }

            public GraphTypes.GPanel Item => item;

        }


        [Serializable]
        public class Q : Content
        {
            internal readonly Question item;

            /// <summary>
            /// Tag 3 marks questions; their labels read the title from the question's qData.
            /// </summary>
            internal Q(Question item) : base(3)
            {
                this.item = item;
            }

            public Question Item => item;

        }


        [Serializable]
        public class RQL : Content
        {
            internal readonly RandomQuestionList item;

            /// <summary>
            /// Tag 4 marks random question lists.
            /// </summary>
            internal RQL(RandomQuestionList item) : base(4)
            {
                this.item = item;
            }

            public RandomQuestionList Item => item;

        }


        /// <summary>
        /// A folder's contents are themselves Content values, so this case lets content nest into
        /// trees of folders.
        /// </summary>
        [Serializable]
        public class F : Content
        {
            internal readonly Folder item;

            internal F(Folder item) : base(5)
            {
                this.item = item;
            }

            public Folder Item => item;

        }


        // funcs
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Content NewT(Test item)
        {
            return new Content.T(item);
        }

        /// <summary>
        /// Each New method stores the item as given, with no null check; a null item surfaces only
        /// when ToString or ToSearchResult reads its fields.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Content NewD(Document.Document item)
        {
            return new Content.D(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static Content NewG(GraphTypes.GPanel item)
        {
            return new Content.G(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static Content NewQ(Question item)
        {
            return new Content.Q(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static Content NewRQL(RandomQuestionList item)
        {
            return new Content.RQL(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static Content NewF(Folder item)
        {
            return new Content.F(item);
        }


        // definition
        internal readonly int _tag;

        /// <summary>
        /// Called only by the nested case classes, each with its own fixed tag; the readonly field
        /// keeps the tag fixed afterwards.
        /// </summary>
        [DebuggerNonUserCode]
        internal Content(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Hidden from the debugger view; this is the value every switch below reads to choose a
        /// case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag => _tag;

        /// <summary>
        /// Delegates to ContentOperations.ComputeHashCode with the supplied comparer; the
        /// parameterless GetHashCode routes here with F#'s generic equality comparer.
        /// </summary>
        public new int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
            {
                return 0;
            }
            else
            {
                return ContentOperations.ComputeHashCode(comp, this, null);
            }
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Unlike Equals(Content), this overload hands the comparison to
        /// ContentOperations.ContentEquals with the supplied comparer; any obj that is not a
        /// Content, null included, gives false.
        /// </summary>
        public new bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
            {
                return obj == null;
            }
            else
            {
                Content obj2 = obj as Content;
                if (obj2 != null)
                {
                    return ContentOperations.ContentEquals(this, obj2, comp, null);
                }
                else
                {
                    return false;
                }
            }
        }

        public override string ToString()
        {
            // Tag 5 falls to the default branch. Any tag outside 0 to 4 is treated as a folder,
            // and the cast throws if the instance is not an F.
            switch (Tag)
            {
                // Each case casts to its subclass and reads the item's fields directly, giving
                // labels such as "Q 42 Title" from the format "Q {code} {title}".
                case 0:
                    {
                        T testCase = (T)this;
                        Test test = testCase.item;
                        return $"Test {test.guid} {test.title}";
                    }

                case 1:
                    {
                        D documentCase = (D)this;
                        Document.Document document = documentCase.item;
                        // Labels a document with its code and the title of its root section.
                        return $"Doc {document.code} {document.section.title}";
                    }

                case 2:
                    {
                        G panelCase = (G)this;
                        GraphTypes.GPanel gpanel = panelCase.item;
                        return $"GP {gpanel.code} {gpanel.title}";
                    }

                case 3:
                    {
                        Q questionCase = (Q)this;
                        Question question = questionCase.item;
                        return $"Q {question.code} {question.qData.title}";
                    }

                case 4:
                    {
                        RQL listCase = (RQL)this;
                        RandomQuestionList rql = listCase.item;
                        return $"RQL {rql.code} {rql.title}";
                    }

                default:
                    {
                        F folderCase = (F)this;
                        Folder folder = folderCase.item;
                        return $"Folder {folder.Guid} {folder.Name}";
                    }
            }
        }

        /// <summary>
        /// Builds the search-result case matching the tag: tests carry guid, title and a difficulty
        /// computed by avgDifficulty() on each call, documents and panels carry code and title, and
        /// questions, random question lists and folders reuse their own record conversions.
        /// </summary>
        public SearchResult ToSearchResult()
        {
            switch (Tag)
            {
                case 0:
                    {
                        T testCase = (T)this;
                        Questions.Test test = testCase.item;
                        return SearchResult.NewTest(new TestSearchRecord(test.guid, test.title, test.avgDifficulty()));
                    }

                case 1:
                    {
                        D documentCase = (D)this;
                        Document.Document document = documentCase.item;
                        return SearchResult.NewDocument(new DocumentRecord(document.code, document.section.title));
                    }

                case 2:
                    {
                        G panelCase = (G)this;
                        GraphTypes.GPanel gpanel = panelCase.item;
                        return SearchResult.NewGPanel(new GPanelRecord(gpanel.code, gpanel.title));
                    }

                case 3:
                    {
                        Q questionCase = (Q)this;
                        Questions.Question question = questionCase.item;
                        return SearchResult.NewQuestion(question.ToQuestionRecord);
                    }

                case 4:
                    {
                        RQL listCase = (RQL)this;
                        Questions.RandomQuestionList rql = listCase.item;
                        return SearchResult.NewRandomQuestionList(QorSampledRQL.RQLToRQLRecord(rql));
                    }

                default:
                    {
                        F folderCase = (F)this;
                        Folder folder = folderCase.item;
                        return SearchResult.NewFolder(folder.ToFolderRecord);
                    }
            }
        }


        /// <summary>
        /// True only when both tags match and the two items are equal under F#'s generic equality;
        /// a null argument or a different case gives false, e.g. a T and a Q never compare equal
        /// even if their items share a code.
        /// </summary>
        public bool Equals(Content obj)
        {
            if (this == null)
            {
                return obj == null;
            }
            else
            {
                if (obj != null)
                {
                    int i = _tag;
                    int j = obj._tag;
                    // Tags are compared first, so the cast of obj in each branch targets the same
                    // case class as this.
                    if (i == j)
                    {
                        switch (Tag)
                        {
                            case 0:
                                {
                                    T testCase = (T)this;
                                    var i0 = testCase.item;
                                    T otherCase = (T)obj;
                                    var j0 = otherCase.item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(i0, j0);
                                }

                            case 1:
                                {
                                    D documentCase = (D)this;
                                    var i1 = documentCase.item;
                                    D otherCase = (D)obj;
                                    var j1 = otherCase.item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(i1, j1);
                                }

                            case 2:
                                {
                                    G panelCase = (G)this;
                                    var i2 = panelCase.item;
                                    G otherCase = (G)obj;
                                    var j2 = otherCase.item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(i2, j2);
                                }

                            case 3:
                                {
                                    Q questionCase = (Q)this;
                                    var i3 = questionCase.item;
                                    Q otherCase = (Q)obj;
                                    var j3 = otherCase.item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(i3, j3);
                                }

                            case 4:
                                {
                                    RQL listCase = (RQL)this;
                                    var i4 = listCase.item;
                                    RQL otherCase = (RQL)obj;
                                    var j4 = otherCase.item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(i4, j4);
                                }

                            default:
                                {
                                    F folderCase = (F)this;
                                    var i5 = folderCase.item;
                                    F otherCase = (F)obj;
                                    var j5 = otherCase.item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(i5, j5);
                                }
                        }
                    }
                }
                // Reached when obj is null or its tag differs.
                return false;
            }
        }

        /// <summary>
        /// The as cast turns both null and non-Content arguments into false before the typed Equals
        /// runs.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Content obj2 = obj as Content;
            if (obj2 != null)
            {
                return Equals(obj2);
            }
            else
            {
                return false;
            }
        }
    }
}
