/*
 * Models where a search result item is displayed from as a tagged union with four cases, told
 * apart by an integer tag: TestCreator (0), Folder (1), Search (2) and RelatedContent (3). The
 * cases without data are shared singleton instances built when the type loads. Folder is a nested
 * subclass that carries a current folder Guid and a path list of Guids. Equality, hashing and
 * ordering all use the same plan: compare tags first, and only when both values are Folders go on
 * to compare the Guid and then the path list.
 */
using FSUtils;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ViewModel.SearchResultItem
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public partial class DisplayedFrom : IEquatable<DisplayedFrom>, IStructuralEquatable, IComparable<DisplayedFrom>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case discriminator, set once by the constructor. Every comparison and hash reads it
        /// before casting to Folder, so only Folder instances may carry tag 1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly int _tag;
        /// <summary>
        /// These cases carry no data, so one instance per case is shared and TestCreator and Search
        /// return the same object every time. Tag 1 has no singleton because each Folder is built
        /// fresh.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly DisplayedFrom _unique_TestCreator = new DisplayedFrom(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly DisplayedFrom _unique_Search = new DisplayedFrom(2);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly DisplayedFrom _unique_RelatedContent = new DisplayedFrom(3);

        [DebuggerNonUserCode]
        internal DisplayedFrom(int _tag)
        {
            this._tag = _tag;
        }

        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Folder : DisplayedFrom
        {
            /// <summary>
            /// Folder payload: the Guid of the folder being shown and the list of Guids giving its
            /// path context, compared in that order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly Guid _currentFGuid;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly FSharpList<Guid> _pathContext;

            [DebuggerNonUserCode]
            internal Folder(Guid _currentFGuid, FSharpList<Guid> _pathContext) : base(1)
            {
                this._currentFGuid = _currentFGuid;
                this._pathContext = _pathContext;
            }
        }

        #region TestCreator
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DisplayedFrom TestCreator => _unique_TestCreator;
        #endregion
        #region New*
        /// <summary>
        /// Each call allocates a new Folder, so two results built from equal arguments are equal by
        /// Equals and CompareTo but are distinct objects.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static DisplayedFrom NewFolder(Guid _currentFGuid, FSharpList<Guid> _pathContext)
        {
            return new Folder(_currentFGuid, _pathContext);
        }
        #endregion
        #region Search
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DisplayedFrom Search => _unique_Search;
        #endregion
        #region Properties
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }
        #endregion
        #region Formatting
        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }
        #endregion
        #region Structural comparison   IComparable         Primary
        /// <summary>
        /// Orders by tag first, so TestCreator &lt; Folder &lt; Search &lt; RelatedContent, and
        /// returns the raw tag difference: TestCreator against Search gives 0 - 2 = -2, not -1. Two
        /// Folders order by their current Guid, and only on a tie by their path lists, compared
        /// with the F# generic comparer. A null argument gives 1.
        /// </summary>
        public int CompareTo(DisplayedFrom obj)
        {
            if (this is DisplayedFrom)
            {
                if (obj is DisplayedFrom)
                {
                    var tag1 = _tag;
                    var tag2 = obj._tag;
                    if (tag1 == tag2)
                    {
                        if (Tag == 1)
                        {
                            var thisTyped = (Folder)this;
                            var objTyped = (Folder)obj;
                            var genericComparer = LanguagePrimitives.GenericComparer;
                            var tmpRes = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic
                                             <Guid>(
                                                 genericComparer, thisTyped._currentFGuid, objTyped._currentFGuid);
                            return (tmpRes < 0) ? tmpRes :
                                       (tmpRes > 0) ? tmpRes :
                                       thisTyped._pathContext.CompareTo(objTyped._pathContext,
                                                                        LanguagePrimitives.GenericComparer);
                        }
                        return 0;
                    }
                    return tag1 - tag2;
                }
                return 1;
            }
            return ((obj is DisplayedFrom) == true) ? -1 : 0;
        }
        /// <summary>
        /// The cast has no type check, so an argument of another type throws InvalidCastException,
        /// while null passes through to the null branch.
        /// </summary>
        public int CompareTo(object obj) { return CompareTo((DisplayedFrom)obj); }
        /// <summary>
        /// Same ordering as the typed CompareTo, but the caller's comparer is passed into the Guid
        /// and list comparisons, so structural comparison of containers holding these values uses
        /// one comparer throughout.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var obj1 = (DisplayedFrom)obj;
            if (this is DisplayedFrom)
            {
                if ((obj1 is DisplayedFrom) == true)
                {
                    var tag1 = _tag;
                    var tag2 = obj1._tag;
                    if (tag1 == tag2)
                    {
                        if (Tag == 1)
                        {
                            var thisTyped = (Folder)this;
                            var objTyped = (Folder)obj1;
                            var tmpRes = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic
                                             <Guid>(
                                                 comp, thisTyped._currentFGuid, objTyped._currentFGuid);
                            return (tmpRes < 0) ? tmpRes : (tmpRes > 0) ? tmpRes : thisTyped._pathContext.CompareTo(objTyped._pathContext, comp);
                        }
                        return 0;
                    }
                    return tag1 - tag2;
                }
                return 1;
            }
            return ((obj1 is DisplayedFrom) == true) ? -1 : 0;
        }
        #endregion
        #region LanguagePrimitives.GenericHash* and Equality Operators      IStructuralEquatable        Primary     Override Object.GetHashCode
        // IStructuralEquatable
        public int GetHashCode(IEqualityComparer comp)
        {
            // Cases without data hash to their tag, so TestCreator hashes to 0 and Search to 2. A
            // Folder starts from 1, mixes in the path list hash and then the Guid hash. Each step
            // adds a fixed constant to the field hash plus the running value shifted left by 6 and
            // right by 2. Both fields that Equals compares are mixed in, so equal Folders hash
            // alike.
            if (this is DisplayedFrom)
            {
                var x = 0;
                int tag = _tag;
                if (tag == 1)
                {
                    var thisTyped = (Folder)this;
                    x = 1;
                    x = -1640531527 + (thisTyped._pathContext.GetHashCode(comp) + ((x << 6) + (x >> 2)));
                    x = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, thisTyped._currentFGuid) + ((x << 6) + (x >> 2)));
                    return x;
                }
                return _tag;
            }
            return 0;
        }
        /// <summary>
        /// Sealed, so the nested Folder case keeps this hash; runs the comparer-based hash with the
        /// F# generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
        /// <summary>
        /// True only when the other object is a DisplayedFrom with the same tag and, for Folders,
        /// the given comparer finds both the Guids and the path lists equal; null or any other type
        /// gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this is DisplayedFrom)
            {
                var other = obj as DisplayedFrom;
                if (other != null)
                {
                    var tag1 = _tag;
                    var tag2 = other._tag;
                    if (tag1 == tag2)
                    {
                        if (Tag == 1)
                        {
                            var thisTyped = (Folder)this;
                            var objTyped = (Folder)other;
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, thisTyped._currentFGuid, objTyped._currentFGuid) && thisTyped._pathContext.Equals(objTyped._pathContext, comp);
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return !(obj is DisplayedFrom);
        }
        /// <summary>
        /// Same tag-then-fields rule, using F# structural equality on the Guid and on the whole
        /// path list; a null argument gives false.
        /// </summary>
        public bool Equals(DisplayedFrom obj)
        {
            if (this is DisplayedFrom)
            {
                if (obj is DisplayedFrom)
                {
                    var tag1 = _tag;
                    var tag2 = obj._tag;
                    if (tag1 == tag2)
                    {
                        if (Tag == 1)
                        {
                            var thisTyped = (Folder)this;
                            var objTyped = (Folder)obj;
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(thisTyped._currentFGuid, objTyped._currentFGuid) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Guid>>(thisTyped._pathContext, objTyped._pathContext);
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return !(obj is DisplayedFrom);
        }
        /// <summary>
        /// Sealed so every case shares it: null or a non-DisplayedFrom argument is unequal, and
        /// anything else goes to the typed Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var other = obj as DisplayedFrom;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
        #endregion
    }
}
