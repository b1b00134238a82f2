using Formulas;

namespace TeX
{
    public static partial class Display
    {
        /// <summary>
        /// True when a factor written after another would begin with a digit, so the two need a
        /// \cdot between them to be read as a product: a number, or a power, product or
        /// factorial whose leftmost part is a number.
        /// </summary>
        internal static bool BeginsWithNumber(Formula x)
        {
            switch (x)
            {
                case Formula.Result _: return true;
                case Formula.BinaryFormula b when b.item1 == Mathematics.Results.Bivariate.Power: return BeginsWithNumber(b.item2);
                case Formula.Product p: return !p.item.IsEmpty && BeginsWithNumber(p.item.Head);
                case Formula.UnaryFormula u when u.item1 == Mathematics.Results.Univariate.Fact: return BeginsWithNumber(u.item2);
                default: return false;
            }
        }
    }
}
