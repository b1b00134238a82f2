/*
 * Models the errors raised when an equation answer uses the wrong free variables, as four nested
 * case classes that each carry an integer tag. The static New… factories build the cases, and Tag
 * drives Title and Message, which cast this to the case class for that tag to read its fields.
 * Equality, hashing and ordering compare tags first and hand same-tag field comparison to
 * QuizHelpers. Lists of used variables are stored as a leading char plus an FSharpList rest, so at
 * least one variable is always present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AnswerEvaluation;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Questions
{
    [Serializable]
    public abstract class NamedVarCondError : IEquatable<NamedVarCondError>, IStructuralEquatable, IComparable<NamedVarCondError>, IComparable, IStructuralComparable {
        /// <summary>
        /// Case tag, fixed by each subclass constructor: 0 not-allowed variables, 1 more than one,
        /// 2 different, 3 disallowed. Title, Message and ordering all branch on it.
        /// </summary>
        internal readonly int _tag;

        /// <summary>
        /// Internal, so new cases can only be added inside this assembly.
        /// </summary>
        internal NamedVarCondError(int tag) {
            _tag = tag;
        }

        /// <summary>
        /// Splitting the first variable from the rest means the reported list can never be empty,
        /// though _usedRest itself may be.
        /// </summary>
        public static NamedVarCondError NewEquationNotAllowedFreeVars(char _used0, Microsoft.FSharp.Collections.FSharpList<Char> _usedRest) => new EquationNotAllowedFreeVars(_used0, _usedRest);
        /// <summary>
        /// Taking two leading chars guarantees at least two variables are reported.
        /// </summary>
        public static NamedVarCondError NewEquationWithMoreThanOneFreeVariable(char _used0, char _used1, Microsoft.FSharp.Collections.FSharpList<Char> _usedRest) => new EquationWithMoreThanOneFreeVariable(_used0, _used1, _usedRest);
        public static NamedVarCondError NewEquationWithDifferentFreeVariable(char _used, char _usedBefore) => new EquationWithDifferentFreeVariable(_used, _usedBefore);
        public static NamedVarCondError NewEquationWithDisallowedVariable(char _v) => new EquationWithDisallowedVariable(_v);

        public int Tag => _tag;

        public override string ToString() {
            // FSUtils.ToStr.anyToString gives F# "%A"-style printing of the case and its fields.
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// A null argument sorts below any instance. Different tags order by their difference, so
        /// tag 1 against tag 3 gives -2. Tags stay within 0–3, so the subtraction cannot overflow.
        /// </summary>
        public int CompareTo(NamedVarCondError obj) {
            if (obj == null) {
                return 1;
            }
            int thisTag = _tag;
            int otherTag = obj._tag;
            if (thisTag == otherTag) {
                return QuizHelpers.CompareNamedVarCondError(this, obj, null);
            }
            return thisTag - otherTag;
        }

        /// <summary>
        /// A null argument casts to null and returns 1. An object of another type throws
        /// InvalidCastException instead.
        /// </summary>
        public int CompareTo(object obj) {
            return CompareTo((NamedVarCondError)obj);
        }

        /// <summary>
        /// Same ordering as the typed overload, with the comparer passed through for the field
        /// comparison.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            var other = (NamedVarCondError)obj;
            if (other == null) {
                return 1;
            }
            int thisTag = _tag;
            int otherTag = other._tag;
            if (thisTag == otherTag) {
                return QuizHelpers.CompareNamedVarCondErrorWithComparer(comp, this, other, null);
            }
            return thisTag - otherTag;
        }

        /// <summary>
        /// Must agree with Equals(object, IEqualityComparer) so equal values hash alike.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            return QuizHelpers.ComputeNamedVarCondErrorHash(comp, this, null);
        }

        /// <summary>
        /// Uses F#'s generic equality comparer, so the plain hash follows the same structural rules
        /// as the comparer-based one.
        /// </summary>
        public sealed override int GetHashCode() {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// An object of another type or null gives false rather than throwing, and a tag mismatch
        /// returns false before any field is examined.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            var other = obj as NamedVarCondError;
            if (other == null) {
                return false;
            }
            if (_tag != other._tag) {
                return false;
            }
            return QuizHelpers.NamedVarCondErrorEqualsWithComparer(this, other, comp, null);
        }

        /// <summary>
        /// Tags 2 and 3 share one title, and the default branch serves tag 0.
        /// </summary>
        public string Title {
            get {
                switch (Tag) {
                    case 1:
                        return "Too many variables";
                    case 2:
                    case 3:
                        return "Choose a different variable name";
                    default:
                        return "Unknown variable(s) used";
                }
            }
        }

        /// <summary>
        /// Each branch's cast is sound because each subclass passes its own fixed tag to the base
        /// constructor.
        /// </summary>
        public string Message {
            get {
                switch (Tag) {
                    case 1: {
                            var error = (EquationWithMoreThanOneFreeVariable)this;
                            // Cons rebuilds the full list head-first: 'x', 'y' and rest ['z'] read
                            // "…variables: x, y, z".
                            return "Please use just one variable to represent the answer. You used the variables: " + string.Join<char>(", ", FSharpList<char>.Cons(error._used0, FSharpList<char>.Cons(error._used1, error._usedRest)));
                        }
                    case 2: {
                            var error = (EquationWithDifferentFreeVariable)this;
                            var usedBefore = error._usedBefore;
                            var used = error._used;
                            // With _usedBefore 'x' and _used 'y' this reads "You used x before …
                            // now using y. Keep using x!".
                            return $"You used {usedBefore} before to represent the answer and are now using {used}. Keep using {usedBefore}!";
                        }
                    case 3: {
                            var error = (EquationWithDisallowedVariable)this;
                            return "You cannot use the variable " + error._v + " to represent the answer.";
                        }
                    // Tag 0 reaches this branch through default.
                    default: {
                            var error = (EquationNotAllowedFreeVars)this;
                            return "Please only use the variables provided in the question. You used: " + string.Join<char>(", ", FSharpList<char>.Cons(error._used0, error._usedRest));
                        }
                }
            }
        }

        /// <summary>
        /// Null is never equal. Otherwise QuizHelpers decides equality.
        /// </summary>
        public bool Equals(NamedVarCondError obj) {
            if (obj == null) {
                return false;
            }
            return QuizHelpers.NamedVarCondErrorEquals(this, obj, null);
        }

        /// <summary>
        /// Objects that are not a NamedVarCondError compare unequal.
        /// </summary>
        public sealed override bool Equals(object obj) {
            var other = obj as NamedVarCondError;
            if (other != null) {
                return Equals(other);
            }
            return false;
        }

        /// <summary>
        /// Tag 0: variables the question did not provide, listed as _used0 followed by _usedRest.
        /// </summary>
        [Serializable]
        public class EquationNotAllowedFreeVars : NamedVarCondError {
            internal readonly char _used0;
            internal readonly FSharpList<char> _usedRest;

            internal EquationNotAllowedFreeVars(char _used0, FSharpList<char> _usedRest) : base(0) {
                this._used0 = _used0;
                this._usedRest = _usedRest;
            }
        }

        /// <summary>
        /// Tag 1: more than one free variable, with at least two carried.
        /// </summary>
        [Serializable]
        public class EquationWithMoreThanOneFreeVariable : NamedVarCondError {
            internal readonly char _used0;
            internal readonly char _used1;
            internal readonly FSharpList<char> _usedRest;

            internal EquationWithMoreThanOneFreeVariable(char _used0, char _used1, FSharpList<char> _usedRest) : base(1) {
                this._used0 = _used0;
                this._used1 = _used1;
                this._usedRest = _usedRest;
            }
        }

        /// <summary>
        /// Tag 2: _used is the variable now used, and _usedBefore is the one chosen earlier.
        /// </summary>
        [Serializable]
        public class EquationWithDifferentFreeVariable : NamedVarCondError {
            internal readonly char _used;
            internal readonly char _usedBefore;

            internal EquationWithDifferentFreeVariable(char _used, char _usedBefore) : base(2) {
                this._used = _used;
                this._usedBefore = _usedBefore;
            }
        }

        /// <summary>
        /// Tag 3: the single variable _v that may not represent the answer.
        /// </summary>
        [Serializable]
        public class EquationWithDisallowedVariable : NamedVarCondError {
            internal readonly char _v;

            internal EquationWithDisallowedVariable(char _v) : base(3) {
                this._v = _v;
            }
        }
    }

}
