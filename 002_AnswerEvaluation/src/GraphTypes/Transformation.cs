/*
 * Defines an immutable value with four cases: a rotation by an angle formula about a point, a
 * translation by a point, an ordered list of transformations, and a 2×2 matrix of formulas. The
 * value has structural equality, hashing and ordering. Each instance carries an integer tag fixed
 * by its case's constructor. Every comparison and equality method first checks that both sides
 * share a tag, then switches on it and compares fields in a fixed order. Outside the assembly,
 * values are made only through the four New factories because the case constructors are internal.
 * Replace builds a new value of the same case with a substitution applied to every formula and
 * point.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace GraphTypes
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class Transformation : IEquatable<Transformation>, System.Collections.IStructuralEquatable, IComparable<Transformation>, IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Case number 0 to 3, written once by the base constructor, so a value never changes case;
        /// every switch below reads it through Tag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Each nested case class passes its own fixed number here, so the tag always matches the
        /// runtime subclass that the switches cast to.
        /// </summary>
        [DebuggerNonUserCode]
        internal Transformation(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Builds a Rotate (tag 0) from an angle formula and a centre point, stored in that order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Transformation NewRotate(Formulas.Formula _θ, Point _p)
        {
            return new Transformation.Rotate(_θ, _p);
        }

        /// <summary>
        /// Builds a Translate (tag 1) holding a single point.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Transformation NewTranslate(Point item)
        {
            return new Transformation.Translate(item);
        }

        /// <summary>
        /// Builds a Compose (tag 2) around an F# list of transformations; the list order is kept
        /// and matters for equality, hashing and ordering.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static Transformation NewCompose(FSharpList<Transformation> item)
        {
            return new Transformation.Compose(item);
        }

        /// <summary>
        /// Builds a Matrix (tag 3) whose arguments fill entry00, entry01, entry10 and entry11 in
        /// that order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static Transformation NewMatrix(Formulas.Formula _a00, Formulas.Formula _a01, Formulas.Formula _a10, Formulas.Formula _a11)
        {
            return new Transformation.Matrix(_a00, _a01, _a10, _a11);
        }

        /// <summary>
        /// Read by every switch in this class to choose the case-specific branch before casting to
        /// the matching subclass.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        public override string ToString()
        {
            // Printing goes through FSUtils.ToStr.anyToString, so the text follows the union
            // layout of case name and fields rather than a hand-written form.
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Orders values first by case and then by fields: Rotate sorts before Translate, Translate
        /// before Compose, and Compose before Matrix. Within a case, fields are compared with the
        /// F# generic comparer.
        /// </summary>
        public int CompareTo(Transformation obj)
        {
            // A null on the left sorts before any value and equals another null; a non-null value
            // sorts after a null argument.
            if (this != null)
            {
                if (obj != null)
                {
                    int other_tag = this._tag;
                    int obj_tag = obj._tag;
                    // Field comparison happens only when both sides share a tag, so each cast
                    // below yields the matching subclass.
                    if (other_tag == obj_tag)
                    {
                        switch (this.Tag)
                        {
                            // The default label shares the Rotate branch, so a tag outside 0 to 3
                            // would be handled as a Rotate.
                            case 0:
                            default:
                                {
                                    Transformation.Rotate other_1 = this as Transformation.Rotate;
                                    Transformation.Rotate obj_1 = obj as Transformation.Rotate;
                                    int num;
                                    System.Collections.IComparer comp = LanguagePrimitives.GenericComparer;
                                    // The angle decides first; the centre is only consulted when
                                    // the two angle formulas compare equal.
                                    num = other_1._θ.CompareTo(obj_1._θ, comp);
                                    if (num < 0)
                                    {
                                        return num;
                                    }
                                    if (num > 0)
                                    {
                                        return num;
                                    }
                                    // The comparer is fetched again but is the same generic
                                    // comparer used for the angle.
                                    comp = LanguagePrimitives.GenericComparer;
                                    return other_1.center.CompareTo(obj_1.center, comp);
                                }
                            case 1:
                                {
                                    Transformation.Translate other_2 = this as Transformation.Translate;
                                    Transformation.Translate obj_2 = obj as Transformation.Translate;
                                    System.Collections.IComparer comp = LanguagePrimitives.GenericComparer;
                                    return other_2.item.CompareTo(obj_2.item, comp);
                                }
                            // F# lists compare element by element, so the first differing
                            // transformation decides; when one list is a prefix of the other, the
                            // shorter list sorts first.
                            case 2:
                                {
                                    Transformation.Compose other_3 = this as Transformation.Compose;
                                    Transformation.Compose obj_3 = obj as Transformation.Compose;
                                    System.Collections.IComparer comp = LanguagePrimitives.GenericComparer;
                                    return other_3.item.CompareTo(obj_3.item, comp);
                                }
                            // Matrix ordering is not done field by field here but handed to
                            // GraphComparers.CompareMatrices with both values and a null third
                            // argument.
                            case 3:
                                return AnswerEvaluation.GraphComparers.CompareMatrices(this, obj, null);
                        }
                    }
                    else
                    {
                        // Tags lie in 0 to 3, so the difference stays in -3 to 3 and cannot
                        // overflow; for example, Rotate (0) against Matrix (3) gives -3.
                        return other_tag - obj_tag;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when obj is not a Transformation; a null
        /// obj passes the cast and compares as greater than this.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((Transformation)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(Transformation), but the caller's comparer is passed down to
        /// every field comparison instead of the generic one.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            // Cast once up front, so an argument of another type throws here before any null or
            // tag check.
            Transformation other = (Transformation)obj;
            if (this != null)
            {
                if ((Transformation)obj != null)
                {
                    int other_tag = this._tag;
                    int obj_tag = other._tag;
                    if (other_tag == obj_tag)
                    {
                        switch (this.Tag)
                        {
                            case 0:
                            default:
                                {
                                    Transformation.Rotate other_1 = this as Transformation.Rotate;
                                    Transformation.Rotate obj_1 = other as Transformation.Rotate;
                                    int num;
                                    // Uses the supplied comparer for the angle, so a custom
                                    // comparer also governs how the formulas order.
                                    num = other_1._θ.CompareTo(obj_1._θ, comp);
                                    if (num < 0)
                                    {
                                        return num;
                                    }
                                    if (num > 0)
                                    {
                                        return num;
                                    }
                                    return other_1.center.CompareTo(obj_1.center, comp);
                                }
                            case 1:
                                {
                                    Transformation.Translate other_2 = this as Transformation.Translate;
                                    Transformation.Translate obj_2 = other as Transformation.Translate;
                                    return other_2.item.CompareTo(obj_2.item, comp);
                                }
                            case 2:
                                {
                                    Transformation.Compose other_3 = this as Transformation.Compose;
                                    Transformation.Compose obj_3 = other as Transformation.Compose;
                                    return other_3.item.CompareTo(obj_3.item, comp);
                                }
                            case 3:
                                // Matrix ordering again goes to GraphComparers, this time through
                                // the variant that takes the caller's comparer.
                                return AnswerEvaluation.GraphComparers.CompareMatricesWithComparer(comp, this, other, null);
                        }
                    }
                    else
                    {
                        // Different cases order by tag exactly as in the comparer-free overload,
                        // so both overloads agree on cross-case order.
                        return other_tag - obj_tag;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if ((Transformation)obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Mixes the tag with each field's hash. The tag seeds the accumulator, so the same field
        /// hashes usually give different results for different cases. Every step computes num = C +
        /// (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2)) with the fixed constant C.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                // Hashing a null receiver yields 0, matching the null handling in Equals.
                int num = 0;
                switch (this.Tag)
                {
                    case 0:
                    default:
                        {
                            Transformation.Rotate rotate = this as Transformation.Rotate;
                            // The Rotate seed is its tag 0, so the first step adds nothing from
                            // num: num = C + centerHash + 0.
                            num = 0;
                            int hash_1 = -1640531527;
                            Point rotate_center = rotate.center;
                            // The centre is mixed before the angle, the reverse of field order;
                            // changing this order changes every Rotate hash.
                            num = hash_1 + (rotate_center.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            Formulas.Formula rotate_θ = rotate._θ;
                            // Second step on the running value: with num1 from the centre step,
                            // num = C + θHash + (num1 << 6) + (num1 >> 2).
                            num = hash_1 + (rotate_θ.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 1:
                        {
                            Transformation.Translate translate = this as Transformation.Translate;
                            // Worked case: the seed is 1, and (1 << 6) + (1 >> 2) = 64 + 0 = 64,
                            // so a Translate hashes to C + pointHash + 64.
                            num = 1;
                            int hash_2 = -1640531527;
                            Point translate_item = translate.item;
                            num = hash_2 + (translate_item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 2:
                        {
                            Transformation.Compose compose = this as Transformation.Compose;
                            // The list hash comes from the F# list with the same comparer, so it
                            // depends on every element and its position.
                            num = 2;
                            int hash_3 = -1640531527;
                            FSharpList<Transformation> compose_item = compose.item;
                            num = hash_3 + (compose_item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 3:
                        {
                            Transformation.Matrix _this = this as Transformation.Matrix;
                            // Seeded with 3, the matrix entries are mixed from entry11 back to
                            // entry00, so swapping two entries normally changes the hash.
                            num = 3;
                            int hash = -1640531527;
                            Formulas.Formula _this_entry11 = _this.entry11;
                            num = hash + (_this_entry11.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            Formulas.Formula _this_entry10 = _this.entry10;
                            num = hash + (_this_entry10.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            Formulas.Formula _this_entry01 = _this.entry01;
                            num = hash + (_this_entry01.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            Formulas.Formula _this_entry00 = _this.entry00;
                            num = hash + (_this_entry00.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                }
            }
            else
            {
                // Null receiver: the same 0 as any hash of a missing value.
                return 0;
            }
        }

        /// <summary>
        /// Routes to the comparer-taking overload with F# generic equality, so both hash paths give
        /// the same number for the same value.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality under the caller's comparer. Values are equal only when they share a
        /// case and all fields match, checked in declaration order and stopping at the first
        /// mismatch.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                // A null or non-Transformation argument becomes null here and leads to false.
                Transformation obj_1 = obj as Transformation;
                if (obj_1 != null)
                {
                    int other_tag = this._tag;
                    int obj_tag = obj_1._tag;
                    if (other_tag == obj_tag)
                    {
                        switch (this.Tag)
                        {
                            case 0:
                            default:
                                {
                                    Transformation.Rotate other_r = this as Transformation.Rotate;
                                    Transformation.Rotate obj_r = obj_1 as Transformation.Rotate;
                                    // The centre is compared only after the angles match,
                                    // mirroring the ordering in CompareTo.
                                    if (other_r._θ.Equals(obj_r._θ, comp))
                                    {
                                        return other_r.center.Equals(obj_r.center, comp);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            case 1:
                                {
                                    Transformation.Translate other_t = this as Transformation.Translate;
                                    Transformation.Translate obj_t = obj_1 as Transformation.Translate;
                                    return other_t.item.Equals(obj_t.item, comp);
                                }
                            case 2:
                                {
                                    Transformation.Compose other_c = this as Transformation.Compose;
                                    Transformation.Compose obj_c = obj_1 as Transformation.Compose;
                                    // The cast to object selects the list's comparer-taking
                                    // Equals, so the comparer reaches every nested transformation.
                                    return other_c.item.Equals((object)obj_c.item, comp);
                                }
                            case 3:
                                {
                                    Transformation.Matrix other_m = this as Transformation.Matrix;
                                    Transformation.Matrix obj_m = obj_1 as Transformation.Matrix;
                                    // Entries are checked 00, 01, 10, 11; the first unequal one
                                    // returns false without looking at the rest.
                                    if (other_m.entry00.Equals(obj_m.entry00, comp))
                                    {
                                        if (other_m.entry01.Equals(obj_m.entry01, comp))
                                        {
                                            if (other_m.entry10.Equals(obj_m.entry10, comp))
                                            {
                                                return other_m.entry11.Equals(obj_m.entry11, comp);
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                        }
                    }
                    else
                    {
                        // Different cases are never equal, even if their fields could be compared.
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A null receiver is equal only to a null argument.
                return (obj != null) == false;
            }
        }

        /// <summary>
        /// Builds a new value of the same case with subs applied throughout; this value is left as
        /// it is. Angle and matrix formulas go through Formula.replace, and points through
        /// Point.Replace.
        /// </summary>
        public Transformation Replace(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            switch (this.Tag)
            {
                case 0:
                default:
                    {
                        Transformation.Rotate _this = this as Transformation.Rotate;
                        Formulas.Formula _θ = _this._θ;
                        Point center = _this.center;
                        // Both the angle and the centre are substituted, so a Rotate keeps its
                        // shape and changes only its contents.
                        return Transformation.NewRotate(Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, _θ), center.Replace(subs));
                    }
                case 1:
                    {
                        Transformation.Translate _this_1 = this as Transformation.Translate;
                        Point item = _this_1.item;
                        return Transformation.NewTranslate(item.Replace(subs));
                    }
                case 2:
                    {
                        Transformation.Compose _this_2 = this as Transformation.Compose;
                        FSharpList<Transformation> item_1 = _this_2.item;
                        // Each list element is mapped through a TransformationSubstitutor built
                        // from subs, keeping the list's length and order.
                        return Transformation.NewCompose(ListModule.Map<Transformation, Transformation>(new AnswerEvaluation.GraphComparers.TransformationSubstitutor(subs), item_1));
                    }
                case 3:
                    {
                        Transformation.Matrix _this_3 = this as Transformation.Matrix;
                        // The entries are read in reverse order, but each goes back to its own
                        // position in NewMatrix below, so the layout is preserved.
                        Formulas.Formula entry11 = _this_3.entry11;
                        Formulas.Formula entry10 = _this_3.entry10;
                        Formulas.Formula entry01 = _this_3.entry01;
                        Formulas.Formula entry00 = _this_3.entry00;
                        // Arguments are in 00, 01, 10, 11 order, the same order the factory
                        // expects.
                        return Transformation.NewMatrix(Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, entry00), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, entry01), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, entry10), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, entry11));
                    }
            }
        }

        /// <summary>
        /// Typed equality without a caller comparer. Field Equals calls and F# list equality stand
        /// in for the comparer, and the case and order rules are the same as in Equals(object,
        /// comp).
        /// </summary>
        public bool Equals(Transformation obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int other_tag = this._tag;
                    int obj_tag = obj._tag;
                    if (other_tag == obj_tag)
                    {
                        switch (this.Tag)
                        {
                            case 0:
                            default:
                                {
                                    Transformation.Rotate other_1 = this as Transformation.Rotate;
                                    Transformation.Rotate obj_1 = obj as Transformation.Rotate;
                                    Formulas.Formula other_1_θ = other_1._θ;
                                    Formulas.Formula obj_1_θ = obj_1._θ;
                                    if (other_1_θ.Equals(obj_1_θ))
                                    {
                                        Point other_1_center = other_1.center;
                                        Point obj_1_center = obj_1.center;
                                        return other_1_center.Equals(obj_1_center);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            case 1:
                                {
                                    Transformation.Translate other_2 = this as Transformation.Translate;
                                    Transformation.Translate obj_2 = obj as Transformation.Translate;
                                    Point other_2_item = other_2.item;
                                    Point obj_2_item = obj_2.item;
                                    return other_2_item.Equals(obj_2_item);
                                }
                            case 2:
                                {
                                    Transformation.Compose other_3 = this as Transformation.Compose;
                                    Transformation.Compose obj_3 = obj as Transformation.Compose;
                                    FSharpList<Transformation> other_3_item = other_3.item;
                                    FSharpList<Transformation> obj_3_item = obj_3.item;
                                    // List equality goes through F# generic equality in its
                                    // equivalence-relation form, comparing elements pairwise.
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Transformation>>(other_3_item, obj_3_item);
                                }
                            case 3:
                                {
                                    Transformation.Matrix other_4 = this as Transformation.Matrix;
                                    Transformation.Matrix obj_4 = obj as Transformation.Matrix;
                                    Formulas.Formula other_4_entry00 = other_4.entry00;
                                    Formulas.Formula obj_4_entry00 = obj_4.entry00;
                                    // Entries are compared 00, 01, 10, 11, and any mismatch
                                    // returns false immediately.
                                    if (other_4_entry00.Equals(obj_4_entry00))
                                    {
                                        Formulas.Formula other_4_entry01 = other_4.entry01;
                                        Formulas.Formula obj_4_entry01 = obj_4.entry01;
                                        if (other_4_entry01.Equals(obj_4_entry01))
                                        {
                                            Formulas.Formula other_4_entry10 = other_4.entry10;
                                            Formulas.Formula obj_4_entry10 = obj_4.entry10;
                                            if (other_4_entry10.Equals(obj_4_entry10))
                                            {
                                                Formulas.Formula other_4_entry11 = other_4.entry11;
                                                Formulas.Formula obj_4_entry11 = obj_4.entry11;
                                                return other_4_entry11.Equals(obj_4_entry11);
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // As in the other overloads, null equals only null.
                return (obj != null) == false;
            }
        }

        /// <summary>
        /// Overrides object equality to the typed version; anything that is not a Transformation,
        /// null included, is unequal.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Transformation _this = obj as Transformation;
            if (_this != null)
            {
                return this.Equals(_this);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Case 0: rotation by a formula angle about a centre point.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Rotate : Transformation
        {
            /// <summary>
            /// Angle formula; compared and hashed as the first field in ordering and equality, but
            /// mixed second in the hash.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula _θ;

            /// <summary>
            /// Centre point of the rotation, exposed through Center.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Point center;

            /// <summary>
            /// Fixes tag 0 via the base constructor; the parameters are stored unchanged.
            /// </summary>
            [DebuggerNonUserCode]
            internal Rotate(Formulas.Formula _θ, Point _p)
                : base(0)
            {
                this._θ = _θ;
                this.center = _p;
            }

            /// <summary>
            /// Read-only access to the angle; the attribute marks it as field 0 of case 0.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public Formulas.Formula θ
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._θ;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public Point Center
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.center;
                }
            }
        }

        /// <summary>
        /// Case 1: translation by the offset held in a single point.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Translate : Transformation
        {
            /// <summary>
            /// The only field, so equality, ordering and hashing of a Translate depend on this
            /// point alone.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Point item;

            /// <summary>
            /// Fixes tag 1; the point is stored as given.
            /// </summary>
            [DebuggerNonUserCode]
            internal Translate(Point item)
                : base(1)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public Point Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case 2: an ordered list of transformations that may itself contain Compose values.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Compose : Transformation
        {
            /// <summary>
            /// The F# list is stored as given; it is neither copied nor checked.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Transformation> item;

            /// <summary>
            /// Fixes tag 2; an empty list is accepted as is.
            /// </summary>
            [DebuggerNonUserCode]
            internal Compose(FSharpList<Transformation> item)
                : base(2)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public FSharpList<Transformation> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case 3: a 2×2 matrix of formulas, named entryRC by row and column.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Matrix : Transformation
        {
            /// <summary>
            /// Top-left entry, the first compared in equality and the last mixed into the hash.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula entry00;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula entry01;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula entry10;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula entry11;

            /// <summary>
            /// Fixes tag 3 and stores the four formulas row by row.
            /// </summary>
            [DebuggerNonUserCode]
            internal Matrix(Formulas.Formula _a00, Formulas.Formula _a01, Formulas.Formula _a10, Formulas.Formula _a11)
                : base(3)
            {
                this.entry00 = _a00;
                this.entry01 = _a01;
                this.entry10 = _a10;
                this.entry11 = _a11;
            }

            /// <summary>
            /// Read-only accessors follow for all four entries; the attributes number them 0 to 3
            /// within case 3.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public Formulas.Formula Entry00
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.entry00;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [DebuggerNonUserCode]
            public Formulas.Formula Entry01
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.entry01;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
            [DebuggerNonUserCode]
            public Formulas.Formula Entry10
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.entry10;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 3)]
            [DebuggerNonUserCode]
            public Formulas.Formula Entry11
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.entry11;
                }
            }
        }
    }
}
