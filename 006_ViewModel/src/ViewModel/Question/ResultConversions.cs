using System;
using Microsoft.FSharp.Core;

namespace ViewModel.Question
{
    /// <summary>
    /// Result helpers for the answer parsers: a parsed value is wrapped as an answer, a parse
    /// failure passes through unchanged.
    /// </summary>
    internal static class ResultConversions
    {
        /// <summary>
        /// Result.map: Ok x gives Ok (f x); Error e stays Error e.
        /// </summary>
        internal static FSharpResult<U, E> convert<T, U, E>(this FSharpResult<T, E> r, Func<T, U> f) =>
            r.IsOk ? FSharpResult<U, E>.NewOk(f(r.ResultValue)) : FSharpResult<U, E>.NewError(r.ErrorValue);
    }
}
