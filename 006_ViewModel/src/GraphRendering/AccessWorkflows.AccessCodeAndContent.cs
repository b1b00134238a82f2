/*
 * Builds async workflows that talk to the server: accepting an institution invitation, checking an
 * access code, and fetching content by code. Each workflow's Invoke posts a Message through
 * Server.sr.PostToServer and gets an FSharpAsync<Response>. It then wraps a Bind object in
 * AsyncPrimitives.MakeAsync, so that running the async feeds that Response to a handler. Each
 * handler turns the Response into a result and finishes through a small Return class that calls
 * ctxt.OnSuccess. Content lookups try local storage first and go to the server only on a miss; the
 * Previewable classes apply the same pattern but convert found content into PreviewableContent.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static Model.ApiMessage;

namespace GraphRendering
{
    internal static partial class AccessWorkflows
    {
        /// Accept an invitation that has been offered to the user
        internal sealed partial class AcceptInstitutionInvitation : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, string>>>
        {
            /// <summary>
            /// Keeps the server connection and the institutional status so that Invoke can build
            /// the request and the response handler from them.
            /// </summary>
            internal AcceptInstitutionInvitation(ServerComm.ServerComm server, Model.UsersAndInstitutions.InstitutionalStatus status)
            {
                Server = server;
                Status = status;
            }

            public override FSharpAsync<FSharpResult<Unit, string>> Invoke(Unit unitVar)
            {
                // The id is read once and used both in the outgoing message and in the handler, so
                // both refer to the same institution.
                short institutionId = Status.Institution.Id;
                // The message asks the server to accept the invitation for this institution id;
                // the returned async yields the server's Response.
                FSharpAsync<Response> response = Server.sr.PostToServer.Invoke(Message.NewAcceptInvitationToInstitution(institutionId));
                FSharpFunc<Response, FSharpAsync<FSharpResult<Unit, string>>> handler = new AcceptInvitation(Status, institutionId);
                // BindAcceptInvitation binds the response computation to the AcceptInvitation
                // handler, so the handler's async decides the final Ok or Error result.
                return AsyncPrimitives.MakeAsync<FSharpResult<Unit, string>>(new BindAcceptInvitation(response, handler));
            }
        }

        /// <summary>
        /// Final step of the access-code workflow: it hands the stored Result straight to the
        /// continuation's success path, so the async itself never fails through this step.
        /// </summary>
        [Serializable]
        internal sealed class ResultSuccessReturn : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            /// <summary>
            /// Set by ConnectResponseHandler; holds either the success text or the error text.
            /// </summary>
            public FSharpResult<string, string> value;

            internal ResultSuccessReturn(FSharpResult<string, string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        [Serializable]
        internal sealed class ConnectResponseHandler : FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>>
        {
            internal ConnectResponseHandler()
            {
            }

            /// <summary>
            /// Maps the server reply to a Result. Response.Ok gives Ok with a fixed confirmation
            /// text, and Response.Error gives Error carrying the server's message. Any other
            /// Response case is logged and becomes Error with a fixed text, so callers always
            /// receive a Result rather than an exception.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Response response)
            {
                FSharpResult<string, string> result;
                if (response.IsOk)
                {
                    // No code should have been sent back except for an error
                    result = FSharpResult<string, string>.NewOk("Subscription activated.");
                }
                else if (response.IsError)
                {
                    // The cast holds because IsError was checked just above; Item is the server's
                    // error text, for example a reason the code was rejected.
                    result = FSharpResult<string, string>.NewError(((Response.Error)response).Item);
                }
                else
                {
                    // Reached when the server answers with a Response case, such as Content, that
                    // this request does not expect.
                    Log.Error("Unexpected response to Message.TryConnectAccessCode");
                    result = FSharpResult<string, string>.NewError("Unexpected response to Message.TryConnectAccessCode");
                }
                // Every branch leaves through the same return step, so the async completes
                // successfully even when the Result is an Error.
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new ResultSuccessReturn(result));
            }

            /// <summary>
            /// The handler has no fields, so TryConnectAccessCodeWorkflow reuses this single
            /// instance for every call.
            /// </summary>
            internal static readonly ConnectResponseHandler Instance = new ConnectResponseHandler();
        }

        [Serializable]
        internal sealed class BindConnectResponse : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            public FSharpAsync<Response> computation;
            public FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder;

            internal BindConnectResponse(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Bind runs computation and passes its Response to binder. It then continues under the
            /// same ctxt with the async the binder returns, so cancellation and exceptions flow
            /// through one continuation chain.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                return AsyncPrimitives.Bind<FSharpResult<string, string>, Response>(ctxt, computation, binder);
            }
        }

        /// Take the code in the InputBox and check with the server if it's active
        [Serializable]
        internal sealed class TryConnectAccessCodeWorkflow : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            public ServerComm.ServerComm Server;
            /// <summary>
            /// The access code text is sent to the server exactly as stored here.
            /// </summary>
            public string validCode;

            internal TryConnectAccessCodeWorkflow(ServerComm.ServerComm server, string validCode)
            {
                Server = server;
                this.validCode = validCode;
            }

            /// <summary>
            /// Sends TryConnectAccessCode with the stored code and chains ConnectResponseHandler
            /// onto the reply.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
            {
                FSharpAsync<Response> response = Server.sr.PostToServer.Invoke(Message.NewTryConnectAccessCode(validCode));
                FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> handler = ConnectResponseHandler.Instance;
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new BindConnectResponse(response, handler));
            }
        }

        /// <summary>
        /// Completes the delayed branch in ContentResponseHandler by passing the stored
        /// ContentResult to the success continuation.
        /// </summary>
        [Serializable]
        internal sealed class ContentResultReturn : FSharpFunc<AsyncActivation<EduTypes.ContentResult<EduTypes.Content>>, AsyncReturn>
        {
            public EduTypes.ContentResult<EduTypes.Content> Result;

            internal ContentResultReturn(EduTypes.ContentResult<EduTypes.Content> result)
            {
                Result = result;
            }

            public override AsyncReturn Invoke(AsyncActivation<EduTypes.ContentResult<EduTypes.Content>> ctxt)
            {
                return ctxt.OnSuccess(Result);
            }
        }

        /// <summary>
        /// Serves as the thunk given to Delay, so the ContentResultReturn async is built only when
        /// the delayed computation actually runs.
        /// </summary>
        [Serializable]
        internal sealed class DelayedContentResult : FSharpFunc<Unit, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>>
        {
            public EduTypes.ContentResult<EduTypes.Content> Result;

            internal DelayedContentResult(EduTypes.ContentResult<EduTypes.Content> result)
            {
                Result = result;
            }

            public override FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<EduTypes.ContentResult<EduTypes.Content>>(new ContentResultReturn(Result));
            }
        }

        /// <summary>
        /// Ignores its unit input and returns the prepared computation; it is the second half of
        /// the Zero-then-result sequence built in ContentResponseHandler.
        /// </summary>
        [Serializable]
        internal sealed class ContentComputation : FSharpFunc<Unit, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>>
        {
            public FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation2;

            internal ContentComputation(FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs computation1, a unit step, and then runs part2 with its unit result; the content
        /// result comes entirely from part2.
        /// </summary>
        [Serializable]
        internal sealed class SequenceContent : FSharpFunc<AsyncActivation<EduTypes.ContentResult<EduTypes.Content>>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>> part2;

            internal SequenceContent(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<EduTypes.ContentResult<EduTypes.Content>> ctxt)
            {
                return AsyncPrimitives.Bind<EduTypes.ContentResult<EduTypes.Content>, Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Return step for a reply that was not a Content response; it carries UnknownContent to
        /// the success continuation.
        /// </summary>
        [Serializable]
        internal sealed class ContentResultValueReturn : FSharpFunc<AsyncActivation<EduTypes.ContentResult<EduTypes.Content>>, AsyncReturn>
        {
            public EduTypes.ContentResult<EduTypes.Content> value;

            internal ContentResultValueReturn(EduTypes.ContentResult<EduTypes.Content> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<EduTypes.ContentResult<EduTypes.Content>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        [Serializable]
        internal sealed class ContentResponseHandler : FSharpFunc<Response, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>>
        {
            public EduTypes.ContentByCode Code;

            internal ContentResponseHandler(EduTypes.ContentByCode code)
            {
                Code = code;
            }

            /// <summary>
            /// Turns the GetContent reply into a ContentResult. A Content response passes its inner
            /// result through unchanged, whether FoundContent or UnknownContent; UnknownContent is
            /// logged first. Any other Response is logged as an error and also yields
            /// UnknownContent, so the caller cannot tell a server error from missing content.
            /// </summary>
            public override FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> Invoke(Response response)
            {
                if (response.IsContent)
                {
                    EduTypes.ContentResult<EduTypes.Content> result = ((Response.Content)response).Item;
                    // It's not found on the server...
                    if (result.Equals(EduTypes.ContentResult<EduTypes.Content>.UnknownContent, LanguagePrimitives.GenericEqualityComparer))
                    {
                        Log.Error("Content not found: " + Code.ToString());
                    }
                    // Zero followed by Delay reproduces the shape "do the logging, then return
                    // result". The value delivered is the same result read from the response; only
                    // the async steps differ.
                    FSharpAsync<Unit> logStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> delayed =
                        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<EduTypes.ContentResult<EduTypes.Content>>(new DelayedContentResult(result));
                    FSharpFunc<Unit, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>> rest = new ContentComputation(delayed);
                    return AsyncPrimitives.MakeAsync<EduTypes.ContentResult<EduTypes.Content>>(new SequenceContent(logStep, rest));
                }
                // Reached when the reply was not a Content response, for example an Error
                // response.
                Log.Error("Error getting content: " + Code.ToString());
                return AsyncPrimitives.MakeAsync<EduTypes.ContentResult<EduTypes.Content>>(
                    new ContentResultValueReturn(EduTypes.ContentResult<EduTypes.Content>.UnknownContent));
            }
        }

        [Serializable]
        internal sealed class BindContentResponse : FSharpFunc<AsyncActivation<EduTypes.ContentResult<EduTypes.Content>>, AsyncReturn>
        {
            public FSharpAsync<Response> computation;
            public FSharpFunc<Response, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>> binder;

            internal BindContentResponse(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<EduTypes.ContentResult<EduTypes.Content>> ctxt)
            {
                return AsyncPrimitives.Bind<EduTypes.ContentResult<EduTypes.Content>, Response>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Return step for content found locally: it delivers the FoundContent value built in
        /// ContentByCodeWorkflow.
        /// </summary>
        [Serializable]
        internal sealed class FoundContentReturn : FSharpFunc<AsyncActivation<EduTypes.ContentResult<EduTypes.Content>>, AsyncReturn>
        {
            public EduTypes.ContentResult<EduTypes.Content> value;

            internal FoundContentReturn(EduTypes.ContentResult<EduTypes.Content> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<EduTypes.ContentResult<EduTypes.Content>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        [Serializable]
        internal sealed class ContentByCodeWorkflow : FSharpFunc<Unit, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>>
        {
            /// <summary>
            /// Used only when the content is not available locally.
            /// </summary>
            public ServerComm.ServerComm Server;
            public EduTypes.ContentByCode Code;

            internal ContentByCodeWorkflow(ServerComm.ServerComm server, EduTypes.ContentByCode code)
            {
                Server = server;
                Code = code;
            }

            /// <summary>
            /// Looks the code up locally first. On a miss it asks the server, and authorization
            /// then comes from the server's reply. On a hit it builds FoundContent itself and
            /// decides authorization from the locally known accessible courses.
            /// </summary>
            public override FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> Invoke(Unit unitVar)
            {
                // See if we've already got it somewhere:
                FSharpValueOption<EduTypes.Content> local = ContentByCode.tryGetLocalContent(Code);
                if (local.IsNone)
                {
                    // We don't have it, so ask the server
                    FSharpAsync<Response> response = Server.sr.PostToServer.Invoke(Message.NewGetContent(Code));
                    FSharpFunc<Response, FSharpAsync<EduTypes.ContentResult<EduTypes.Content>>> handler = new ContentResponseHandler(Code);
                    // The server path completes through ContentResponseHandler, so a failed
                    // request yields UnknownContent, not an exception.
                    return AsyncPrimitives.MakeAsync<EduTypes.ContentResult<EduTypes.Content>>(new BindContentResponse(response, handler));
                }
                // We found it locally, so we check whether we are authorized to look at it
                EduTypes.Content content = local.Item;
                // CoursesAccessible.Value is read at the moment Invoke runs, so the check reflects
                // whatever course list is current at that time.
                bool isAuthorized = LocalDbTypesQueries.Access.ExistsInCourses(Code, ServerComm.ServerCommData.CoursesAccessible.Value);
                // Local content is always returned as found; when the code is not in an accessible
                // course, the flag is false and the caller must check it before showing the
                // content.
                EduTypes.ContentResult<EduTypes.Content> found = EduTypes.ContentResult<EduTypes.Content>.NewFoundContent(content, isAuthorized);
                return AsyncPrimitives.MakeAsync<EduTypes.ContentResult<EduTypes.Content>>(new FoundContentReturn(found));
            }
        }

        /// <summary>
        /// Return step for a server reply that contained FoundContent converted to
        /// PreviewableContent.
        /// </summary>
        [Serializable]
        internal sealed class PreviewableFoundReturn : FSharpFunc<AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>>, AsyncReturn>
        {
            public EduTypes.ContentResult<EduTypes.PreviewableContent> value;

            internal PreviewableFoundReturn(EduTypes.ContentResult<EduTypes.PreviewableContent> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Return step used when the Content reply held any case other than FoundContent; it
        /// carries UnknownContent.
        /// </summary>
        [Serializable]
        internal sealed class PreviewableUnknownReturn : FSharpFunc<AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>>, AsyncReturn>
        {
            public EduTypes.ContentResult<EduTypes.PreviewableContent> value;

            internal PreviewableUnknownReturn(EduTypes.ContentResult<EduTypes.PreviewableContent> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Return step used when the reply was not a Content response at all; it also carries
        /// UnknownContent and differs from PreviewableUnknownReturn only in which branch builds it.
        /// </summary>
        [Serializable]
        internal sealed class PreviewableErrorReturn : FSharpFunc<AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>>, AsyncReturn>
        {
            public EduTypes.ContentResult<EduTypes.PreviewableContent> value;

            internal PreviewableErrorReturn(EduTypes.ContentResult<EduTypes.PreviewableContent> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        [Serializable]
        internal sealed class PreviewableResponseHandler : FSharpFunc<Response, FSharpAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>>>
        {
            public EduTypes.ContentByCode Code;

            internal PreviewableResponseHandler(EduTypes.ContentByCode code)
            {
                Code = code;
            }

            /// <summary>
            /// Converts a GetContent-style reply into a preview result. FoundContent becomes
            /// FoundContent of PreviewableContent, with the same authorized flag. Any other
            /// ContentResult, as well as any non-Content Response, becomes UnknownContent after an
            /// error is logged.
            /// </summary>
            public override FSharpAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>> Invoke(Response response)
            {
                if (response.IsContent)
                {
                    EduTypes.ContentResult<EduTypes.Content> result = ((Response.Content)response).Item;
                    // Unlike ContentResponseHandler, which passes every ContentResult through
                    // unchanged, this handler keeps only FoundContent and collapses all other
                    // cases into UnknownContent.
                    if (result is EduTypes.ContentResult<EduTypes.Content>.FoundContent found)
                    {
                        EduTypes.ContentResult<EduTypes.PreviewableContent> preview =
                            EduTypes.ContentResult<EduTypes.PreviewableContent>.NewFoundContent(EduTypes.PreviewableContent.FromContent(found.Item1), found.authorized);
                        return AsyncPrimitives.MakeAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>>(new PreviewableFoundReturn(preview));
                    }
                    // Logged for every non-FoundContent case, including UnknownContent itself.
                    Log.Error("Content not found: " + Code.ToString());
                    return AsyncPrimitives.MakeAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>>(
                        new PreviewableUnknownReturn(EduTypes.ContentResult<EduTypes.PreviewableContent>.UnknownContent));
                }
                Log.Error("Error getting content: " + Code.ToString());
                return AsyncPrimitives.MakeAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>>(
                    new PreviewableErrorReturn(EduTypes.ContentResult<EduTypes.PreviewableContent>.UnknownContent));
            }
        }

        [Serializable]
        internal sealed partial class BindPreviewableContent : FSharpFunc<AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>>, AsyncReturn>
        {
            /// <summary>
            /// The async that yields the server Response for a previewable-content request.
            /// </summary>
            public FSharpAsync<Response> computation;
            /// <summary>
            /// Has the same type as PreviewableResponseHandler: it maps the Response to the async
            /// that produces the preview result.
            /// </summary>
            public FSharpFunc<Response, FSharpAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>>> binder;

            /// <summary>
            /// Stores the response computation and the handler so that both can later be combined
            /// into a single bind step.
            /// </summary>
            internal BindPreviewableContent(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
        }
    }
}
