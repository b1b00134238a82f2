/*
 * Models a rule about which single variable a quiz equation may leave unbound, as an F#-style
 * union with four cases. Disabled and Default carry no data, Required carries one char, and
 * Disallowed carries an F# list of chars. Every instance holds an integer tag from 0 to 3, and
 * comparison, hashing, equality, ToString and the two rule methods switch on it before casting to
 * the case class. ValidateFromEq checks the variables of an equation that are outside a given used
 * set against the rule, returning Ok or a NamedVarCondError. CalcVariable yields the char a rule
 * picks, or None. The two data-free cases are shared singletons; Required and Disallowed are built
 * through NewRequired and NewDisallowed.
 */
using AnswerEvaluation;
using FSUtils;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Questions
{
    /// <summary>DU type: NamedVarCond</summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class NamedVarCond : IEquatable<NamedVarCond>, IStructuralEquatable, IComparable<NamedVarCond>, IComparable, IStructuralComparable
    {
        /// <summary>Tag of the case</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// The constructor is internal, so instances come only from the static singletons and the
        /// nested case classes. Each passes a fixed tag: 0 Disabled, 1 Default, 2 Required, 3
        /// Disallowed. Every switch below relies on this pairing when it casts this or the other
        /// operand to a case class.
        /// </summary>
        [DebuggerNonUserCode]
        internal NamedVarCond(int _tag)
        {
            this._tag = _tag;
        }

        #region Disabled
        /// <summary>Unique instance for Disabled field</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly NamedVarCond _unique_Disabled = new NamedVarCond(0);

        /// <summary>Gets an instance of Disabled</summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static NamedVarCond Disabled
        {
            // Always returns the same shared instance with tag 0, so all Disabled values are also
            // reference-equal. Equality and comparison still go by tag, so a separately built
            // tag-0 object would compare equal.
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_Disabled; }
        }
        #endregion

        #region Default
        /// <summary>Unique instance for Default field</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly NamedVarCond _unique_Default = new NamedVarCond(1);

        /// <summary>Gets an instance of Default</summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static NamedVarCond Default
        {
            // Always returns the shared tag-1 instance, which ranks just above Disabled in
            // CompareTo.
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return _unique_Default; }
        }
        #endregion

        #region Required
        /// <summary>Creates a new instance of Required</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static NamedVarCond NewRequired(char _c)
        {
            // Each call allocates a new object, so two Required values with the same char are
            // different references. They still test equal and compare as 0, because both paths
            // look only at the character.
            return new Required(_c);
        }

        /// <summary>Case: Required</summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Required : NamedVarCond
        {
            /// <summary>Internal representation of the datatype</summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _character;

            /// <summary>Constructs a new instance of the Required case of the NamedVarCond type</summary>
            [DebuggerNonUserCode]
            internal Required(char _c) : base(2)
            {
                // Any char is stored as given; nothing here checks it against the equation or the
                // substitution context.
                this._character = _c;
            }

            /// <summary>Field c</summary>
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public char Character
            {
                // The field is readonly, so the char seen by CalcVariable and ValidateFromEq
                // cannot change after construction.
                [DebuggerNonUserCode]
                get { return _character; }
            }
        }
        #endregion

        #region Disallowed
        /// <summary>Creates a new instance of Disallowed</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static NamedVarCond NewDisallowed(FSharpList<char> _l)
        {
            // The list is stored as given, neither sorted nor de-duplicated, and it may be empty.
            // So [x; y] and [y; x] are different values for equality, comparison and hashing.
            return new Disallowed(_l);
        }

        /// <summary>Case: Disallowed</summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Disallowed : NamedVarCond
        {
            /// <summary>Internal representation of the datatype</summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<char> _disallowed;

            /// <summary>Constructs a new instance of the Disallowed case of the NamedVarCond type</summary>
            [DebuggerNonUserCode]
            internal Disallowed(FSharpList<char> _l) : base(3)
            {
                this._disallowed = _l;
            }

            /// <summary>Field l</summary>
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public FSharpList<char> DisallowedVariables
            {
                // Returns the same list instance the case holds. F# lists are immutable, so
                // callers cannot alter the rule through it.
                [DebuggerNonUserCode]
                get { return _disallowed; }
            }
        }
        #endregion

        /// <summary>Tag for NamedVarCond enumeration</summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag { [DebuggerNonUserCode] get { return _tag; } }

        /// <summary>Compares this instance to another instance and returns an integer that indicates whether this instance precedes, follows, or appears in the same position in the sort order as the other object.</summary>
        public int CompareTo(NamedVarCond obj)
        {
            // Orders by tag first, so Disabled < Default < Required < Disallowed, and any instance
            // ranks above null. Within Required, chars compare by code: Required('a') against
            // Required('b') gives -1. Disallowed lists use F# generic comparison, element by
            // element.
            if (obj == null)
            {
                return 1;
            }
            if (this._tag == obj._tag)
            {
                switch (this.Tag) {
                    case 0: {
                        return 0;
                    }
                    case 1: {
                        return 0;
                    }
                    case 2: {
                        var x = (NamedVarCond.Required)this;
                        var y = (NamedVarCond.Required)obj;
                        return x._character < y._character ? -1 : x._character > y._character ? 1 : 0;
                    }
                    case 3: {
                        var x = (NamedVarCond.Disallowed)this;
                        var y = (NamedVarCond.Disallowed)obj;
                        return x._disallowed.CompareTo(y._disallowed, LanguagePrimitives.GenericComparer);
                    }
                    default: {
                        return 0;
                    }
                }
            }
            else {
                // The result is the raw tag difference, so Default (1) against Disallowed (3)
                // returns -2. Callers should use only the sign.
                return this._tag - obj._tag;
            }
        }

        /// <summary>Compares an object that is the same type as this instance and returns an integer that indicates whether this instance precedes, follows, or appears in the same position in the sort order as the other object.</summary>
        public int CompareTo(object obj)
        {
            // A null argument casts to null and yields 1. An argument of any other type makes the
            // cast throw InvalidCastException.
            return CompareTo((NamedVarCond)obj);
        }

        /// <summary>Compares an object that is the same type as this instance and returns an integer that indicates whether this instance precedes, follows, or appears in the same position in the sort order as the other object. An object that supplies a comparison mechanism is also specified.</summary>
        public int CompareTo(object obj, IComparer comp)
        {
            // Same ordering as the typed overload, except that Disallowed lists are compared with
            // the supplied comparer rather than the generic one.
            NamedVarCond y = (NamedVarCond)obj;
            if (y == null)
            {
                return 1;
            }
            if (this._tag == y._tag)
            {
                switch (this.Tag) {
                    case 0: {
                        return 0;
                    }
                    case 1: {
                        return 0;
                    }
                    case 2: {
                        var x = (NamedVarCond.Required)this;
                        var y_1 = (NamedVarCond.Required)y;
                        return x._character < y_1._character ? -1 : x._character > y_1._character ? 1 : 0;
                    }
                    case 3: {
                        var x = (NamedVarCond.Disallowed)this;
                        var y_1 = (NamedVarCond.Disallowed)y;
                        return x._disallowed.CompareTo(y_1._disallowed, comp);
                    }
                    default: {
                        return 0;
                    }
                }
            }
            else {
                return this._tag - y._tag;
            }
        }

        /// <summary>Returns the hash code for this instance, using the given comparer for structural parts.</summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            // The data-free cases hash to their tag, so Disabled gives 0 and Default gives 1. For
            // Required('x'), 'x' is 120, so (120<<16)|120 = 7864440. Adding 2<<6 = 128 and 2>>2 =
            // 0 gives 7864568, and adding -1640531527 gives -1632666959.
            var num = 0;
            switch (this.Tag) {
                case 0: {
                    return this._tag;
                }
                case 1: {
                    return this._tag;
                }
                case 2: {
                    var x = (NamedVarCond.Required)this;
                    num = 2;
                    return -1640531527 + ((((x._character & 65535) << 16 | x._character) + (num << 6)) + (num >> 2));
                }
                case 3: {
                    var x = (NamedVarCond.Disallowed)this;
                    num = 3;
                    // For Disallowed, the list hash comes from comp, plus 192 (3<<6) and 0 (3>>2),
                    // plus the same constant. Lists that are equal under comp therefore hash
                    // alike, matching Equals(object, IEqualityComparer).
                    return -1640531527 + ((x._disallowed.GetHashCode(comp) + (num << 6)) + (num >> 2));
                }
                default: {
                    return this._tag;
                }
            }
        }

        /// <summary>Returns the hash code for this instance.</summary>
        public sealed override int GetHashCode() // sealed
        {
            // Passes the F# generic equality comparer, so this hash agrees with the Equals
            // overloads for list payloads.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>Indicates whether this instance and a specified object are equal, using the given comparer for structural parts.</summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            // A null or non-NamedVarCond argument makes the as-cast yield null, so the result is
            // false rather than an exception, unlike CompareTo(object).
            var objTemp = obj as NamedVarCond;
            if (objTemp != null)
            {
                if (this._tag == objTemp._tag)
                {
                    switch (this.Tag) {
                        case 0: {
                            return true;
                        }
                        case 1: {
                            return true;
                        }
                        case 2: {
                            var x = (NamedVarCond.Required)this;
                            var y = (NamedVarCond.Required)objTemp;
                            return x._character == y._character;
                        }
                        case 3: {
                            var x = (NamedVarCond.Disallowed)this;
                            var y = (NamedVarCond.Disallowed)objTemp;
                            return x._disallowed.Equals(y._disallowed, comp);
                        }
                        default: {
                            return true;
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

        /// <summary>
        /// Returns null, which is F# None, for Disabled and Default. Required returns its own char
        /// whatever the context holds, so only Disallowed consults the context.
        /// </summary>
        public FSharpOption<char> CalcVariable(Mathematics.SymbolicAlgebra.Substitution.Substitutions context)
        {
            switch (this.Tag) {
                case 0: {
                    return null;
                }
                case 1: {
                    return null;
                }
                case 2: {
                    var x = (NamedVarCond.Required)this;
                    return FSharpOption<char>.Some(x._character);
                }
                case 3: {
                    var x = (NamedVarCond.Disallowed)this;
                    var disallowed = x._disallowed;
                    // Walks Mathematics.Numeric.niceVars in order and returns the first char
                    // accepted by a VariableNotInListFilter built from the context and this case's
                    // list. If no char is accepted, the result is None.
                    return SeqModule.TryFind<char>(new QuizHelpers.VariableNotInListFilter(context, disallowed), Mathematics.Numeric.niceVars);
                }
                default: {
                    return null;
                }
            }
        }

        /// <summary>
        /// Three outcomes by number of free variables. With none, every case returns Ok. With two
        /// or more, every case returns an error whose kind depends on the case. With exactly one,
        /// the result depends on alreadyUsedFreeVar and then on the case.
        /// </summary>
        public FSharpResult<Unit, NamedVarCondError> ValidateFromEq(Formulas.Equation eq, FSharpSet<char> usedVars, FSharpOption<char> alreadyUsedFreeVar, Mathematics.SymbolicAlgebra.Substitution.Substitutions context)
        {
            // Set difference followed by ToList gives the free chars in ascending order, so the
            // first element is the smallest. Example: equation variables {x, y, z} with usedVars
            // {x} give [y; z], so item1 = y, item = z, tail = [].
            var freeVars = SetModule.ToList(eq.Variables - usedVars);
            // TailOrNull is null only for the empty list, so this branch means at least one free
            // variable remains.
            if (freeVars.TailOrNull != null)
            {
                FSharpList<char> rest;
                char item;
                char item1;
                FSharpList<char> tail;
                // A non-null second tail means at least two free variables.
                if (freeVars.TailOrNull.TailOrNull != null)
                {
                    rest = freeVars.TailOrNull;
                    item = rest.HeadOrDefault;
                    item1 = freeVars.HeadOrDefault;
                    tail = rest.TailOrNull;
                    switch (this.Tag) {
                        case 0: {
                            // Disabled and Default permit no free variable, so all of them are
                            // reported: the first char plus the rest rebuilt into one list.
                            return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationNotAllowedFreeVars(item1, FSharpList<char>.Cons(item, tail))));
                        }
                        case 1: {
                            return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationNotAllowedFreeVars(item1, FSharpList<char>.Cons(item, tail))));
                        }
                        case 2: {
                            // Required and Disallowed permit exactly one, so the error names the
                            // first two separately plus the remainder.
                            return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationWithMoreThanOneFreeVariable(item1, item, tail)));
                        }
                        case 3: {
                            return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationWithMoreThanOneFreeVariable(item1, item, tail)));
                        }
                        default: {
                            return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationNotAllowedFreeVars(item1, FSharpList<char>.Cons(item, tail))));
                        }
                    }
                }
                else
                {
                    item = freeVars.HeadOrDefault;
                    // A null option is None: no free variable has been fixed yet, so this case's
                    // rule decides.
                    if (alreadyUsedFreeVar == null)
                    {
                        switch (this.Tag) {
                            case 0: {
                                // With exactly one free variable, Disabled and Default still fail,
                                // reporting it with an empty rest list.
                                return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationNotAllowedFreeVars(item, FSharpList<char>.Empty)));
                            }
                            case 1: {
                                return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationNotAllowedFreeVars(item, FSharpList<char>.Empty)));
                            }
                            case 2: {
                                var x = (NamedVarCond.Required)this;
                                var character = x._character;
                                // Only the case's own char passes. For example, Required('t') with
                                // free variable 'x' gives EquationWithDisallowedVariable('x').
                                if (item != character)
                                {
                                    return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationWithDisallowedVariable(item)));
                                }
                                else
                                {
                                    return FSharpResult<Unit, NamedVarCondError>.NewOk(null);
                                }
                            }
                            case 3: {
                                var x = (NamedVarCond.Disallowed)this;
                                var disallowed = x._disallowed;
                                // Rejected if the char is already a variable of the substitution
                                // context, checked first, or if it appears in the disallowed list.
                                // Both checks report the same error, and any other char returns
                                // Ok.
                                if (context.variables.Contains(item)) {
                                    return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationWithDisallowedVariable(item)));
                                } else if (QuizHelpers.ListContainsValue<char>(item, disallowed)) {
                                    return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationWithDisallowedVariable(item)));
                                } else {
                                    return FSharpResult<Unit, NamedVarCondError>.NewOk(null);
                                }
                            }
                            default: {
                                return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationNotAllowedFreeVars(item, FSharpList<char>.Empty)));
                            }
                        }
                    }
                    else
                    {
                        // Once a free variable is fixed, the case is not consulted. Any case,
                        // Disabled included, returns Ok when the single free variable equals it,
                        // and EquationWithDifferentFreeVariable(item, freeVar) otherwise.
                        var freeVar = alreadyUsedFreeVar.Value;
                        if (freeVar != item)
                        {
                            return FSharpResult<Unit, NamedVarCondError>.NewError((NamedVarCondError.NewEquationWithDifferentFreeVariable(item, freeVar)));
                        }
                        else
                        {
                            return FSharpResult<Unit, NamedVarCondError>.NewOk(null);
                        }
                    }
                }
            }
            else
            {
                // Every variable of the equation is in usedVars, so the result is Ok for every
                // case.
                return FSharpResult<Unit, NamedVarCondError>.NewOk(null);
            }
        }

        /// <summary>Returns a string representation of the value</summary>
        public override string ToString()
        {
            // Required prints its char in parentheses, for example "Required(x)". Formatting for
            // Disallowed is delegated to ToStr.typeProps, with the chars boxed as objects.
            switch (this.Tag) {
                case 0: {
                    return "Disabled";
                }
                case 1: {
                    return "Default";
                }
                case 2: {
                    var x = (NamedVarCond.Required)this;
                    var character = x._character;
                    return "Required" + "(" + character.ToString() + ")";
                }
                case 3: {
                    var x = (NamedVarCond.Disallowed)this;
                    var disallowed = x._disallowed;
                    return ToStr.typeProps("Disallowed", Enumerable.Cast<object>(disallowed));
                }
                default: {
                    return "Disabled";
                }
            }
        }

        /// <summary>Indicates whether this instance and another instance are equal.</summary>
        public bool Equals(NamedVarCond obj)
        {
            // Unlike the comparer overload, Disallowed lists are compared with their own Equals,
            // with no comparer passed in.
            if (obj == null)
            {
                return false;
            }
            if (this._tag == obj._tag)
            {
                switch (this.Tag) {
                    case 0: {
                        return true;
                    }
                    case 1: {
                        return true;
                    }
                    case 2: {
                        var x = (NamedVarCond.Required)this;
                        var y = (NamedVarCond.Required)obj;
                        return x._character == y._character;
                    }
                    case 3: {
                        var x = (NamedVarCond.Disallowed)this;
                        var y = (NamedVarCond.Disallowed)obj;
                        return x._disallowed.Equals(y._disallowed);
                    }
                    default: {
                        return true;
                    }
                }
            }
            else {
                return false;
            }
        }

        /// <summary>Indicates whether this instance and a specified object are equal.</summary>
        public sealed override bool Equals(object obj) // sealed
        {
            // The type test runs first, so null or another type returns false before the cast is
            // reached.
            return (obj is NamedVarCond) && Equals((NamedVarCond) obj);
        }
    }
}
