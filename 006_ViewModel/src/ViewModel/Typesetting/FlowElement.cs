/*
 * Represents one element of typeset text flow as one of a fixed set of cases, each a nested
 * subclass or the single shared Space instance, told apart by an integer tag: Word 0, Space 1,
 * SizedSpace 2, NewLine 3, Math 4, Footnote 5. All constructors are internal, so code outside this
 * assembly builds instances only through the static New members and Space. Equality compares tags
 * first and then hands the other element to the case's FieldsEqual override. Hashing goes through
 * HashFields, which each case with fields overrides to fold them with Combine, and the equality
 * entry points differ only in which IEqualityComparer reaches those overrides.
 */
using SkiaSharp;
using System.Drawing;
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace ViewModel.Typesetting
{
    [Serializable]
    public partial class FlowElement : IEquatable<FlowElement>, IStructuralEquatable
    {
        /// <summary>
        /// Equals compares the tag before anything else, so elements of different cases are never
        /// equal.
        /// </summary>
        internal readonly int _tag;

        /// <summary>
        /// Space has no fields, so one shared instance with tag 1 serves every use; it keeps the
        /// base HashFields (returning 1) and FieldsEqual (true).
        /// </summary>
        internal static readonly FlowElement _unique_Space = new FlowElement(1);

        internal FlowElement(int _tag)
        {
            this._tag = _tag;
        }

        public static FlowElement NewWord(string item1, Style item2, Color item3)
        {
            return new Word(item1, item2, item3);
        }

        public static FlowElement Space
        {
            get { return _unique_Space; }
        }

        public static FlowElement NewSizedSpace(float _widthToFS)
        {
            return new SizedSpace(_widthToFS);
        }

        public static FlowElement NewNewLine(bool _indent)
        {
            return new NewLine(_indent);
        }

        public static FlowElement NewMath(bool _display, string item2, Color item3)
        {
            return new Math(_display, item2, item3);
        }

        public static FlowElement NewFootnote(string item)
        {
            return new Footnote(item);
        }

        public int Tag
        {
            get { return _tag; }
        }

        public override string ToString()
        {
            // FSUtils.ToStr.anyToString prints the case name and fields in F# structured form.
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Mixes one value into a running hash: a fixed constant plus the value plus the hash
        /// shifted left six and right two. From hash 0 it is just the constant plus the value, so
        /// NewLine(true) hashes to -1640531527 + 1 = -1640531526 and NewLine(false) to -1640531527.
        /// </summary>
        internal static int Combine(int hash, int value)
        {
            return -1640531527 + value + (hash << 6) + (hash >> 2);
        }

        /// <summary>
        /// Every case except Space overrides this, so only Space hashes to its tag.
        /// </summary>
        internal virtual int HashFields(IEqualityComparer comp)
        {
            return _tag;
        }

        internal virtual bool FieldsEqual(FlowElement other, IEqualityComparer comp)
        {
            return true;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            return HashFields(comp);
        }

        public sealed override int GetHashCode()
        {
            // The plain hash uses F#'s generic comparer, which Word passes on to hash its Style.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// That comparer reaches Word's Style and SizedSpace's width; strings, colours and flags
        /// are compared directly.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as FlowElement;
            if (other == null || _tag != other._tag)
            {
                return false;
            }
            return FieldsEqual(other, comp);
        }

        public bool Equals(FlowElement obj)
        {
            if (obj == null || _tag != obj._tag)
            {
                return false;
            }
            // The ER comparer treats NaN as equal to NaN, so two SizedSpace values with NaN widths
            // are equal through this overload.
            return FieldsEqual(obj, LanguagePrimitives.GenericEqualityERComparer);
        }

        public sealed override bool Equals(object obj)
        {
            // Null and any other type give false; FlowElement arguments go through the typed
            // Equals and hence the ER comparer.
            if (obj is FlowElement)
            {
                return this.Equals((FlowElement)obj);
            }
            else
            {
                return false;
            }
        }

        [Serializable]
        public class Word : FlowElement
        {
            internal readonly string item1;
            internal readonly Style item2;
            internal readonly Color item3;

            internal Word(string item1, Style item2, Color item3) : base(0)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }

            /// <summary>
            /// Folds the colour first and the text last; a null Style or null text contributes 0
            /// instead of throwing.
            /// </summary>
            internal override int HashFields(IEqualityComparer comp)
            {
                int hash = 0;
                hash = Combine(hash, item3.GetHashCode());
                hash = Combine(hash, (object)item2 == null ? 0 : comp.GetHashCode(item2));
                hash = Combine(hash, item1 == null ? 0 : item1.GetHashCode());
                return hash;
            }

            internal override bool FieldsEqual(FlowElement other, IEqualityComparer comp)
            {
                // The cast holds because FieldsEqual is only reached after the tags match, and tag
                // 0 belongs only to Word.
                var word = (Word)other;
                // string.Equals compares text ordinally and case-sensitively, and two null texts
                // are equal; Style goes through the comparer.
                return string.Equals(item1, word.item1)
                    && comp.Equals(item2, word.item2)
                    && item3.Equals(word.item3);
            }
        }

        [Serializable]
        public class SizedSpace : FlowElement
        {
            internal readonly float _widthToFS;

            internal SizedSpace(float _widthToFS) : base(2)
            {
                this._widthToFS = _widthToFS;
            }

            internal override int HashFields(IEqualityComparer comp)
            {
                return Combine(0, _widthToFS.GetHashCode());
            }

            internal override bool FieldsEqual(FlowElement other, IEqualityComparer comp)
            {
                // The width is boxed and compared by the comparer in use, so NaN handling depends
                // on which Equals overload called this.
                return comp.Equals(_widthToFS, ((SizedSpace)other)._widthToFS);
            }
        }

        [Serializable]
        public class NewLine : FlowElement
        {
            internal readonly bool _indent;

            internal NewLine(bool _indent) : base(3)
            {
                this._indent = _indent;
            }

            internal override int HashFields(IEqualityComparer comp)
            {
                return Combine(0, _indent ? 1 : 0);
            }

            internal override bool FieldsEqual(FlowElement other, IEqualityComparer comp)
            {
                return _indent == ((NewLine)other)._indent;
            }
        }

        [Serializable]
        public class Math : FlowElement
        {
            internal readonly bool _display;
            internal readonly string item2;
            internal readonly Color item3;

            internal Math(bool _display, string item2, Color item3) : base(4)
            {
                this._display = _display;
                this.item2 = item2;
                this.item3 = item3;
            }

            /// <summary>
            /// Same order as Word: colour, then formula text, then the display flag as 1 or 0; the
            /// comparer is not used.
            /// </summary>
            internal override int HashFields(IEqualityComparer comp)
            {
                int hash = 0;
                hash = Combine(hash, item3.GetHashCode());
                hash = Combine(hash, item2 == null ? 0 : item2.GetHashCode());
                hash = Combine(hash, _display ? 1 : 0);
                return hash;
            }

            internal override bool FieldsEqual(FlowElement other, IEqualityComparer comp)
            {
                var math = (Math)other;
                return _display == math._display
                    && string.Equals(item2, math.item2)
                    && item3.Equals(math.item3);
            }
        }

        [Serializable]
        public class Footnote : FlowElement
        {
            internal readonly string item;

            internal Footnote(string item) : base(5)
            {
                this.item = item;
            }

            internal override int HashFields(IEqualityComparer comp)
            {
                return Combine(0, item == null ? 0 : item.GetHashCode());
            }

            internal override bool FieldsEqual(FlowElement other, IEqualityComparer comp)
            {
                // Two footnotes with null text are equal; otherwise the text must match exactly.
                return string.Equals(item, ((Footnote)other).item);
            }
        }
    }
}
