/*
 * Holds an ellipse as two radii and a rotation angle θ. EnlargeBy scales it by separate x and y
 * factors and returns a new value. The rest gives F#-style structural ordering, hashing and
 * equality over the three fields, ordering by RadiusX, then RadiusY, then θ.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
namespace ViewModel.Graph
{
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal struct Ellipse : IEquatable<Ellipse>, IStructuralEquatable, IComparable<Ellipse>, IComparable, IStructuralComparable
    {
        internal float RadiusX;
        internal float RadiusY;
        internal float θ;
        public Ellipse(float radiusX, float radiusY, float θ)
        {
            this.RadiusX = radiusX;
            this.RadiusY = radiusY;
            this.θ = θ;
        }
        /// <summary>
        /// A and B are the lengths of the unit axis directions (cosθ, sinθ) and (-sinθ, cosθ) after
        /// scaling x by α and y by β, and t is the angle of the first scaled direction. For
        /// example, θ=0, α=2, β=3 gives A=2, B=3, t=0, so the radii double and triple; θ=π/2 swaps
        /// the factors, giving A=β, B=α.
        /// </summary>
        internal Ellipse EnlargeBy(float α, float β)
        {
            float sinθ = (float)Math.Sin(θ);
            float cosθ = (float)Math.Cos(θ);
            var A = (float)Math.Sqrt(Operators.OperatorIntrinsics.PowSingle(α * cosθ, 2) + Operators.OperatorIntrinsics.PowSingle(β * sinθ, 2));
            var B = (float)Math.Sqrt(Operators.OperatorIntrinsics.PowSingle(α * sinθ, 2) + Operators.OperatorIntrinsics.PowSingle(β * cosθ, 2));
            var t = (float)Math.Atan2(β * sinθ, α * cosθ);
            return new Ellipse(A * this.RadiusX, B * this.RadiusY, t);
        }

        /// <summary>
        /// Ordinary floats are ordered directly; the comparer is reached only when none of &lt;,
        /// &gt; or == holds, which happens when either value is NaN.
        /// </summary>
        private static int CompareSingle(IComparer comparer, float x, float y)
        {
            if (x < y) return -1;
            if (x > y) return 1;
            if (x == y) return 0;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comparer, x, y);
        }

        /// <summary>
        /// Unlike ==, this counts two NaNs as the same, so Equals(Ellipse) holds for an ellipse
        /// with NaN fields compared with itself.
        /// </summary>
        private static bool SameSingle(float x, float y)
        {
            return x == y || (float.IsNaN(x) && float.IsNaN(y));
        }

        private int CompareWith(Ellipse other, IComparer comparer)
        {
            int result = CompareSingle(comparer, RadiusX, other.RadiusX);
            if (result != 0) return result;
            result = CompareSingle(comparer, RadiusY, other.RadiusY);
            if (result != 0) return result;
            return CompareSingle(comparer, θ, other.θ);
        }

        public int CompareTo(Ellipse obj)
        {
            return CompareWith(obj, LanguagePrimitives.GenericComparer);
        }

        public int CompareTo(object obj)
        {
            return CompareTo((Ellipse)obj);
        }

        /// <summary>
        /// An argument that is not a boxed Ellipse makes the cast throw.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            return CompareWith((Ellipse)obj, comp);
        }

        /// <summary>
        /// Fields are mixed in reverse order, θ first, and each step folds the previous hash in by
        /// shifts before adding the field's hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, θ) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, RadiusY) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, RadiusX) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Uses ==, so any NaN field makes this false, and comp is not consulted.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is Ellipse))
            {
                return false;
            }
            var other = (Ellipse)obj;
            return RadiusX == other.RadiusX && RadiusY == other.RadiusY && θ == other.θ;
        }

        public bool Equals(Ellipse obj)
        {
            return SameSingle(RadiusX, obj.RadiusX) && SameSingle(RadiusY, obj.RadiusY) && SameSingle(θ, obj.θ);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Ellipse))
            {
                return false;
            }
            return Equals((Ellipse)obj);
        }
    }
}
