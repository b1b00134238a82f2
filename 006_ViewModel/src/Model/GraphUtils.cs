/*
 * Picks a "nice" value near optimal: a multiple times a power of b.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;

namespace Model
{
    public static partial class GraphUtils
    {
        public static double getClosest(FSharpList<double> multiples, double b, double optimal)
        {
            // Power is b raised to floor(log_b optimal). For multiples [1;2;5], b=10, optimal=350:
            // power 100, start candidate 10 gives 1000 (off 650); 1 gives 100 (250), 2 gives 200
            // (150), and 5 ties at 150 without replacing it, so the result is 200.
            double power = Math.Pow(b, Math.Floor(Math.Log(optimal) / Math.Log(b)));
            double closest = ListModule.Min<double>(multiples);
            FSharpList<double> temp_multiples = FSharpList<double>.Cons(closest * b, multiples);
            double best = temp_multiples.Head;
            double less = Math.Abs(optimal - (temp_multiples.Head * power));

            FSharpList<double> loopVal = multiples;
            while (loopVal.TailOrNull != null)
            {
                double newVal = Math.Abs(optimal - (loopVal.Head * power));
                if (newVal < less)
                {
                    best = loopVal.Head;
                    less = newVal;
                }
                loopVal = loopVal.Tail;
            }

            return best * power;
        }
    }
}
