/*
 * Evaluates a UnivariateDataF expression to an array of doubles, using the data map in Inputs. A
 * variable is looked up in args.data, and a literal dataset returns its own array. Mode and Sort
 * first evaluate their inner expression recursively, then transform it with a singleton F#
 * function object. A missing variable yields ValueNone, which passes unchanged through any
 * enclosing Mode or Sort, and any other constructor throws.
 */
using System.Collections.Immutable;
using Formulas;
using Mathematics.Results;
using FSUtils;
using Microsoft.FSharp.Core;
using Statistics = Mathematics.Statistics;

namespace Mathematics.SymbolicAlgebra.Evaluation
{
    public static class UnivariateData
    {
        public static FSharpValueOption<ImmutableArray<double>> eval(Inputs args, UnivariateDataF ud)
        {
            switch (ud)
            {
                case UnivariateDataF.Var  v:
                    char var = v.item;
                    // Checking ContainsKey first turns an unbound variable into ValueNone instead
                    // of a lookup exception.
                    if (args.data.ContainsKey(var))
                        return FSharpValueOption<ImmutableArray<double>>.NewValueSome(args.data[var]);
                    else
                        return FSharpValueOption<ImmutableArray<double>>.ValueNone;

                case UnivariateDataF.Dataset dataset:
                    return FSharpValueOption<ImmutableArray<double>>.NewValueSome(dataset.item);
                case UnivariateDataF.Mode m:
                    UnivariateDataF inner = m.item;       
                    // ValueOption.Map runs the mode only when the inner evaluation produced data.
                    return ValueOption.Map<ImmutableArray<double>, ImmutableArray<double>>(ModeFunction.Instance, eval(args,inner));
                case UnivariateDataF.Sort s:
                    inner = s.item;
                    return ValueOption.Map<ImmutableArray<double>, ImmutableArray<double>>(SortFunction.Instance, eval(args, inner));
                default:
                    break;
            }
            // Reached only for a UnivariateDataF constructor not matched above.
            throw new System.Exception("unexpect data constructor"); 
        }

        /// <summary>
        /// Stateless wrapper that passes the array to Statistics.UnivariateData.mode; one shared
        /// Instance is reused.
        /// </summary>
        [System.Serializable]
        internal sealed class ModeFunction : FSharpFunc<ImmutableArray<double>, ImmutableArray<double>>
        {
            internal static readonly ModeFunction Instance = new ModeFunction();

            internal ModeFunction()
            {
            }

            public override ImmutableArray<double> Invoke(ImmutableArray<double> data)
            {
                return Statistics.UnivariateData.mode(data);
            }
        }

        /// <summary>
        /// Serves as the sort key, so values are ordered by themselves.
        /// </summary>
        [System.Serializable]
        internal sealed class IdentityFunction : FSharpFunc<double, double>
        {
            internal static readonly IdentityFunction Instance = new IdentityFunction();

            internal IdentityFunction()
            {
            }

            public override double Invoke(double x)
            {
                return x;
            }
        }

        [System.Serializable]
        internal sealed class SortFunction : FSharpFunc<ImmutableArray<double>, ImmutableArray<double>>
        {
            internal static readonly SortFunction Instance = new SortFunction();

            internal SortFunction()
            {
            }

            public override ImmutableArray<double> Invoke(ImmutableArray<double> data)
            {
                // With the identity key, sortBy orders the doubles by their own values.
                return ImmArray.sortBy<double, double>(IdentityFunction.Instance, data);
            }
        }
    }
}
