/*
 * Holds a five-field summary of a random question list: code, the TeX of one sampled variant,
 * optional title, tags and display difficulty. It adds structural equality, hashing and a text
 * form over all five fields. Values enter only through the constructor and leave through read-only
 * properties. Equals and GetHashCode apply the F# generic comparers to each field in turn.
 * TitleOrTags derives a label from the title, falling back to the tag names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace EduTypes
{
    /// <summary>
    /// Summary of a random question list for search results, with the text of one sampled variant.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class RQLRecord : IEquatable<RQLRecord>, IStructuralEquatable
    {
        /// <summary>
        /// Assigned only in the constructor; read through the matching properties.
        /// </summary>
        internal int code;
        internal string sampleTex;
        /// <summary>
        /// An absent title is null here, the case TitleOrTags branches on.
        /// </summary>
        internal FSharpOption<string> title;
        internal ImmutableArray<global::EduTypes.Tag> tags;
        internal global::EduTypes.DifficultyModule.DisplayDifficulty difficulty;
        /// <summary>
        /// Field indices 0 to 4 follow the order in which the fields are declared.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Code => code;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string SampleTex => sampleTex;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpOption<string> Title => title;
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public ImmutableArray<global::EduTypes.Tag> Tags => tags;
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public global::EduTypes.DifficultyModule.DisplayDifficulty Difficulty => difficulty;

        /// <summary>
        /// Mixes the hashes from difficulty back to code. Each step adds the field hash, the
        /// shifted running value (left 6 plus right 2) and a fixed constant. The first step starts
        /// from 0, so it yields the constant plus difficulty's hash. Swapping two fields' values
        /// changes the result.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::EduTypes.DifficultyModule.DisplayDifficulty>(comp, this.difficulty) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<global::EduTypes.Tag>>(comp, this.tags) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.title) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string>(comp, this.sampleTex) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int>(comp, this.code) + ((num << 6) + (num >> 2)));
            return num;
        }
        /// <summary>
        /// The parameterless hash uses the generic equality comparer; the typed Equals below uses
        /// the ER comparer.
        /// </summary>
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Returns false for null or a non-RQLRecord before touching any field.
            if (!(obj is RQLRecord that)) return false;
            // Short-circuits on the first mismatch in the order code, sampleTex, title, tags,
            // difficulty.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int>(comp, this.code, that.code) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string>(comp, this.sampleTex, that.sampleTex) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, this.title, that.title) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<global::EduTypes.Tag>>(comp, this.tags, that.tags) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::EduTypes.DifficultyModule.DisplayDifficulty>(comp, this.difficulty, that.difficulty);
        }
        public bool Equals(RQLRecord obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        /// <summary>
        /// Delegates to the typed overload, so object and typed equality agree.
        /// </summary>
        public override bool Equals(object obj) => obj is RQLRecord that && Equals(that);
        /// <summary>
        /// A None title is null and shows as an empty slot between the semicolons, e.g. "RQLRecord
        /// { 3; &lt;tex&gt;; ; &lt;tags&gt;; &lt;difficulty&gt; }".
        /// </summary>
        public override string ToString() => "RQLRecord { " + string.Join("; ", new object[] { this.code, this.sampleTex, this.title, this.tags, this.difficulty }) + " }";

        /// <summary>
        /// Any read-only tag collection is accepted and stored as an ImmutableArray.
        /// </summary>
        public RQLRecord(int code, string sampleTex, FSharpOption<string> title, IReadOnlyCollection<global::EduTypes.Tag> tags, global::EduTypes.DifficultyModule.DisplayDifficulty difficulty)
        {
            this.code = code;
            this.sampleTex = sampleTex;
            this.title = title;
            this.tags = tags.ToImmutableArray();
            this.difficulty = difficulty;
        }
        /// <summary>
        /// Alias of Difficulty.
        /// </summary>
        public global::EduTypes.DifficultyModule.DisplayDifficulty DisplayDifficulty => difficulty;
        /// <summary>
        /// The title when there is one, otherwise the tag names joined with commas.
        /// </summary>
        public string TitleOrTags => title != null ? title.Value : string.Join(", ", tags.Select(t => global::EduTypes.TagModule.Name(t)));
    }
}
