/*
 * Holds a question's displayed content as an immutable record of seven fields: main text, parts,
 * tags, difficulty, an optional graph panel, an optional title and links. The constructor stores
 * its arguments as given, with no defaults, unlike QPart's. Equality and hashing cover all seven
 * fields. QPs and Marks derive their values from qparts on every access, so they stay consistent
 * with the parts without any cached state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Questions
{
    /// <summary>
    /// The content of a question as shown to the learner, with substitutions already made.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class QuestionData : IEquatable<QuestionData>, IStructuralEquatable
    {
        internal string mainTex;
        /// <summary>
        /// The array order is the part order: QPs keeps it, and Marks adds the parts up. For
        /// example, parts with marks 1 and 2.5 give 3.5, and no parts give 0.
        /// </summary>
        internal ImmutableArray<global::Questions.QPart> qparts;
        internal ImmutableArray<global::EduTypes.Tag> tags;
        internal global::EduTypes.Difficulty difficulty;
        /// <summary>
        /// FSharpOption, so null stands for no panel; the same holds for title.
        /// </summary>
        internal FSharpOption<global::GraphTypes.GPanel> gpanel;
        internal FSharpOption<string> title;
        internal ImmutableArray<global::EduTypes.Link> links;
        /// <summary>
        /// Stores every argument unchanged; nothing here checks or fills in missing values.
        /// </summary>
        public QuestionData(string mainTex, ImmutableArray<global::Questions.QPart> qparts, ImmutableArray<global::EduTypes.Tag> tags, global::EduTypes.Difficulty difficulty, FSharpOption<global::GraphTypes.GPanel> gpanel, FSharpOption<string> title, ImmutableArray<global::EduTypes.Link> links)
        {
            this.mainTex = mainTex;
            this.qparts = qparts;
            this.tags = tags;
            this.difficulty = difficulty;
            this.gpanel = gpanel;
            this.title = title;
            this.links = links;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string MainTeX => mainTex;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public ImmutableArray<global::Questions.QPart> QParts => qparts;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public ImmutableArray<global::EduTypes.Tag> Tags => tags;
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public global::EduTypes.Difficulty Difficulty => difficulty;
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpOption<global::GraphTypes.GPanel> GPanel => gpanel;
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public FSharpOption<string> Title => title;
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public ImmutableArray<global::EduTypes.Link> Links => links;

        /// <summary>
        /// Folds the fields in reverse order, links first and mainTex last, each step shifting the
        /// running value and adding the field's hash and a fixed constant. Equal records under the
        /// same comparer get equal hashes.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<global::EduTypes.Link>>(comp, this.links) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.title) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<global::GraphTypes.GPanel>>(comp, this.gpanel) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::EduTypes.Difficulty>(comp, this.difficulty) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<global::EduTypes.Tag>>(comp, this.tags) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<global::Questions.QPart>>(comp, this.qparts) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string>(comp, this.mainTex) + ((num << 6) + (num >> 2)));
            return num;
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is QuestionData that)) return false;
            // Short-circuits in field order: mainTex first, then qparts, and links last. This
            // compares each QPart through QPart's own equality.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string>(comp, this.mainTex, that.mainTex) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<global::Questions.QPart>>(comp, this.qparts, that.qparts) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<global::EduTypes.Tag>>(comp, this.tags, that.tags) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::EduTypes.Difficulty>(comp, this.difficulty, that.difficulty) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<global::GraphTypes.GPanel>>(comp, this.gpanel, that.gpanel) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, this.title, that.title) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<global::EduTypes.Link>>(comp, this.links, that.links);
        }
        /// <summary>
        /// Uses the ER comparer; Equals(object) routes here when the argument is a QuestionData.
        /// </summary>
        public bool Equals(QuestionData obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => obj is QuestionData that && Equals(that);
        /// <summary>
        /// Joins all seven fields with "; ", each printed by its own ToString.
        /// </summary>
        public override string ToString() => "QuestionData { " + string.Join("; ", new object[] { this.mainTex, this.qparts, this.tags, this.difficulty, this.gpanel, this.title, this.links }) + " }";

        /// <summary>
        /// The answer parts, in order.
        /// </summary>
        public ImmutableArray<global::Questions.Question2> QPs => qparts.Select(qp => qp.qp).ToImmutableArray();

        /// <summary>
        /// The sum of the parts' marks.
        /// </summary>
        public double Marks => qparts.Sum(qp => qp.marks);
    }
}
