// Stand-in for CSharpMath atoms: MathAtom (nucleus plus optional sub/superscript) and its kinds in CSharpMath.Atom.Atoms.
using CSharpMath.Editor;

namespace CSharpMath.Atom
{
    /// <summary>
    /// One element of a MathList. Nucleus is the LaTeX the atom writes for itself; Superscript and
    /// Subscript are null when the atom has none.
    /// </summary>
    public abstract class MathAtom
    {
        protected MathAtom(string nucleus) { Nucleus = nucleus; }

        public string Nucleus { get; }
        public MathList Superscript { get; set; }
        public MathList Subscript { get; set; }

        /// <summary>The nested list of the given kind, or null when the atom has none.</summary>
        internal virtual MathList GetList(MathListSubIndexType type)
        {
            switch (type)
            {
                case MathListSubIndexType.Superscript: return Superscript;
                case MathListSubIndexType.Subscript: return Subscript;
                default: return null;
            }
        }

        /// <summary>Whether the atom holds nested lists of its own (besides scripts).</summary>
        internal virtual bool HasBody => false;

        internal bool HasScripts => Superscript != null || Subscript != null;

        /// <summary>
        /// Same kind, same nucleus and equal nested lists (scripts included).
        /// </summary>
        public virtual bool EqualsAtom(MathAtom other)
        {
            if (other == null || other.GetType() != GetType() || other.Nucleus != Nucleus) return false;
            foreach (MathListSubIndexType t in System.Enum.GetValues(typeof(MathListSubIndexType)))
            {
                if (t == MathListSubIndexType.None) continue;
                if (!MathList.ListsEqual(GetList(t), other.GetList(t))) return false;
            }
            return true;
        }

        public override string ToString() => LaTeXParser.MathListToLaTeX(new MathList(this));
    }
}

namespace CSharpMath.Atom.Atoms
{
    /// <summary>A letter standing for a variable, e.g. x or θ.</summary>
    public sealed class Variable : MathAtom { public Variable(string nucleus) : base(nucleus) { } }

    /// <summary>One digit or the decimal point.</summary>
    public sealed class Number : MathAtom { public Number(string nucleus) : base(nucleus) { } }

    /// <summary>+, - or \cdot between two operands.</summary>
    public sealed class BinaryOperator : MathAtom { public BinaryOperator(string nucleus) : base(nucleus) { } }

    /// <summary>=, &lt; and the like.</summary>
    public sealed class Relation : MathAtom { public Relation(string nucleus) : base(nucleus) { } }

    /// <summary>A plain opening bracket.</summary>
    public sealed class Open : MathAtom { public Open(string nucleus) : base(nucleus) { } }

    /// <summary>A plain closing bracket.</summary>
    public sealed class Close : MathAtom { public Close(string nucleus) : base(nucleus) { } }

    /// <summary>A named function such as \sin or \ln.</summary>
    public sealed class LargeOperator : MathAtom { public LargeOperator(string nucleus) : base(nucleus) { } }

    /// <summary>Any other symbol; its nucleus is written back verbatim (e.g. !, \pi, \mathbf{i}).</summary>
    public sealed class Ordinary : MathAtom { public Ordinary(string nucleus) : base(nucleus) { } }

    /// <summary>An empty base that carries scripts, written as {}.</summary>
    public sealed class Placeholder : MathAtom { public Placeholder() : base("") { } }

    /// <summary>\frac{Numerator}{Denominator}.</summary>
    public sealed class Fraction : MathAtom
    {
        public Fraction(MathList numerator, MathList denominator) : base(@"\frac")
        {
            Numerator = numerator ?? new MathList();
            Denominator = denominator ?? new MathList();
        }
        public MathList Numerator { get; }
        public MathList Denominator { get; }
        internal override bool HasBody => true;
        internal override MathList GetList(MathListSubIndexType type) =>
            type == MathListSubIndexType.Numerator ? Numerator
            : type == MathListSubIndexType.Denominator ? Denominator
            : base.GetList(type);
    }

    /// <summary>\sqrt[Degree]{Radicand}; Degree is null for a square root.</summary>
    public sealed class Radical : MathAtom
    {
        public Radical(MathList degree, MathList radicand) : base(@"\sqrt")
        {
            Degree = degree;
            Radicand = radicand ?? new MathList();
        }
        public MathList Degree { get; }
        public MathList Radicand { get; }
        internal override bool HasBody => true;
        internal override MathList GetList(MathListSubIndexType type) =>
            type == MathListSubIndexType.Radicand ? Radicand
            : type == MathListSubIndexType.Degree ? Degree
            : base.GetList(type);
    }

    /// <summary>
    /// A delimited group: \left( ... \right), \left| ... \right|, or a braced group { ... }.
    /// The boundaries are written verbatim around the inner list.
    /// </summary>
    public sealed class Inner : MathAtom
    {
        public Inner(string leftBoundary, string rightBoundary, MathList innerList) : base(leftBoundary)
        {
            LeftBoundary = leftBoundary;
            RightBoundary = rightBoundary;
            InnerList = innerList ?? new MathList();
        }
        public string LeftBoundary { get; }
        public string RightBoundary { get; }
        public MathList InnerList { get; }
        internal override bool HasBody => true;
        internal override MathList GetList(MathListSubIndexType type) =>
            type == MathListSubIndexType.Inner ? InnerList : base.GetList(type);
        public override bool EqualsAtom(MathAtom other) =>
            base.EqualsAtom(other) && ((Inner)other).RightBoundary == RightBoundary;
    }
}
