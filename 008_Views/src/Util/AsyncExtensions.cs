using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Util
{
  public static class AsyncExtensions
  {
    /// <summary>
    /// Runs the computation and gives its outcome as a result: Ok with its value, or Error with
    /// the exception it failed with. Nothing runs until the returned async is started.
    /// </summary>
    public static FSharpAsync<FSharpResult<T, Exception>> AsyncRun<T>(this FSharpAsync<T> computation) =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.TryWith(
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(computation, FSharpFunc<T, FSharpAsync<FSharpResult<T, Exception>>>.FromConverter(
          x => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(FSharpResult<T, Exception>.NewOk(x)))),
        FSharpFunc<Exception, FSharpAsync<FSharpResult<T, Exception>>>.FromConverter(
          e => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(FSharpResult<T, Exception>.NewError(e))));

    /// <summary>Starts the computation on the thread pool and gives it as a task.</summary>
    public static Task<T> StartAsTask<T>(this FSharpAsync<T> computation) =>
      FSharpAsync.StartAsTask(computation, null, null);
  }
}
