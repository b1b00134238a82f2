using System;
using Microsoft.FSharp.Core;

namespace FSUtils
{
    public static partial class Misc
    {
        /// <summary>
        /// Maps the Ok value with f and passes an Error on unchanged (Result.map).
        /// </summary>
        public static FSharpResult<U, E> convert<T, U, E>(this FSharpResult<T, E> r, Func<T, U> f) =>
            r.IsOk ? FSharpResult<U, E>.NewOk(f(r.ResultValue)) : FSharpResult<U, E>.NewError(r.ErrorValue);
    }
}
