/*
 * Defines value-compared records used when drawing. RetainedObject is a closed set of cases told
 * apart by an integer tag: an ellipse with its paint, a path with its paint, a math painter with a
 * point, and one shared empty value. Equality and hashing compare tags first, then the payload of
 * the matching subclass. RetainedPaintableCollection releases its optional ConcurrentCD,
 * DrawingState bundles a point with two flags and compares all three, and Contour joins another
 * contour's reversed points onto its front.
 */
using System;
using CSharpMath.SkiaSharp;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using SkiaSharp;
using FSUtils;

namespace ViewModel.Graph
{
    [Serializable]
    internal class RetainedObject : IEquatable<RetainedObject>
    {
        /// <summary>
        /// Tags are 0 for REllipse, 1 for RPath, 2 for RMaths and 3 for RNothing; Equals relies on
        /// equal tags meaning the same subclass.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// RNothing is always this one instance, and it equals any other object tagged 3.
        /// </summary>
        private static readonly RetainedObject _unique_RNothing = new RetainedObject(3);

        internal RetainedObject(int tag)
        {
            _tag = tag;
        }

        internal static RetainedObject NewREllipse(SKRect item1, SKPaint item2)
        {
            return new REllipse(item1, item2);
        }

        internal static RetainedObject NewRPath(SKPath item1, SKPaint item2)
        {
            return new RPath(item1, item2);
        }

        internal static RetainedObject NewRMaths(MathPainter item1, SKPoint item2)
        {
            return new RMaths(item1, item2);
        }

        internal static RetainedObject RNothing
        {
            get { return _unique_RNothing; }
        }

        internal int Tag
        {
            get { return _tag; }
        }

        public bool Equals(RetainedObject obj)
        {
            // Equal tags guarantee that the casts below succeed.
            if (obj is null || _tag != obj._tag)
            {
                return false;
            }
            switch (this)
            {
                case REllipse ellipse:
                    var otherEllipse = (REllipse)obj;
                    // The rectangle is a struct compared by value; the paint goes through the
                    // static object.Equals, which accepts nulls and otherwise calls the paint's
                    // own Equals.
                    return ellipse.item1.Equals(otherEllipse.item1) && Equals(ellipse.item2, otherEllipse.item2);
                case RPath path:
                    var otherPath = (RPath)obj;
                    return Equals(path.item1, otherPath.item1) && Equals(path.item2, otherPath.item2);
                case RMaths maths:
                    var otherMaths = (RMaths)obj;
                    return Equals(maths.item1, otherMaths.item1) && maths.item2.Equals(otherMaths.item2);
                default:
                    // Only the tag-3 case reaches here, and it has no payload to compare.
                    return true;
            }
        }

        public sealed override bool Equals(object obj)
        {
            var other = obj as RetainedObject;
            return other != null && Equals(other);
        }

        public sealed override int GetHashCode()
        {
            switch (this)
            {
                case REllipse ellipse:
                    // Null payloads hash as 0, in line with Equals treating two null references as
                    // equal.
                    return Combine(_tag, ellipse.item1.GetHashCode(), ellipse.item2?.GetHashCode() ?? 0);
                case RPath path:
                    return Combine(_tag, path.item1?.GetHashCode() ?? 0, path.item2?.GetHashCode() ?? 0);
                case RMaths maths:
                    return Combine(_tag, maths.item1?.GetHashCode() ?? 0, maths.item2.GetHashCode());
                default:
                    // RNothing hashes to its tag, 3.
                    return _tag;
            }
        }

        private static int Combine(int tag, int first, int second)
        {
            unchecked
            {
                var hash = tag;
                // Example: Combine(0, 5, 7) gives (0 * 31 + 5) * 31 + 7 = 162; unchecked lets
                // large hashes wrap instead of throwing in checked builds.
                hash = hash * 31 + first;
                hash = hash * 31 + second;
                return hash;
            }
        }

        [Serializable]
        internal class REllipse : RetainedObject
        {
            internal readonly SKRect item1;
            internal readonly SKPaint item2;

            /// <summary>
            /// The tag passed to the base constructor is what Equals and GetHashCode switch on, so
            /// each subclass must keep its own value.
            /// </summary>
            internal REllipse(SKRect item1, SKPaint item2) : base(0)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
        }

        [Serializable]
        internal class RPath : RetainedObject
        {
            internal readonly SKPath item1;
            internal readonly SKPaint item2;

            internal RPath(SKPath item1, SKPaint item2) : base(1)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
        }

        [Serializable]
        internal class RMaths : RetainedObject
        {
            internal readonly MathPainter item1;
            internal readonly SKPoint item2;

            internal RMaths(MathPainter item1, SKPoint item2) : base(2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
        }
    }

    [Serializable]
    internal partial class RetainedPaintableCollection
    {
        internal RetainedPaintable[] retainedPaintables;
        internal FSharpValueOption<ConcurrentCD> concurrentCd;

        internal void Dispose()
        {
            // Disposal runs only when a ConcurrentCD is present; an empty value leaves nothing to
            // release.
            if (concurrentCd.IsSome)
            {
                concurrentCd.Value.Dispose();
            }
        }
    }

    [Serializable]
    internal partial struct DrawingState : IEquatable<DrawingState>
    {
        internal SKPoint CurrentPoint;
        internal bool Inside;
        internal bool CurrDrawnTo;

        internal DrawingState(SKPoint currentPoint, bool inside, bool currDrawnTo)
        {
            CurrentPoint = currentPoint;
            Inside = inside;
            CurrDrawnTo = currDrawnTo;
        }

        public override int GetHashCode()
        {
            var hash = 0;
            // Example: with CurrDrawnTo false, the first step is Mix(0, 0) = -1640531527, which
            // then feeds the Inside step.
            hash = Mix(hash, CurrDrawnTo ? 1 : 0);
            hash = Mix(hash, Inside ? 1 : 0);
            hash = Mix(hash, CurrentPoint.GetHashCode());
            return hash;
        }

        private static int Mix(int hash, int value)
        {
            unchecked
            {
                // unchecked lets the additions wrap on overflow rather than throw.
                return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
            }
        }

        public bool Equals(DrawingState obj)
        {
            // Compares the same three fields the hash mixes, so equal states always hash alike.
            return CurrentPoint.Equals(obj.CurrentPoint) && Inside == obj.Inside && CurrDrawnTo == obj.CurrDrawnTo;
        }

        public override bool Equals(object obj)
        {
            return obj is DrawingState other && Equals(other);
        }
    }

    [Serializable]
    internal partial class Contour
    {
        internal ValueTuple<int, int, bool> head;
        internal ValueTuple<int, int, bool> tail;
        internal FSharpList<GraphTypes.Vector2D> forward;
        internal FSharpList<GraphTypes.Vector2D> backward;

        internal void AddContourToHead(Contour c)
        {
            // op_Append concatenates, so c's reversed path comes before the existing forward
            // points; tail and backward stay as they were.
            forward = Operators.op_Append(c.GetReversedPath, forward);
            // The joined contour now starts where c started.
            head = c.head;
        }
    }
}
