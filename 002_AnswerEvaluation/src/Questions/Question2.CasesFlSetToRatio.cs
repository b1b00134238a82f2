/*
 * Defines nine case classes of Question2, each a subclass that holds the stored answer data for
 * one kind of question: lists of numbers, matrices, coordinates, complex values, an equation,
 * intervals, or a pair of formulas. Each case constructor is internal and passes a fixed integer
 * tag (15 through 23) to the Question2 base. The same tag appears in the CompilationMapping
 * attributes on that case's properties, which F# reflection reads to map each property back to its
 * case and field position. Data goes in once through the constructor into readonly fields and
 * comes out through get-only properties. Seven of the nine cases pair their answers with a
 * revealNumber flag, and some add a FloatPrecision, an optional Units value or a range input type.
 */
using System;
using System.Collections;
using EduTypes;
using Formulas;
using Microsoft.FSharp.Core;
using Intervals;
using Microsoft.FSharp.Collections;
using System.Numerics;
using Microsoft.FSharp.Reflection;

namespace Questions
{
    public abstract partial class Question2 : IEquatable<Question2>, IStructuralEquatable
    {
        /// <summary>
        /// Case with tag 15. It holds a list of double answers together with the revealNumber flag,
        /// a FloatPrecision and an optional Units value. The DebuggerDisplay string sends display
        /// through __DebugDisplay(), and nq drops the surrounding quotes.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class FlSet : Question2
        {
            /// <summary>
            /// Hidden from the debugger so that only the public exactAnswers property shows. Every
            /// backing field in this file follows the same pattern.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpList<double> _exactAnswers;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FloatPrecision item3;

            /// <summary>
            /// FSharpOption represents None as null, so this field is null whenever no units were
            /// supplied. Test it with the FSharpOption helpers rather than dereferencing it
            /// directly.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<Units> item4;

            /// <summary>
            /// Internal, so code outside the assembly cannot build this case. The 15 passed to the
            /// base must match the 15 in each CompilationMapping attribute below, because both
            /// identify this case.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FlSet(FSharpList<double> _exactAnswers, bool _revealNumber, FloatPrecision item3, Microsoft.FSharp.Core.FSharpOption<Units> item4)
                : base(15)
            {
                // Plain assignments with no null or empty checks, so an empty list is stored as
                // is. Every field is readonly, which makes this constructor the only place they
                // are set.
                this._exactAnswers = _exactAnswers;
                this._revealNumber = _revealNumber;
                this.item3 = item3;
                this.item4 = item4;
            }

            /// <summary>
            /// The attribute arguments are the case tag (15) and the field position (0). Positions
            /// follow the constructor parameter order, so reordering the parameters means
            /// renumbering every attribute.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 15, 0)]
            public FSharpList<double> exactAnswers
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // Returns the stored list instance itself; F# lists are immutable, so callers
                    // cannot change it.
                    return this._exactAnswers;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 15, 1)]
            public bool revealNumber
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._revealNumber;
                }
            }

            /// <summary>
            /// Named Item3 because the field has no name of its own. Its mapping position is 2, one
            /// less than the number in the name, since positions start at 0.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 15, 2)]
            public FloatPrecision Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item3;
                }
            }

            /// <summary>
            /// Position 3, the last field of this case. A None units value comes back as null, as
            /// noted on the field.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 15, 3)]
            public FSharpOption<Units> Item4
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item4;
                }
            }
        }
    
        /// <summary>
        /// Case with tag 16. Its first field is a list of two-dimensional double arrays; the other
        /// three fields have the same types and order as in FlSet.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetMatFl : Question2
        {
            /// <summary>
            /// readonly fixes only the list reference. Each double[,] inside is an ordinary .NET
            /// array, and anyone holding a reference can still write its elements.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpList<double[,]> item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FloatPrecision item3;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<Units> item4;

            /// <summary>
            /// Passes tag 16, which must agree with the 16 in the four CompilationMapping
            /// attributes of this case.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SetMatFl(FSharpList<double[,]> item1, bool _revealNumber, FloatPrecision item3, Microsoft.FSharp.Core.FSharpOption<Units> item4)
                : base(16)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
                this.item3 = item3;
                this.item4 = item4;
            }

            /// <summary>
            /// Returns the stored list, so the arrays it hands out are the same instances this
            /// object holds.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 16, 0)]
            public FSharpList<double[,]> Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 16, 1)]
            public bool revealNumber
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._revealNumber;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 16, 2)]
            public FloatPrecision Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 16, 3)]
            public FSharpOption<Units> Item4
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item4;
                }
            }
        }
    
        /// <summary>
        /// Case with tag 17. Each list entry pairs a two-dimensional Formula array with a
        /// FormulaProperty. There is no FloatPrecision field, so the optional units move up to
        /// position 2.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetMatFa : Question2
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<Formula[,], FormulaProperty>> item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            /// <summary>
            /// Here item3 holds the optional Units. In FlSet and SetMatFl, item3 is a
            /// FloatPrecision and the units sit in item4, so code working across cases must not
            /// assume item3 always has one type.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<Units> item3;

            /// <summary>
            /// Three parameters, so only positions 0 to 2 exist for tag 17.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SetMatFa(FSharpList<Tuple<Formula[,], FormulaProperty>> item1, bool _revealNumber, Microsoft.FSharp.Core.FSharpOption<Units> item3)
                : base(17)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
                this.item3 = item3;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 17, 0)]
            public FSharpList<Tuple<Formula[,], FormulaProperty>> Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 17, 1)]
            public bool revealNumber
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._revealNumber;
                }
            }

            /// <summary>
            /// Position 2 holds the units here, whereas for tags 15 and 16 position 2 is the
            /// precision.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 17, 2)]
            public FSharpOption<Units> Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item3;
                }
            }
        }
    
        /// <summary>
        /// Case with tag 18. It holds a list of lists of doubles plus revealNumber and a
        /// FloatPrecision, but no units field. For example, [[1.0; 2.0]; [3.0; 4.0]] stores two
        /// entries of two numbers each. Nothing here checks that the inner lists have equal
        /// lengths.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetCoordsFl : Question2
        {
            /// <summary>
            /// The outer list holds one inner list per entry; an empty outer list is accepted as
            /// is.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpList<FSharpList<double>> item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FloatPrecision item3;

            /// <summary>
            /// Tag 18, with three fields at positions 0 to 2.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SetCoordsFl(FSharpList<FSharpList<double>> item1, bool _revealNumber, FloatPrecision item3)
                : base(18)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
                this.item3 = item3;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 18, 0)]
            public FSharpList<FSharpList<double>> Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 18, 1)]
            public bool revealNumber
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._revealNumber;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 18, 2)]
            public FloatPrecision Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item3;
                }
            }
        }
    
        /// <summary>
        /// Case with tag 19 and only two fields. Each list entry pairs a list of Formula with a
        /// FormulaProperty, and the case has neither a precision nor a units field.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetCoordsFa : Question2
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<FSharpList<Formula>, FormulaProperty>> item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            /// <summary>
            /// Passes tag 19. Because there is no third parameter, the mapping positions stop at 1.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SetCoordsFa(FSharpList<Tuple<FSharpList<Formula>, FormulaProperty>> item1, bool _revealNumber)
                : base(19)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 19, 0)]
            public FSharpList<Tuple<FSharpList<Formula>, FormulaProperty>> Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 19, 1)]
            public bool revealNumber
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._revealNumber;
                }
            }
        }
    
        /// <summary>
        /// Case with tag 20. It stores System.Numerics.Complex values and takes its precision as a
        /// plain double instead of a FloatPrecision.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ComplexSet : Question2
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpList<System.Numerics.Complex> _exactAnswers;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            /// <summary>
            /// A raw double with no range check in this class, so zero, negative or NaN values are
            /// stored exactly as given.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double _precision;

            /// <summary>
            /// Tag 20. The three parameters map to positions 0, 1 and 2 in the same order.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ComplexSet(FSharpList<System.Numerics.Complex> _exactAnswers, bool _revealNumber, double _precision)
                : base(20)
            {
                this._exactAnswers = _exactAnswers;
                this._revealNumber = _revealNumber;
                this._precision = _precision;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 20, 0)]
            public FSharpList<System.Numerics.Complex> exactAnswers
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._exactAnswers;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 20, 1)]
            public bool revealNumber
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._revealNumber;
                }
            }

            /// <summary>
            /// Unlike the Item-named precision properties of tags 15, 16 and 18, this one has a
            /// lower-case name and returns a double.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 20, 2)]
            public double precision
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._precision;
                }
            }
        }
    
        /// <summary>
        /// Case with tag 21. It wraps a single Formulas.Equation and has no revealNumber flag.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Equation : Question2
        {
            /// <summary>
            /// global:: is needed because the nested class Equation hides Formulas.Equation inside
            /// Question2. Without it, the name would refer to this case class instead.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Equation item;

            /// <summary>
            /// The parameter type is also qualified with global:: for the same reason. The single
            /// field maps to position 0 under tag 21.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Equation(global::Formulas.Equation item)
                : base(21)
            {
                this.item = item;
            }

            /// <summary>
            /// Named Item with no number because this case has exactly one field.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 21, 0)]
            public global::Formulas.Equation Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }
    
        /// <summary>
        /// Case with tag 22. It holds a list of intervals, the revealNumber flag and a
        /// RangeInputType.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Intervals : Question2
        {
            /// <summary>
            /// The nested class Intervals shares its name with the Intervals namespace. The
            /// global:: prefix reaches the namespace's Interval type rather than looking inside
            /// this class.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpList<global::Intervals.Interval> item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _revealNumber;

            /// <summary>
            /// Qualified with global:: for the same reason, because inside this class the name
            /// Intervals resolves to the nested class.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Intervals.RangeInputType _rangeInputType;

            /// <summary>
            /// Tag 22. The interval list, the flag and the input type map to positions 0, 1 and 2.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Intervals(FSharpList<global::Intervals.Interval> item1, bool _revealNumber, global::Intervals.RangeInputType _rangeInputType)
                : base(22)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
                this._rangeInputType = _rangeInputType;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 22, 0)]
            public FSharpList<global::Intervals.Interval> Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 22, 1)]
            public bool revealNumber
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._revealNumber;
                }
            }

            /// <summary>
            /// Position 2; the value is returned unchanged from the constructor argument.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 22, 2)]
            public global::Intervals.RangeInputType rangeInputType
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._rangeInputType;
                }
            }
        }
    
        /// <summary>
        /// Case with tag 23. It holds two Formula values and, like Equation, has no revealNumber
        /// flag.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Ratio : Question2
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Formula item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Formula item2;

            /// <summary>
            /// Takes the two formulas in order: item1 maps to position 0 and item2 to position 1,
            /// so swapping the arguments swaps what Item1 and Item2 return.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Ratio(Formula item1, Formula item2)
                : base(23)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            /// <summary>
            /// First formula of the pair, position 0 under tag 23.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 23, 0)]
            public Formula Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            /// <summary>
            /// Second formula of the pair, position 1. It is the last field of the last case
            /// defined here.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 23, 1)]
            public Formula Item2
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }
        }
    
    }

}
