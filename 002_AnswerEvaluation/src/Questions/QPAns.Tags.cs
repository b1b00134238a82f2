/*
 * Gives each answer kind an integer tag and tests an answer's kind by comparing its _tag with
 * these constants. The first group numbers the kinds 0 to 22 without gaps. The second group maps
 * other answer names onto those values, so several names share one number.
 */
namespace Questions
{
    public partial class QPAns
    {
        /// <summary>
        /// The tag of each answer kind. The second group names the same tags by the kind of answer
        /// they carry, as Question2.IsValid reads them; a name without a counterpart among the
        /// current kinds has a negative tag, which no answer carries.
        /// </summary>
        public static class Tags
        {
            public const int Fl = 0;
            public const int Int = 1;
            public const int Complex = 2;
            public const int Choice = 3;
            public const int Choices = 4;
            public const int Order = 5;
            public const int Str = 6;
            public const int MatFl = 7;
            public const int MatFormulas = 8;
            public const int Coords = 9;
            public const int Fa = 10;
            public const int Equation = 11;
            public const int FaList = 12;
            public const int FlList = 13;
            public const int ListMatFl = 14;
            public const int ListMatFa = 15;
            public const int ListCoordsFl = 16;
            public const int ListCoordsFa = 17;
            public const int ComplexList = 18;
            public const int Intervals = 19;
            public const int Map = 20;
            public const int Ratio = 21;
            public const int GiveUp = 22;

            /// <summary>
            /// Aliases equal their targets, so DoubleAns and Fl are both 0. A C# switch listing
            /// both names as case labels will not compile, and a test on either name matches the
            /// same answers.
            /// </summary>
            public const int DoubleAns = Fl;
            public const int IntAns = Int;
            public const int StringAns = Str;
            public const int MCfAns = Choice;
            public const int FsAns = FlList;
            public const int OrderAns = Order;
            /// <summary>
            /// The two negative values, -1 and -2, differ from each other and from every kind, so a
            /// tag test against FaEqualAns or GradingOneAns is false.
            /// </summary>
            public const int FaEqualAns = -1;
            public const int FaMatAns = MatFl;
            public const int MatAns = MatFormulas;
            public const int SetAns = ListMatFl;
            public const int FaAns = Fa;
            public const int EquationAns = Equation;
            public const int FcAns = FaList;
            public const int FcCoordsAns = Coords;
            public const int FsFsAns = ComplexList;
            public const int SetMatAns = ListMatFa;
            public const int FcPlaneAns = ListCoordsFl;
            public const int SetCoordsAns = ListCoordsFa;
            public const int GradingOneAns = -2;
            public const int IntervalsAns = Intervals;
            public const int TransformationAns = Map;
            public const int FtfAns = Ratio;
            /// <summary>
            /// GiveUp, GradingTwoAns and Gave_Up all equal 22, so IsGiveUp is true for an answer
            /// tagged under any of the three names.
            /// </summary>
            public const int GradingTwoAns = GiveUp;
            public const int Gave_Up = GiveUp;
        }

        public bool IsFl => _tag == Tags.Fl;
        public bool IsInt => _tag == Tags.Int;
        public bool IsFa => _tag == Tags.Fa;
        public bool IsEquation => _tag == Tags.Equation;
        public bool IsGiveUp => _tag == Tags.GiveUp;
    }
}
