/*
 * Sends API messages to the server through one injected batch function and defines the exception
 * for in-app purchase failures. ServerResponder keeps postManyToServer, which takes an optional
 * access token and a list of messages. Single posts and Communicate both build delayed asyncs from
 * GraphRendering.AccessWorkflows objects that receive the responder, so nothing is sent until the
 * async is run. AppPurchaseException carries one detail string and compares by it.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;

using ServerComm.Helpers; 
using Plugin.InAppBilling;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace ServerComm {
    [Serializable]
    public class ServerResponder {
        /// <summary>
        /// Takes an optional access token override and a message list, and yields either the list
        /// of responses or an error string.
        /// </summary>
        internal FSharpFunc<FSharpOption<string>, FSharpFunc<FSharpList<Model.ApiMessage.Message>, FSharpAsync<FSharpResult<FSharpList<Model.ApiMessage.Response>, string>>>> postManyToServer;

        /// <summary>
        /// Passing null supplies None, so these posts use the default access token.
        /// </summary>
        public FSharpFunc<Model.ApiMessage.Message, FSharpAsync<Model.ApiMessage.Response>> PostToServer =>
            FuncConvert.FromFunc((Model.ApiMessage.Message m) => postToServer(null, m));

        public FSharpFunc<Model.ApiMessage.Message, FSharpAsync<Model.ApiMessage.Response>> PostToServerWithAccessTokenOverride(string accessToken) {
            // The override is wrapped once, and every message posted through the returned function
            // reuses the same token.
            var accessTokenOverride = FSharpOption<string>.Some(accessToken);
            return FuncConvert.FromFunc((Model.ApiMessage.Message m) => postToServer(accessTokenOverride, m));
        }

        /// <summary>
        /// Posts the messages of the communications as one batch. Responses are matched to
        /// communications by position, so the server must return them in the order sent; the
        /// actions run only when no response is an error.
        /// </summary>
        public FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, string>> Communicate(FSharpList<Communication> cl) =>
            DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.PostManyClosure(this, cl));

        /// <summary>A None override means the default access token is used.</summary>
        internal FSharpAsync<Model.ApiMessage.Response> postToServer(FSharpOption<string> accessTokenOverride, Model.ApiMessage.Message m) =>
            DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.PostSingleClosure { @this = this, accessTokenOverride = accessTokenOverride, Message = m });
    }

    [Serializable]
    public class AppPurchaseException : Exception {
        internal string detail;

        /// <summary>
        /// The detail is exposed as Data0 and is the only value used by Equals and GetHashCode; the
        /// parameterless constructor leaves it null.
        /// </summary>
        public AppPurchaseException(string data0) {
            detail = data0;
        }

        public AppPurchaseException() {
        }

        protected AppPurchaseException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        public string Data0 => detail;

        /// <summary>
        /// Equal details give equal hashes, matching Equals; a null detail adds 0 to the constant.
        /// </summary>
        public override int GetHashCode() =>
            -1640531527 + (detail != null ? detail.GetHashCode() : 0);

        /// <summary>
        /// Two instances are equal when their details match, including when both are null; the
        /// exception message and inner exception are ignored.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is AppPurchaseException other && string.Equals(Data0, other.Data0);
    }

}
