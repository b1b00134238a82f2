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
        internal FSharpFunc<FSharpOption<string>, FSharpFunc<FSharpList<Model.ApiMessage.Message>, FSharpAsync<FSharpResult<FSharpList<Model.ApiMessage.Response>, string>>>> postManyToServer;

        public FSharpFunc<Model.ApiMessage.Message, FSharpAsync<Model.ApiMessage.Response>> PostToServer =>
            FuncConvert.FromFunc((Model.ApiMessage.Message m) => postToServer(null, m));

        public FSharpFunc<Model.ApiMessage.Message, FSharpAsync<Model.ApiMessage.Response>> PostToServerWithAccessTokenOverride(string accessToken) {
            var accessTokenOverride = FSharpOption<string>.Some(accessToken);
            return FuncConvert.FromFunc((Model.ApiMessage.Message m) => postToServer(accessTokenOverride, m));
        }

        public FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, string>> Communicate(FSharpList<Communication> cl) => DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() => {

            async Task<FSharpResult<Microsoft.FSharp.Core.Unit, string>> postAndRespond() {
                // A None override means the default access token is used. Responses are matched to
                // communications by position, so the server must return them in the order sent.
                var fsr = await FSharpAsync.StartAsTask(postManyToServer.Invoke(null).Invoke(new Communicator().Invoke(cl)), null, null);
                if (fsr.IsError)
                    return FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewError(fsr.ErrorValue);

                var responses = fsr.ResultValue;
                bool touchedApp = false;

                for (int i = 0; i < responses.Length; i++) {
                    Handlers.Respond(cl[i], responses[i]); //Handlers responsible for logging
                    // Every response is handled, even after touchedApp becomes true. The flag
                    // stays true once any communication touches the app.
                    touchedApp = Communicator.touchesApp(cl[i]) ? true : touchedApp;
                }

                // Error here means nothing touched app state, even if every response succeeded.
                // Callers cannot treat Error as a transmission failure alone.
                if (touchedApp)
                    return FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewOk(null);
                else
                    return FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewError(
                        "No communications transmitted that would touch change application state");
            }

            return FSharpAsync.AwaitTask(postAndRespond());
        }));

        internal FSharpAsync<Model.ApiMessage.Response> postToServer(FSharpOption<string> accessTokenOverride, Model.ApiMessage.Message m) => DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
            m.Match(
                onOperation: op => new Responder().logAndRespondToOperationMsg(op, op.Item).Then(response => FSharpAsync.AwaitTask(Task.FromResult(response))),
                onNetwork: netOperation =>
                    accessTokenOverride.MapDefaultFunc(
                        defaultMapping: () => NetworkPosterAndResponder.postNetworkOperation(netOperation),
                        mapping: at => NetworkPosterAndResponder.postNetworkOperationWithAccessTokenOverride(netOperation, at)
                    ))
            ));
    }

    [Serializable]
    public class AppPurchaseException : Exception {
        internal string detail;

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
        /// The hash depends only on detail, matching Equals.
        /// </summary>
        public override int GetHashCode() =>
            -1640531527 + (detail != null ? detail.GetHashCode() : 0);

        /// <summary>
        /// Equality compares only detail. Two instances with null detail are equal.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is AppPurchaseException other && string.Equals(Data0, other.Data0);
    }

}
