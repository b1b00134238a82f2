/*
 * Defines ten concrete kinds of Question2, each a nested subclass that stores its question's data
 * in readonly fields and exposes it through read-only properties. Each constructor passes its own
 * integer to the base constructor, running from 5 to 14 here with no repeats, and sets no other
 * state. Constructors are internal, so instances can be built only inside this assembly. No
 * constructor validates or copies its arguments: nulls, empty lists and out-of-range numbers are
 * stored as given.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Questions
{
    public abstract partial class Question2
    {
        /// <summary>
        /// Serializing any of these cases also serializes its fields, so every field type must
        /// itself be serializable for that to succeed.
        /// </summary>
        [Serializable]
        public class ѪMatFormulas : Question2
        {
            internal readonly Formulas.Formula[,] item1;
            internal readonly Formulas.FormulaProperty _additionalGlobalRequirement;
            internal readonly FSharpOption<EduTypes.Units> item3;

            /// <summary>
            /// Passes 5 to the base constructor. The formula grid is kept by reference, so the
            /// caller and this object share one array.
            /// </summary>
            internal ѪMatFormulas(Formulas.Formula[,] item1, Formulas.FormulaProperty _additionalGlobalRequirement, FSharpOption<EduTypes.Units> item3) : base(5)
            {
                this.item1 = item1;
                this._additionalGlobalRequirement = _additionalGlobalRequirement;
                this.item3 = item3;
            }

            /// <summary>
            /// Returns the stored array itself, not a copy, so writing to its cells changes what
            /// every holder of this question sees even though the field is readonly.
            /// </summary>
            public Formulas.Formula[,] Item1 { get { return item1; } }
            public Formulas.FormulaProperty additionalGlobalRequirement { get { return _additionalGlobalRequirement; } }
            /// <summary>
            /// An absent unit is the F# None option rather than an empty units value.
            /// </summary>
            public FSharpOption<EduTypes.Units> Item3 { get { return item3; } }
        }

        [Serializable]
        public class CoordsFl : Question2
        {
            internal readonly FSharpList<double> item1;
            internal readonly EduTypes.FloatPrecision item2;

            /// <summary>
            /// Passes 6 to the base constructor. The list of doubles and the precision are stored
            /// together without any check that the list is non-empty.
            /// </summary>
            internal CoordsFl(FSharpList<double> item1, EduTypes.FloatPrecision item2) : base(6)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            public FSharpList<double> Item1 { get { return item1; } }
            public EduTypes.FloatPrecision Item2 { get { return item2; } }
        }

        [Serializable]
        public class CoordsFormulas : Question2
        {
            internal readonly FSharpList<Formulas.Formula> item1;
            internal readonly Formulas.FormulaProperty _globalRequirement;

            /// <summary>
            /// Passes 7 to the base constructor. Unlike ѪMatFormulas, it has a list of formulas and
            /// one global requirement but no units slot.
            /// </summary>
            internal CoordsFormulas(FSharpList<Formulas.Formula> item1, Formulas.FormulaProperty _globalRequirement) : base(7)
            {
                this.item1 = item1;
                this._globalRequirement = _globalRequirement;
            }

            public FSharpList<Formulas.Formula> Item1 { get { return item1; } }
            public Formulas.FormulaProperty globalRequirement { get { return _globalRequirement; } }
        }

        [Serializable]
        public class ѪMCf : Question2
        {
            internal readonly FSharpList<Tuple<string, bool>> item1;
            /// <summary>
            /// Kept apart from the option list and not checked against its length, so it can
            /// disagree with the bool flags in item1.
            /// </summary>
            internal readonly int _correctOptionNumber;
            /// <summary>
            /// An F# option, so it may be None when no formula goes with the correct option.
            /// </summary>
            internal readonly FSharpOption<Formulas.Formula> _correctFormula;
            // the last one is randomize-flag
            internal readonly bool _randomize;

            /// <summary>
            /// Passes 8 to the base constructor. Arguments are stored in the same order as the
            /// fields above.
            /// </summary>
            internal ѪMCf(FSharpList<Tuple<string, bool>> item1, int _correctOptionNumber, FSharpOption<Formulas.Formula> _correctFormula, bool _randomize) : base(8)
            {
                this.item1 = item1;
                this._correctOptionNumber = _correctOptionNumber;
                this._correctFormula = _correctFormula;
                this._randomize = _randomize;
            }

            public FSharpList<Tuple<string, bool>> Item1 { get { return item1; } }
            public int correctOptionNumber { get { return _correctOptionNumber; } }
            public FSharpOption<Formulas.Formula> correctFormula { get { return _correctFormula; } }
            public bool randomize { get { return _randomize; } }
        }

        [Serializable]
        public class ѪMCs : Question2
        {
            internal readonly FSharpList<Tuple<string, bool>> item1;
            internal readonly bool _randomize;

            /// <summary>
            /// Passes 9 to the base constructor. It keeps the same option list and randomize flag
            /// as ѪMCf but has no correct number or formula.
            /// </summary>
            internal ѪMCs(FSharpList<Tuple<string, bool>> item1, bool _randomize) : base(9)
            {
                this.item1 = item1;
                this._randomize = _randomize;
            }

            public FSharpList<Tuple<string, bool>> Item1 { get { return item1; } }
            public bool randomize { get { return _randomize; } }
        }

        [Serializable]
        public class Order : Question2
        {
            /// <summary>
            /// Each choice pairs a string with an optional Question2, so a choice can hold a whole
            /// nested question, including another Order.
            /// </summary>
            internal readonly FSharpList<Tuple<string, FSharpOption<Question2>>> _choices;
            /// <summary>
            /// None means no count is stored; no check ties a given count to the length of the
            /// choices list.
            /// </summary>
            internal readonly FSharpOption<int> _numberValid;

            /// <summary>
            /// Passes 10 to the base constructor.
            /// </summary>
            internal Order(FSharpList<Tuple<string, FSharpOption<Question2>>> _choices, FSharpOption<int> _numberValid) : base(10)
            {
                this._choices = _choices;
                this._numberValid = _numberValid;
            }

            public FSharpList<Tuple<string, FSharpOption<Question2>>> choices { get { return _choices; } }
            public FSharpOption<int> numberValid { get { return _numberValid; } }
        }

        [Serializable]
        public class ѪFaEqualPlusCond : Question2
        {
            internal readonly Formulas.Formula item1;
            internal readonly Formulas.FormulaProperty item2;
            internal readonly FSharpOption<EduTypes.Units> item3;
            internal readonly NamedVarCond item4;
            /// <summary>
            /// A Substitutions value kept alongside the formula, property, optional units and
            /// NamedVarCond; this class only stores it.
            /// </summary>
            internal readonly Mathematics.SymbolicAlgebra.Substitution.Substitutions _context;

            /// <summary>
            /// Passes 11 to the base constructor. It is the only case in this file with five
            /// fields.
            /// </summary>
            internal ѪFaEqualPlusCond(Formulas.Formula item1, Formulas.FormulaProperty item2, FSharpOption<EduTypes.Units> item3, NamedVarCond item4, Mathematics.SymbolicAlgebra.Substitution.Substitutions _context) : base(11)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
                this.item4 = item4;
                this._context = _context;
            }

            public Formulas.Formula Item1 { get { return item1; } }
            public Formulas.FormulaProperty Item2 { get { return item2; } }
            public FSharpOption<EduTypes.Units> Item3 { get { return item3; } }
            public NamedVarCond Item4 { get { return item4; } }
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions context { get { return _context; } }
        }

        [Serializable]
        public class FormulaCondition : Question2
        {
            internal readonly Formulas.FormulaProperty item1;
            /// <summary>
            /// A single formula stored next to the property in item1; nothing here checks that it
            /// satisfies that property.
            /// </summary>
            internal readonly Formulas.Formula _exampleRight;
            internal readonly FSharpOption<EduTypes.Units> item3;

            /// <summary>
            /// Passes 12 to the base constructor.
            /// </summary>
            internal FormulaCondition(Formulas.FormulaProperty item1, Formulas.Formula _exampleRight, FSharpOption<EduTypes.Units> item3) : base(12)
            {
                this.item1 = item1;
                this._exampleRight = _exampleRight;
                this.item3 = item3;
            }

            public Formulas.FormulaProperty Item1 { get { return item1; } }
            public Formulas.Formula exampleRight { get { return _exampleRight; } }
            public FSharpOption<EduTypes.Units> Item3 { get { return item3; } }
        }

        //  GPanel - type from GraphTypes that contains all necessary descriptive information about the graph panel =>
        // requirement - Statement for checking the user's verdict which has to coincide with the GraphTypes.GPanel content
        [Serializable]
        public class Graph : Question2
        {
            internal readonly GraphTypes.GPanel item1;
            internal readonly Formulas.Statement _requirement;
            /// <summary>
            /// A list pairing a char with a double; the constructor does not compare it with the
            /// requirement or the panel.
            /// </summary>
            internal readonly FSharpList<Tuple<char, double>> _aRightAnswer;

            /// <summary>
            /// Passes 13 to the base constructor.
            /// </summary>
            internal Graph(GraphTypes.GPanel item1, Formulas.Statement _requirement, FSharpList<Tuple<char, double>> _aRightAnswer) : base(13)
            {
                this.item1 = item1;
                this._requirement = _requirement;
                this._aRightAnswer = _aRightAnswer;
            }

            public GraphTypes.GPanel Item1 { get { return item1; } }
            public Formulas.Statement requirement { get { return _requirement; } }
            public FSharpList<Tuple<char, double>> aRightAnswer { get { return _aRightAnswer; } }
        }

        [Serializable]
        public class FaSetCond : Question2
        {
            /// <summary>
            /// Each entry pairs a FormulaProperty with a Formula, so one question holds several
            /// property and formula pairs in list order.
            /// </summary>
            internal readonly FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> item1;
            internal readonly bool _revealNumber;

            /// <summary>
            /// Passes 14 to the base constructor, the highest number in this file.
            /// </summary>
            internal FaSetCond(FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> item1, bool _revealNumber) : base(14)
            {
                this.item1 = item1;
                this._revealNumber = _revealNumber;
            }

            public FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> Item1 { get { return item1; } }
            public bool revealNumber { get { return _revealNumber; } }
        }
    }
}
