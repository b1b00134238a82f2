/*
 * Defines the set of properties a formula can be tested against, as a tagged union. The base
 * FormulaProperty stores an integer tag. Each case that carries data is a nested subclass whose
 * constructor passes its own fixed tag to the base. Cases without data are single shared instances
 * of the base itself, created once and returned by static properties. Every constructor is
 * internal, so outside code builds values only through the static New* factories and those
 * properties, then branches on Tag or on the subclass type to read fields. Not, And and Or hold
 * further properties, so a value can form a tree, and hashing recurses through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Formulas
{
    [CompilationMapping(SourceConstructFlags.SumType)]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public partial class FormulaProperty : IStructuralEquatable, IEquatable<FormulaProperty>
    {
        /// <summary>
        /// Case with tag 0, pairing a Mathematics.Results.Relation with a Formula. Because its tag
        /// is zero, GetHashCode seeds the running hash for this case with 0.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class Relation : FormulaProperty
        {
            /// <summary>
            /// GetHashCode casts this value to int, so its numeric value enters the hash directly
            /// rather than through a GetHashCode call.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Mathematics.Results.Relation item1;

            /// <summary>
            /// In GetHashCode this second field is folded in before item1, using the Formula
            /// overload that takes the shared comparer.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formula item2;

            /// <summary>
            /// The 0 passed to the base must agree with the case label in GetHashCode and the
            /// UnionCase mapping on NewRelation. If they drift apart, values would hash or be
            /// dispatched as the wrong case.
            /// </summary>
            [DebuggerNonUserCode]
            internal Relation(Mathematics.Results.Relation item1, Formula item2)
                : base(0)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public Mathematics.Results.Relation Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public Formula Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }
        }

        /// <summary>
        /// Case with tag 2, carrying a single char. It sits between the field-less tag 1 singleton
        /// and the tag 3 case.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class IsExpandedPolynomialIn : FormulaProperty
        {
            /// <summary>
            /// GetHashCode copies the char's code into both 16-bit halves of an int before mixing
            /// it in; see case 2 there for a worked value.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly char item;

            [DebuggerNonUserCode]
            internal IsExpandedPolynomialIn(char item)
                : base(2)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public char Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with tag 3, holding an Inputs value and a Result value. Both are hashed through the
        /// generic F# hash with the caller's comparer, not through a direct GetHashCode call.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class EvaluatesTo : FormulaProperty
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Mathematics.Results.Inputs item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Mathematics.Results.Result item2;

            /// <summary>
            /// Both arguments are stored as given. Nothing here checks them for null, so a null
            /// field reaches the generic hash in GetHashCode as it is.
            /// </summary>
            [DebuggerNonUserCode]
            internal EvaluatesTo(Mathematics.Results.Inputs item1, Mathematics.Results.Result item2)
                : base(3)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public Mathematics.Results.Inputs Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [DebuggerNonUserCode]
            public Mathematics.Results.Result Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }
        }

        /// <summary>
        /// Case with tag 4, wrapping one Polynomial. It is hashed through the generic F# hash with
        /// the supplied comparer.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class IsAFactorOf : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Polynomial item;

            [DebuggerNonUserCode]
            internal IsAFactorOf(Polynomial item)
                : base(4)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            [DebuggerNonUserCode]
            public Polynomial Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with tag 6. Tag 5 belongs to the field-less SimplestForm singleton, which is why
        /// the subclass tags skip from 4 to 6. The field is exposed under the lower-case name g,
        /// backed by _g.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class EqualUpToConstant : FormulaProperty
        {
            /// <summary>
            /// This is the only field of the case, so the tag-6 hash is one mixing step over this
            /// Formula's comparer-based hash.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formula _g;

            [DebuggerNonUserCode]
            internal EqualUpToConstant(Formula _g)
                : base(6)
            {
                this._g = _g;
            }

            [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
            [DebuggerNonUserCode]
            public Formula g
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._g;
                }
            }
        }

        /// <summary>
        /// Case with tag 7, holding one Formula. Its shape and hashing match tags 8 and 9. The tag
        /// alone keeps these cases apart in the hash and in any dispatch on Tag.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class IsAdditiveClass : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Formula item;

            [DebuggerNonUserCode]
            internal IsAdditiveClass(Formula item)
                : base(7)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
            [DebuggerNonUserCode]
            public Formula Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with tag 8, one Formula field. It is kept apart from tags 7 and 9 only by its tag,
        /// since the field types are identical.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class EqualUpToMultiplicativeConstant : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Formula item;

            [DebuggerNonUserCode]
            internal EqualUpToMultiplicativeConstant(Formula item)
                : base(8)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
            [DebuggerNonUserCode]
            public Formula Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with tag 9, one Formula field, built the same way as tags 7 and 8.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class IsMultiplicativeClass : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Formula item;

            [DebuggerNonUserCode]
            internal IsMultiplicativeClass(Formula item)
                : base(9)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 9, 0)]
            [DebuggerNonUserCode]
            public Formula Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with tag 10, holding one Formula exposed as f and backed by _f.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class IsFactorizedPolynomial : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Formula _f;

            [DebuggerNonUserCode]
            internal IsFactorizedPolynomial(Formula _f)
                : base(10)
            {
                this._f = _f;
            }

            [CompilationMapping(SourceConstructFlags.Field, 10, 0)]
            [DebuggerNonUserCode]
            public Formula f
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._f;
                }
            }
        }

        /// <summary>
        /// Case with tag 11, pairing a Formula with an immutable F# list of chars. Both are hashed,
        /// the list first.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class OuterForm : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Formula _outerForm;

            /// <summary>
            /// FSharpList hashes structurally over its elements with the given comparer, so two
            /// lists with the same chars in the same order give the same hash.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<char> _freeVars;

            /// <summary>
            /// The list is stored by reference. Being an immutable F# list, it cannot change after
            /// this value is built, so the hash stays stable.
            /// </summary>
            [DebuggerNonUserCode]
            internal OuterForm(Formula _outerForm, FSharpList<char> _freeVars)
                : base(11)
            {
                this._outerForm = _outerForm;
                this._freeVars = _freeVars;
            }

            [CompilationMapping(SourceConstructFlags.Field, 11, 0)]
            [DebuggerNonUserCode]
            public Formula outerForm
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._outerForm;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 11, 1)]
            [DebuggerNonUserCode]
            public FSharpList<char> freeVars
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._freeVars;
                }
            }
        }

        /// <summary>
        /// Case with tag 12, pairing a Formula with a read-only collection of (char, Formula)
        /// tuples.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class OuterFormWithInnerEqualities : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Formula _outerForm;

            /// <summary>
            /// Typed as an interface, so any collection type can be stored. GetHashCode hashes it
            /// through the generic F# hash with the comparer rather than by iterating it itself.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly IReadOnlyCollection<Tuple<char, Formula>> _innerVars;

            /// <summary>
            /// The collection reference is kept as passed. The read-only interface stops writes
            /// through this field but not through other references the caller may hold.
            /// </summary>
            [DebuggerNonUserCode]
            internal OuterFormWithInnerEqualities(Formula _outerForm, IReadOnlyCollection<Tuple<char, Formula>> _innerVars)
                : base(12)
            {
                this._outerForm = _outerForm;
                this._innerVars = _innerVars;
            }

            [CompilationMapping(SourceConstructFlags.Field, 12, 0)]
            [DebuggerNonUserCode]
            public Formula outerForm
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._outerForm;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 12, 1)]
            [DebuggerNonUserCode]
            public IReadOnlyCollection<Tuple<char, Formula>> innerVars
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._innerVars;
                }
            }
        }

        /// <summary>
        /// Case with tag 13, pairing a Formula with an Equation. The Equation is hashed through the
        /// generic F# hash, the Formula through its own comparer-taking overload.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class EqualsGivenEquation : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Formula item1;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Equation item2;

            [DebuggerNonUserCode]
            internal EqualsGivenEquation(Formula item1, Equation item2)
                : base(13)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 13, 0)]
            [DebuggerNonUserCode]
            public Formula Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 13, 1)]
            [DebuggerNonUserCode]
            public Equation Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }
        }

        /// <summary>
        /// Case with tag 14, one char exposed as var. It is hashed the same way as the tag-2 char
        /// case, so the two differ in hash only through their tag seeds.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class IsPartialFractions : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly char _var;

            [DebuggerNonUserCode]
            internal IsPartialFractions(char _var)
                : base(14)
            {
                this._var = _var;
            }

            [CompilationMapping(SourceConstructFlags.Field, 14, 0)]
            [DebuggerNonUserCode]
            public char var
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._var;
                }
            }
        }

        /// <summary>
        /// Case with tag 15, wrapping another FormulaProperty. This makes the type recursive, and
        /// GetHashCode descends into the wrapped value.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class Not : FormulaProperty
        {
            /// <summary>
            /// This may hold any case, including another Not. Hashing a chain of n nested Not
            /// values recurses n levels deep.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly FormulaProperty item;

            [DebuggerNonUserCode]
            internal Not(FormulaProperty item)
                : base(15)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 15, 0)]
            [DebuggerNonUserCode]
            public FormulaProperty Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with tag 16, holding an F# list of sub-properties. The constructor accepts an empty
        /// list as well as any length.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class And : FormulaProperty
        {
            /// <summary>
            /// The list is hashed structurally, and each element's hash recurses into that
            /// FormulaProperty through the comparer.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<FormulaProperty> item;

            [DebuggerNonUserCode]
            internal And(FSharpList<FormulaProperty> item)
                : base(16)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 16, 0)]
            [DebuggerNonUserCode]
            public FSharpList<FormulaProperty> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with tag 17, the same shape as tag 16 and hashed the same way. Only the tag seed
        /// separates an Or from an And over the same list.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class Or : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<FormulaProperty> item;

            [DebuggerNonUserCode]
            internal Or(FSharpList<FormulaProperty> item)
                : base(17)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
            [DebuggerNonUserCode]
            public FSharpList<FormulaProperty> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with tag 23, wrapping one Formula. Tags 18 to 22 are field-less singletons, which
        /// is why the subclass tags jump here.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class IsCoprimeTo : FormulaProperty
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Formula item;

            [DebuggerNonUserCode]
            internal IsCoprimeTo(Formula item)
                : base(23)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 23, 0)]
            [DebuggerNonUserCode]
            public Formula Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with tag 25, the highest tag in the type, wrapping an FForm value. Tag 24 is the
        /// IsNumericFractionOrInteger singleton.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        public class OfForm : FormulaProperty
        {
            /// <summary>
            /// GetHashCode calls this value's GetHashCode with the comparer, so FForm must offer
            /// that overload.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly FForm item;

            [DebuggerNonUserCode]
            internal OfForm(FForm item)
                : base(25)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 25, 0)]
            [DebuggerNonUserCode]
            public FForm Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Created once when the type is initialised, as a plain FormulaProperty with tag 1 and no
        /// subclass. Every read of IsExpandedPolynomial returns this same object, so reference
        /// checks and Tag 1 both identify the case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly static FormulaProperty _unique_IsExpandedPolynomial = new FormulaProperty(1);

        /// <summary>
        /// Factories return the base type, so callers see only FormulaProperty and recover the case
        /// through Tag or a type test.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewRelation(Mathematics.Results.Relation item1, Formula item2)
        {
            return new Relation(item1, item2);
        }

        /// <summary>
        /// Returns the shared tag-1 instance, never a new allocation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static FormulaProperty IsExpandedPolynomial
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return FormulaProperty._unique_IsExpandedPolynomial;
            }
        }

        /// <summary>
        /// Wraps the char in the tag-2 subclass. Each call allocates a new object, so equal values
        /// are not guaranteed to be the same reference.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewIsExpandedPolynomialIn(char item)
        {
            return new IsExpandedPolynomialIn(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewEvaluatesTo(Mathematics.Results.Inputs item1, Mathematics.Results.Result item2)
        {
            return new EvaluatesTo(item1, item2);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewIsAFactorOf(Polynomial item)
        {
            return new IsAFactorOf(item);
        }

        /// <summary>
        /// The shared instance for tag 5, created once like the other field-less cases.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly static FormulaProperty _unique_SimplestForm = new FormulaProperty(5);

        /// <summary>
        /// Returns that single tag-5 instance on every read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static FormulaProperty SimplestForm
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            get
            {
                return FormulaProperty._unique_SimplestForm;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewEqualUpToConstant(Formula _g)
        {
            return new EqualUpToConstant(_g);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewIsAdditiveClass(Formula item)
        {
            return new IsAdditiveClass(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewEqualUpToMultiplicativeConstant(Formula item)
        {
            return new EqualUpToMultiplicativeConstant(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewIsMultiplicativeClass(Formula item)
        {
            return new IsMultiplicativeClass(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewIsFactorizedPolynomial(Formula _f)
        {
            return new IsFactorizedPolynomial(_f);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewOuterForm(Formula _outerForm, FSharpList<char> _freeVars)
        {
            return new OuterForm(_outerForm, _freeVars);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewOuterFormWithInnerEqualities(Formula _outerForm, IReadOnlyCollection<Tuple<char, Formula>> _innerVars)
        {
            return new OuterFormWithInnerEqualities(_outerForm, _innerVars);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewEqualsGivenEquation(Formula item1, Equation item2)
        {
            return new EqualsGivenEquation(item1, item2);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewIsPartialFractions(char _var)
        {
            return new IsPartialFractions(_var);
        }

        /// <summary>
        /// Builds the tag-15 wrapper. The argument is stored as given, so wrapping a Not in another
        /// Not yields two levels, not a cancellation.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewNot(FormulaProperty item)
        {
            return new Not(item);
        }

        /// <summary>
        /// Builds tag 16 from the list as given. Nothing here removes duplicates or flattens nested
        /// And values.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewAnd(FSharpList<FormulaProperty> item)
        {
            return new And(item);
        }

        /// <summary>
        /// Builds tag 17 from the list as given, with the same lack of normalisation as NewAnd.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewOr(FSharpList<FormulaProperty> item)
        {
            return new Or(item);
        }

        /// <summary>
        /// The shared instance for tag 18. Like the other field-less cases, it has no subclass, and
        /// its hash is simply its tag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly static FormulaProperty _unique_True = new FormulaProperty(18);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static FormulaProperty True
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
            get
            {
                return FormulaProperty._unique_True;
            }
        }

        /// <summary>
        /// The shared instance for tag 19.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly static FormulaProperty _unique_False = new FormulaProperty(19);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static FormulaProperty False
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 19)]
            get
            {
                return FormulaProperty._unique_False;
            }
        }

        /// <summary>
        /// The shared instance for tag 20.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly static FormulaProperty _unique_IsInt = new FormulaProperty(20);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static FormulaProperty IsInt
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
            get
            {
                return FormulaProperty._unique_IsInt;
            }
        }

        /// <summary>
        /// The shared instance for tag 21.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly static FormulaProperty _unique_IsPrime = new FormulaProperty(21);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static FormulaProperty IsPrime
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 21)]
            get
            {
                return FormulaProperty._unique_IsPrime;
            }
        }

        /// <summary>
        /// The shared instance for tag 22, the last of the run of singletons from 18 to 22.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly static FormulaProperty _unique_HasSquareFactor = new FormulaProperty(22);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static FormulaProperty HasSquareFactor
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 22)]
            get
            {
                return FormulaProperty._unique_HasSquareFactor;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 23)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewIsCoprimeTo(Formula item)
        {
            return new IsCoprimeTo(item);
        }

        /// <summary>
        /// The shared instance for tag 24, the only field-less case above 22.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly static FormulaProperty _unique_IsNumericFractionOrInteger = new FormulaProperty(24);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static FormulaProperty IsNumericFractionOrInteger
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 24)]
            get
            {
                return FormulaProperty._unique_IsNumericFractionOrInteger;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 25)]
        [DebuggerNonUserCode]
        public static FormulaProperty NewOfForm(FForm item)
        {
            return new OfForm(item);
        }

        /// <summary>
        /// Used in two ways: subclasses call it through base(n) with their fixed tag, and the
        /// static singleton fields call it directly for field-less cases. Being internal, it keeps
        /// other assemblies from inventing new tags.
        /// </summary>
        [DebuggerNonUserCode]
        internal FormulaProperty(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Readonly and fixed at construction. In this type it ranges over 0 to 25, with each value
        /// owned by exactly one case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get { return this._tag; }
        }

        /// <summary>
        /// Combines the case's tag and fields into one int, recursing into nested Formula and
        /// FormulaProperty values through the same comparer. Each data case seeds num with its tag,
        /// then folds its fields from last to first. Every fold sets num = -1640531527 + (fieldHash
        /// + (num &lt;&lt; 6) + (num &gt;&gt; 2)). Field-less cases fall to the default branch and
        /// hash to their tag. Arithmetic is unchecked by default in C#, so overflow wraps instead
        /// of throwing.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // The labels must cover exactly the tags that have a subclass. A data case missing
                // here would hash to its bare tag and ignore its fields, without any error.
                switch (this.Tag)
                {
                    case 0:
                    {
                        Relation relation = (Relation)this;
                        // Seeding with the tag means two cases with equal field hashes still start
                        // from different values. For Relation the seed is 0.
                        num = 0;
                        // With num at 0, both shift terms are 0, so this step reduces to the
                        // constant plus item2's hash.
                        num = -1640531527 + (relation.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        // The second fold mixes the previous result through the shifts, so
                        // swapping item1 and item2 would give a different hash.
                        num = -1640531527 + ((int)relation.item1 + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 2:
                    {
                        IsExpandedPolynomialIn isExpandedPolynomialIn = (IsExpandedPolynomialIn)this;
                        num = 2;
                        char item = isExpandedPolynomialIn.item;
                        // Worked value for the char 'x' (code 120): 120 << 16 | 120 is 7864440.
                        // With num = 2, (2 << 6) + (2 >> 2) is 128, giving 7864568. Adding
                        // -1640531527 gives -1632666959.
                        num = -1640531527 + ((item << 16 | item) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 3:
                    {
                        EvaluatesTo evaluatesTo = (EvaluatesTo)this;
                        num = 3;
                        // Result is folded first and Inputs second, again last field first. The
                        // generic F# hash passes the comparer down so nested structures are hashed
                        // by content.
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Mathematics.Results.Result>(comp, evaluatesTo.item2) + ((num << 6) + (num >> 2)));
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Mathematics.Results.Inputs>(comp, evaluatesTo.item1) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 4:
                    {
                        IsAFactorOf isAFactorOf = (IsAFactorOf)this;
                        num = 4;
                        // Polynomial is hashed through the generic F# hash with the same comparer,
                        // the only step for this one-field case.
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Polynomial>(comp, isAFactorOf.item) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 6:
                    {
                        EqualUpToConstant equalUpToConstant = (EqualUpToConstant)this;
                        num = 6;
                        num = -1640531527 + (equalUpToConstant._g.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 7:
                    {
                        IsAdditiveClass isAdditiveClass = (IsAdditiveClass)this;
                        num = 7;
                        num = -1640531527 + (isAdditiveClass.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 8:
                    {
                        EqualUpToMultiplicativeConstant equalUpToMultiplicativeConstant = (EqualUpToMultiplicativeConstant)this;
                        num = 8;
                        num = -1640531527 + (equalUpToMultiplicativeConstant.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 9:
                    {
                        IsMultiplicativeClass isMultiplicativeClass = (IsMultiplicativeClass)this;
                        num = 9;
                        num = -1640531527 + (isMultiplicativeClass.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 10:
                    {
                        IsFactorizedPolynomial isFactorizedPolynomial = (IsFactorizedPolynomial)this;
                        num = 10;
                        num = -1640531527 + (isFactorizedPolynomial._f.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 11:
                    {
                        OuterForm outerForm = (OuterForm)this;
                        num = 11;
                        // The char list is folded before the Formula, in keeping with the
                        // last-field-first order used by every two-field case.
                        num = -1640531527 + (outerForm._freeVars.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        num = -1640531527 + (outerForm._outerForm.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 12:
                    {
                        OuterFormWithInnerEqualities outerFormWithInnerEqualities = (OuterFormWithInnerEqualities)this;
                        num = 12;
                        // The inner collection goes through the generic F# hash with the comparer.
                        // The outer Formula is folded in afterwards on the next step.
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IReadOnlyCollection<Tuple<char, Formula>>>(comp, outerFormWithInnerEqualities._innerVars) + ((num << 6) + (num >> 2)));
                        num = -1640531527 + (outerFormWithInnerEqualities._outerForm.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 13:
                    {
                        EqualsGivenEquation equalsGivenEquation = (EqualsGivenEquation)this;
                        num = 13;
                        // The Equation is folded first through the generic hash, then the Formula
                        // through its own overload.
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Equation>(comp, equalsGivenEquation.item2) + ((num << 6) + (num >> 2)));
                        num = -1640531527 + (equalsGivenEquation.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 14:
                    {
                        IsPartialFractions isPartialFractions = (IsPartialFractions)this;
                        num = 14;
                        char var = isPartialFractions._var;
                        // Same char spreading as case 2, but seeded with 14, so 'x' here gives a
                        // different hash from 'x' in case 2.
                        num = -1640531527 + ((var << 16 | var) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 15:
                    {
                        Not not = (Not)this;
                        num = 15;
                        // This recurses into the wrapped property, which may itself reach this
                        // method again through Not, And or Or.
                        num = -1640531527 + (not.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 16:
                    {
                        And and = (And)this;
                        num = 16;
                        // The list's structural hash calls back into this method for each element,
                        // so the hash of an And depends on every nested property in order.
                        num = -1640531527 + (and.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 17:
                    {
                        Or or = (Or)this;
                        num = 17;
                        // Same as case 16 apart from the seed 17, so an Or and an And over one
                        // list hash differently.
                        num = -1640531527 + (or.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 23:
                    {
                        IsCoprimeTo isCoprimeTo = (IsCoprimeTo)this;
                        num = 23;
                        num = -1640531527 + (isCoprimeTo.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    case 25:
                    {
                        OfForm ofForm = (OfForm)this;
                        num = 25;
                        num = -1640531527 + (ofForm.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    // Reached only by the field-less tags 1, 5, 18 to 22 and 24. Returning the tag
                    // works because each of these cases has a single shared instance with no
                    // fields. For example, True hashes to 18.
                    default:
                        return this._tag;
                }
            }
            return 0;
        }

        /// <summary>
        /// Sealed, so no case subclass can replace it; every case hashes through the comparer-based
        /// method above, using FSharp.Core's generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Handles a comparison with any object. It narrows to FormulaProperty before comparing by
        /// case and fields.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            // A null argument, or any object that is not a FormulaProperty, fails the type pattern
            // and yields false without further work.
            if (!(obj is FormulaProperty formulaProperty))
            {
                return false;
            }
            // Passes the narrowed value to the typed Equals overload, so equality is decided by
            // case and fields there.
            return this.Equals(formulaProperty);
        }
    }
}
