/*
 * Function objects that F# async workflows use to talk to the server: posting one message or a
 * batch, checking batch replies, refreshing classes, verifying in-app receipts, resetting stored
 * data on logout and reading class users with their roles. Most of them follow one shape. A
 * closure's Invoke builds an async from the values held in its fields. A bind continuation runs a
 * server call and passes its result to a binder, and the binder settles a value that a
 * continuation class returns at once through OnSuccess. Nothing is sent until the returned async
 * is started, and the only shared state touched is the static data store cleared at logout.
 */
namespace GraphRendering
{
    using System;
    using System.Diagnostics;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using ServerComm;
    using ServerComm.Helpers;
    using Model;
    using static Model.ApiMessage;
    using static Model.Subscriptions;
    using Model.UsersAndInstitutions;

    internal static partial class AccessWorkflows
    {
        /// <summary>
        /// Sends one message through the responder's postToServer, passing along the token override
        /// fixed at construction; each call to Invoke starts a new post.
        /// </summary>
        [Serializable]
        internal sealed class PostMessageClosure : FSharpFunc<Message, FSharpAsync<Response>>
        {
            public ServerResponder Responder;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<string> accessTokenOverride;

            [DebuggerNonUserCode]
            internal PostMessageClosure(ServerResponder responder, FSharpOption<string> accessTokenOverride)
            {
                this.Responder = responder;
                this.accessTokenOverride = accessTokenOverride;
            }

            public override FSharpAsync<Response> Invoke(Message m) => 
                Responder.postToServer(accessTokenOverride, m);
        }

        /// <summary>
        /// Behaves exactly like PostMessageClosure: Invoke forwards the message and the held token
        /// override to postToServer, so either type fits wherever a Message-to-async-Response
        /// function is expected.
        /// </summary>
        [Serializable]
        internal sealed class PostMessageWithTokenClosure : FSharpFunc<Message, FSharpAsync<Response>>
        {
            public ServerResponder Responder;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<string> accessTokenOverride;

            [DebuggerNonUserCode]
            internal PostMessageWithTokenClosure(ServerResponder responder, FSharpOption<string> accessTokenOverride)
            {
                this.Responder = responder;
                this.accessTokenOverride = accessTokenOverride;
            }

            public override FSharpAsync<Response> Invoke(Message m) => 
                Responder.postToServer(accessTokenOverride, m);
        }

        /// <summary>
        /// Stateless projection from a Communication to the Message it carries, shared through the
        /// single Instance; PostManyClosure maps it over a batch to build the list sent to the
        /// server.
        /// </summary>
        [Serializable]
        internal sealed class CommunicationMessageSelector : FSharpFunc<Communication, Message>
        {
            internal static readonly CommunicationMessageSelector Instance = new CommunicationMessageSelector();

            [DebuggerNonUserCode]
            internal CommunicationMessageSelector()
            {
            }

            public override Message Invoke(Communication c) => 
                c.message;
        }

        /// <summary>
        /// Used with List.choose to collect error texts. An Error response yields Some of its text,
        /// and any other case yields null, which F# reads as None and drops. For responses
        /// [ClassUsers x, Error "a", Error "b"] the chosen list is ["a"; "b"].
        /// </summary>
        [Serializable]
        internal sealed class ErrorMessageSelector : FSharpFunc<Response, FSharpOption<string>>
        {
            internal static readonly ErrorMessageSelector Instance = new ErrorMessageSelector();

            [DebuggerNonUserCode]
            internal ErrorMessageSelector()
            {
            }

            public override FSharpOption<string> Invoke(Response response) => 
                response.IsError ? FSharpOption<string>.Some(((Response.Error) response).Item) : null;
        }

        /// <summary>
        /// Two-argument function for List.iter2 that hands each response to the action of the
        /// communication at the same position; the optimized base lets the pair be passed in one
        /// call instead of curried.
        /// </summary>
        [Serializable]
        internal sealed class ActionInvoker : OptimizedClosures.FSharpFunc<Communication, Response, Unit>
        {
            internal static readonly ActionInvoker Instance = new ActionInvoker();

            [DebuggerNonUserCode]
            internal ActionInvoker()
            {
            }

            public override Unit Invoke(Communication c, Response r) => 
                c.action.Invoke(r);
        }

        /// <summary>
        /// Async body that completes at once by passing the stored result to the success
        /// continuation; ResponseBatchBinder returns its already computed outcome through it.
        /// </summary>
        [Serializable]
        internal sealed class ResultContinuation : FSharpFunc<AsyncActivation<FSharpResult<Unit, string>>, AsyncReturn>
        {
            public FSharpResult<Unit, string> result;

            [DebuggerNonUserCode]
            internal ResultContinuation(FSharpResult<Unit, string> result)
            {
                this.result = result;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, string>> ctxt) => 
                ctxt.OnSuccess(this.result);
        }

        /// <summary>
        /// Turns the server's batch reply into an overall success or failure for the communications
        /// it was built with, pairing responses with communications by position.
        /// </summary>
        [Serializable]
        internal sealed class ResponseBatchBinder : FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<FSharpResult<Unit, string>>>
        {
            public FSharpList<Communication> Communications;

            [DebuggerNonUserCode]
            internal ResponseBatchBinder(FSharpList<Communication> communications)
            {
                this.Communications = communications;
            }

            public override FSharpAsync<FSharpResult<Unit, string>> Invoke(FSharpResult<FSharpList<Response>, string> responses)
            {
                FSharpResult<Unit, string> result;
                // A transport-level error from postManyToServer passes through with the same text,
                // and no action runs.
                if (!responses.IsOk)
                {
                    result = FSharpResult<Unit, string>.NewError(responses.ErrorValue);
                }
                else
                {
                    FSharpList<Response> resultValue = responses.ResultValue;
                    // Responses are matched to communications by index, so a count mismatch is
                    // reported as an error here; List.iter2 below would otherwise throw on lists
                    // of unequal length.
                    if (!resultValue.Length.Equals(this.Communications.Length))
                    {
                        result = FSharpResult<Unit, string>.NewError("Unexpected length of Response list");
                    }
                    else
                    {
                        // Every response is checked before any action runs. If even one is an
                        // Error, no callback is invoked, so the batch is all-or-nothing for the
                        // callers.
                        FSharpList<string> errors = ListModule.Choose<Response, string>(ErrorMessageSelector.Instance, resultValue);
                        // TailOrNull is null only on the empty list, so this branch means no
                        // response was an Error. For example, two communications with [ClassUsers
                        // x, ClassUsers y] run both actions in order and give Ok. An empty batch
                        // with an empty reply also passes the length check and gives Ok without
                        // calling anything.
                        if (errors.TailOrNull == null)
                        {
                            ListModule.Iterate2<Communication, Response>(ActionInvoker.Instance, this.Communications, resultValue);
                            result = FSharpResult<Unit, string>.NewOk(null);
                        }
                        else
                        {
                            // Only the first error text is reported: with errors ["a"; "b"] the
                            // result is Error "a" and the rest are discarded.
                            FSharpList<string> errorList = errors;
                            result = FSharpResult<Unit, string>.NewError(errorList.HeadOrDefault);
                        }
                    }
                }
                FSharpResult<Unit, string> finalResult = result;
                // The outcome is fully decided at this point; the async only hands it on when it
                // is run.
                return AsyncPrimitives.MakeAsync<FSharpResult<Unit, string>>(new ResultContinuation(finalResult));
            }
        }

        /// <summary>
        /// Async body that runs the batch request and feeds its result into the binder within the
        /// same async context; this is how PostManyClosure chains ResponseBatchBinder after
        /// postManyToServer.
        /// </summary>
        [Serializable]
        internal sealed class ResultBindContinuation : FSharpFunc<AsyncActivation<FSharpResult<Unit, string>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpResult<FSharpList<Response>, string>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<FSharpResult<Unit, string>>> binder;

            [DebuggerNonUserCode]
            internal ResultBindContinuation(FSharpAsync<FSharpResult<FSharpList<Response>, string>> computation, FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<FSharpResult<Unit, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, string>> ctxt) => 
                AsyncPrimitives.Bind<FSharpResult<Unit, string>, FSharpResult<FSharpList<Response>, string>>(ctxt, this.computation, this.binder);
        }

        /// <summary>
        /// Deferred workflow for a batch of communications: nothing is sent until Invoke runs, and
        /// each run sends the messages again.
        /// </summary>
        [Serializable]
        internal sealed class PostManyClosure : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, string>>>
        {
            public ServerResponder Responder;
            public FSharpList<Communication> Communications;

            [DebuggerNonUserCode]
            internal PostManyClosure(ServerResponder responder, FSharpList<Communication> communications)
            {
                this.Responder = responder;
                this.Communications = communications;
            }

            public override FSharpAsync<FSharpResult<Unit, string>> Invoke(Unit unit)
            {
                FSharpList<Message> source = ListModule.Map<Communication, Message>(CommunicationMessageSelector.Instance, this.Communications);
                // Passing null as the first curried argument supplies None for the token override,
                // so this closure posts its batch without an override, unlike PostSingleClosure.
                FSharpAsync<FSharpResult<FSharpList<Response>, string>> computation = this.Responder.postManyToServer.Invoke(null).Invoke(source);
                FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<FSharpResult<Unit, string>>> binder = new ResponseBatchBinder(this.Communications);
                // The post is only described here. When the returned async starts, the request
                // runs, and the binder then checks the replies and fires the callbacks.
                return AsyncPrimitives.MakeAsync<FSharpResult<Unit, string>>(new ResultBindContinuation(computation, binder));
            }
        }

        /// <summary>
        /// Completes an async immediately with a Response decided in advance;
        /// SingleResponseSelector returns its choice through it.
        /// </summary>
        [Serializable]
        internal sealed class ResponseContinuation : FSharpFunc<AsyncActivation<Response>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Response value;

            [DebuggerNonUserCode]
            internal ResponseContinuation(Response value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<Response> ctxt) => 
                ctxt.OnSuccess(this.value);
        }

        /// <summary>
        /// Reduces a batch reply to exactly one Response, turning every failure into a
        /// Response.Error so callers see a single return type.
        /// </summary>
        [Serializable]
        internal sealed class SingleResponseSelector : FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<Response>>
        {
            internal static readonly SingleResponseSelector Instance = new SingleResponseSelector();

            [DebuggerNonUserCode]
            internal SingleResponseSelector()
            {
            }

            public override FSharpAsync<Response> Invoke(FSharpResult<FSharpList<Response>, string> responses)
            {
                Response response;
                // An error from the batch call becomes an Error response carrying the same text.
                if (responses.IsError)
                {
                    string errorValue = responses.ErrorValue;
                    response = Response.NewError(errorValue);
                }
                else
                {
                    FSharpList<Response> resultValue = responses.ResultValue;
                    // A non-null tail means the list has at least one element, and a null tail of
                    // that tail means nothing follows it, so this holds only for a one-element
                    // list. For example, [r] gives r, while [] and [r1; r2] both give the length
                    // error.
                    if (resultValue.TailOrNull != null && resultValue.TailOrNull.TailOrNull == null)
                    {
                        Response headOrDefault = resultValue.HeadOrDefault;
                        response = headOrDefault;
                    }
                    else
                    {
                        response = Response.NewError("Unexpected length of Response list");
                    }
                }
                Response value = response;
                return AsyncPrimitives.MakeAsync<Response>(new ResponseContinuation(value));
            }
        }

        /// <summary>
        /// Async body that runs the single-message batch post and passes its result to
        /// SingleResponseSelector within the same async context.
        /// </summary>
        [Serializable]
        internal sealed class SingleResponseBindContinuation : FSharpFunc<AsyncActivation<Response>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpResult<FSharpList<Response>, string>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<Response>> binder;

            [DebuggerNonUserCode]
            internal SingleResponseBindContinuation(FSharpAsync<FSharpResult<FSharpList<Response>, string>> computation, FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<Response>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Response> ctxt) => 
                AsyncPrimitives.Bind<Response, FSharpResult<FSharpList<Response>, string>>(ctxt, this.computation, this.binder);
        }

        /// <summary>
        /// Sends one message by wrapping it in a one-element list for postManyToServer, and
        /// SingleResponseSelector extracts the single reply. The type declares no constructor, so
        /// its three fields must be assigned before Invoke reads them.
        /// </summary>
        [Serializable]
        internal sealed class PostSingleClosure : FSharpFunc<Unit, FSharpAsync<Response>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ServerResponder @this;
            public FSharpOption<string> accessTokenOverride;
            public Message Message;

            public override FSharpAsync<Response> Invoke(Unit unit)
            {
                // InvokeFast applies the curried postManyToServer to the token override and the
                // list in one step; unlike PostManyClosure, the stored override is used here.
                FSharpAsync<FSharpResult<FSharpList<Response>, string>> computation = FSharpFunc<FSharpOption<string>, FSharpList<Message>>.InvokeFast<FSharpAsync<FSharpResult<FSharpList<Response>, string>>>(this.@this.postManyToServer, this.accessTokenOverride, FSharpList<Message>.Cons(this.Message, FSharpList<Message>.Empty));
                FSharpFunc<FSharpResult<FSharpList<Response>, string>, FSharpAsync<Response>> binder = SingleResponseSelector.Instance;
                return AsyncPrimitives.MakeAsync<Response>(new SingleResponseBindContinuation(computation, binder));
            }
        }

        /// <summary>
        /// Stateless action that clears ServerCommDataStore's logout data each time it is invoked,
        /// returning null as the F# unit value.
        /// </summary>
        [Serializable]
        internal sealed class LogoutResetAction : FSharpFunc<Unit, Unit>
        {
            internal static readonly LogoutResetAction Instance = new LogoutResetAction();

            [DebuggerNonUserCode]
            internal LogoutResetAction()
            {
            }

            public override Unit Invoke(Unit unit)
            {
                ServerCommDataStore.resetDataOnLogout();
                return null;
            }
        }

        /// <summary>
        /// Defers ServerComm.updateClasses until Invoke is called, so each call produces a fresh
        /// async for the stored server.
        /// </summary>
        [Serializable]
        internal sealed class UpdateClassesClosure : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            public global::ServerComm.ServerComm Server;

            [DebuggerNonUserCode]
            internal UpdateClassesClosure(global::ServerComm.ServerComm server)
            {
                this.Server = server;
            }

            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unit) => 
                this.Server.updateClasses();
        }

        /// <summary>
        /// Defers updateMyClasses in the same way as UpdateClassesClosure; the async it returns
        /// yields no value.
        /// </summary>
        [Serializable]
        internal sealed class UpdateMyClassesClosure : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public global::ServerComm.ServerComm Server;

            [DebuggerNonUserCode]
            internal UpdateMyClassesClosure(global::ServerComm.ServerComm server)
            {
                this.Server = server;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit) => 
                this.Server.updateMyClasses();
        }

        /// <summary>
        /// Passes the receipt given to Invoke to the stored server's verifyInAppPurhase and returns
        /// that async result unchanged.
        /// </summary>
        [Serializable]
        internal sealed class VerifyInAppReceiptClosure : FSharpFunc<InAppReceipt, FSharpAsync<FSharpResult<Unit, string>>>
        {
            public global::ServerComm.ServerComm Server;

            [DebuggerNonUserCode]
            internal VerifyInAppReceiptClosure(global::ServerComm.ServerComm server)
            {
                this.Server = server;
            }

            public override FSharpAsync<FSharpResult<Unit, string>> Invoke(InAppReceipt inAppReceipt) => 
                this.Server.verifyInAppPurhase(inAppReceipt);
        }

        /// <summary>
        /// Completes an async immediately with a users-and-roles result already computed by
        /// UserRolesResponseMapper.
        /// </summary>
        [Serializable]
        internal sealed class UserRolesContinuation : FSharpFunc<AsyncActivation<FSharpResult<Tuple<User, Role>[], string>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpResult<Tuple<User, Role>[], string> value;

            [DebuggerNonUserCode]
            internal UserRolesContinuation(FSharpResult<Tuple<User, Role>[], string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Tuple<User, Role>[], string>> ctxt) => 
                ctxt.OnSuccess(this.value);
        }

        /// <summary>
        /// Maps one Response to the users-with-roles array. ClassUsers gives Ok of its array, and
        /// Error gives Error with the same text. Any other case gives the "Unexpected Response
        /// type" error, so a successful reply of the wrong kind is still reported as a failure.
        /// </summary>
        [Serializable]
        internal sealed class UserRolesResponseMapper : FSharpFunc<Response, FSharpAsync<FSharpResult<Tuple<User, Role>[], string>>>
        {
            internal static readonly UserRolesResponseMapper Instance = new UserRolesResponseMapper();

            [DebuggerNonUserCode]
            internal UserRolesResponseMapper()
            {
            }

            public override FSharpAsync<FSharpResult<Tuple<User, Role>[], string>> Invoke(Response response)
            {
                FSharpResult<Tuple<User, Role>[], string> result;
                if (!response.IsError)
                {
                    if (response.IsClassUsers)
                    {
                        Tuple<User, Role>[] item = ((Response.ClassUsers) response).Item;
                        result = FSharpResult<Tuple<User, Role>[], string>.NewOk(item);
                    }
                    else
                    {
                        result = FSharpResult<Tuple<User, Role>[], string>.NewError("Unexpected Response type");
                    }
                }
                else
                {
                    string str = ((Response.Error) response).Item;
                    result = FSharpResult<Tuple<User, Role>[], string>.NewError(str);
                }
                FSharpResult<Tuple<User, Role>[], string> finalResult = result;
                return AsyncPrimitives.MakeAsync<FSharpResult<Tuple<User, Role>[], string>>(new UserRolesContinuation(finalResult));
            }
        }

        /// <summary>
        /// Async body that runs a Response-producing computation and continues with
        /// UserRolesResponseMapper's conversion within the same async context.
        /// </summary>
        [Serializable]
        internal sealed class UserRolesBindContinuation : FSharpFunc<AsyncActivation<FSharpResult<Tuple<User, Role>[], string>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Response> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Response, FSharpAsync<FSharpResult<Tuple<User, Role>[], string>>> binder;

            [DebuggerNonUserCode]
            internal UserRolesBindContinuation(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<FSharpResult<Tuple<User, Role>[], string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Tuple<User, Role>[], string>> ctxt) => 
                AsyncPrimitives.Bind<FSharpResult<Tuple<User, Role>[], string>, Response>(ctxt, this.computation, this.binder);
        }

        [Serializable]
        internal sealed partial class ClassUsersClosure : FSharpFunc<Unit, FSharpAsync<FSharpResult<Tuple<User, Role>[], string>>>
        {
            /// <summary>
            /// Held state for this closure: the server connection and the classId value it was
            /// given.
            /// </summary>
            public global::ServerComm.ServerComm Comm;
            public int classId;
        }
    }
}
