/*
 * Defines the values passed into and out of a search. ContentResult either holds a content value
 * with an authorized flag or marks the content as unknown. SearchRestriction limits a search to
 * one syllabus record or to an array of course records. CourseRecord holds course data whose
 * identity is only its Guid, and SearchFor holds six boolean options. In both abstract unions,
 * equality, hashing and ordering first compare which case a value is and then its fields, handing
 * field work to FSharp.Core generic helpers so nested values are compared structurally.
 */
using System;

namespace EduTypes
{
    /// <summary>
    /// Outside this assembly a value can only be a FoundContent or the shared unknown instance,
    /// because the base and case constructors are internal and values come from NewFoundContent or
    /// UnknownContent.
    /// </summary>
    [Serializable]
    [Microsoft.FSharp.Core.RequireQualifiedAccess]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract class ContentResult<Content> : System.IEquatable<ContentResult<Content>>, System.IComparable<ContentResult<Content>>, System.IComparable, System.Collections.IStructuralEquatable, System.Collections.IStructuralComparable
    {
        internal ContentResult()
        { }

        /// <summary>
        /// One shared instance stands for every unknown result, so UnknownContent hands out the
        /// same object on each call.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly ContentResult<Content> _unique_UnknownContent = new ContentResult<Content>._UnknownContent();

        [Serializable]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class FoundContent : ContentResult<Content>
        {
            /// <summary>
            /// The wrapped content value; it may be null when Content is a reference type, and the
            /// generic helpers below accept that.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Content item1;
            /// <summary>
            /// Kept next to the content so the caller can see whether the found item may be shown.
            /// It takes part in equality, hashing and ordering.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _authorized;

            internal FoundContent(Content item1, bool _authorized)
            {
                this.item1 = item1;
                this._authorized = _authorized;
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            public Content Item1 { get { return item1; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            public bool authorized { get { return _authorized; } }
        }

        /// <summary>
        /// Internal, so callers check for this case through IsUnknownContent, not by type.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _UnknownContent : ContentResult<Content>
        {
            internal _UnknownContent()
            { }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static ContentResult<Content> NewFoundContent(Content item1, bool _authorized) { return new ContentResult<Content>.FoundContent(item1, _authorized); }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static ContentResult<Content> UnknownContent { [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)] get { return _unique_UnknownContent; } }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsUnknownContent { get { return this is ContentResult<Content>._UnknownContent; } }

        public override string ToString()
        {
            // FSUtils.ToStr.anyToString prints the case name and fields in F# structural style.
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Ordering puts every FoundContent before the unknown case. The tags are Found = 0 and
        /// Unknown = 1. Comparing a FoundContent with UnknownContent gives 0 - 1 = -1, and the
        /// reverse gives 1.
        /// </summary>
        public int CompareTo(ContentResult<Content> obj)
        {
            if (this == null) return obj == null ? 0 : -1;
            if (obj == null) return 1;
            int thisTag = this is ContentResult<Content>._UnknownContent ? 1 : 0;
            int objTag = obj is ContentResult<Content>._UnknownContent ? 1 : 0;
            if (thisTag != objTag) return thisTag - objTag;
            if (this is ContentResult<Content>.FoundContent)
            {
                ContentResult<Content>.FoundContent thisCase = ((ContentResult<Content>.FoundContent)this);
                ContentResult<Content>.FoundContent objCase = ((ContentResult<Content>.FoundContent)obj);
                // Content is compared first with the default FSharp.Core comparer. The authorized
                // flag only breaks ties between equal contents.
                int itemComparison = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Content>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, thisCase.Item1, objCase.Item1);
                if (itemComparison < 0) return itemComparison;
                if (itemComparison > 0) return itemComparison;
                // Maps the flag to 0 or 1, so false sorts before true. For example, (x, false)
                // against (x, true) gives -1.
                return (thisCase.authorized ? 1 : 0) < (objCase.authorized ? 1 : 0) ? -1 : (thisCase.authorized ? 1 : 0) > (objCase.authorized ? 1 : 0) ? 1 : 0;
            }
            return 0;
        }

        /// <summary>
        /// A null argument casts to null and compares as 1. An argument of any other type makes the
        /// cast throw.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((ContentResult<Content>)obj);
        }

        /// <summary>
        /// Same ordering as the typed overload, but the content is compared with the caller's
        /// comparer. This lets structural comparison of containers reach into the content.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            ContentResult<Content> tobj = (ContentResult<Content>)obj;
            if (this == null) return tobj == null ? 0 : -1;
            if (tobj == null) return 1;
            int thisTag = this is ContentResult<Content>._UnknownContent ? 1 : 0;
            int objTag = tobj is ContentResult<Content>._UnknownContent ? 1 : 0;
            if (thisTag != objTag) return thisTag - objTag;
            if (this is ContentResult<Content>.FoundContent)
            {
                ContentResult<Content>.FoundContent thisCase = ((ContentResult<Content>.FoundContent)this);
                ContentResult<Content>.FoundContent objCase = ((ContentResult<Content>.FoundContent)tobj);
                int itemComparison = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Content>(comp, thisCase.Item1, objCase.Item1);
                if (itemComparison < 0) return itemComparison;
                if (itemComparison > 0) return itemComparison;
                return (thisCase.authorized ? 1 : 0) < (objCase.authorized ? 1 : 0) ? -1 : (thisCase.authorized ? 1 : 0) > (objCase.authorized ? 1 : 0) ? 1 : 0;
            }
            return 0;
        }

        /// <summary>
        /// A FoundContent mixes the flag and then the content hash into an accumulator. Each step
        /// adds a fixed constant to the new value plus the old hash shifted left 6 and right 2.
        /// UnknownContent hashes to 1.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this == null) return 0; else {
                int _hash = 0;
                if (this is ContentResult<Content>.FoundContent)
                {
                    ContentResult<Content>.FoundContent tobj;
                    tobj = ((ContentResult<Content>.FoundContent)this);
                    // With _hash starting at 0 the shifts add nothing, so this step gives the
                    // constant plus 1 for authorized, or plus 0 otherwise. The content hash is
                    // mixed in after it.
                    _hash = (-1640531527) + ((tobj._authorized ? 1 : 0) + ((_hash << 6) + (_hash >> 2)));
                    _hash = (-1640531527) + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Content>(comp, tobj.item1) + ((_hash << 6) + (_hash >> 2)));
                    return _hash;
                }
                return this is ContentResult<Content>._UnknownContent ? 1 : 0;
            }
        }

        /// <summary>
        /// Sealed so that every case hashes with the same generic comparer used by Equals, which
        /// keeps equal values on equal hashes.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Any argument that is not a ContentResult, null included, gives false. The content is
        /// compared with the supplied comparer.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this == null) return obj == null;
            {
                var tobj = obj as ContentResult<Content>;
                if (tobj != null)
                {
                    int thisTag = this is ContentResult<Content>._UnknownContent ? 1 : 0;
                    int objTag = tobj is ContentResult<Content>._UnknownContent ? 1 : 0;
                    // Values of different cases are never equal. Two unknown values are always
                    // equal, even if they are separate instances.
                    if (thisTag != objTag) return false;
                    if (this is ContentResult<Content>.FoundContent)
                    {
                        ContentResult<Content>.FoundContent thisCase = ((ContentResult<Content>.FoundContent)this);
                        ContentResult<Content>.FoundContent objCase = ((ContentResult<Content>.FoundContent)tobj);
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Content>(comp, thisCase.Item1, objCase.Item1) && thisCase.authorized == objCase.authorized;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Typed equality compares the content with the library's default generic equality, not a
        /// supplied comparer, and then requires the same authorized flag.
        /// </summary>
        public bool Equals(ContentResult<Content> obj)
        {
            if (this == null) return obj == null;
            if (obj == null) return false;
            int thisTag = this is ContentResult<Content>._UnknownContent ? 1 : 0;
            int objTag = obj is ContentResult<Content>._UnknownContent ? 1 : 0;
            if (thisTag != objTag) return false;
            if (this is ContentResult<Content>.FoundContent)
            {
                ContentResult<Content>.FoundContent thisCase = ((ContentResult<Content>.FoundContent)this);
                ContentResult<Content>.FoundContent objCase = ((ContentResult<Content>.FoundContent)obj);
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Content>(thisCase.Item1, objCase.Item1) && thisCase.authorized == objCase.authorized;
            }
            return true;
        }

        /// <summary>
        /// Sealed so that object equality always goes through the typed comparison above.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var tobj = obj as ContentResult<Content>;
            return tobj != null && Equals(tobj);
        }
    }

    [Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public partial class CourseRecord : System.IComparable
    {
        /// <summary>
        /// Only guid takes part in equality, hashing and ordering. The syllabus list, name and
        /// description can differ between records that still count as equal.
        /// </summary>
        internal Microsoft.FSharp.Collections.FSharpList<SyllabusRecord> syllabusRecords;

        internal string name;

        internal System.Guid guid;

        internal string description;

        /// <summary>
        /// Two records with the same Guid are equal. A null argument or one of another type throws
        /// ArgumentException instead of returning false.
        /// </summary>
        public override bool Equals(object yobj)
        {
            var tmp = yobj as CourseRecord;
            if (tmp != null)
            {
                CourseRecord obj = tmp;
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Guid>(this.guid, obj.guid);
            }
            else
                throw new global::System.ArgumentException("cannot compare values of different types", "yobj");
        }

        public override int GetHashCode()
        {
            return this.guid.GetHashCode();
        }

        /// <summary>
        /// Only reachable through IComparable. It orders records by Guid and throws on null or on
        /// any other type, just as Equals does.
        /// </summary>
        int System.IComparable.CompareTo(object yobj)
        {
            var tmp = yobj as CourseRecord;
            if (tmp != null)
            {
                CourseRecord obj = tmp;
                CourseRecord callVal = this;
                return callVal.guid.CompareTo(obj.guid);
            }

            throw new global::System.ArgumentException("cannot compare values of different types", "yobj");
        }
    }

    /// <summary>
    /// Supports equality and hashing but no ordering, so restrictions cannot be sorted or used as
    /// keys in ordered collections.
    /// </summary>
    [Serializable]
    [Microsoft.FSharp.Core.RequireQualifiedAccess]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract class SearchRestriction : System.IEquatable<SearchRestriction>, System.Collections.IStructuralEquatable
    {
        internal SearchRestriction()
        { }

        [Serializable]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SingleSyllabus : SearchRestriction
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly SyllabusRecord item;

            internal SingleSyllabus(SyllabusRecord item)
            {
                this.item = item;
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            public SyllabusRecord Item { get { return item; } }
        }

        [Serializable]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class InCourses : SearchRestriction
        {
            /// <summary>
            /// The array is stored as given, with no copy. Equality and hashing use FSharp.Core
            /// generic helpers, which compare arrays element by element, so two distinct arrays
            /// holding records with the same Guids are equal.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly CourseRecord[] item;

            internal InCourses(CourseRecord[] item)
            {
                this.item = item;
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            public CourseRecord[] Item { get { return item; } }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static SearchRestriction NewSingleSyllabus(SyllabusRecord item) { return new SearchRestriction.SingleSyllabus(item); }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static SearchRestriction NewInCourses(CourseRecord[] item) { return new SearchRestriction.InCourses(item); }

        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Each case adds its tag into the accumulator before its field hash. A SingleSyllabus
        /// starts at 0, giving the constant plus the record hash. An InCourses starts at 1, giving
        /// the constant plus the array hash plus 64, because 1 &lt;&lt; 6 = 64 and 1 &gt;&gt; 2 =
        /// 0.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this == null) return 0; else {
                int _hash = 0;
                if (this is SearchRestriction.SingleSyllabus)
                {
                    SearchRestriction.SingleSyllabus tobj;
                    tobj = ((global::EduTypes.SearchRestriction.SingleSyllabus)this);
                    return (-1640531527) + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<SyllabusRecord>(comp, tobj.item) + ((_hash << 6) + (_hash >> 2)));
                }
                else
                {
                    _hash = 1;
                    var tobj = ((global::EduTypes.SearchRestriction.InCourses)this); return (-1640531527) + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<CourseRecord[]>(comp, tobj.item) + ((_hash << 6) + (_hash >> 2)));
                }
            }
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this == null) return obj == null;
            {
                var tobj = obj as SearchRestriction;
                if (tobj != null)
                {
                    // The case is decided by whether each value is an InCourses. When both match,
                    // the test for SingleSyllabus picks which field to compare with the supplied
                    // comparer.
                    return (this is SearchRestriction.InCourses ? 1 : 0) == (tobj is SearchRestriction.InCourses ? 1 : 0) ?
                           this is SearchRestriction.SingleSyllabus ?
                               (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SyllabusRecord>(comp,
                                    ((global::EduTypes.SearchRestriction.SingleSyllabus)this).item,
                                    ((global::EduTypes.SearchRestriction.SingleSyllabus)tobj).item)) : (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<CourseRecord[]>(comp,
                                    ((global::EduTypes.SearchRestriction.InCourses)this).item,
                                    ((global::EduTypes.SearchRestriction.InCourses)tobj).item))
                           :
                           false;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool Equals(SearchRestriction obj)
        {
            if (this == null) return obj == null;
            // The && binds tighter than ?:, so a null argument or a case mismatch falls through to
            // false before any field cast runs.
            return
                    obj != null &&
                   (this is SearchRestriction.InCourses ? 1 : 0) == (obj is SearchRestriction.InCourses ? 1 : 0) ?
                   this is SearchRestriction.SingleSyllabus ?
                           global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<SyllabusRecord>(((global::EduTypes.SearchRestriction.SingleSyllabus)this).Item, ((global::EduTypes.SearchRestriction.SingleSyllabus)obj).Item) :
                           global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<CourseRecord[]>(((global::EduTypes.SearchRestriction.InCourses)this).Item, ((global::EduTypes.SearchRestriction.InCourses)obj).Item)
                   :
                   false;
        }

        public sealed override bool Equals(object obj)
        {
            var tobj = obj as SearchRestriction;
            return tobj != null && Equals(tobj);
        }
    }

    [Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public partial class SearchFor
    {
        /// <summary>
        /// All six flags take part in Equals. A new flag must be added to that comparison, or
        /// options that differ only in it will count as equal.
        /// </summary>
        internal bool test;

        internal bool IncludeRelated;

        internal bool IncludeQueued;

        internal bool IncludeGroups;

        internal bool folder;

        internal bool IncludeDeleted;

        /// <summary>
        /// All six flags must match. Any non-SearchFor argument, null included, is never equal.
        /// </summary>
        public override bool Equals(object yObj)
        {
            var tmp = yObj as SearchFor;
            if (tmp != null)
            {
                var obj = tmp;
                // Compares every flag with &&, so the first differing flag decides the result as
                // false.
                return (((obj.IncludeQueued == this.IncludeQueued) && (obj.IncludeRelated == this.IncludeRelated)) && (obj.IncludeDeleted == this.IncludeDeleted)) && (obj.IncludeGroups == this.IncludeGroups) && (obj.test == this.test) && (obj.folder == this.folder);
            }
            else
                return false;
        }
    }
}
