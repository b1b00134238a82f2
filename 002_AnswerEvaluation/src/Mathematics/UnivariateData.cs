/*
 * Computes order statistics over an array of doubles. These are a percentile read from a sorted
 * copy, the item at a given position in the original order, and a count of elements that satisfy a
 * predicate built from one value. Results come back as ValueSome wrapping a float Result, or
 * ValueNone when the requested position lies outside the data, which includes every request on an
 * empty array. The small nested classes wrap identity, tuple-field selection and count matching as
 * F# function objects over (value, count) pairs.
 */
using Mathematics.Results;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Immutable;
using FSUtils;
using System.Diagnostics.CodeAnalysis;


namespace Mathematics
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Statistics
    {
        [CompilationMapping(SourceConstructFlags.Module)]
        public static partial class UnivariateData
        {
            /// <summary>
            /// Scales the percentile by the element count to get an index. An integer index n from
            /// 0 to count takes the smallest element at 0, the largest at count, and otherwise the
            /// mean of sorted[n-1] and sorted[n]. For data [3, 1, 4, 2] and a percentile of 1/2, n
            /// is 2 and the result is (2 + 3) / 2 = 2.5.
            /// </summary>
            public static FSharpValueOption<Result> percentile(Result percentile, ImmutableArray<double> data)
            {
                int count = data.Length;
                // ImmutableArray.Sort returns a new sorted array and leaves data in its original
                // order.
                ImmutableArray<double> sorted = data.Sort();
                Result index;
                {
                    int count1 = data.Length;
                    Result newTemp;
                    {
                        Rational newRA = new Rational(count1, 1);
                        newTemp = Result.NewRA(newRA);
                    }
                    index = percentile * newTemp;
                }
                {
                    FSharpOption<int> same = ResultAPs.AsMaybeInt(index);
                    if (same != null)
                    {
                        int n = same.Value;
                        bool assign;
                        // The count must be positive before any element is read; with an empty
                        // array this branch is skipped and the float branch below returns
                        // ValueNone.
                        if (0 < count && 0 <= n)
                        {
                            assign = n <= count;
                        }
                        else
                        {
                            assign = false;
                        }
                        if (assign)
                        {
                            int n1 = same.Value;
                            double percValue;
                            if (n1 == 0)
                            {
                                percValue = sorted[0];
                            }
                            else
                            {
                                int n2 = same.Value;
                                if (n2 == count)
                                {
                                    percValue = sorted[count - 1];
                                }
                                else
                                {
                                    percValue = (sorted[n2 - 1] + sorted[n2])/2.0;
                                }
                            }
                            return FSharpValueOption<Result>.NewValueSome(Result.NewFL(percValue));
                        }
                    }
                }
                {
                    // A non-integer index is truncated toward zero, so 1.2 reads sorted[1] and 2.9
                    // reads sorted[2]. An index below 0, or at or beyond the length, gives
                    // ValueNone.
                    double t = index.ToFloat;
                    if (0.0 <= t && t < data.Length)
                    {
                        return FSharpValueOption<Result>.NewValueSome(Result.NewFL(sorted[(int) t]));
                    }
                    else
                    {
                        return FSharpValueOption<Result>.ValueNone;
                    }
                }
            }


            /// <summary>
            /// Reads from data in its given order, not sorted. The position may be any real Result
            /// from 0 to count - 1 and is rounded to the nearest index. Math.Round rounds halves to
            /// even, so 1.5 and 2.5 both read data[2]. A complex position with a nonzero imaginary
            /// part gives ValueNone, and with an empty array the upper bound is -1, so the result
            /// is always ValueNone.
            /// </summary>
            public static FSharpValueOption<Result> itemN(Result itemNo, ImmutableArray<double> data)
            {
                int count = data.Length;
                {
                    FSharpOption<double> same = ResultAPs.AsMaybeFloat(itemNo);
                    if (same != null)
                    {
                        double n = same.Value;
                        bool assign;
                        if (0.0 <= n)
                        {
                            assign = n <= count - 1;
                        }
                        else
                        {
                            assign = false;
                        }
                        if (assign)
                        {
                            double n1 = same.Value;
                            return FSharpValueOption<Result>.NewValueSome(Result.NewFL(data[
                                (int) Math.Round(n1)]));
                        }
                    }
                }

                return FSharpValueOption<Result>.ValueNone;
            }


            public static int CountEqual(double x, ImmutableArray<double> data)
            {
                // The predicate captures x, and Seq.countWhere applies it across the whole array.
                FSharpFunc<double, bool> predicate = new Statistics.UnivariateData.ScalarPredicate(x);
                return Seq.countWhere(predicate, data);
            }


            /// <summary>
            /// Stateless function object that returns its argument unchanged, shared through
            /// Instance.
            /// </summary>
            [Serializable]
            internal sealed class IdentityFunction : FSharpFunc<double, double>
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                internal IdentityFunction()
                {
                }


                public override double Invoke(double x)
                {
                    return x;
                }

                internal static readonly Statistics.UnivariateData.IdentityFunction Instance = new Statistics.UnivariateData.IdentityFunction();
            }


            /// <summary>
            /// Selects the count from a (value, count) pair; it is stateless and shared through
            /// Instance.
            /// </summary>
            [Serializable]
            internal sealed class SecondItemSelector : FSharpFunc<Tuple<double, int>, int>
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                internal SecondItemSelector()
                {
                }


                public override int Invoke(Tuple<double, int> tupledArg)
                {
                    return tupledArg.Item2;
                }

                internal static readonly Statistics.UnivariateData.SecondItemSelector Instance = new Statistics.UnivariateData.SecondItemSelector();
            }


            /// <summary>
            /// Predicate over (value, count) pairs that ignores the value and is true when the
            /// count equals the maxCount fixed at construction. With maxCount 3, (2.5, 3) passes
            /// and (2.5, 2) fails.
            /// </summary>
            [Serializable]
            internal sealed class CountMatcher : FSharpFunc<Tuple<double, int>, bool>
            {
                public int maxCount;
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                internal CountMatcher(int maxCount)
                {
                    this.maxCount = maxCount;
                }


                public override bool Invoke(Tuple<double, int> tupledArg)
                {
                    double x = tupledArg.Item1;
                    int n = tupledArg.Item2;
                    return n == maxCount;
                }
            }


            /// <summary>
            /// Selects the value from a (value, count) pair, the counterpart of SecondItemSelector.
            /// </summary>
            [Serializable]
            internal sealed class FirstItemSelector : FSharpFunc<Tuple<double, int>, double>
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                internal FirstItemSelector()
                {
                }


                public override double Invoke(Tuple<double, int> tupledArg)
                {
                    return tupledArg.Item1;
                }

                internal static readonly Statistics.UnivariateData.FirstItemSelector Instance = new Statistics.UnivariateData.FirstItemSelector();
            }


            [Serializable]
            internal sealed partial class ScalarPredicate : FSharpFunc<double, bool>
            {
                /// <summary>
                /// The value CountEqual passes in, held for the predicate's test.
                /// </summary>
                public double x;


                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                internal ScalarPredicate(double x)
                {
                    this.x = x;
                }
            }
        }
    }
}
