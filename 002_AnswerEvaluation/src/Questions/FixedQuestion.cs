/*
 * Holds a fixed question as an integer code paired with its question data, with structural
 * equality, hashing and printing over both fields. The second constructor builds the data from its
 * stored parts and hands it to the first. ToQuestionRecord projects the question into a display
 * record.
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
    /// A fixed question: its code and its data.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class Question : IEquatable<Question>, IStructuralEquatable
    {
        internal int code;
        internal global::Questions.QuestionData qData;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Code => code;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public global::Questions.QuestionData QData => qData;

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // The hash takes qData first and then code. Because num starts at 0, the shift term is
            // 0 here, so after this line num is the constant plus the data hash. Swapping the two
            // lines changes every hash.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Questions.QuestionData>(comp, this.qData) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int>(comp, this.code) + ((num << 6) + (num >> 2)));
            return num;
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is Question that)) return false;
            // The int codes are compared first, so questions with different codes return false
            // before their data is compared.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int>(comp, this.code, that.code) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Questions.QuestionData>(comp, this.qData, that.qData);
        }
        /// <summary>
        /// Equals(object) routes here, so both public Equals overloads use the ER comparer. Only
        /// the IStructuralEquatable overload takes the caller's comparer.
        /// </summary>
        public bool Equals(Question obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => obj is Question that && Equals(that);
        public override string ToString() => "Question { " + string.Join("; ", new object[] { this.code, this.qData }) + " }";

        public Question(int code, global::Questions.QuestionData qData)
        {
            this.code = code;
            this.qData = qData;
        }

        /// <summary>
        /// Builds the question from its stored fields; missing links are an empty list.
        /// </summary>
        public Question(int code, string mainTex, ImmutableArray<global::Questions.QPart> qparts, ImmutableArray<global::EduTypes.Tag> tags, global::EduTypes.Difficulty difficulty, FSharpOption<global::GraphTypes.GPanel> gpanel, FSharpOption<string> title, FSharpOption<IReadOnlyCollection<global::EduTypes.Link>> links)
            : this(code, new global::Questions.QuestionData(mainTex, qparts, tags, difficulty, gpanel, title,
                links == null ? ImmutableArray<global::EduTypes.Link>.Empty : links.Value.ToImmutableArray()))
        {
        }

        /// <summary>
        /// Keeps code, mainTex, title and tags, and wraps difficulty in DisplayDifficulty. Parts,
        /// graph panel and links are dropped, and each read builds a new record.
        /// </summary>
        public global::EduTypes.QuestionRecord ToQuestionRecord =>
            new global::EduTypes.QuestionRecord(code, qData.mainTex, qData.title, qData.tags, new global::EduTypes.DifficultyModule.DisplayDifficulty(qData.difficulty));
    }
}
