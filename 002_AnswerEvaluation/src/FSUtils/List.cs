using Microsoft.FSharp.Collections;

namespace FSUtils
{
    public static class List
    {
        /// <summary>
        /// A list of n copies of x.
        /// </summary>
        public static FSharpList<T> create<T>(int n, T x) => ListModule.Replicate(n, x);
    }
}
