/*
 * Describes a key on a math input keyboard: its colours, a font style and a font size each drawn
 * from a fixed set of four cases, and the KD record that bundles these with the inputs the key
 * sends. ButtonColoring compares and hashes its three colours field by field. KDFontStyle and
 * KDFontSize carry only an integer tag, and that tag drives their ordering, hashing and equality.
 * KDFontSize also turns its tag into a point size, which KD.Size reads, using Standard when a key
 * sets no size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using CSharpMath.Editor;
using static ViewModel.FormulaInput.KD;
using static Microsoft.FSharp.Core.Operators;
namespace ViewModel.FormulaInput
{
    /// <summary>
    /// The colours of a button key: text, background and border.
    /// </summary>
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public struct ButtonColoring : IEquatable<ButtonColoring>, IStructuralEquatable
    {
        /// <summary>
        /// The three colours live in fields that equality and hashing read directly; the Text,
        /// Background and Border properties below only expose them.
        /// </summary>
        internal Color text;          internal Color background;          internal Color border;
        /// <summary>
        /// Folds the colours into one value in the order border, background, text, starting from
        /// zero. Each step adds the colour's hash to a shifted mix of the running value plus a
        /// fixed constant, so the order of the colours changes the result. The unchecked block
        /// makes overflow wrap instead of throw.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                var num = 0;
                // Since num is still zero here, this first step is just the constant plus the
                // border's hash.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Color>(comp, this.border) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Color>(comp, this.background) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Color>(comp, this.text) + ((num << 6) + (num >> 2)));
                return num;
            }
        }

        /// <summary>
        /// Uses the generic equality comparer, so it matches Equals(object), which also compares
        /// with generic equality.
        /// </summary>
        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Any object that is not a ButtonColoring, null included, is unequal. Otherwise the
        /// colours are compared through comp, text first, and the check stops at the first
        /// difference.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ButtonColoring>(obj)))
            {
                return false;
            }
            else
            {
                var tupledArg = (ButtonColoring)obj;
                return (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Color>(comp, this.text, tupledArg.text) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Color>(comp, this.background, tupledArg.background)) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Color>(comp, this.border, tupledArg.border);
            }
        }

        public ButtonColoring(Color text, Color background, Color border) { this.text = text; this.background = background; this.border = border; }

        public Color Text => this.text;
        public Color Background => this.background;
        public Color Border => this.border;

        /// <summary>
        /// Two colourings are equal only when text, background and border all match; a single
        /// differing colour makes them unequal.
        /// </summary>
        public bool Equals(ButtonColoring obj) => (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Color>(this.text, obj.text) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Color>(this.background, obj.background)) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Color>(this.border, obj.border);
        
        /// <summary>
        /// Rejects other types and null, then unboxes and defers to the typed Equals above.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ButtonColoring>(obj)))
            {
                return false;
            }
            else
            {
                return this.Equals((ButtonColoring)obj);
            }
        }
    }

    /// <summary>
    /// The font style for buttons.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class KDFontStyle : IEquatable<KDFontStyle>, IStructuralEquatable, IComparable<KDFontStyle>, IComparable, IStructuralComparable
    {

        /// <summary>
        /// The constructor is internal, so other assemblies can reach only the four shared
        /// instances below.
        /// </summary>
        [DebuggerNonUserCode]
        internal KDFontStyle(int _tag) { this._tag = _tag; }

        /// <summary>
        /// Case number from 0 to 3, in declaration order; comparison, hashing and equality all read
        /// only this value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly KDFontStyle _unique_Normal = new KDFontStyle(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly KDFontStyle _unique_Italic = new KDFontStyle(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly KDFontStyle _unique_Bold = new KDFontStyle(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly KDFontStyle _unique_Symbol = new KDFontStyle(3);

        /// <summary>
        /// Every read returns the same shared object, so two Normal values are also the same
        /// reference.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static KDFontStyle Normal { get { return _unique_Normal; } }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static KDFontStyle Italic { get { return _unique_Italic; } }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static KDFontStyle Bold { get { return _unique_Bold; } }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static KDFontStyle Symbol { get { return _unique_Symbol; } }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag { [DebuggerNonUserCode] get { return this._tag; } }

        /// <summary>
        /// Formats with FSUtils.ToStr.anyToString, which prints the case name.
        /// </summary>
        public override string ToString() => FSUtils.ToStr.anyToString(this);
        /// <summary>
        /// Orders by tag, Normal then Italic then Bold then Symbol; for example
        /// Italic.CompareTo(Bold) is negative. A null argument sorts first, so x.CompareTo(null)
        /// gives 1.
        /// </summary>
        public int CompareTo(KDFontStyle obj) => this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : Comparer<int>.Default.Compare(this._tag, obj._tag));

        /// <summary>
        /// The cast throws InvalidCastException for an object of another type; null passes through
        /// the cast and compares as above.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo(((KDFontStyle)obj));

        /// <summary>
        /// The comparer argument is not used; tags are compared with the default integer comparer,
        /// as in the typed overload.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) => this == null ? ((obj == null)?0:(-1)) : (((((KDFontStyle)obj)) == null) ? 1 : Comparer<int>.Default.Compare(this._tag, ((KDFontStyle)obj)._tag));

        /// <summary>
        /// The hash is the tag itself, so Bold hashes to 2 and the four cases never collide.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => this == null ? 0 : this._tag;

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// True only for another KDFontStyle with the same tag; null or any other type gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => this == null ? (obj == null) : (obj is KDFontStyle obj2 && this._tag == obj2._tag);

        public bool Equals(KDFontStyle obj) => this == null ? obj == null : (obj == null ? false : this._tag == obj._tag);

        /// <summary>
        /// Any object that is not a KDFontStyle, null included, is unequal; otherwise the tags are
        /// compared.
        /// </summary>
        public sealed override bool Equals(object obj) => obj is KDFontStyle obj2 && this.Equals(obj2);
    }

    /// <summary>
    /// The font size for buttons.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class KDFontSize : IEquatable<KDFontSize>, IStructuralEquatable, IComparable<KDFontSize>, IComparable, IStructuralComparable
    {

        /// <summary>
        /// Internal, so other assemblies can reach only the four cases exposed below.
        /// </summary>
        [DebuggerNonUserCode]
        internal KDFontSize(int _tag) { this._tag = _tag; }

        /// <summary>
        /// Case number from 0 to 3, from VerySmall up to Large; ordering, hashing and equality use
        /// only this value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly KDFontSize _unique_VerySmall = new KDFontSize(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly KDFontSize _unique_Small = new KDFontSize(1);

        /// <summary>
        /// Standard, tag 2, is the fallback KD.Size uses when no size is set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly KDFontSize _unique_Standard = new KDFontSize(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly KDFontSize _unique_Large = new KDFontSize(3);

        /// <summary>
        /// Each case property returns one shared instance, so cases can also be compared by
        /// reference.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static KDFontSize VerySmall { get { return _unique_VerySmall; } }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static KDFontSize Small { get { return _unique_Small; } }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static KDFontSize Standard { get { return _unique_Standard; } }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static KDFontSize Large { get { return _unique_Large; } }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag { [DebuggerNonUserCode] get { return this._tag; } }

        /// <summary>
        /// Formats with FSUtils.ToStr.anyToString, which prints the case name.
        /// </summary>
        public override string ToString() => FSUtils.ToStr.anyToString(this);
        /// <summary>
        /// Orders by tag, so VerySmall &lt; Small &lt; Standard &lt; Large, and a null argument
        /// sorts first.
        /// </summary>
        public int CompareTo(KDFontSize obj) => this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : Comparer<int>.Default.Compare(this._tag, obj._tag));

        /// <summary>
        /// A non-null object of another type makes the cast throw instead of returning a result.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo(((KDFontSize)obj));

        /// <summary>
        /// The comparer argument is ignored; the tags decide the order.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) => this == null ? ((obj == null)?0:(-1)) : (((((KDFontSize)obj)) == null) ? 1 : Comparer<int>.Default.Compare(this._tag, ((KDFontSize)obj)._tag));

        /// <summary>
        /// The tag serves as the hash, for example Large hashes to 3.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => this == null ? 0 : this._tag;

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Matches only another KDFontSize with an equal tag; anything else, null included, gives
        /// false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => this == null ? (obj == null) : (obj is KDFontSize obj2 && this._tag == obj2._tag);

        /// <summary>
        /// Maps the tag to a point size: Small gives 20, Standard 26 and Large 31. Tag 0,
        /// VerySmall, falls to the default branch and gives 18, as would any other tag.
        /// </summary>
        public double FontSize { get { switch (Tag) { case 1: return 20; case 2: return 26; case 3: return 31; default: return 18; } } }
        /// <summary>
        /// Compares tags; a null argument gives false.
        /// </summary>
        public bool Equals(KDFontSize obj) => this == null ? obj == null : (obj == null ? false : this._tag == obj._tag);

        /// <summary>
        /// An object that is not a KDFontSize is unequal; otherwise this defers to the typed
        /// Equals.
        /// </summary>
        public sealed override bool Equals(object obj) => obj is KDFontSize obj2 && this.Equals(obj2);
    }

    /// <summary>
    /// A keyboard button: its font size, the inputs it injects, its font style,
    /// the text it shows, its colours and whether it is enabled.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class KD
    {
        /// <summary>
        /// size is optional, and when it is None, Size falls back to Standard, giving 26.
        /// injections lists the MathKeyboardInput values the key sends, in list order. coloring is
        /// held by value, so each key has its own copy of its colours.
        /// </summary>
        internal FSharpOption<KDFontSize> size;         internal FSharpList<MathKeyboardInput> injections;         internal KDFontStyle fontStyle;         internal string displayString;         internal ButtonColoring coloring;         internal bool enabled;

        /// <summary>
        /// The size of the button, taken from <see cref="KDFontSize.FontSize"/> of the chosen
        /// font size, or of <see cref="KDFontSize.Standard"/> when none is set.
        /// </summary>
        public double Size => DefaultArg(this.size, KDFontSize.Standard).FontSize;
    }
}
