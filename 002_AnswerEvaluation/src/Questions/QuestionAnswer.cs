/*
 * Represents a quiz answer as a tagged union with one nested subclass per answer kind. The base
 * class holds only an integer tag, and each subclass passes its own fixed tag to the base
 * constructor and keeps its payload in readonly fields. The static New* methods build each case,
 * and GiveUp returns one shared instance with no payload. Equality and hashing check tags first,
 * then hand the payload comparison to QuizHelpers. Callers can tell cases apart by Tag or by
 * testing for the nested type.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EduTypes;
using Formulas;
using AnswerEvaluation;

namespace Questions
{
    [Serializable]
    public partial class QPAns : IEquatable<QPAns>, IStructuralEquatable
    {
        /// <summary>
        /// The discriminator for the case. The nested constructors use 0 through 21 and GiveUp uses
        /// 22, so no two kinds share a value. The tag checks in the Equals overloads depend on
        /// that.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// Built directly from the base constructor, not from a subclass, so it carries no payload.
        /// The GiveUp property hands out this single instance every time.
        /// </summary>
        internal static readonly QPAns _unique_GiveUp = new QPAns(22);

        /// <summary>
        /// Internal, so code outside the assembly cannot add new answer kinds. Only the nested
        /// cases and GiveUp call it.
        /// </summary>
        internal QPAns(int tag)
        {
            _tag = tag;
        }

        /// <summary>
        /// Each factory returns the base type and hides the concrete subclass. Callers recover the
        /// payload by casting to the nested type that matches the Tag.
        /// </summary>
        public static QPAns NewFl(FloatProperties item) => new Fl(item);
        public static QPAns NewInt(int item) => new Int(item);
        public static QPAns NewComplex(System.Numerics.Complex item) => new Complex(item);
        public static QPAns NewChoice(int item1, FSharpOption<Formula> item2) => new Choice(item1, item2);
        public static QPAns NewChoices(bool[] item) => new Choices(item);
        public static QPAns NewOrder(Tuple<int, FSharpOption<QPAns>>[] item) => new Order(item);
        public static QPAns NewStr(string item) => new Str(item);
        public static QPAns NewMatFl(FloatProperties[,] item) => new MatFl(item);
        public static QPAns NewMatFormulas(Formula[,] item) => new MatFormulas(item);
        public static QPAns NewCoords(FSharpList<FloatProperties> item) => new Coords(item);
        public static QPAns NewFa(Formula item) => new Fa(item);
        public static QPAns NewEquation(Formulas.Equation item) => new Equation(item);
        public static QPAns NewFaList(FSharpList<Formula> item) => new FaList(item);
        public static QPAns NewFlList(FSharpList<FSharpChoice<FloatProperties, Formula>> item) => new FlList(item);
        public static QPAns NewListMatFl(FSharpList<FloatProperties[,]> item) => new ListMatFl(item);
        public static QPAns NewListMatFa(FSharpList<Formula[,]> item) => new ListMatFa(item);
        public static QPAns NewListCoordsFl(FSharpList<FSharpList<FloatProperties>> item) => new ListCoordsFl(item);
        public static QPAns NewListCoordsFa(FSharpList<FSharpList<Formula>> item) => new ListCoordsFa(item);
        public static QPAns NewComplexList(FSharpList<System.Numerics.Complex> item) => new ComplexList(item);
        /// <summary>
        /// This is the only factory besides Choice and Ratio that takes two arguments. It stores
        /// the display type next to the interval list.
        /// </summary>
        public static QPAns NewIntervals(FSharpList<global::Intervals.Interval> item1, global::Intervals.RangeDisplayType _displayType) => new Intervals(item1, _displayType);
        public static QPAns NewMap(ImmutableArray<ValueTuple<char, double>> item) => new Map(item);
        public static QPAns NewRatio(Formula item1, Formula item2) => new Ratio(item1, item2);

        /// <summary>
        /// Returns the same static object each time. Every give-up answer is therefore one
        /// reference, and its Tag is 22.
        /// </summary>
        public static QPAns GiveUp => _unique_GiveUp;

        /// <summary>
        /// Read-only view of _tag. The tag is chosen by whichever constructor ran and never changes
        /// afterwards.
        /// </summary>
        public int Tag => _tag;

        /// <summary>
        /// Hashing is done entirely by QuizHelpers, which receives the caller's comparer, this
        /// answer and a null third argument.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            return QuizHelpers.ComputeQPAnsHash(comp, this, null);
        }

        /// <summary>
        /// Sealed, so no case can replace it. Plain hashing goes through the F# generic equality
        /// comparer, which routes it into the same helper as the structural overload.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The structural-equality path, used when a comparer is supplied. An argument that is null
        /// or not a QPAns returns false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            QPAns other = obj as QPAns;
            // Checking tags first means the helper only ever receives two answers of the same
            // kind. A Fl never equals an Int, even for the same number.
            if (other != null && _tag == other._tag)
            {
                return QuizHelpers.QPAnsEqualsWithComparer(this, other, comp, null);
            }
            return false;
        }

        /// <summary>
        /// Typed equality applies the same tag filter as the comparer overload but calls
        /// QPAnsEquals, which takes no comparer. A null argument returns false.
        /// </summary>
        public bool Equals(QPAns obj)
        {
            if (obj != null && _tag == obj._tag)
            {
                return QuizHelpers.QPAnsEquals(this, obj, null);
            }
            return false;
        }

        /// <summary>
        /// Sealed, and it forwards to the typed Equals after the cast. Object-based equality
        /// therefore uses QPAnsEquals, not the comparer variant.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            QPAns other = obj as QPAns;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }

        /// <summary>
        /// Tag 0: a single real-valued answer held as FloatProperties.
        /// </summary>
        [Serializable]
        public class Fl : QPAns
        {
            internal readonly FloatProperties item;
            internal Fl(FloatProperties item) : base(0) { this.item = item; }
            public FloatProperties Item => item;
        }

        /// <summary>
        /// Tag 1: an integer answer. It is kept apart from Fl by its tag, so the two never compare
        /// equal.
        /// </summary>
        [Serializable]
        public class Int : QPAns
        {
            internal readonly int item;
            internal Int(int item) : base(1) { this.item = item; }
            public int Item => item;
        }

        [Serializable]
        public class Complex : QPAns
        {
            /// <summary>
            /// Written out in full because the nested class named Complex hides
            /// System.Numerics.Complex inside QPAns.
            /// </summary>
            internal readonly System.Numerics.Complex item;
            internal Complex(System.Numerics.Complex item) : base(2) { this.item = item; }
            public System.Numerics.Complex Item => item;
        }

        [Serializable]
        public class Choice : QPAns
        {
            /// <summary>
            /// Tag 3: an integer choice, paired with an optional formula in item2.
            /// </summary>
            internal readonly int item1;
            internal readonly FSharpOption<Formula> item2;
            internal Choice(int item1, FSharpOption<Formula> item2) : base(3)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
            public int Item1 => item1;
            public FSharpOption<Formula> Item2 => item2;
        }

        [Serializable]
        public class Choices : QPAns
        {
            /// <summary>
            /// Tag 4: one flag per option. The readonly modifier fixes only the array reference;
            /// code holding Item can still change the elements.
            /// </summary>
            internal readonly bool[] item;
            internal Choices(bool[] item) : base(4) { this.item = item; }
            public bool[] Item => item;
        }

        [Serializable]
        public class Order : QPAns
        {
            /// <summary>
            /// Tag 5: each entry pairs an integer with an optional nested QPAns. An order answer
            /// can therefore contain other answers, including another Order.
            /// </summary>
            internal readonly Tuple<int, FSharpOption<QPAns>>[] item;
            internal Order(Tuple<int, FSharpOption<QPAns>>[] item) : base(5) { this.item = item; }
            public Tuple<int, FSharpOption<QPAns>>[] Item => item;
        }

        [Serializable]
        public class Str : QPAns
        {
            /// <summary>
            /// Tag 6: free text answer.
            /// </summary>
            internal readonly string item;
            internal Str(string item) : base(6) { this.item = item; }
            public string Item => item;
        }

        [Serializable]
        public class MatFl : QPAns
        {
            /// <summary>
            /// Tag 7: a two-dimensional grid of numbers. Tag 8 is the same shape filled with
            /// formulas.
            /// </summary>
            internal readonly FloatProperties[,] item;
            internal MatFl(FloatProperties[,] item) : base(7) { this.item = item; }
            public FloatProperties[,] Item => item;
        }

        [Serializable]
        public class MatFormulas : QPAns
        {
            internal readonly Formula[,] item;
            internal MatFormulas(Formula[,] item) : base(8) { this.item = item; }
            public Formula[,] Item => item;
        }

        [Serializable]
        public class Coords : QPAns
        {
            /// <summary>
            /// Tag 9: a coordinate tuple as an F# list of numbers. Tags 16 and 17 hold lists of
            /// such tuples.
            /// </summary>
            internal readonly FSharpList<FloatProperties> item;
            internal Coords(FSharpList<FloatProperties> item) : base(9) { this.item = item; }
            public FSharpList<FloatProperties> Item => item;
        }

        [Serializable]
        public class Fa : QPAns
        {
            internal readonly Formula item;
            internal Fa(Formula item) : base(10) { this.item = item; }
            public Formula Item => item;
        }

        [Serializable]
        public class Equation : QPAns
        {
            /// <summary>
            /// Qualified with the namespace because the nested class Equation would otherwise be
            /// found first by name lookup.
            /// </summary>
            internal readonly Formulas.Equation item;
            internal Equation(Formulas.Equation item) : base(11) { this.item = item; }
            public Formulas.Equation Item => item;
        }

        [Serializable]
        public class FaList : QPAns
        {
            internal readonly FSharpList<Formula> item;
            internal FaList(FSharpList<Formula> item) : base(12) { this.item = item; }
            public FSharpList<Formula> Item => item;
        }

        [Serializable]
        public class FlList : QPAns
        {
            /// <summary>
            /// Tag 13: each element is either a FloatProperties value or a Formula, chosen per
            /// element through FSharpChoice.
            /// </summary>
            internal readonly FSharpList<FSharpChoice<FloatProperties, Formula>> item;
            internal FlList(FSharpList<FSharpChoice<FloatProperties, Formula>> item) : base(13) { this.item = item; }
            public FSharpList<FSharpChoice<FloatProperties, Formula>> Item => item;
        }

        [Serializable]
        public class ListMatFl : QPAns
        {
            /// <summary>
            /// Tag 14: a list of numeric matrices. Tag 15 is the formula counterpart.
            /// </summary>
            internal readonly FSharpList<FloatProperties[,]> item;
            internal ListMatFl(FSharpList<FloatProperties[,]> item) : base(14) { this.item = item; }
            public FSharpList<FloatProperties[,]> Item => item;
        }

        [Serializable]
        public class ListMatFa : QPAns
        {
            internal readonly FSharpList<Formula[,]> item;
            internal ListMatFa(FSharpList<Formula[,]> item) : base(15) { this.item = item; }
            public FSharpList<Formula[,]> Item => item;
        }

        [Serializable]
        public class ListCoordsFl : QPAns
        {
            internal readonly FSharpList<FSharpList<FloatProperties>> item;
            internal ListCoordsFl(FSharpList<FSharpList<FloatProperties>> item) : base(16) { this.item = item; }
            public FSharpList<FSharpList<FloatProperties>> Item => item;
        }

        [Serializable]
        public class ListCoordsFa : QPAns
        {
            internal readonly FSharpList<FSharpList<Formula>> item;
            internal ListCoordsFa(FSharpList<FSharpList<Formula>> item) : base(17) { this.item = item; }
            public FSharpList<FSharpList<Formula>> Item => item;
        }

        [Serializable]
        public class ComplexList : QPAns
        {
            /// <summary>
            /// Tag 18: a list of complex numbers, again fully qualified because of the nested
            /// Complex class.
            /// </summary>
            internal readonly FSharpList<System.Numerics.Complex> item;
            internal ComplexList(FSharpList<System.Numerics.Complex> item) : base(18) { this.item = item; }
            public FSharpList<System.Numerics.Complex> Item => item;
        }

        [Serializable]
        public class Intervals : QPAns
        {
            /// <summary>
            /// The global:: prefix is needed because, inside QPAns, the name Intervals resolves to
            /// this nested class and not to the Intervals namespace.
            /// </summary>
            internal readonly FSharpList<global::Intervals.Interval> item1;
            internal readonly global::Intervals.RangeDisplayType _displayType;
            internal Intervals(FSharpList<global::Intervals.Interval> item1, global::Intervals.RangeDisplayType _displayType) : base(19)
            {
                this.item1 = item1;
                this._displayType = _displayType;
            }
            public FSharpList<global::Intervals.Interval> Item1 => item1;
            /// <summary>
            /// Exposes the display type passed to NewIntervals. It stays fixed for the life of the
            /// answer.
            /// </summary>
            public global::Intervals.RangeDisplayType displayType => _displayType;
        }

        [Serializable]
        public class Map : QPAns
        {
            /// <summary>
            /// Tag 20: an ordered, immutable sequence of character keys paired with double values.
            /// Because it is an ImmutableArray, neither the pairs nor their order can change after
            /// construction.
            /// </summary>
            internal readonly ImmutableArray<ValueTuple<char, double>> item;
            internal Map(ImmutableArray<ValueTuple<char, double>> item) : base(20) { this.item = item; }
            public ImmutableArray<ValueTuple<char, double>> Item => item;
        }

        [Serializable]
        public class Ratio : QPAns
        {
            /// <summary>
            /// Tag 21: a ratio stored as two separate formulas, in the order the factory received
            /// them.
            /// </summary>
            internal readonly Formula item1;
            internal readonly Formula item2;
            internal Ratio(Formula item1, Formula item2) : base(21)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
            public Formula Item1 => item1;
            public Formula Item2 => item2;
        }
    }
}
