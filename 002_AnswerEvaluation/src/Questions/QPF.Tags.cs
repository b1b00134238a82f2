/*
 * Gives each kind of QPF template a fixed integer tag, running 0 through 23 with no gaps. The same
 * names carry different numbers in Question2.Tags: Str is 15 here and 3 there, and Equation is 16
 * here and 21 there. A tag read from one type must therefore never be tested against the other
 * type's constants.
 */
namespace Questions
{
    public abstract partial class QPF
    {
        public static class Tags
        {
            public const int ѪInt = 0;
            public const int ѪFlPrec = 1;
            public const int Complex = 2;
            public const int ѪMat = 3;
            public const int ѪMatFormulas = 4;
            public const int CoordsFl = 5;
            public const int CoordsFormulas = 6;
            public const int Order = 7;
            public const int MCfGeneral = 8;
            public const int MCsGeneral = 9;
            public const int ѪFaEqualPlusCond = 10;
            public const int FormulaCondition = 11;
            public const int FaSetCond = 12;
            public const int Intervals = 13;
            public const int Graph = 14;
            public const int Str = 15;
            public const int Equation = 16;
            public const int SolveSingle = 17;
            public const int SolveMany = 18;
            public const int Ratio = 19;
            public const int SetMatFl = 20;
            public const int SetMatFa = 21;
            public const int SetCoordsFl = 22;
            public const int SetCoordsFa = 23;
        }
    }
}
