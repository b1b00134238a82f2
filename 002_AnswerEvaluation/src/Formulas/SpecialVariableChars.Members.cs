namespace Formulas
{
    public static partial class SpecialVariableChars
    {
        /// <summary>
        /// True for the three characters that bold unit vectors i, j and k are parsed into.
        /// </summary>
        public static bool isVecChar(char c) => AnswerEvaluation.SymbolTables.isVecChar(c);

        /// <summary>
        /// The ordinary letter a unit-vector character stands for: i, j or k. Any other character
        /// is returned as it is.
        /// </summary>
        public static char ordinaryFromVecChar(char c)
        {
            if (c == iVecChar) return 'i';
            if (c == jVecChar) return 'j';
            if (c == kVecChar) return 'k';
            return c;
        }
    }
}
