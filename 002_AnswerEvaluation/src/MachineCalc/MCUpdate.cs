/*
 * Carries one update for a machine calculator as a two-case value told apart by _tag: 0 sets a
 * single variable to a number, 1 carries substitutions plus a list of variable values for a
 * refresh. Only the fields of the active case are filled and the rest stay at their defaults.
 * Equality and hashing first match the tag and then read only that case's fields. NewSetVar and
 * NewRefresh are the public way to build values and fix the tag.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Mathematics.SymbolicAlgebra;
using Substitution = Mathematics.SymbolicAlgebra.Substitution;

namespace MachineCalc
{
    [Serializable]
    public struct MCUpdate : IEquatable<MCUpdate>, IStructuralEquatable
    {
        /// <summary>
        /// Holds the pair for case 0; _subs and _charFloats hold the data for case 1.
        /// </summary>
        internal ValueTuple<char, double> _setVar;
        internal Substitution.Substitutions _subs;
        internal ImmutableArray<ValueTuple<char, double>> _charFloats;
        internal int _tag;

        public static MCUpdate NewSetVar(ValueTuple<char, double> _setVar)
        {
            return new MCUpdate(_setVar, 0, false);
        }

        public static MCUpdate NewRefresh(Substitution.Substitutions _subs, ImmutableArray<ValueTuple<char, double>> _charFloats)
        {
            return new MCUpdate(_subs, _charFloats, 1, 0);
        }

        internal MCUpdate(ValueTuple<char, double> _setVar, int _tag, bool unused)
        {
            // Clearing the whole struct first leaves the refresh fields at their defaults, so a
            // SetVar value holds nothing but its pair and tag.
            this = default(MCUpdate);
            this._setVar = _setVar;
            this._tag = _tag;
        }

        internal MCUpdate(Substitution.Substitutions _subs, ImmutableArray<ValueTuple<char, double>> _charFloats, int _tag, byte unused)
        {
            this = default(MCUpdate);
            this._subs = _subs;
            this._charFloats = _charFloats;
            this._tag = _tag;
        }

        public ValueTuple<char, double> setVar
        {
            get { return _setVar; }
        }

        public Substitution.Substitutions subs
        {
            get { return _subs; }
        }

        public ImmutableArray<ValueTuple<char, double>> charFloats
        {
            get { return _charFloats; }
        }

        public int Tag
        {
            get { return _tag; }
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int a;
            if (Tag == 0)
            {
                a = 0;
                // With a = 0 the shift terms vanish, so a SetVar hashes to the fixed constant plus
                // the pair's hash.
                a = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, _setVar) + ((a << 6) + (a >> 2)));
                return a;
            }
            a = 1;
            // For a refresh the seed is 1, which adds (1<<6)+(1>>2) = 64; the list is hashed first
            // and that result seeds the step that folds in the substitutions.
            a = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, _charFloats) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, _subs) + ((a << 6) + (a >> 2)));
            return a;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is MCUpdate))
            {
                return false;
            }
            var other = (MCUpdate)obj;
            // Different tags are unequal before any field is read, so a SetVar never equals a
            // Refresh even when their default-valued fields match.
            if (_tag != other._tag)
            {
                return false;
            }
            if (Tag == 0)
            {
                return LanguagePrimitives.GenericEqualityWithComparer(comp, _setVar, other._setVar);
            }
            // A refresh is equal only when both the substitutions and the list of pairs match.
            return LanguagePrimitives.GenericEqualityWithComparer(comp, _subs, other._subs)
                && LanguagePrimitives.GenericEqualityWithComparer(comp, _charFloats, other._charFloats);
        }

        public bool Equals(MCUpdate obj)
        {
            if (_tag != obj._tag)
            {
                return false;
            }
            if (Tag == 0)
            {
                return LanguagePrimitives.GenericEqualityER(_setVar, obj._setVar);
            }
            // Same rule as the comparer overload, with F# equivalence-relation equality instead of
            // a supplied comparer.
            return LanguagePrimitives.GenericEqualityER(_subs, obj._subs)
                && LanguagePrimitives.GenericEqualityER(_charFloats, obj._charFloats);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is MCUpdate))
            {
                return false;
            }
            return Equals((MCUpdate)obj);
        }
    }
}
