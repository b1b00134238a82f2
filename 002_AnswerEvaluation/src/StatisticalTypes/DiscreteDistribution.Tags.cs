/*
 * Tag numbers 0 to 3 for the Poisson, binomial, constant and uniform cases of a discrete
 * distribution.
 */
namespace StatisticalTypes
{
    public abstract partial class DiscreteDistribution
    {
        public static class Tags
        {
            public const int Poisson = 0;
            public const int Binomial = 1;
            public const int Constant = 2;
            public const int Uniform = 3;
        }
    }
}
