using Microsoft.FSharp.Core;
using PeterO.Cbor;
using IntentAction = Model.AppIntentAction.AppIntentAction;

namespace Serialization
{
    /// <summary>
    /// An app intent (what a link or a notification asks the app to do) is [0, page record] for
    /// its only case, NavToPage.
    /// </summary>
    public static class AppIntentAction
    {
        public static CBORObject σAppIntentAction(IntentAction a) =>
            CBORObject.FromObject(new[] { CBORObject.FromObject(0), Model.σNavPageRecord(a.Item) });

        public static IntentAction δAppIntentAction(CBORObject a)
        {
            switch (a[0].AsInt32())
            {
                case 0: return IntentAction.NewNavToPage(Model.δNavPageRecord(a[1]));
                default: throw new MatchFailureException("SerializationAppIntentAction.fs", 0, 0);
            }
        }
    }
}
