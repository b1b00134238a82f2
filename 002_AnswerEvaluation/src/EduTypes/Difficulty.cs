/*
 * Holds a difficulty as a Level plus a RelativeDifficulty, with equality, hashing and ordering all
 * computed from those two fields. Ordering is lexicographic: level decides, and relDiff only
 * breaks ties. Equals is true exactly when CompareTo gives 0, so sorting and equality agree. The
 * object-typed overloads cast or type-test their argument and then apply the same field checks as
 * the typed ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace EduTypes
{
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct Difficulty : IEquatable<Difficulty>, IStructuralEquatable, IComparable<Difficulty>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Primary sort key, compared by its underlying numeric value.
        /// </summary>
        internal Level level;

        internal RelativeDifficulty relDiff;

        /// <summary>
        /// Returns the level result unless the levels are equal, so a lower level sorts first
        /// whatever either relDiff holds.
        /// </summary>
        public int CompareTo(Difficulty obj)
        {
            int num = 0;
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            Level level = this.level;
            Level level2 = obj.level;
            num = ((level <= level2) ? ((level < level2) ? -1 : 0) : 1);
            if (num != 0)
            {
                return num;
            }
            genericComparer = LanguagePrimitives.GenericComparer;
            RelativeDifficulty relativeDifficulty = this.relDiff;
            RelativeDifficulty relativeDifficulty2 = obj.relDiff;
            if (relativeDifficulty <= relativeDifficulty2)
            {
                if (relativeDifficulty < relativeDifficulty2)
                {
                    return -1;
                }
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// The argument must be a boxed Difficulty, since the unboxing cast fails for any other
        /// type.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((Difficulty)obj);
        }

        /// <summary>
        /// Applies the same level-then-relDiff rule as CompareTo(Difficulty), so structural and
        /// direct comparison give the same answer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Difficulty difficulty = (Difficulty)obj;
            int num = 0;
            Level level = this.level;
            Level level2 = difficulty.level;
            num = ((level <= level2) ? ((level < level2) ? -1 : 0) : 1);
            if (num != 0)
            {
                return num;
            }
            RelativeDifficulty relativeDifficulty = this.relDiff;
            RelativeDifficulty relativeDifficulty2 = difficulty.relDiff;
            if (relativeDifficulty <= relativeDifficulty2)
            {
                if (relativeDifficulty < relativeDifficulty2)
                {
                    return -1;
                }
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Folds relDiff and then level into an accumulator that starts at 0, adding a constant and
        /// shifted copies of the previous value at each step. With num at 0, the first step gives
        /// -1640531527 plus relDiff. Swapping the fold order would change every hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + ((int)this.relDiff + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)this.level + ((num << 6) + (num >> 2)));
            return num;
        }

        public override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The type test runs before the cast, so an object of another type returns false instead
        /// of throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Difficulty>(obj))
            {
                return false;
            }
            Difficulty difficulty = (Difficulty)obj;
            if (this.level == difficulty.level)
            {
                return this.relDiff == difficulty.relDiff;
            }
            return false;
        }

        public Difficulty(Level level, RelativeDifficulty relDiff)
        {
            this.level = level;
            this.relDiff = relDiff;
        }

        public Level Level => this.level;

        public RelativeDifficulty RelativeDifficulty => this.relDiff;

        public bool Equals(Difficulty obj)
        {
            if (this.level == obj.level)
            {
                return this.relDiff == obj.relDiff;
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Difficulty>(obj))
            {
                return false;
            }
            return this.Equals((Difficulty)obj);
        }
    }
}
