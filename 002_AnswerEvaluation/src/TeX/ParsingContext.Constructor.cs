using Microsoft.FSharp.Collections;

namespace TeX
{
    public partial class ParsingContext
    {
        public ParsingContext(FSharpSet<char> varsNeeded, bool iIsImaginary, bool equationIsPossibleAnswer, bool vecIJK)
        {
            this.varsNeeded = varsNeeded;
            this.iIsImaginary = iIsImaginary;
            this.equationIsPossibleAnswer = equationIsPossibleAnswer;
            this.vecIJK = vecIJK;
        }

        /// <summary>
        /// No letters needed, i is a letter, no equations.
        /// </summary>
        static ParsingContext()
        {
            defaultContext = new ParsingContext(SetModule.Empty<char>(), false, false, false);
        }
    }
}

namespace TeX
{
    public partial class ParsingContext
    {
        /// <summary>
        /// The default context, as set when the symbol tables are set up.
        /// </summary>
        internal static ParsingContext dflt
        {
            get => defaultContext;
            set => defaultContext = value;
        }

        /// <summary>
        /// The level the parser starts at.
        /// </summary>
        internal static int DefaultLevel;
    }
}
