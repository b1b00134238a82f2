using Microsoft.FSharp.Collections;

namespace Model
{
    public static partial class GraphUtils
    {
        /// <summary>
        /// The spacing of the numbers on an axis from min to max: a step of 1, 2 or 5 times a power
        /// of ten, nearest to a tenth of the range (a fifth when few is set). For -10..10 it is 2.
        /// </summary>
        public static double getAxisNumberD(double min, double max, bool few)
        {
            double optimal = (max - min) / (few ? 5.0 : 10.0);
            if (!(optimal > 0.0) || double.IsInfinity(optimal)) return 1.0;
            return getClosest(ListModule.OfArray(new[] { 1.0, 2.0, 5.0 }), 10.0, optimal);
        }
    }
}
