/*
 * Holds one question part as an immutable record of five fields: its text, the answer part, an
 * optional hint, the solution list and the marks. The constructor resolves the optional solution
 * list and marks to defaults, so the stored values are never options. Equality and hashing walk
 * all five fields through the FSharp.Core generic comparers. ParsingContext hands the work to the
 * answer part, and ValidateAnswers hands it to a shared validator instance.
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
    /// One part of a question as shown: its text, the answer part, an optional hint, the worked
    /// solution and the marks it is worth.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class QPart : IEquatable<QPart>, IStructuralEquatable
    {
        /// <summary>
        /// The fields are assigned only in the constructor. QuestionData reads qp and marks
        /// directly.
        /// </summary>
        internal string tex;
        internal global::Questions.Question2 qp;
        internal FSharpOption<string> hint;
        internal FSharpList<global::Questions.SS> ssList;
        internal double marks;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string TeX => tex;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public global::Questions.Question2 QP => qp;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpOption<string> Hint => hint;
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpList<global::Questions.SS> SSList => ssList;
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public double Marks => marks;

        /// <summary>
        /// Folds the fields in reverse order, marks first and tex last. Each step shifts the
        /// running value both ways and adds the field's hash and a fixed constant. Reordering the
        /// steps changes every hash but not equality.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.marks) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpList<global::Questions.SS>>(comp, this.ssList) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.hint) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Questions.Question2>(comp, this.qp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string>(comp, this.tex) + ((num << 6) + (num >> 2)));
            return num;
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is QPart that)) return false;
            // Short-circuits in field order, so a tex mismatch skips comparing qp and the later
            // fields.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string>(comp, this.tex, that.tex) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Questions.Question2>(comp, this.qp, that.qp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, this.hint, that.hint) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<global::Questions.SS>>(comp, this.ssList, that.ssList) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<double>(comp, this.marks, that.marks);
        }
        public bool Equals(QPart obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => obj is QPart that && Equals(that);
        /// <summary>
        /// Joins the fields with "; " using each one's own ToString, so the hint and the list
        /// appear in their FSharp.Core text forms.
        /// </summary>
        public override string ToString() => "QPart { " + string.Join("; ", new object[] { this.tex, this.qp, this.hint, this.ssList, this.marks }) + " }";

        /// <summary>
        /// A missing solution is an empty list, and missing marks count as one mark.
        /// </summary>
        public QPart(string tex, global::Questions.Question2 qp, FSharpOption<string> hint, FSharpOption<FSharpList<global::Questions.SS>> ssList, FSharpOption<double> marks)
        {
            this.tex = tex;
            this.qp = qp;
            this.hint = hint;
            // FSharpOption represents None as null, so the null check is the None test. For
            // example, solution None gives the empty list, marks None gives 1.0, and marks Some
            // 2.5 gives 2.5.
            this.ssList = ssList == null ? FSharpList<global::Questions.SS>.Empty : ssList.Value;
            this.marks = marks == null ? 1.0 : marks.Value;
        }

        /// <summary>
        /// Read from the answer part on every access rather than stored here.
        /// </summary>
        public global::TeX.ParsingContext ParsingContext => qp.ParsingContext;

        /// <summary>
        /// True when every answer is of a kind this part accepts; no answers at all is valid.
        /// </summary>
        public bool ValidateAnswers(ImmutableArray<global::Questions.QPAns> answers) =>
            global::AnswerEvaluation.QuestionSamplers.PartAnswersValidator.Instance.Invoke(this, answers);
    }
}
