/*
 * Pairs a folder's name, description, icon and guid with its contents as an array of search
 * results. FromFolder builds one by mapping each content entry through
 * ContentOperations.ContentToSearchResult. Ordering, equality and hashing all use the same five
 * fields: ordering goes field by field in declaration order with strings compared ordinally, while
 * hashing folds the fields in reverse order through CombineHash.
 */
using AnswerEvaluation;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Immutable;

namespace EduTypes
{
    [Serializable]
    public struct PreviewableFolderRecord : IEquatable<PreviewableFolderRecord>, IStructuralEquatable, IComparable<PreviewableFolderRecord>, IComparable, IStructuralComparable
    {
        internal string name;
        internal string description;
        internal Icon icon;
        internal Guid guid;
        internal ImmutableArray<SearchResult> contentsRecords;

        public PreviewableFolderRecord(string name, string description, Icon icon, Guid guid, ImmutableArray<SearchResult> contentsRecords)
        {
            this.name = name;
            this.description = description;
            this.icon = icon;
            this.guid = guid;
            this.contentsRecords = contentsRecords;
        }

        public string Description => description;

        public ImmutableArray<SearchResult> ContentsRecords => contentsRecords;

        public static PreviewableFolderRecord FromFolder(Folder f)
        {
            // Reads the Folder's fields directly; the array keeps the order of the folder's
            // contents list.
            return new PreviewableFolderRecord(
                f.name,
                f.description,
                f.folderIcon,
                f.guid,
                FSUtils.ImmArray.map<Content, SearchResult>(ContentOperations.ContentToSearchResult.Instance, f.contents));
        }

        public int CompareTo(PreviewableFolderRecord obj)
        {
            return CompareTo(obj, LanguagePrimitives.GenericComparer);
        }

        /// <summary>
        /// Unboxes obj, so a value of another type throws InvalidCastException and null throws
        /// NullReferenceException instead of returning a sign.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((PreviewableFolderRecord)obj);
        }

        /// <summary>
        /// Lexicographic: the first differing field decides, e.g. names "a" and "b" give a negative
        /// result before description, icon, guid or contents are looked at. The comparer is used
        /// only for icon, guid and the contents array; names and descriptions always compare
        /// ordinally.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            PreviewableFolderRecord that = (PreviewableFolderRecord)obj;
            int result = string.CompareOrdinal(name, that.name);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(description, that.description);
            if (result != 0)
            {
                return result;
            }
            result = icon.CompareTo(that.icon, comp);
            if (result != 0)
            {
                return result;
            }
            result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(comp, guid, that.guid);
            if (result != 0)
            {
                return result;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ImmutableArray<SearchResult>>(comp, contentsRecords, that.contentsRecords);
        }

        /// <summary>
        /// Mixes value into hash as hash shifted left by 6 plus hash arithmetically shifted right
        /// by 2, plus value and a fixed constant, wrapping on overflow in the default unchecked
        /// context; from hash 0 and value 5 the result is -1640531527 + 5 = -1640531522.
        /// </summary>
        private static int CombineHash(int hash, int value)
        {
            return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
        }

        /// <summary>
        /// Folds from 0 with contents first and name last; null strings contribute 0, and strings
        /// use their own GetHashCode rather than the comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<SearchResult>>(comp, contentsRecords));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, guid));
            hash = CombineHash(hash, icon.GetHashCode(comp));
            hash = CombineHash(hash, description == null ? 0 : description.GetHashCode());
            hash = CombineHash(hash, name == null ? 0 : name.GetHashCode());
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is PreviewableFolderRecord))
            {
                return false;
            }
            PreviewableFolderRecord that = (PreviewableFolderRecord)obj;
            // Stops at the first mismatch; strings use ordinal equality, icon, guid and contents
            // the supplied comparer.
            return string.Equals(name, that.name)
                && string.Equals(description, that.description)
                && icon.Equals(that.icon, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, guid, that.guid)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<SearchResult>>(comp, contentsRecords, that.contentsRecords);
        }

        /// <summary>
        /// Checks the fields in the same order as the comparer overload, but uses F#'s ER generic
        /// equality for guid and contents and the icon's own Equals.
        /// </summary>
        public bool Equals(PreviewableFolderRecord obj)
        {
            return string.Equals(name, obj.name)
                && string.Equals(description, obj.description)
                && icon.Equals(obj.icon)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(guid, obj.guid)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<SearchResult>>(contentsRecords, obj.contentsRecords);
        }

        public override bool Equals(object obj)
        {
            // Non-record values and null give false here rather than throwing, unlike
            // CompareTo(object).
            if (!(obj is PreviewableFolderRecord))
            {
                return false;
            }
            return Equals((PreviewableFolderRecord)obj);
        }
    }
}
