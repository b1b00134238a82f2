/*
 * Refreshes a classes view model's data through its server connection and records the outcome.
 * UpdateClassesWorkflow builds a deferred computation that calls UpdateClasses and then
 * UpdateMyClasses. BindAsyncStep then passes that computation's result to StoreMessageResult,
 * which writes it into the view model's classesMsgResult. ReturnResultActivation completes an
 * async activation at once with a result it holds.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace GraphRendering
{
    static partial class ClassUpdateClosures
    {
        [Serializable]
        internal sealed partial class StoreMessageResult : FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// The view model whose classesMsgResult receives each refresh result.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ViewModel.Classes.ClassesVM @this;
            internal StoreMessageResult(ViewModel.Classes.ClassesVM this_) { this.@this = this_; }

            public override FSharpAsync<Unit> Invoke(FSharpResult<string, string> _arg1)
            {
                // Both Ok and Error results are wrapped in Some and stored the same way, so the
                // stored value does not show which case occurred until it is matched.
                @this.classesMsgResult.Value = FSharpOption<FSharpResult<string, string>>.Some(_arg1);
                // Returning an empty async lets the bind step finish with unit once the value is
                // stored.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed class BindAsyncStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpResult<string, string>> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal BindAsyncStep(FSharpAsync<FSharpResult<string, string>> computation, FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Bind runs the computation under the caller's continuations and hands its result
                // to the binder; the binder is called only if the computation succeeds.
                return AsyncPrimitives.Bind<Unit, FSharpResult<string, string>>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed class UpdateClassesWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ViewModel.Classes.ClassesVM @this;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Invoking the sync service only builds the async computation; the refresh itself
                // starts when this workflow is run and the bind step executes. The user's own
                // classes are fetched after the institution's, before the message is stored.
                global::ServerComm.ServerComm server = this.@this.serverComm;
                FSharpAsync<FSharpResult<string, string>> computation = global::ServerComm.ServerComm.Deferred(async () => {
                    // Only this first call's result is returned and later stored. The result of
                    // UpdateMyClasses is awaited but discarded, so an Error from it never reaches
                    // classesMsgResult.
                    FSharpResult<string, string> classes = await global::ServerComm.ServerComm.AsTask(server.UpdateClasses.Invoke(null));
                    await global::ServerComm.ServerComm.AsTask(server.UpdateMyClasses.Invoke(null));
                    return classes; });

                FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder = new ClassUpdateClosures.StoreMessageResult(@this);

                // Wrapping the step in MakeAsync yields an async value that does nothing until it
                // is started.
                return AsyncPrimitives.MakeAsync(new ClassUpdateClosures.BindAsyncStep(computation, binder));
            }
        }

        [Serializable]
        internal sealed class ReturnResultActivation : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpResult<string, string> Result;
            [DebuggerNonUserCode]
            internal ReturnResultActivation(FSharpResult<string, string> result)
            {
                this.Result = result;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                // Succeeds immediately with the stored result, without waiting on anything.
                return ctxt.OnSuccess(this.Result);
            }
        }
    }
}
