// Stand-in for CSharpMath.Structures.Result<T>: a value or an error message, read with Match.
using System;

namespace CSharpMath.Structures
{
    public readonly struct Result<T>
    {
        readonly T value;
        readonly string error;

        Result(T value, string error) { this.value = value; this.error = error; }

        public static Result<T> Ok(T value) => new Result<T>(value, null);
        public static Result<T> Err(string error) => new Result<T>(default, error ?? "");

        public bool IsError => error != null;

        public TResult Match<TResult>(Func<T, TResult> successAction, Func<string, TResult> errorAction) =>
            error == null ? successAction(value) : errorAction(error);
    }
}
