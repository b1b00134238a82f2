/*
 * Builds the asynchronous server round trips for creating or updating a user, loading an
 * institution's classes, loading the signed-in user's classes, and holding an in-app purchase
 * receipt. Each workflow class gets a request async from the ServerComm in its @this field and
 * pairs it with a stateless singleton response handler inside a bind continuation. It then wraps
 * that pair in an FSharpAsync with AsyncPrimitives.MakeAsync. When that async runs, Bind runs the
 * request and hands its Response to the handler, which switches on the Response tag to build the
 * result. The two class handlers also write class sets into ServerCommDataStore, which other code
 * reads.
 */
namespace GraphRendering
{
    using System;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Model;
    using ServerComm;
    using ServerComm.Helpers;
    
    internal static partial class AccessWorkflows
    {
        internal sealed partial class CreateUserResultMapper : FSharpFunc<Model.ApiMessage.Response, FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>>>
        {
            
            /// <summary>
            /// Turns the server's reply to a create-or-update-user message into a login result. The
            /// tag 0 case succeeds with unit. An Error reply or any other case becomes an
            /// AuthenticatedButCreateUserError, so callers only need to handle one error kind here.
            /// </summary>
            public override FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>> Invoke(Model.ApiMessage.Response response)
            {
                Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError> result;
                // The tag is the index of the Response union case: 0 is the success case and 1 is
                // Error, as the cast below shows.
                switch (response.Tag)
                {
                    case 0:
                        result = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>.NewOk(default(Microsoft.FSharp.Core.Unit));
                        break;
                    case 1:
                    {
                        Model.ApiMessage.Response.Error error = (Model.ApiMessage.Response.Error)response;
                        
                        string message = error.Item;
                        result = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>.NewError(global::Authentication.LoginError.NewAuthenticatedButCreateUserError(message));
                        break;
                    }
                    // Any other case, such as a Classes reply, is logged and reported with a fixed
                    // message, because the reply carries no error text.
                    default:
                    {
                        Log.Error("Unexpected Response from createUser");
                        result = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>.NewError(global::Authentication.LoginError.NewAuthenticatedButCreateUserError("Unexpected Response type"));
                        break;
                    }
                }
                // The result is already known at this point, so the returned async only hands that
                // stored result on through SucceedWithLoginResult and does no further work.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>>(new SucceedWithLoginResult(result));
            }
            
            /// <summary>
            /// The mapper holds no state, so one shared instance serves every create-user workflow.
            /// </summary>
            internal static readonly CreateUserResultMapper Instance = new CreateUserResultMapper();
        }
        
        /// <summary>
        /// When started, runs the request async and feeds its Response to the binder. The binder's
        /// async result then flows into the caller's activation context.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CreateUserBindContinuation : FSharpFunc<AsyncActivation<FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>>, AsyncReturn>
        {
            
            internal CreateUserBindContinuation(Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation, Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            
            /// <summary>
            /// Bind runs computation first and then binder on its value. Success, error and
            /// cancellation all travel through ctxt, so this continuation never sees the Response
            /// itself.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>> ctxt)
            {
                return AsyncPrimitives.Bind<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>, Model.ApiMessage.Response>(ctxt, this.computation, this.binder);
            }
            
            /// <summary>
            /// Request async whose Response feeds the binder. It must be set before Invoke, which
            /// only happens through the constructor here.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;
            
            /// <summary>
            /// Maps the Response to the final async result. In CreateUserWorkflow this is always
            /// CreateUserResultMapper.Instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>>> binder;
        }
        
        /// <summary>
        /// Unit-taking function that builds the create-or-update-user round trip. The three public
        /// fields must all be filled in before Invoke is called, because Invoke reads them
        /// directly.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CreateUserWorkflow : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>>>
        {
            
            public override FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // The request uses the given access token rather than the stored one, which lets
                // it run for a user whose token is not yet the current one. The message carries
                // userInfo unchanged.
                Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> request = this.@this.sr.PostToServerWithAccessTokenOverride(this.accessToken).Invoke(Model.ApiMessage.Message.NewCreateOrUpdateUser(this.userInfo));
                Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>>> handler = AccessWorkflows.CreateUserResultMapper.Instance;
                // Nothing is awaited here. The caller receives an async that performs the bind
                // each time it is started.
                FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>> workflow = AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, global::Authentication.LoginError>>(new CreateUserBindContinuation(request, handler));
                return workflow;
            }
            
            /// <summary>
            /// Server connection whose sr member supplies the posting function.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::ServerComm.ServerComm @this;
            
            /// <summary>
            /// Token passed to PostToServerWithAccessTokenOverride in place of the default one.
            /// </summary>
            public string accessToken;
            
            /// <summary>
            /// User details sent in the CreateOrUpdateUser message.
            /// </summary>
            public global::Model.UsersAndInstitutions.UserInfo userInfo;
        }
        
        /// <summary>
        /// Async body that succeeds at once with a Response built in advance.
        /// InstitutionClassesWorkflow uses it to feed a locally made Error through the same handler
        /// as a real server reply.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NoInstitutionResponse : FSharpFunc<AsyncActivation<Model.ApiMessage.Response>, AsyncReturn>
        {
            
            internal NoInstitutionResponse(Model.ApiMessage.Response arg)
            {
                this.arg = arg;
            }
            
            /// <summary>
            /// Calls OnSuccess directly, so the stored Response reaches the binder without any
            /// server call.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Model.ApiMessage.Response> ctxt)
            {
                return ctxt.OnSuccess(this.arg);
            }
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.ApiMessage.Response arg;
        }
        
        /// <summary>
        /// Same shape as NoInstitutionResponse. It carries the privilege-denied Error so that case
        /// also flows through ClassesResponseHandler.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PrivilegeDeniedResponse : FSharpFunc<AsyncActivation<Model.ApiMessage.Response>, AsyncReturn>
        {
            
            internal PrivilegeDeniedResponse(Model.ApiMessage.Response arg)
            {
                this.arg = arg;
            }
            
            public override AsyncReturn Invoke(AsyncActivation<Model.ApiMessage.Response> ctxt)
            {
                return ctxt.OnSuccess(this.arg);
            }
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Model.ApiMessage.Response arg;
        }
        
        /// <summary>
        /// Async body that succeeds at once with a Result it was given. ClassesResponseHandler uses
        /// it to return its already computed outcome as an async.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ResultSuccessContinuation : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            
            internal ResultSuccessContinuation(Microsoft.FSharp.Core.FSharpResult<string, string> value)
            {
                this.value = value;
            }
            
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(this.value);
            }
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<string, string> value;
        }
        
        /// <summary>
        /// Handles the reply to a GetInstitutionClasses request, or a locally made Error standing
        /// in for one. It is stateless and shared through Instance.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ClassesResponseHandler : FSharpFunc<Model.ApiMessage.Response, FSharpAsync<FSharpResult<string, string>>>
        {
            
            internal ClassesResponseHandler()
            {
            }
            
            /// <summary>
            /// Only a Classes reply changes shared state. Error replies and unexpected replies
            /// leave ServerCommDataStore.institutionClasses as it was, and report the problem only
            /// through the returned Result.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Model.ApiMessage.Response response)
            {
                Microsoft.FSharp.Core.FSharpResult<string, string> result;
                switch (response.Tag)
                {
                    // Error text passes straight through. For the local cases it is "No current
                    // institution." or the privilege message.
                    case 1:
                    {
                        Model.ApiMessage.Response.Error error = (Model.ApiMessage.Response.Error)response;
                        
                        result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewError(error.Item);
                        break;
                    }
                    // Tag 3 is the Classes case, holding a list of classes.
                    case 3:
                    {
                        Model.ApiMessage.Response.Classes classesResponse = (Model.ApiMessage.Response.Classes)response;
                        
                        Microsoft.FSharp.Collections.FSharpList<Model.UsersAndInstitutions.Class> classes = classesResponse.Item;
                        // The list becomes an FSharpSet, so duplicate classes collapse and order
                        // follows the set's comparison. For example, a list of three entries with
                        // one repeated yields a set of two.
                        ServerCommDataStore.institutionClasses.Value = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>, string>.NewOk(new Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>(classes));
                        // On success the Ok value is an empty string. Callers read the classes
                        // from institutionClasses, not from the result.
                        result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("");
                        break;
                    }
                    // Any other reply, including the tag 0 success case, counts as an error here,
                    // because a class list was expected.
                    default:
                    {
                        result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("Unexpected response");
                        break;
                    }
                }
                // Hands the computed Result on through an async that succeeds immediately.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new ResultSuccessContinuation(result));
            }
            
            /// <summary>
            /// Stateless handler shared by every institution-classes workflow.
            /// </summary>
            internal static readonly ClassesResponseHandler Instance = new ClassesResponseHandler();
        }
        
        /// <summary>
        /// Same Bind wrapper as CreateUserBindContinuation, with a string Result as the outcome of
        /// the classes request.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ClassesBindContinuation : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            
            internal ClassesBindContinuation(Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation, Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                return AsyncPrimitives.Bind<Microsoft.FSharp.Core.FSharpResult<string, string>, Model.ApiMessage.Response>(ctxt, this.computation, this.binder);
            }
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder;
        }
        
        /// <summary>
        /// Builds the round trip that loads the current institution's classes. The request is sent
        /// only for staff members; other users get a local Error.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InstitutionClassesWorkflow : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            
            /// <summary>
            /// The current institutional status is read when Invoke runs, not when the returned
            /// async is started. A status change between those two moments is not seen.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> request;
                // A null option means None, so null stands for having no current institution.
                Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> currentStatus = ServerCommDataStore.currInstStatus.Value;
                // Only staff roles, as judged by RoleModule.isStaff, reach the server, and the
                // request uses the institution's Id.
                if (currentStatus != null && Model.UsersAndInstitutions.RoleModule.isStaff(currentStatus.Value.Role))
                {
                    Model.UsersAndInstitutions.InstitutionalStatus status = currentStatus.Value;
                    request = this.@this.sr.PostToServer.Invoke(Model.ApiMessage.Message.NewGetInstitutionClasses(status.Institution.Id));
                }
                else if (currentStatus == null)
                {
                    // With no institution, a made-up Error reply takes the place of a server call,
                    // so the handler reports it as Error with this text.
                    Model.ApiMessage.Response noInstitution = Model.ApiMessage.Response.NewError("No current institution.");
                    request = AsyncPrimitives.MakeAsync<Model.ApiMessage.Response>(new NoInstitutionResponse(noInstitution));
                }
                else
                {
                    // Reached when a status exists but the role is not staff.
                    Model.ApiMessage.Response denied = Model.ApiMessage.Response.NewError("Insufficient privileges to view institutional classes.");
                    request = AsyncPrimitives.MakeAsync<Model.ApiMessage.Response>(new PrivilegeDeniedResponse(denied));
                }
                // Every branch converges here, so the three cases share one handling path and one
                // result shape.
                Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> handler = AccessWorkflows.ClassesResponseHandler.Instance;
                // Pairs whichever request was chosen with the handler, inside the bind wrapper.
                FSharpAsync<FSharpResult<string, string>> workflow = AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new ClassesBindContinuation(request, handler));
                return workflow;
            }
            
            /// <summary>
            /// Server connection whose sr member supplies PostToServer.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::ServerComm.ServerComm @this;
        }
        
        /// <summary>
        /// Handles the reply to GetMyClasses. Its outcome goes only into
        /// ServerCommDataStore.currUserClasses and the log, never into the async result.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UserClassesResponseHandler : FSharpFunc<Model.ApiMessage.Response, FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            
            internal UserClassesResponseHandler()
            {
            }
            
            /// <summary>
            /// Every branch returns the async builder's Zero, which completes with unit. Callers
            /// therefore learn success or failure only by reading currUserClasses.
            /// </summary>
            public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Model.ApiMessage.Response response)
            {
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> result;
                switch (response.Tag)
                {
                    // An Error reply is logged and also stored as an Error in currUserClasses,
                    // replacing any class set stored earlier.
                    case 1:
                    {
                        Model.ApiMessage.Response.Error error = (Model.ApiMessage.Response.Error)response;
                        
                        string message = error.Item;
                        Log.Error(message);
                        ServerCommDataStore.currUserClasses.Value = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>, string>.NewError(message);
                        result = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        break;
                    }
                    // Tag 3 is the Classes case. The list becomes a set, so duplicates are
                    // dropped.
                    case 3:
                    {
                        Model.ApiMessage.Response.Classes classesResponse = (Model.ApiMessage.Response.Classes)response;
                        
                        Microsoft.FSharp.Collections.FSharpList<Model.UsersAndInstitutions.Class> classes = classesResponse.Item;
                        // Replaces the stored user classes with an Ok set. An empty list stores an
                        // empty set, not an error.
                        ServerCommDataStore.currUserClasses.Value = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>, string>.NewOk(new Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>(classes));
                        result = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        break;
                    }
                    // Unexpected replies are only logged, so currUserClasses keeps its previous
                    // value.
                    default:
                    {
                        Log.Error("Unexpected Response type");
                        result = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        break;
                    }
                }
                // The result is Zero in all three cases, completing with unit.
                return result;
            }
            
            internal static readonly UserClassesResponseHandler Instance = new UserClassesResponseHandler();
        }
        
        /// <summary>
        /// Bind wrapper for the user-classes request. The request's Response goes to
        /// UserClassesResponseHandler, and the final async yields unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UserClassesBindContinuation : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
        {
            
            internal UserClassesBindContinuation(Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation, Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            
            public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Model.ApiMessage.Response>(ctxt, this.computation, this.binder);
            }
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
        }
        
        [global::System.Serializable]
        internal sealed class UserClassesWorkflow : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            
            public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // Uses the default PostToServer, unlike the create-user workflow, which overrides
                // the access token.
                Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> request = this.@this.sr.PostToServer.Invoke(Model.ApiMessage.Message.GetMyClasses);
                Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> handler = AccessWorkflows.UserClassesResponseHandler.Instance;
                FSharpAsync<Microsoft.FSharp.Core.Unit> workflow = AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new UserClassesBindContinuation(request, handler));
                return workflow;
            }
            
            /// <summary>
            /// Server connection whose sr member supplies PostToServer.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::ServerComm.ServerComm @this;
        }
        
        /// <summary>
        /// Async body that succeeds at once with a purchase Result that has already been computed.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PurchaseResultContinuation : FSharpFunc<AsyncActivation<FSharpResult<Microsoft.FSharp.Core.Unit, string>>, AsyncReturn>
        {
            
            internal PurchaseResultContinuation(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> value)
            {
                this.value = value;
            }
            
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Microsoft.FSharp.Core.Unit, string>> ctxt)
            {
                return ctxt.OnSuccess(this.value);
            }
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> value;
        }
        
        /// <summary>
        /// Maps the server's reply to a purchase verification into a Result of unit or error text.
        /// It is stateless and shared through Instance.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PurchaseResponseHandler : FSharpFunc<Model.ApiMessage.Response, FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, string>>>
        {
            
            internal PurchaseResponseHandler()
            {
            }
            
            /// <summary>
            /// Nothing is stored in ServerCommDataStore here. The outcome lives only in the
            /// returned Result and in the exception log.
            /// </summary>
            public override FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, string>> Invoke(Model.ApiMessage.Response response)
            {
                Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> result;
                switch (response.Tag)
                {
                    // The tag 0 case means the server accepted the purchase.
                    case 0:
                        result = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewOk(default(Microsoft.FSharp.Core.Unit));
                        break;
                    // Each server error is logged as an AppPurchaseException carrying the message,
                    // and the same message is returned to the caller.
                    case 1:
                    {
                        Model.ApiMessage.Response.Error error = (Model.ApiMessage.Response.Error)response;
                        
                        string message = error.Item;
                        Log.Exception(new global::ServerComm.AppPurchaseException(message), "In-app purchase exception");
                        result = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewError(message);
                        break;
                    }
                    // Any other reply is logged with a generic exception and returned with a fixed
                    // message, because it carries no text of its own.
                    default:
                    {
                        Log.Exception(new global::ServerComm.AppPurchaseException("Error"), "Unexpected in-app purchase exception");
                        result = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewError("Error verifying the purchase");
                        break;
                    }
                }
                // Hands the computed Result on through an async that succeeds immediately.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(new PurchaseResultContinuation(result));
            }
            
            internal static readonly PurchaseResponseHandler Instance = new PurchaseResponseHandler();
        }
        
        /// <summary>
        /// Bind wrapper for the purchase request. The request's Response is passed to the binder,
        /// and the binder's Result reaches the caller's context.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PurchaseBindContinuation : FSharpFunc<AsyncActivation<FSharpResult<Microsoft.FSharp.Core.Unit, string>>, AsyncReturn>
        {
            
            internal PurchaseBindContinuation(Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation, Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Microsoft.FSharp.Core.Unit, string>> ctxt)
            {
                return AsyncPrimitives.Bind<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>, Model.ApiMessage.Response>(ctxt, this.computation, this.binder);
            }
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>> binder;
        }
        
        [global::System.Serializable]
        internal sealed partial class InAppPurchaseWorkflow : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, string>>>
        {
            
            /// <summary>
            /// Server connection held for the purchase workflow.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::ServerComm.ServerComm @this;
            
            /// <summary>
            /// Purchase receipt held by this workflow next to the server connection.
            /// </summary>
            public Model.Subscriptions.InAppReceipt inAppReceipt;
        }
    }
}
