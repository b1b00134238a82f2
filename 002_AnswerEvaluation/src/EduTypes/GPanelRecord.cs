/*
 * A graph panel's code and title, with equality, hashing and ordering over both fields. Equality
 * needs both the code and the title to match. Ordering puts code first and uses the title only to
 * break ties. The hash folds the title and then the code, covering the same two fields that
 * equality checks.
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
    /// Summary of a graph panel for search results.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class GPanelRecord : IEquatable<GPanelRecord>, IStructuralEquatable, IComparable<GPanelRecord>, IComparable, IStructuralComparable
    {
        internal int code;
        internal string title;
        public GPanelRecord(int code, string title)
        {
            this.code = code;
            this.title = title;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Code => code;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Title => title;

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // num starts at 0, so after this step it is -1640531527 + h(title); the code step then
            // mixes in that value shifted left by 6 and right by 2.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string>(comp, this.title) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int>(comp, this.code) + ((num << 6) + (num >> 2)));
            return num;
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is GPanelRecord that)) return false;
            // The int check comes first, and && skips the title comparison when the codes differ.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int>(comp, this.code, that.code) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string>(comp, this.title, that.title);
        }
        public bool Equals(GPanelRecord obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => obj is GPanelRecord that && Equals(that);
        public int CompareTo(object obj, IComparer comp)
        {
            // A non-GPanelRecord argument makes the cast throw; null gives 1, so any panel sorts
            // after null.
            var that = (GPanelRecord)obj;
            if (that == null) return 1;
            int r;
            // Panels sort by code: (3, "b") comes before (5, "a"), and (3, "a") before (3, "b").
            r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int>(comp, this.code, that.code);
            if (r != 0) return r;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<string>(comp, this.title, that.title);
        }
        public int CompareTo(GPanelRecord obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        /// <summary>
        /// For code 3 and title "Graphs" the result is "GPanelRecord { 3; Graphs }".
        /// </summary>
        public override string ToString() => "GPanelRecord { " + string.Join("; ", new object[] { this.code, this.title }) + " }";
    }
}
