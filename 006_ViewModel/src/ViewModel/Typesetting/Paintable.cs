/*
 * Models one paintable piece of typeset output as a tagged union: a word or footnote with its
 * text, SKPaint and unscaled text size; a math block with its MathPainter; a line break; or one of
 * two plain spacing markers. The integer tag fixes the case. Equality and hashing look at the tag
 * first and then switch on the runtime subtype to compare that case's fields. Space and SizedSpace
 * are shared instances with no payload, so they match only by tag. Disposing releases the SKPaint
 * held by words and footnotes.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using SkiaSharp;
using CSharpMath.SkiaSharp;

namespace ViewModel.Typesetting {
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    [Microsoft.FSharp.Core.RequireQualifiedAccess]
    public class Paintable : IEquatable<Paintable>, IStructuralEquatable, IDisposable {

        /// <summary>
        /// These are the values returned by Tag. Each case subclass passes its own constant to the
        /// base constructor, while Space and SizedSpace have no subclass and exist only as the
        /// tagged singletons below.
        /// </summary>
        public static class Tags {
            public const int Word = 0;
            public const int Space = 1;
            public const int SizedSpace = 2;
            public const int Math = 3;
            public const int NewLine = 4;
            public const int Footnote = 5;
        }

        [Serializable]
        public class Word : Paintable {
            /// <summary>
            /// _word holds the text, item2 the paint it is drawn with, and _unscaledTextSize the
            /// size before any scaling. All three take part in equality and hashing, and item2 is
            /// what disposal releases.
            /// </summary>
            internal readonly string _word;
            internal readonly SKPaint item2;
            internal readonly float _unscaledTextSize;

            [System.Diagnostics.DebuggerNonUserCode]
            internal Word(string _word, SKPaint item2, float _unscaledTextSize) : base(Tags.Word) {
                this._word = _word;
                this.item2 = item2;
                this._unscaledTextSize = _unscaledTextSize;
            }
        }

        /// <summary>
        /// The factories return the base type, so callers tell cases apart by Tag or by testing for
        /// the nested subclass.
        /// </summary>
        public static Paintable NewWord(string _word, SKPaint item2, float _unscaledTextSize) => new Word(_word, item2, _unscaledTextSize);

        [Serializable]
        public class Math : Paintable {
            /// <summary>
            /// _display takes part in equality and hashing, so the same painter at the same size
            /// counts as a different item when this flag differs.
            /// </summary>
            internal readonly bool _display;
            internal readonly MathPainter _mp;
            internal readonly float _unscaledFontSize;

            [System.Diagnostics.DebuggerNonUserCode]
            internal Math(bool _display, MathPainter _mp, float _unscaledFontSize) : base(Tags.Math) {
                this._display = _display;
                this._mp = _mp;
                this._unscaledFontSize = _unscaledFontSize;
            }
        }
        public static Paintable NewMath(bool _display, MathPainter _mp, float _unscaledFontSize) => new Math(_display, _mp, _unscaledFontSize);

        [Serializable]
        public class NewLine : Paintable {
            /// <summary>
            /// The indented flag is the NewLine case's whole payload, so two line breaks are equal
            /// exactly when it matches.
            /// </summary>
            internal readonly bool _indented;

            [System.Diagnostics.DebuggerNonUserCode]
            internal NewLine(bool _indented) : base(Tags.NewLine) => this._indented = _indented;
        }

        public static Paintable NewNewLine(bool _indented) => new NewLine(_indented);

        [Serializable]
        public class Footnote : Paintable {
            internal readonly string _footnote;
            internal readonly SKPaint item2;
            internal readonly float _unscaledTextSize;

            [System.Diagnostics.DebuggerNonUserCode]
            internal Footnote(string _footnote, SKPaint item2, float _unscaledTextSize) : base(Tags.Footnote) {
                this._footnote = _footnote;
                this.item2 = item2;
                this._unscaledTextSize = _unscaledTextSize;
            }
        }
        public static Paintable NewFootnote(string _footnote, SKPaint item2, float _unscaledTextSize) => new Footnote(_footnote, item2, _unscaledTextSize);

        internal readonly int _tag;
        /// <summary>
        /// Created once at type load, so every use of Space or SizedSpace returns the same
        /// reference. Because they carry nothing but a tag, the default branches of hashing and
        /// equality cover them.
        /// </summary>
        internal readonly static Paintable _unique_Space = new Paintable(Tags.Space);
        internal readonly static Paintable _unique_SizedSpace = new Paintable(Tags.SizedSpace);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static Paintable Space => _unique_Space;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static Paintable SizedSpace => _unique_SizedSpace;

        /// <summary>
        /// The constructor is internal, so code outside this assembly gets cases only from the
        /// factories and singletons, which keeps tag and subclass in step.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        internal Paintable(int _tag) => this._tag = _tag;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag {
            [System.Diagnostics.DebuggerNonUserCode]
            get => _tag;
        }
        /// <summary>
        /// Formats with FSUtils.ToStr.anyToString, and DebuggerDisplay shows this text.
        /// </summary>
        public override string ToString() => FSUtils.ToStr.anyToString(this);

        static int CombineHash(int hash, int value) => -1640531527 + (value + ((hash << 6) + (hash >> 2)));

        /// <summary>
        /// Each payload case seeds the hash with its tag and then folds in its fields, last
        /// declared first. As a result, a Word and a Footnote with identical text, paint and size
        /// still hash differently. Example: NewLine(true) starts at 4 and mixes in the hash of
        /// true.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            switch (this) {
                case Word word: {
                    var hashCode = Tags.Word;
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, word._unscaledTextSize));
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, word.item2));
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, word._word));
                    return hashCode;
                }
                case Math math: {
                    var hashCode = Tags.Math;
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, math._unscaledFontSize));
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, math._mp));
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, math._display));
                    return hashCode;
                }
                case NewLine newLine: {
                    var hashCode = Tags.NewLine;
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, newLine._indented));
                    return hashCode;
                }
                case Footnote footnote: {
                    var hashCode = Tags.Footnote;
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, footnote._unscaledTextSize));
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, footnote.item2));
                    hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, footnote._footnote));
                    return hashCode;
                }
                // Reached by Space and SizedSpace, whose hash is just their tag, 1 or 2.
                default:
                    return _tag;
            }
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Callers check that tags match before calling, which is what lets each branch cast other
        /// to this object's subclass without a type test. Floats are compared with ==, so a NaN
        /// size never matches. Paints and painters go through the passed comparer.
        /// </summary>
        bool FieldsEqual(Paintable other, IEqualityComparer comp) {
            switch (this) {
                case Word word: {
                    var o = (Word)other;
                    return string.Equals(word._word, o._word)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, word.item2, o.item2)
                        && word._unscaledTextSize == o._unscaledTextSize;
                }
                case Math math: {
                    var o = (Math)other;
                    return math._display == o._display
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, math._mp, o._mp)
                        && math._unscaledFontSize == o._unscaledFontSize;
                }
                case NewLine newLine:
                    return newLine._indented == ((NewLine)other)._indented;
                case Footnote footnote: {
                    var o = (Footnote)other;
                    return string.Equals(footnote._footnote, o._footnote)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, footnote.item2, o.item2)
                        && footnote._unscaledTextSize == o._unscaledTextSize;
                }
                // Tag-only cases: once the tags are equal, nothing else remains to compare.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Same shape as the comparer overload, but paints and painters use object.Equals, and
        /// sizes use float.Equals, under which NaN equals NaN.
        /// </summary>
        bool FieldsEqual(Paintable other) {
            switch (this) {
                case Word word: {
                    var o = (Word)other;
                    return string.Equals(word._word, o._word)
                        && object.Equals(word.item2, o.item2)
                        && word._unscaledTextSize.Equals(o._unscaledTextSize);
                }
                case Math math: {
                    var o = (Math)other;
                    return math._display == o._display
                        && object.Equals(math._mp, o._mp)
                        && math._unscaledFontSize.Equals(o._unscaledFontSize);
                }
                case NewLine newLine:
                    return newLine._indented == ((NewLine)other)._indented;
                case Footnote footnote: {
                    var o = (Footnote)other;
                    return string.Equals(footnote._footnote, o._footnote)
                        && object.Equals(footnote.item2, o.item2)
                        && footnote._unscaledTextSize.Equals(o._unscaledTextSize);
                }
                default:
                    return true;
            }
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is Paintable other && _tag == other._tag && FieldsEqual(other, comp);

        /// <summary>
        /// Only Word and Footnote own something disposed here, their SKPaint, and every other case
        /// returns without action. This is an explicit interface member, so callers must cast to
        /// IDisposable to reach it.
        /// </summary>
        void IDisposable.Dispose() {
            switch (Tag) {
                case Tags.Word:
                    ((Word)this).item2.Dispose();
                    return;
                case Tags.Footnote:
                    ((Footnote)this).item2.Dispose();
                    return;
            }
        }

        /// <summary>
        /// Rejects null and mismatched tags before FieldsEqual, whose casts rely on both checks
        /// having passed.
        /// </summary>
        public bool Equals(Paintable obj) =>
            !(obj is null) && _tag == obj._tag && FieldsEqual(obj);

        /// <summary>
        /// Anything that is not a Paintable, including null, is unequal.
        /// </summary>
        public override sealed bool Equals(object obj) {
            var o = obj as Paintable;
            if(o is null) return false;
            return Equals(o);
        }
    }
}
