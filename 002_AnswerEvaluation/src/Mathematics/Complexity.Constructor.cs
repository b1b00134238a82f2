namespace Mathematics.SymbolicAlgebra.Simplification
{
    public partial class Complexity
    {
        /// <summary>
        /// The counts from the most weighty to the least: functions, sums, products, powers and
        /// negations.
        /// </summary>
        public Complexity(int functionCount, int sumCount, int productCount, int powerCount, int negationCount)
        {
            FunctionCount = functionCount;
            SumCount = sumCount;
            ProductCount = productCount;
            PowerCount = powerCount;
            NegationCount = negationCount;
            // Indexed by weight, least first, so atLeast(i) counts the items of weight i or more.
            complexityArray = new[] { negationCount, powerCount, productCount, sumCount, functionCount };
        }
    }
}
