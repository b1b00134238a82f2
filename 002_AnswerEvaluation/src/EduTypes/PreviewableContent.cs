/*
 * Wraps one of six kinds of previewable content (a test, a document, a graph panel, a question, a
 * random question list or a folder record) in a single value that can be compared, hashed and
 * printed. It is shaped as an F# union: each kind is a nested subclass that holds one readonly
 * item and passes a fixed tag from 0 to 5 to the base constructor. Callers build values through
 * the NewX factories or through FromContent, which maps each Content case to its matching case and
 * converts a folder into a PreviewableFolderRecord. Equality and hashing check the case first and
 * then defer to F# generic equality or hashing of the nested item. Two values are therefore equal
 * only when they are the same case and hold equal items.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace EduTypes
{
    /// <summary>
    /// Base of the six case classes. The constructor is internal, so code outside this assembly
    /// cannot add new cases, and code that switches on Tag can rely on the values 0 to 5.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class PreviewableContent : IEquatable<PreviewableContent>, IStructuralEquatable
    {
        /// <summary>
        /// Case number set once by the case subclass: 0 Test, 1 Document, 2 Graph, 3 Question, 4
        /// RandomQuestionList, 5 FolderRecord. Equality compares this number before it casts the
        /// other value to a case subclass.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerNonUserCode]
        internal PreviewableContent(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Each NewX factory returns the matching case subclass, and that subclass fixes the tag.
        /// The item is stored as given, with no null check.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static PreviewableContent NewT(Questions.Test item)
        {
            return new TestContent(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static PreviewableContent NewD(Document.Document item)
        {
            return new DocumentContent(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static PreviewableContent NewG(GraphTypes.GPanel item)
        {
            return new GraphContent(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static PreviewableContent NewQ(Questions.Question item)
        {
            return new QuestionContent(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static PreviewableContent NewRandomQuestionList(Questions.RandomQuestionList item)
        {
            return new RandomQuestionListContent(item);
        }

        /// <summary>
        /// The folder case takes an already converted PreviewableFolderRecord. To start from a raw
        /// folder, use FromContent, which does the conversion.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static PreviewableContent NewFR(PreviewableFolderRecord item)
        {
            return new FolderRecordContent(item);
        }

        /// <summary>
        /// Lets callers switch on the case number without type tests. The number matches the
        /// UnionCase index on the factories.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag => _tag;

        /// <summary>
        /// Prints in F# "%A" style through FSUtils.ToStr.anyToString, so the text includes the nested item.
        /// </summary>
        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Mixes the item's hash with the case number, so equal items in different cases usually
        /// hash differently. The sum is computed as -1640531527 + (itemHash + (tag &lt;&lt; 6) +
        /// (tag &gt;&gt; 2)), and ordinary C# arithmetic wraps on overflow.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this is TestContent)
            {
                var item = ((TestContent)this).item;
                int num = 0;

                // For tag 0 both shifts are 0, so the result is the constant plus the item hash.
                // The shift terms add 64 for tag 1, 128 for tag 2, 192 for tag 3, 257 for tag 4
                // (256 + 1) and 321 for tag 5 (320 + 1).
                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Questions.Test>(comp, item) + (num << 6) + (num >> 2));
            }
            if (this is DocumentContent)
            {
                var item = ((DocumentContent)this).item;
                int num = 1;

                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Document.Document>(comp, item) + (num << 6) + (num >> 2));
            }
            if (this is GraphContent)
            {
                var item = ((GraphContent)this).item;
                int num = 2;

                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<GraphTypes.GPanel>(comp, item) + (num << 6) + (num >> 2));
            }
            if (this is QuestionContent)
            {
                var item = ((QuestionContent)this).item;
                int num = 3;

                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Questions.Question>(comp, item) + (num << 6) + (num >> 2));
            }
            if (this is RandomQuestionListContent)
            {
                var item = ((RandomQuestionListContent)this).item;
                int num = 4;

                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Questions.RandomQuestionList>(comp, item) + (num << 6) + (num >> 2));
            }
            if (this is FolderRecordContent)
            {
                var item = ((FolderRecordContent)this).item;
                int num = 5;

                // The folder record is hashed through its own comparer-taking GetHashCode rather
                // than the generic F# helper, so it must keep its hash consistent with its
                // Equals(object, IEqualityComparer).
                return -1640531527 + (item.GetHashCode(comp) + (num << 6) + (num >> 2));
            }
            // Reached only by an instance that is none of the six case classes, which the internal
            // constructor rules out outside this assembly.
            return 0;
        }

        /// <summary>
        /// Uses F# generic equality semantics, which agree with Equals(PreviewableContent) and
        /// Equals(object), so the type works as a key in dictionaries and sets.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Comparer-aware equality used through IStructuralEquatable. A non-PreviewableContent
        /// argument, including null, gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
            {
                if (obj == null)
                {
                    return true;
                }

                return false;
            }

            PreviewableContent previewableContent = obj as PreviewableContent;
            if (previewableContent == null)
            {
                return false;
            }

            // Checking the tags before any cast matters: once the tags match, the other value is
            // the same case subclass, so the casts below cannot fail.
            int num = _tag;
            int num2 = previewableContent._tag;
            if (num != num2)
            {
                return false;
            }

            if (this is TestContent)
            {
                var item = ((TestContent)this).item;
                var item2 = ((TestContent)previewableContent).item;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Questions.Test>(comp, item, item2);
            }
            if (this is DocumentContent)
            {
                var item = ((DocumentContent)this).item;
                var item2 = ((DocumentContent)previewableContent).item;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Document.Document>(comp, item, item2);
            }
            if (this is GraphContent)
            {
                var item = ((GraphContent)this).item;
                var item2 = ((GraphContent)previewableContent).item;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<GraphTypes.GPanel>(comp, item, item2);
            }
            if (this is QuestionContent)
            {
                var item = ((QuestionContent)this).item;
                var item2 = ((QuestionContent)previewableContent).item;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Questions.Question>(comp, item, item2);
            }
            if (this is RandomQuestionListContent)
            {
                var item = ((RandomQuestionListContent)this).item;
                var item2 = ((RandomQuestionListContent)previewableContent).item;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Questions.RandomQuestionList>(comp, item, item2);
            }
            if (this is FolderRecordContent)
            {
                var item = ((FolderRecordContent)this).item;
                var item2 = ((FolderRecordContent)previewableContent).item;
                // The folder record compares itself with the same comparer, which keeps this
                // branch in step with the folder branch of GetHashCode(IEqualityComparer).
                return item.Equals(item2, comp);
            }
            return true;
        }

        /// <summary>
        /// Converts a Content into the matching case one to one: T to Test, D to Document, G to
        /// Graph, Q to Question and RQL to RandomQuestionList. Only a folder is changed on the way,
        /// through PreviewableFolderRecord.FromFolder.
        /// </summary>
        public static PreviewableContent FromContent(Content c)
        {
            if (c is Content.T tint)
            {
                return NewT(tint.item);
            }
            else
            {
                if (c is Content.D tstring)
                {
                    return NewD(tstring.item);
                }
                else
                {
                    if (c is Content.G tgraph)
                    {
                        return NewG(tgraph.item);
                    }
                    else
                    {
                        if (c is Content.Q tquestion)
                        {
                            return NewQ(tquestion.item);
                        }
                        else
                        {
                            if (c is Content.RQL trw)
                            {
                                return NewRandomQuestionList(trw.item);
                            }
                            else
                            {
                                // Any Content that matches none of the five checks above is
                                // treated as the folder case F. If it is some other type the cast
                                // throws InvalidCastException, and a null c gets through the type
                                // tests and fails when .item is read.
                                return NewFR(PreviewableFolderRecord.FromFolder(((Content.F)c).item));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Typed equality used by Equals(object). It keeps the same case-then-item order as the
        /// comparer version, but compares items with the equivalence-relation form of F# generic
        /// equality instead of a supplied comparer.
        /// </summary>
        public bool Equals(PreviewableContent obj)
        {
            if (this == null)
            {
                if (obj == null)
                {
                    return true;
                }

                return false;
            }

            if (obj == null)
            {
                return false;
            }

            int num = _tag;
            int num2 = obj._tag;
            if (num != num2)
            {
                return false;
            }

            if (this is TestContent)
            {
                var item = ((TestContent)this).item;
                var item2 = ((TestContent)obj).item;
                // Each non-folder branch compares items structurally through FSharp.Core, so two
                // cases holding separately built but equal items compare equal.
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item, item2);
            }
            if (this is DocumentContent)
            {
                var item = ((DocumentContent)this).item;
                var item2 = ((DocumentContent)obj).item;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item, item2);
            }
            if (this is GraphContent)
            {
                var item = ((GraphContent)this).item;
                var item2 = ((GraphContent)obj).item;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item, item2);
            }
            if (this is QuestionContent)
            {
                var item = ((QuestionContent)this).item;
                var item2 = ((QuestionContent)obj).item;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item, item2);
            }
            if (this is RandomQuestionListContent)
            {
                var item = ((RandomQuestionListContent)this).item;
                var item2 = ((RandomQuestionListContent)obj).item;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item, item2);
            }
            if (this is FolderRecordContent)
            {
                var item = ((FolderRecordContent)this).item;
                // The folder case compares through the record's own Equals, and the tag check
                // above guarantees obj is also a FolderRecordContent.
                return item.Equals(((FolderRecordContent)obj).item);
            }
            return true;
        }

        /// <summary>
        /// Routes every object comparison through the typed Equals. Null or a value of any other
        /// type gives false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            if (obj is PreviewableContent previewableContent)
            {
                return Equals(previewableContent);
            }

            return false;
        }

        /// <summary>
        /// Each case class has the same shape: an internal constructor that fixes its tag, a
        /// readonly item, and a public Item property for reading it.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class TestContent : PreviewableContent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Questions.Test item;

            /// <summary>
            /// Called only through NewT or FromContent, and always with tag 0, which the Test
            /// branches in Equals and GetHashCode depend on.
            /// </summary>
            [DebuggerNonUserCode]
            internal TestContent(Questions.Test item)
                : base(0)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public Questions.Test Item => item;
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class DocumentContent : PreviewableContent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Document.Document item;

            [DebuggerNonUserCode]
            internal DocumentContent(Document.Document item)
                : base(1)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public Document.Document Item => item;
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class GraphContent : PreviewableContent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.GPanel item;

            [DebuggerNonUserCode]
            internal GraphContent(GraphTypes.GPanel item)
                : base(2)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public GraphTypes.GPanel Item => item;
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class QuestionContent : PreviewableContent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Questions.Question item;

            [DebuggerNonUserCode]
            internal QuestionContent(Questions.Question item)
                : base(3)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public Questions.Question Item => item;
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class RandomQuestionListContent : PreviewableContent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Questions.RandomQuestionList item;

            [DebuggerNonUserCode]
            internal RandomQuestionListContent(Questions.RandomQuestionList item)
                : base(4)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            [DebuggerNonUserCode]
            public Questions.RandomQuestionList Item => item;
        }

        /// <summary>
        /// Holds the converted folder form, not the raw Content.F item, so equality and hashing for
        /// this case depend on PreviewableFolderRecord.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class FolderRecordContent : PreviewableContent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly PreviewableFolderRecord item;

            /// <summary>
            /// Tag 5 here matches the folder branches and the shift terms (5 &lt;&lt; 6 = 320, 5
            /// &gt;&gt; 2 = 1) in GetHashCode.
            /// </summary>
            [DebuggerNonUserCode]
            internal FolderRecordContent(PreviewableFolderRecord item)
                : base(5)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            [DebuggerNonUserCode]
            public PreviewableFolderRecord Item => item;
        }
    }
}
