/*
 * Defines two closed sets of cases, each built as an abstract base class with nested subclasses,
 * plus structural equality, ordering and hashing for them. SearchVMSettings says whether a search
 * is a normal one or one for adding questions to a set, in which case it carries an array of
 * excluded results. SearchResultStatus tracks a search as found, in progress or not yet filtered.
 * From that state and the current settings it supplies the placeholder text and the list of
 * results to show. Every comparison checks the case tag first and looks at the array payloads only
 * when both sides are the same data-carrying case.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Collections.Generic;
using EduTypes;

using System;
using System.Collections;
using System.Collections.Immutable;

namespace ViewModel.Search
{
    /// <summary>
    /// Has two cases. Normal is one shared instance that carries no data. AddQuestionsToSet carries
    /// the results to exclude. Its internal constructor stops other assemblies from adding further
    /// subclasses.
    /// </summary>
    [Serializable]
    public abstract class SearchVMSettings : IEquatable<SearchVMSettings>, IStructuralEquatable, IComparable<SearchVMSettings>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The single Normal instance: every read of Normal returns this same object.
        /// </summary>
        internal static readonly SearchVMSettings _unique_Normal = new _Normal();

        internal SearchVMSettings()
        {
        }

        public static SearchVMSettings Normal => _unique_Normal;

        public static SearchVMSettings NewAddQuestionsToSet(ImmutableArray<SearchResult> _excludedItems)
        {
            return new AddQuestionsToSet(_excludedItems);
        }

        [Serializable]
        internal class _Normal : SearchVMSettings
        {
            internal _Normal()
            {
            }
        }

        [Serializable]
        public class AddQuestionsToSet : SearchVMSettings
        {
            internal readonly ImmutableArray<SearchResult> _excludedItems;

            internal AddQuestionsToSet(ImmutableArray<SearchResult> _excludedItems)
            {
                this._excludedItems = _excludedItems;
            }
        }

        /// <summary>
        /// The tag orders the cases and also hashes the case that carries no data: Normal is 0 and
        /// AddQuestionsToSet is 1.
        /// </summary>
        private int CaseTag => this is AddQuestionsToSet ? 1 : 0;

        public override string ToString() => FSUtils.ToStr.anyToString(this);

        /// <summary>
        /// Compares tags first, so Normal sorts before any AddQuestionsToSet. Only when both sides
        /// are AddQuestionsToSet are the excluded arrays compared, using the supplied comparer. A
        /// null argument counts as smaller and gives 1.
        /// </summary>
        private int CompareWith(SearchVMSettings obj, IComparer comp)
        {
            if (obj == null)
                return 1;
            int thisTag = CaseTag;
            int objTag = obj.CaseTag;
            if (thisTag != objTag)
                return thisTag - objTag;
            if (this is AddQuestionsToSet thisCase)
            {
                var objCase = (AddQuestionsToSet)obj;
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ImmutableArray<SearchResult>>(comp, thisCase._excludedItems, objCase._excludedItems);
            }
            return 0;
        }

        public int CompareTo(SearchVMSettings obj) => CompareWith(obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// The cast throws InvalidCastException for a non-null argument of another type. A null
        /// argument passes through as null and yields 1.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((SearchVMSettings)obj);

        public int CompareTo(object obj, IComparer comp) => CompareWith((SearchVMSettings)obj, comp);

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this is AddQuestionsToSet thisCase)
            {
                int hash = 1;
                // Starts from a seed of 1: (1 << 6) + (1 >> 2) is 64 + 0, so the result is the
                // constant plus the array hash plus 64. Normal skips this block and hashes to its
                // tag, 0.
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<SearchResult>>(comp, thisCase._excludedItems) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            return CaseTag;
        }
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Returns false for null, for a non-SearchVMSettings argument or when the tags differ.
        /// Only AddQuestionsToSet goes on to compare its arrays, using the supplied comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as SearchVMSettings;
            if (other == null || CaseTag != other.CaseTag)
                return false;
            if (this is AddQuestionsToSet thisCase)
            {
                var otherCase = (AddQuestionsToSet)other;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<SearchResult>>(comp, thisCase._excludedItems, otherCase._excludedItems);
            }
            return true;
        }

        public bool Equals(SearchVMSettings obj)
        {
            if (obj == null || CaseTag != obj.CaseTag)
                return false;
            if (this is AddQuestionsToSet thisCase)
            {
                var objCase = (AddQuestionsToSet)obj;
                // Compares the arrays with the default generic equality, since no comparer is
                // passed here.
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<SearchResult>>(thisCase._excludedItems, objCase._excludedItems);
            }
            return true;
        }

        /// <summary>
        /// Calls the typed Equals only when the argument is a SearchVMSettings, so null or any
        /// other type gives false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            if (obj is SearchVMSettings && Equals((SearchVMSettings)obj))
            {
                return true;
            }
            else
                return false;
        }
    }



    /// <summary>
    /// Has three states: Found holds a result array, while Searching and Unfiltered carry no data
    /// and are shared single instances.
    /// </summary>
    [Serializable]
    internal abstract class SearchResultStatus : IEquatable<SearchResultStatus>, IStructuralEquatable, IComparable<SearchResultStatus>, IComparable, IStructuralComparable
    {
        internal static readonly SearchResultStatus _unique_Searching = new _Searching();
        internal static readonly SearchResultStatus _unique_Unfiltered = new _Unfiltered();

        internal SearchResultStatus()
        {
        }

        internal static SearchResultStatus NewFound(ImmutableArray<SearchResult> item)
        {
            return new Found(item);
        }

        internal static SearchResultStatus Searching => _unique_Searching;

        internal static SearchResultStatus Unfiltered => _unique_Unfiltered;

        [Serializable]
        internal class Found : SearchResultStatus
        {
            internal readonly ImmutableArray<SearchResult> item;

            internal Found(ImmutableArray<SearchResult> item)
            {
                this.item = item;
            }
        }

        [Serializable]
        internal class _Searching : SearchResultStatus
        {
            internal _Searching()
            {
            }
        }

        [Serializable]
        internal class _Unfiltered : SearchResultStatus
        {
            internal _Unfiltered()
            {
            }
        }

        /// <summary>
        /// Found is 0, Searching 1 and Unfiltered 2. CompareWith sorts the cases in that order, and
        /// the cases without data hash to these values.
        /// </summary>
        private int CaseTag => this is _Unfiltered ? 2 : this is _Searching ? 1 : 0;

        public override string ToString() => FSUtils.ToStr.anyToString(this);

        private int CompareWith(SearchResultStatus obj, IComparer comp)
        {
            if (obj == null)
                return 1;
            int thisTag = CaseTag;
            int objTag = obj.CaseTag;
            if (thisTag != objTag)
                return thisTag - objTag;
            if (this is Found thisCase)
            {
                var objCase = (Found)obj;
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ImmutableArray<SearchResult>>(comp, thisCase.item, objCase.item);
            }
            return 0;
        }

        public int CompareTo(SearchResultStatus obj) => CompareWith(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => CompareTo((SearchResultStatus)obj);

        public int CompareTo(object obj, IComparer comp) => CompareWith((SearchResultStatus)obj, comp);

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this is Found thisCase)
            {
                int hash = 0;
                // The seed here is 0, so the shift term adds nothing and the hash is just the
                // constant plus the array hash.
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<SearchResult>>(comp, thisCase.item) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            return CaseTag;
        }
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as SearchResultStatus;
            if (other == null || CaseTag != other.CaseTag)
                return false;
            if (this is Found thisCase)
            {
                var otherCase = (Found)other;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<SearchResult>>(comp, thisCase.item, otherCase.item);
            }
            return true;
        }

        /// <summary>
        /// Returns a placeholder message, or None once there are results to list. The Unfiltered
        /// message depends on the settings: AddQuestionsToSet gets the questions prompt and Normal
        /// gets the general search-or-filter prompt.
        /// </summary>
        internal FSharpOption<string> Text(SearchVMSettings settings)
        {
            if (this is _Searching)
            {
                return FSharpOption<string>.Some("Searching");
            }
            if (this is _Unfiltered)
            {
                if (settings is SearchVMSettings.AddQuestionsToSet)
                {
                    return FSharpOption<string>.Some("Search to see questions.");
                }
                else
                    return FSharpOption<string>.Some("Search or filter to see results.");
            }
            // Only Found can reach this point, so the cast cannot fail. An empty array gives "No
            // search results." and a non-empty one gives None.
            var item = ((Found)this).item;
            if (item.IsEmpty)
            {
                return FSharpOption<string>.Some("No search results.");
            }
            return FSharpOption<string>.None;
        }
        /// <summary>
        /// Found yields its array. Searching and Unfiltered yield an empty array, so callers can
        /// loop over the results without checking the state first.
        /// </summary>
        internal ImmutableArray<SearchResult> Results
        {
            get
            {
                if (!(this is _Searching) && !(this is _Unfiltered))
                {
                    return ((Found)this).item;
                }
                else
                    return ImmutableArray<SearchResult>.Empty;
            }
        }

        public bool Equals(SearchResultStatus obj)
        {
            if (obj == null || CaseTag != obj.CaseTag)
                return false;
            if (this is Found thisCase)
            {
                var objCase = (Found)obj;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<SearchResult>>(thisCase.item, objCase.item);
            }
            return true;
        }

        public sealed override bool Equals(object obj)
        {
            if (obj is SearchResultStatus && Equals((SearchResultStatus)obj))
            {
                return true;
            }
            else
                return false;
        }
    }



}
