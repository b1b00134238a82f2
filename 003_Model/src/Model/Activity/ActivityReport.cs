/*
 * Records which activity is currently active, either an assignment identified by an int or a
 * question set identified by a Guid, as an F# union packed into one struct. Both fields sit side
 * by side; _tag (0 or 1) says which one holds a value, and the other stays at its default.
 * Equality, hashing and ordering compare the tag first, then only the field the tag selects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Model.Activity
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Size = 1, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [Struct]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial struct ActivityReport : IEquatable<ActivityReport>, IStructuralEquatable, IComparable<ActivityReport>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _taId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Guid _testGuid;

        /// <summary>
        /// 0 means assignment and 1 means question set. A default(ActivityReport) has tag 0 and id
        /// 0, so it equals NewAssignmentActive(0).
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _tag;

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static ActivityReport NewAssignmentActive(int _taId)
        {
            // _testGuid is left as Guid.Empty.
            return new ActivityReport(_taId, 0, createNew: false);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static ActivityReport NewQuestionSetActive(Guid _testGuid)
        {
            return new ActivityReport(_testGuid, 1, 0);
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public int taId => _taId;

        /// <summary>
        /// On the assignment case this returns Guid.Empty rather than failing; likewise taId
        /// returns 0 on the question-set case.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public Guid testGuid => _testGuid;

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag => _tag;

        /// <summary>
        /// The bool and byte parameters only tell the two constructors apart; their values are not
        /// read. Calling this() first zeroes every field, so the field not set stays at its
        /// default.
        /// </summary>
        [DebuggerNonUserCode]
        internal ActivityReport(int _taId, int _tag, bool createNew) : this()
        {
            this._taId = _taId;
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        internal ActivityReport(Guid _testGuid, int _tag, byte createNew) : this()
        {
            this._testGuid = _testGuid;
            this._tag = _tag;
        }

        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// AssignmentActive (tag 0) sorts before QuestionSetActive (tag 1). Within the assignment
        /// case the ids are compared with &lt; and &gt; to avoid overflow.
        /// </summary>
        public int CompareTo(ActivityReport obj)
        {
            int num = _tag;
            int tag = obj._tag;
            if (num == tag)
            {
                if (Tag == 0)
                {
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    int taId = _taId;
                    int taId2 = obj._taId;
                    if (taId < taId2)
                    {
                        return -1;
                    }

                    return (taId > taId2) ? 1 : 0;
                }

                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(LanguagePrimitives.GenericComparer, _testGuid, obj._testGuid);
            }

            // A different tag gives 0 - 1 = -1 or 1 - 0 = 1.
            return num - tag;
        }

        /// <summary>
        /// Unboxing throws NullReferenceException for null and InvalidCastException for another
        /// type.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((ActivityReport)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            ActivityReport activityReport = (ActivityReport)obj;
            int num = _tag;
            int tag = activityReport._tag;
            if (num == tag)
            {
                if (Tag == 0)
                {
                    int taId = _taId;
                    int taId2 = activityReport._taId;
                    if (taId < taId2)
                    {
                        return -1;
                    }

                    return (taId > taId2) ? 1 : 0;
                }

                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(comp, _testGuid, activityReport._testGuid);
            }

            return num - tag;
        }

        /// <summary>
        /// NewAssignmentActive(7) hashes to -1640531527 + 7 = -1640531520. The question-set case
        /// adds 64 and the Guid's hash under comp.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            if (Tag == 0)
            {
                num = 0;
                num = -1640531527 + (_taId + ((num << 6) + (num >> 2)));
                return num;
            }

            num = 1;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, _testGuid) + ((num << 6) + (num >> 2)));
            return num;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The type test runs first, so null or a boxed value of another type gives false instead
        /// of throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ActivityReport>(obj))
            {
                return false;
            }

            ActivityReport activityReport = (ActivityReport)obj;
            int num = _tag;
            int tag = activityReport._tag;
            if (num == tag)
            {
                if (Tag == 0)
                {
                    return _taId == activityReport._taId;
                }

                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, _testGuid, activityReport._testGuid);
            }

            return false;
        }

        public bool Equals(ActivityReport obj)
        {
            int num = _tag;
            int tag = obj._tag;
            if (num == tag)
            {
                if (Tag == 0)
                {
                    return _taId == obj._taId;
                }

                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(_testGuid, obj._testGuid);
            }

            return false;
        }

        /// <summary>
        /// A null obj or another type gives false; anything else is unboxed and compared with the
        /// typed Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ActivityReport>(obj))
            {
                return false;
            }

            return Equals((ActivityReport)obj);
        }
    }
}
