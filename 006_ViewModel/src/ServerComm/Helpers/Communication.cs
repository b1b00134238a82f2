/*
 * Pairs an API message with an F# callback that takes a Response and returns unit.
 */
using System;
using static Model.ApiMessage;

namespace ServerComm.Helpers {
    [Serializable]
    public partial class Communication {
        internal Message message;
        internal Microsoft.FSharp.Core.FSharpFunc<Response, Microsoft.FSharp.Core.Unit> action;
    }
}
