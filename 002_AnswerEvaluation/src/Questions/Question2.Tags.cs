namespace Questions
{
    public abstract partial class Question2
    {
        /// <summary>
        /// The tag of each kind of question part. The second group names the same tags by the kind
        /// of answer they take, as some members read them; a name without a counterpart among the
        /// current kinds has a negative tag, which no part carries.
        /// </summary>
        public static class Tags
        {
            public const int ѪInt = 0;
            public const int ѪFlPrec = 1;
            public const int Complex = 2;
            public const int Str = 3;
            public const int ѪMat = 4;
            public const int ѪMatFormulas = 5;
            public const int CoordsFl = 6;
            public const int CoordsFormulas = 7;
            public const int ѪMCf = 8;
            public const int ѪMCs = 9;
            public const int Order = 10;
            public const int ѪFaEqualPlusCond = 11;
            public const int FormulaCondition = 12;
            public const int Graph = 13;
            public const int FaSetCond = 14;
            public const int FlSet = 15;
            public const int SetMatFl = 16;
            public const int SetMatFa = 17;
            public const int SetCoordsFl = 18;
            public const int SetCoordsFa = 19;
            public const int ComplexSet = 20;
            public const int Equation = 21;
            public const int Intervals = 22;
            public const int Ratio = 23;

            public const int FaBook = Str;
            public const int FaTuple = FlSet;
            public const int FaMat = ѪMat;
            public const int FaSet = SetMatFl;
            public const int FcCoords = CoordsFl;
            public const int FaNumSetCond = ComplexSet;
            public const int FcPlaneCoords = SetCoordsFl;
            public const int Transformation = Graph;
            public const int FaEqual = -1;
            public const int GradingOne = -2;
            public const int FaList = -3;
            public const int FlStandard = -4;
            public const int ComplexList = -5;
        }
    }
}
