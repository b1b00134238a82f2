/*
 * Gives each case of StatisticalFormula its integer tag, from Mean at 0 to ItemN at 5, for code
 * that switches on tags.
 */
namespace Formulas
{
    public partial class StatisticalFormula
    {
        public static class Tags
        {
            public const int Mean = 0;
            public const int Percentile = 1;
            public const int CF = 2;
            public const int N = 3;
            public const int CountWhere = 4;
            public const int ItemN = 5;
        }
    }
}
