/*
 * Opens up nested document elements into one flat sequence by recursion, depth first, so each
 * nested container is replaced by its own flattened contents. A container with nothing in it
 * yields an empty array. The Document constructor also computes the section index once, from the
 * empty path, at construction.
 */
using System.Collections.Immutable;

namespace Document
{
    public partial class DocumentElement
    {
        /// <summary>
        /// The elements in reading order with sequences, columns, lists and theory-example pairs
        /// opened up; every other element stands for itself.
        /// </summary>
        public ImmutableArray<DocumentElement> Flatten
        {
            get
            {
                var builder = ImmutableArray.CreateBuilder<DocumentElement>();
                switch (this)
                {
                    case Seq seq:
                        foreach (var de in seq.item) builder.AddRange(de.Flatten);
                        break;
                    case SizedColumns columns:
                        // Only Item2 of each column is taken; Item1 plays no part in the result.
                        foreach (var column in columns.item) builder.AddRange(column.Item2.Flatten);
                        break;
                    case List list:
                        // The children are in item2; item1 is not part of the output.
                        foreach (var de in list.item2) builder.AddRange(de.Flatten);
                        break;
                    case TheoryExample pairs:
                        // Each pair gives its first element and then its second: [(a, b), (c, d)]
                        // flattens to a, b, c, d.
                        foreach (var pair in pairs.item)
                        {
                            builder.AddRange(pair.Item1.Flatten);
                            builder.AddRange(pair.Item2.Flatten);
                        }
                        break;
                    default:
                        builder.Add(this);
                        break;
                }
                return builder.ToImmutable();
            }
        }
    }

    public partial class Document
    {
        public Document(int code, Section section, Microsoft.FSharp.Collections.FSharpList<EduTypes.Tag> tags, bool hasNumberedSections)
        {
            this.code = code;
            this.section = section;
            this.tags = tags;
            this.numberedSections = hasNumberedSections;
            // indexedSections is derived from section here and is not recomputed later, so it
            // always matches the section passed in.
            this.indexedSections = global::AnswerEvaluation.DocumentFunctions.FlattenSectionPaths(Microsoft.FSharp.Collections.FSharpList<int>.Empty, section);
        }
    }
}
