/*
 * Wraps a root Section with an integer code, tags, a numbered-sections flag and a list of sections
 * paired with index paths. TestItems walks the section tree through Section.GetTestItems, while
 * FlattenedDEs walks the indexed list instead. Identity is the code alone: two documents with the
 * same code are equal and hash alike, whatever their content.
 */
using Document;
using EduTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Questions;
using System;
using System.Collections.Immutable;

namespace Document
{
    [Serializable]
    public partial class Document
    {
        internal FSharpList<Tag> tags;
        internal Section section;
        /// <summary>
        /// Sole basis of Equals and GetHashCode, so it must not change while a Document sits in a
        /// hash set or dictionary.
        /// </summary>
        internal new int code;
        /// <summary>
        /// Each entry pairs a list of ints with a Section; FlattenedDEs reads only the Section and
        /// ignores the list.
        /// </summary>
        internal FSharpList<Tuple<FSharpList<int>, Section>> indexedSections;
        internal bool numberedSections;

        public new string Title => section.title;

        public Section Section => section;

        /// <summary>
        /// Exposed as an F# function value; each application passes the optional lookup unchanged
        /// to getTestItems, so the items are recomputed on every call.
        /// </summary>
        public FSharpFunc<FSharpOption<FSharpFunc<TestItemByCode, FSharpValueOption<Questions.TestItem>>>, ImmutableArray<Tuple<Questions.TestItem, bool>>> TestItems => FSharpFunc<FSharpOption<FSharpFunc<TestItemByCode, FSharpValueOption<Questions.TestItem>>>, ImmutableArray<Tuple<Questions.TestItem, bool>>>.FromConverter(lookup => getTestItems(lookup));

        public new int Code => code;

        public FSharpList<Tag> Tags => tags;
        public bool HasNumberedSections => numberedSections;
        public ImmutableArray<DocumentElement> FlattenedDEs
        {
            get
            {
                ImmutableArray<DocumentElement>.Builder builder = ImmutableArray.CreateBuilder<DocumentElement>();
                // Walks the F# list node by node: a non-empty node has a non-null tail and only
                // the empty list ends the loop, so every entry is visited in order, e.g. three
                // sections give three AddRange calls.
                FSharpList<Tuple<FSharpList<int>, Section>> remaining = indexedSections;
                FSharpList<Tuple<FSharpList<int>, Section>> tail = remaining.TailOrNull;
                while (tail != null)
                {
                    Tuple<FSharpList<int>, Section> tupledArg = remaining.HeadOrDefault;
                    Section s = tupledArg.Item2;
                    builder.AddRange(s.content.Flatten);
                    remaining = tail;
                    tail = remaining.TailOrNull;
                }
                return builder.ToImmutable();
            }
        }

        public FSharpList<Tuple<FSharpList<int>, Section>> DocumentContents => indexedSections;


        public static Document Construct(int code, Section section, FSharpList<Tag> tags, bool hasNumberedSections)
        {
            return new Document(code, section, tags, hasNumberedSections);
        }

        public override bool Equals(object yObj)
        {
            if (yObj is Document)
            {
                Document that = (Document)yObj;
                return this.code == that.code;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return code;
        }

        public DocumentRecord ToDocumentRecord()
        {
            return new DocumentRecord(code, this.section.title);
        }

        internal ImmutableArray<Tuple<Questions.TestItem, bool>> getTestItems(FSharpOption<FSharpFunc<TestItemByCode, FSharpValueOption<Questions.TestItem>>> lookup) => Section.GetTestItems(lookup, this.section);

    }
}
