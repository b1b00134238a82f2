/*
 * Builds an async job that reads all unsynced activities and the stored activity row version,
 * sends them to the server in one sync-activities message, and passes the server's response to a
 * handler that yields a result of unit or an error string. The job holds the server connection in
 * a field, and the bind wrapper chains the post and the handler.
 */
using System;
using System.Diagnostics;
using Model;
using LocalDbTypesQueries;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using static Model.ApiMessage.Message;


 namespace GraphRendering {
static partial class AccessWorkflows {
  internal sealed partial class BindSyncActivitiesResponse : FSharpFunc<AsyncActivation<FSharpResult<Unit, string>>, AsyncReturn> {
    /// <summary>
    /// Stores the server call and the handler so Invoke can chain them.
    /// </summary>
    [DebuggerNonUserCode]internal BindSyncActivitiesResponse(FSharpAsync<ApiMessage.Response> computation, FSharpFunc<ApiMessage.Response, FSharpAsync<FSharpResult<Unit, string>>> binder) {
      this.computation = computation;
      this.binder = binder;
    }
    /// <summary>
    /// Runs the server call, then hands its response to the handler in the same activation context.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, string>> ctxt) => AsyncPrimitives.Bind(ctxt, computation, binder);
  }
  [Serializable]internal sealed class SyncActivitiesJob : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, string>>> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public ServerComm.ServerComm @this;
    public override FSharpAsync<FSharpResult<Unit, string>> Invoke(Unit unitVar) {
      // Row version is read after the activity list, so both go out in the same message.
      var activities = Activities.GetAllUnsyncedActivities();
      var activityRowVersion = LocalDb.Dictionary.getActivityRowVersion();
      SeqModule.Iterate(NoOpActivityHandler.Instance, activities);
      // Activity list and row version are packed into one message.
      var computation = @this.sr.PostToServer.Invoke(NewSyncActivities(activities, activityRowVersion));
      var binder = HandleActivitiesSyncResponse.Instance;
      // Returns the bound computation as an F# async.
      return AsyncPrimitives.MakeAsync(new BindSyncActivitiesResponse(computation, binder));

    }
  }
}
}
