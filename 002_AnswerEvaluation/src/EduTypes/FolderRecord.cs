/*
 * A record of name, description, icon and guid, with structural equality, hashing and ordering
 * over all four fields through F# comparers. Equality needs all four fields to match. Ordering is
 * lexicographic: by name, then description, then icon, then guid. The hash folds the same four
 * fields but in reverse, guid first, which still agrees with equality because every field is used.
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
    /// A folder without its contents.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class FolderRecord : IEquatable<FolderRecord>, IStructuralEquatable, IComparable<FolderRecord>, IComparable, IStructuralComparable
    {
        internal string name;
        internal string description;
        internal global::EduTypes.Icon icon;
        internal Guid guid;
        public FolderRecord(string name, string description, global::EduTypes.Icon icon, Guid guid)
        {
            this.name = name;
            this.description = description;
            this.icon = icon;
            this.guid = guid;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Name => name;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Description => description;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public global::EduTypes.Icon Icon => icon;
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public Guid Guid => guid;

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // Each step mixes the running value into the field's hash: num = -1640531527 + (h +
            // (num << 6) + (num >> 2)). num starts at 0, so after this first step it is
            // -1640531527 + h(guid).
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, this.guid) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::EduTypes.Icon>(comp, this.icon) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string>(comp, this.description) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string>(comp, this.name) + ((num << 6) + (num >> 2)));
            return num;
        }
        /// <summary>
        /// Hashes with GenericEqualityComparer over the same four fields that Equals checks.
        /// </summary>
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Null or any object of another type gives false.
            if (!(obj is FolderRecord that)) return false;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string>(comp, this.name, that.name) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string>(comp, this.description, that.description) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::EduTypes.Icon>(comp, this.icon, that.icon) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, this.guid, that.guid);
        }
        /// <summary>
        /// The equality operations all end up in the comparer overload, so they share one
        /// definition of equal.
        /// </summary>
        public bool Equals(FolderRecord obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        /// <summary>
        /// A null argument fails the type test and gives false.
        /// </summary>
        public override bool Equals(object obj) => obj is FolderRecord that && Equals(that);
        public int CompareTo(object obj, IComparer comp)
        {
            // A non-null argument of another type makes the cast throw. A null argument gives 1,
            // so every record sorts after null.
            var that = (FolderRecord)obj;
            if (that == null) return 1;
            int r;
            // Name decides first, and later fields only break ties: ("a", "z", …) sorts before
            // ("b", "a", …).
            r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<string>(comp, this.name, that.name);
            if (r != 0) return r;
            r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<string>(comp, this.description, that.description);
            if (r != 0) return r;
            r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::EduTypes.Icon>(comp, this.icon, that.icon);
            if (r != 0) return r;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(comp, this.guid, that.guid);
        }
        public int CompareTo(FolderRecord obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        /// <summary>
        /// The four fields are joined with "; " in declaration order; string.Join writes a null
        /// field as empty text.
        /// </summary>
        public override string ToString() => "FolderRecord { " + string.Join("; ", new object[] { this.name, this.description, this.icon, this.guid }) + " }";
    }
}
