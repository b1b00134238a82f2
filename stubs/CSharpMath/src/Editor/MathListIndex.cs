// Stand-in for CSharpMath.Editor.MathListIndex: a caret position, as a path from the outer list into nested lists.
using System;

namespace CSharpMath.Editor
{
    /// <summary>Which nested list of an atom a MathListIndex goes into.</summary>
    public enum MathListSubIndexType
    {
        None,
        Degree,
        Radicand,
        Numerator,
        Denominator,
        Subscript,
        Superscript,
        Inner,
    }

    /// <summary>
    /// AtomIndex is a position in one list. When SubIndexType is None that position is the final
    /// one (an insertion point 0..Count); otherwise the path goes on into the given nested list of
    /// the atom at AtomIndex, and SubIndex continues there.
    /// </summary>
    public sealed class MathListIndex : IEquatable<MathListIndex>
    {
        MathListIndex(int atomIndex, MathListSubIndexType subIndexType, MathListIndex subIndex)
        {
            AtomIndex = atomIndex;
            SubIndexType = subIndexType;
            SubIndex = subIndex;
        }

        public int AtomIndex { get; }
        public MathListSubIndexType SubIndexType { get; }
        public MathListIndex SubIndex { get; }

        public static MathListIndex Level0Index(int index) =>
            new MathListIndex(index, MathListSubIndexType.None, null);

        public static MathListIndex IndexAtLocation(int atomIndex, MathListSubIndexType type, MathListIndex subIndex) =>
            type == MathListSubIndexType.None || subIndex == null
                ? Level0Index(atomIndex)
                : new MathListIndex(atomIndex, type, subIndex);

        /// <summary>The position in the innermost list.</summary>
        public int FinalIndex => SubIndexType == MathListSubIndexType.None ? AtomIndex : SubIndex.FinalIndex;

        /// <summary>The same path with the final position one less (it may go below zero).</summary>
        public MathListIndex Previous => WithFinalIndex(FinalIndex - 1);

        /// <summary>The same path with the final position one more.</summary>
        public MathListIndex Next => WithFinalIndex(FinalIndex + 1);

        internal MathListIndex WithFinalIndex(int index) =>
            SubIndexType == MathListSubIndexType.None
                ? Level0Index(index)
                : new MathListIndex(AtomIndex, SubIndexType, SubIndex.WithFinalIndex(index));

        /// <summary>
        /// The position of the atom that owns the innermost list (its final index is that atom's
        /// index), or null at the outer level.
        /// </summary>
        internal MathListIndex LevelDown() =>
            SubIndexType == MathListSubIndexType.None ? null
            : SubIndex.SubIndexType == MathListSubIndexType.None ? Level0Index(AtomIndex)
            : new MathListIndex(AtomIndex, SubIndexType, SubIndex.LevelDown());

        /// <summary>The kind of the innermost nested list, None at the outer level.</summary>
        internal MathListSubIndexType FinalSubIndexType =>
            SubIndexType == MathListSubIndexType.None ? MathListSubIndexType.None
            : SubIndex.SubIndexType == MathListSubIndexType.None ? SubIndexType
            : SubIndex.FinalSubIndexType;

        /// <summary>Goes from the final atom into its nested list of the given kind, at position index.</summary>
        internal MathListIndex LevelUp(MathListSubIndexType type, int index) =>
            SubIndexType == MathListSubIndexType.None
                ? new MathListIndex(AtomIndex, type, Level0Index(index))
                : new MathListIndex(AtomIndex, SubIndexType, SubIndex.LevelUp(type, index));

        public bool Equals(MathListIndex other) =>
            other != null && other.AtomIndex == AtomIndex && other.SubIndexType == SubIndexType
            && (SubIndexType == MathListSubIndexType.None || SubIndex.Equals(other.SubIndex));

        public override bool Equals(object obj) => obj is MathListIndex other && Equals(other);

        public override int GetHashCode() =>
            HashCode.Combine(AtomIndex, SubIndexType, SubIndexType == MathListSubIndexType.None ? 0 : SubIndex.GetHashCode());

        public override string ToString() =>
            SubIndexType == MathListSubIndexType.None ? $"[{AtomIndex}]" : $"[{AtomIndex}, {SubIndexType}:{SubIndex}]";
    }
}
