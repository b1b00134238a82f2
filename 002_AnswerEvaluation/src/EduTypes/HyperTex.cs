/*
 * Holds text made of a sequence of elements, each either plain Tex or a Footnote, and each
 * carrying one string. HyperTexElement orders, compares and hashes its two cases by first checking
 * which case a value is and only then looking at the string. HyperTex wraps an immutable array of
 * these elements and hands its comparison, equality and hashing to the F# generic routines over
 * that array. Outside the assembly, elements are made through NewTex and NewFootnote, since the
 * constructors are internal.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;

namespace EduTypes
{
    /// <summary>
    /// Tex is case 0 and Footnote is case 1; ordering, equality and hashing all look at that case
    /// number before the string.
    /// </summary>
    [Serializable]
    public abstract class HyperTexElement : IEquatable<HyperTexElement>, IStructuralEquatable, IComparable<HyperTexElement>, IComparable, IStructuralComparable
    {
        internal HyperTexElement()
        {
        }

        public static HyperTexElement NewTex(string _tex)
        {
            return new Tex(_tex);
        }

        public static HyperTexElement NewFootnote(string _tex)
        {
            return new Footnote(_tex);
        }

        /// <summary>
        /// Maps Footnote to 1 and anything else to 0, so a Tex sorts and hashes as case 0.
        /// </summary>
        private static int CaseOf(HyperTexElement element)
        {
            return element is Footnote ? 1 : 0;
        }

        /// <summary>
        /// Reads the string from whichever case this is; anything that is not a Tex is read as a
        /// Footnote.
        /// </summary>
        private string TexText
        {
            get
            {
                if (this is Tex tex)
                {
                    return tex._tex;
                }
                return ((Footnote)this)._tex;
            }
        }

        /// Lexicographical
        public int CompareTo(HyperTexElement obj)
        {
            // A null argument sorts before every element, so the result is 1.
            if (obj == null)
            {
                return 1;
            }
            int a = CaseOf(this);
            int c = CaseOf(obj);
            // The case decides first: Tex "z" against Footnote "a" gives 0 - 1 = -1, so every Tex
            // sorts before every Footnote whatever the text.
            if (a != c)
            {
                return a - c;
            }
            // Within one case the strings are compared ordinally by character code, not by
            // culture, so "B" (66) sorts before "a" (97).
            return string.CompareOrdinal(TexText, obj.TexText);
        }

        public int CompareTo(object obj)
        {
            // The cast throws for an argument of another type; a null argument becomes a null
            // element and returns 1.
            return CompareTo((HyperTexElement)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return CompareTo((HyperTexElement)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int a = CaseOf(this);
            string c = TexText;
            int h = c != null ? c.GetHashCode() : 0;
            // Adds the case, spread as (a<<6)+(a>>2), to the text hash and a fixed constant: Tex
            // adds 0 and Footnote adds 64, so equal text in different cases usually hashes
            // differently; a null string counts as 0.
            return -1640531527 + (h + ((a << 6) + (a >> 2)));
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            return Equals(obj as HyperTexElement);
        }

        public bool Equals(HyperTexElement obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (CaseOf(this) != CaseOf(obj))
            {
                return false;
            }
            // string.Equals is ordinal and case-sensitive, matching the ordinal order in
            // CompareTo, and two null strings count as equal.
            return string.Equals(TexText, obj.TexText);
        }

        public sealed override bool Equals(object obj)
        {
            var a = obj as HyperTexElement;
            if (a != null)
            {
                return Equals(a);
            }
            return false;
        }

        [Serializable]
        public class Tex : HyperTexElement
        {
            internal readonly string _tex;

            internal Tex(string _tex)
            {
                this._tex = _tex;
            }

            public string tex
            {
                get { return _tex; }
            }
        }

        [Serializable]
        public class Footnote : HyperTexElement
        {
            internal readonly string _tex;

            internal Footnote(string _tex)
            {
                this._tex = _tex;
            }

            public string tex
            {
                get { return _tex; }
            }
        }
    }

    /// <summary>
    /// Equality, order and hash depend only on the wrapped array, which is the default
    /// ImmutableArray in default(HyperTex).
    /// </summary>
    [Serializable]
    public struct HyperTex : IEquatable<HyperTex>, IStructuralEquatable, IComparable<HyperTex>, IComparable, IStructuralComparable
    {
        internal ImmutableArray<HyperTexElement> elements;

        public HyperTex(ImmutableArray<HyperTexElement> elements)
        {
            this.elements = elements;
        }

        public ImmutableArray<HyperTexElement> Elements
        {
            get { return elements; }
        }

        public int CompareTo(HyperTex obj)
        {
            return LanguagePrimitives.GenericComparisonWithComparer(LanguagePrimitives.GenericComparer, elements, obj.elements);
        }

        public int CompareTo(object obj)
        {
            // Unboxing a null or non-HyperTex argument throws instead of returning a result.
            var other = (HyperTex)obj;
            return LanguagePrimitives.GenericComparisonWithComparer(LanguagePrimitives.GenericComparer, elements, other.elements);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            var other = (HyperTex)obj;
            return LanguagePrimitives.GenericComparisonWithComparer(comp, elements, other.elements);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int h = 0;
            // h starts at 0, so the shift terms add nothing and the result is the fixed constant
            // plus the array hash under comp.
            h = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, elements) + ((h << 6) + (h >> 2)));
            return h;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is HyperTex))
            {
                return false;
            }
            var other = (HyperTex)obj;
            return LanguagePrimitives.GenericEqualityWithComparer(comp, elements, other.elements);
        }

        public bool Equals(HyperTex obj)
        {
            return LanguagePrimitives.GenericEqualityER(elements, obj.elements);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is HyperTex))
            {
                return false;
            }
            var other = (HyperTex)obj;
            return LanguagePrimitives.GenericEqualityER(elements, other.elements);
        }
    }
}
