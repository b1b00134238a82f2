// Stand-in for CSharpMath.Atom.MathList: an ordered list of atoms, the tree the editor and the LaTeX reader build.
using System.Collections;
using System.Collections.Generic;
using CSharpMath.Editor;

namespace CSharpMath.Atom
{
    public class MathList : IEnumerable<MathAtom>
    {
        public MathList() { }
        public MathList(params MathAtom[] atoms) { Atoms.AddRange(atoms); }
        public MathList(IEnumerable<MathAtom> atoms) { Atoms.AddRange(atoms); }

        public List<MathAtom> Atoms { get; } = new List<MathAtom>();
        public int Count => Atoms.Count;
        public MathAtom this[int index] => Atoms[index];

        public void Add(MathAtom atom) => Atoms.Add(atom);
        public void Insert(int index, MathAtom atom) => Atoms.Insert(index, atom);
        public void RemoveAt(int index) => Atoms.RemoveAt(index);
        public void Clear() => Atoms.Clear();

        /// <summary>
        /// The atom that the index points at, following its path through nested lists, or null
        /// when any step is outside its list (a negative final index included).
        /// </summary>
        public MathAtom AtomAt(MathListIndex index)
        {
            if (index == null || index.AtomIndex < 0 || index.AtomIndex >= Count) return null;
            var atom = Atoms[index.AtomIndex];
            if (index.SubIndexType == MathListSubIndexType.None) return atom;
            return atom.GetList(index.SubIndexType)?.AtomAt(index.SubIndex);
        }

        internal static bool ListsEqual(MathList a, MathList b)
        {
            if (a == null || b == null) return a == null && b == null;
            if (a.Count != b.Count) return false;
            for (int i = 0; i < a.Count; i++)
                if (!a[i].EqualsAtom(b[i])) return false;
            return true;
        }

        public IEnumerator<MathAtom> GetEnumerator() => Atoms.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => LaTeXParser.MathListToLaTeX(this);
    }
}
