/*
 * Holds the ServerComm client state in shared static cells and exposes it through
 * ServerCommDataStore properties, which only read the fields of ServerCommState. The static
 * constructor of ServerCommState builds the cells. Most start from a value loaded from Dictionary
 * and get an action that saves back to Dictionary, while invitations and purchasable subscriptions
 * start empty. Owned accesses are also exposed as a derived signal that adds the default access
 * when the demo bundle is missing. Changes to the current user update the App Center user ID, and
 * each server request message is paired with its response handler as a Communication.
 */
using System.Collections.Immutable;
using Gjallarhorn;
using LocalDb;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Model.ApiMessage;
using static Model.Subscriptions;
using Model.UsersAndInstitutions;
using Questions;
using GraphRendering;
using ServerComm.Helpers;

namespace ServerComm.Helpers
{
    /// This module encapsulates the shared data store for ServerComm state.
    internal static partial class ServerCommDataStore
    {
        /// <summary>
        /// This is the only settable property here and holds an optional pending login operation;
        /// null is the F# None value, and it is the starting state set by the ServerCommState
        /// constructor.
        /// </summary>
        internal static FSharpOption<FSharpAsync<Unit>> loginOperation
        {
            get { return ServerCommState.LoginOperationCell; }
            set { ServerCommState.LoginOperationCell = value; }
        }

        /// Stores the current user
        internal static IMutatable<FSharpOption<User>> currUser
        {
            get { return ServerCommState.CurrUserMutable; }
        }

        /// Stores the user's current status in their current institution, if any
        internal static IMutatable<FSharpOption<InstitutionalStatus>> currInstStatus
        {
            get { return ServerCommState.CurrInstStatusMutable; }
        }

        /// Stores the institutions across which the user has a status
        internal static IMutatable<FSharpList<InstitutionalStatus>> currInstitutions
        {
            get { return ServerCommState.CurrInstitutionsMutable; }
        }

        /// Stores the classes offered by the user's current institution, if any
        internal static IMutatable<FSharpResult<FSharpSet<Class>, string>> institutionClasses
        {
            get { return ServerCommState.InstitutionClassesMutable; }
        }

        /// Stores the classes the user participates in
        internal static IMutatable<FSharpResult<FSharpSet<Class>, string>> currUserClasses
        {
            get { return ServerCommState.CurrUserClassesMutable; }
        }

        /// Stores the assignments assigned directly to this user
        internal static IMutatable<ImmutableArray<TestAssignment>> currAssignments
        {
            get { return ServerCommState.CurrAssignmentsMutable; }
        }

        /// Stores the invitations the user has to other institutions and classes
        internal static IMutatable<FSharpList<InstitutionalStatus>> currInvitations
        {
            get { return ServerCommState.CurrInvitationsMutable; }
        }

        /// Stores the list of available subscriptions
        internal static IMutatable<FSharpList<PurchasableSubscription>> purchasableSubscriptions
        {
            get { return ServerCommState.PurchasableSubscriptionsMutable; }
        }

        /// <summary>
        /// Returns the shared empty list, and it is used only as the starting value of
        /// purchasableSubscriptions.
        /// </summary>
        internal static FSharpList<PurchasableSubscription> CurrPurchasableSubscriptions
        {
            get { return ServerCommState.EmptyPurchasableSubscriptions; }
        }

        /// Stores the logged-in user's current access bundles, bound to the local cache
        internal static IMutatable<FSharpList<OwnedAccess>> dictionaryOwnedAccesses
        {
            get { return ServerCommState.OwnedAccessesMutable; }
        }

        /// Stores the user's current access bundles -- including the implicitly-allocated
        /// demo bundle
        internal static ISignal<FSharpList<OwnedAccess>> ownedAccesses
        {
            // The signal is derived from dictionaryOwnedAccesses through OwnedAccessFilter and
            // cannot be set; change the stored list to change what it yields.
            get { return ServerCommState.OwnedAccessesSignal; }
        }

        /// <summary>
        /// Passes the list through unchanged when any entry's bundle GUID equals
        /// Dictionary.demoGuid, and otherwise prepends OwnedAccess.DefaultAccess; for example, an
        /// empty list becomes a one-element list holding DefaultAccess.
        /// </summary>
        internal static FSharpFunc<FSharpList<OwnedAccess>, FSharpList<OwnedAccess>> OwnedAccessFilter
        {
            get { return ServerCommState.OwnedAccessDefaultFilter; }
        }

        /// <summary>
        /// Returns the same cell as dictionaryOwnedAccesses, because the constructor copies that
        /// reference into DictionaryOwnedAccessesMutable; it is the source that ownedAccesses maps
        /// over.
        /// </summary>
        internal static IMutatable<FSharpList<OwnedAccess>> OwnedAccessesSource
        {
            get { return ServerCommState.DictionaryOwnedAccessesMutable; }
        }

        /// <summary>
        /// Reports only initials: the first character of each name, or '-' for an empty name, so
        /// FirstName "Ann" and LastName "" give "A-"; a null option, which is F# None, gives
        /// "None".
        /// </summary>
        internal static void SetAppCenterUserId(FSharpOption<User> uo)
        {
            string userName;
            if (uo == null)
            {
                userName = "None";
            }
            else
            {
                var userOpt = uo.Value;
                string fs(char fallback, string s) => s.Length == 0 ? fallback.ToString() : s[0].ToString();
                userName = fs('-', userOpt.FirstName) + fs('-', userOpt.LastName);
            }
            Microsoft.AppCenter.AppCenter.SetUserId(userName);
        }

        // Stores the current user
        internal static IMutatable<FSharpOption<User>> UserDataMutable
        {
            // Reads CurrUserCopy, which the constructor sets to currUser, so this is the same
            // mutable and not a separate copy.
            get { return ServerCommState.CurrUserCopy; }
        }

        /// <summary>
        /// Exposes the same user cell as a read-only signal, and the constructor subscribes
        /// SetAppCenterUserId to it.
        /// </summary>
        internal static ISignal<FSharpOption<User>> UserDataStream
        {
            get { return ServerCommState.UserDataSignalView; }
        }
    }
}

namespace GraphRendering
{
    /// <summary>
    /// These are the backing fields for the ServerCommDataStore properties; all except
    /// LoginOperationCell are readonly and assigned once in the static constructor.
    /// </summary>
    internal static class ServerCommState
    {
        internal static FSharpOption<FSharpAsync<Unit>> LoginOperationCell;
        internal static readonly IMutatable<FSharpOption<User>> CurrUserMutable;
        internal static readonly IMutatable<FSharpOption<InstitutionalStatus>> CurrInstStatusMutable;
        internal static readonly IMutatable<FSharpList<InstitutionalStatus>> CurrInstitutionsMutable;
        internal static readonly IMutatable<FSharpResult<FSharpSet<Class>, string>> InstitutionClassesMutable;
        internal static readonly IMutatable<FSharpResult<FSharpSet<Class>, string>> CurrUserClassesMutable;
        internal static readonly IMutatable<ImmutableArray<TestAssignment>> CurrAssignmentsMutable;
        internal static readonly IMutatable<FSharpList<InstitutionalStatus>> CurrInvitationsMutable;
        internal static readonly IMutatable<FSharpList<PurchasableSubscription>> PurchasableSubscriptionsMutable;
        internal static readonly FSharpList<PurchasableSubscription> EmptyPurchasableSubscriptions;
        internal static readonly IMutatable<FSharpList<OwnedAccess>> OwnedAccessesMutable;
        internal static readonly ISignal<FSharpList<OwnedAccess>> OwnedAccessesSignal;
        internal static readonly FSharpFunc<FSharpList<OwnedAccess>, FSharpList<OwnedAccess>> OwnedAccessDefaultFilter;
        internal static readonly IMutatable<FSharpList<OwnedAccess>> DictionaryOwnedAccessesMutable;
        internal static readonly IMutatable<FSharpOption<User>> CurrUserCopy;
        internal static readonly ISignal<FSharpOption<User>> UserDataSignalView;
        internal static readonly Communication GetUserDataCommunication;
        internal static readonly FSharpFunc<Response, Unit> UserDataResponseHandler;
        internal static readonly Communication GetInstitutionsCommunication;
        internal static readonly FSharpFunc<Response, Unit> InstitutionsResponseHandler;
        internal static readonly Communication GetOwnedAccessCommunication;
        internal static readonly FSharpFunc<Response, Unit> OwnedAccessResponseHandler;
        internal static readonly Communication GetPurchasableSubscriptionsCommunication;
        internal static readonly FSharpFunc<Response, Unit> PurchasableResponseHandler;

        /// <summary>
        /// Assignment order matters here: several fields are read back through ServerCommDataStore
        /// properties while this constructor is still running, and such a read sees only fields
        /// already assigned, so reading a field before its assignment yields null.
        /// </summary>
        static ServerCommState()
        {
            LoginOperationCell = null;

            // Each cell built this way starts from the value loaded from Dictionary and is given
            // an action that saves a new value back to Dictionary.
            CurrUserMutable = ServerCommDataStore.createMutableWithBinding<FSharpOption<User>>(
                Dictionary.getUserData(),
                FuncConvert.FromAction<FSharpOption<User>>(userOpt => Dictionary.saveUserData(userOpt)));

            CurrInstStatusMutable = ServerCommDataStore.createMutableWithBinding<FSharpOption<InstitutionalStatus>>(
                Dictionary.getCurrentInstitutionalStatus(),
                FuncConvert.FromAction<FSharpOption<InstitutionalStatus>>(iso => Dictionary.saveCurrentInstitutionalStatus(iso)));

            CurrInstitutionsMutable = ServerCommDataStore.createMutableWithBinding<FSharpList<InstitutionalStatus>>(
                Dictionary.getCurrentInstitutions(),
                FuncConvert.FromAction<FSharpList<InstitutionalStatus>>(isl => Dictionary.saveCurrentInstitutions(isl)));

            // Class sets are held as an F# Result in memory but are passed through
            // FSUtils.Extensions.ofChoice before being handed to Dictionary for saving.
            InstitutionClassesMutable = ServerCommDataStore.createMutableWithBinding<FSharpResult<FSharpSet<Class>, string>>(
                Dictionary.getInstitutionClasses(),
                FuncConvert.FromAction<FSharpResult<FSharpSet<Class>, string>>(x => Dictionary.saveInstitutionClasses(FSUtils.Extensions.ofChoice<FSharpSet<Class>, string>(x))));

            CurrUserClassesMutable = ServerCommDataStore.createMutableWithBinding<FSharpResult<FSharpSet<Class>, string>>(
                Dictionary.getUserClasses(),
                FuncConvert.FromAction<FSharpResult<FSharpSet<Class>, string>>(x => Dictionary.saveUserClasses(FSUtils.Extensions.ofChoice<FSharpSet<Class>, string>(x))));

            CurrAssignmentsMutable = ServerCommDataStore.createMutableWithBinding<ImmutableArray<TestAssignment>>(
                Dictionary.getTestAssignmentsAssignedToMe(),
                FuncConvert.FromAction<ImmutableArray<TestAssignment>>(l => Dictionary.saveTestAssignmentsAssignedToMe(l)));

            // Invitations and purchasable subscriptions have no Dictionary binding and start empty
            // each time this state is initialized.
            var noInvitations = FSharpList<InstitutionalStatus>.Empty;
            CurrInvitationsMutable = new Gjallarhorn.Internal.Mutable<FSharpList<InstitutionalStatus>>(noInvitations);

            // This must come before the next line, which reads it back through
            // CurrPurchasableSubscriptions; otherwise the mutable would start from null.
            EmptyPurchasableSubscriptions = FSharpList<PurchasableSubscription>.Empty;
            PurchasableSubscriptionsMutable = new Gjallarhorn.Internal.Mutable<FSharpList<PurchasableSubscription>>(ServerCommDataStore.CurrPurchasableSubscriptions);

            OwnedAccessesMutable = ServerCommDataStore.createMutableWithBinding<FSharpList<OwnedAccess>>(
                Dictionary.getOwnedAccesses(),
                FuncConvert.FromAction<FSharpList<OwnedAccess>>(l => Dictionary.saveOwnedAccesses(l)));

            // If it doesn't contain the demo bundle, put it in there
            OwnedAccessDefaultFilter = FuncConvert.FromFunc<FSharpList<OwnedAccess>, FSharpList<OwnedAccess>>(l =>
                ListModule.Exists(FuncConvert.FromFunc<OwnedAccess, bool>(oa => oa.AppAccessGrant.AppAccessBundle.Guid.Equals(Dictionary.demoGuid)), l)
                    ? l
                    : FSharpList<OwnedAccess>.Cons(OwnedAccess.DefaultAccess, l));

            // This field reads OwnedAccessesMutable through dictionaryOwnedAccesses, and the
            // signal below reads this field and OwnedAccessDefaultFilter through their properties,
            // so all three must already be set in this order.
            DictionaryOwnedAccessesMutable = ServerCommDataStore.dictionaryOwnedAccesses;
            // The filter only shapes what the signal yields, and the list stored through
            // Dictionary is left as it is.
            OwnedAccessesSignal = SignalModule.map<FSharpList<OwnedAccess>, FSharpList<OwnedAccess>>(ServerCommDataStore.OwnedAccessFilter, ServerCommDataStore.OwnedAccessesSource);

            // Both lines alias the current-user mutable: CurrUserCopy reads CurrUserMutable
            // through currUser, and UserDataSignalView reads CurrUserCopy through UserDataMutable,
            // so each must follow the field it reads.
            CurrUserCopy = ServerCommDataStore.currUser;
            UserDataSignalView = ServerCommDataStore.UserDataMutable;

            // Whenever user changes, change analytics client user ID too
            CommonExtensions.AddToObservable<FSharpOption<User>>(ServerCommDataStore.UserDataStream, FuncConvert.FromAction<FSharpOption<User>>(ServerCommDataStore.SetAppCenterUserId));

            // Sets the ID from the user loaded at startup without waiting for a change.
            ServerCommDataStore.SetAppCenterUserId(ServerCommDataStore.UserDataStream.Value);

            // Each handler is assigned before the Communication that takes it, since reading the
            // field any earlier would pass null; the four pairs cover user data, institutions,
            // owned access and purchasable subscriptions.
            UserDataResponseHandler = ServerCommunications.m_reaction_getUserData;
            GetUserDataCommunication = new Communication(Message.GetUserData, UserDataResponseHandler);

            InstitutionsResponseHandler = ServerCommunications.m_reaction_getMyInstitutions;
            GetInstitutionsCommunication = new Communication(Message.GetMyInstitutions, InstitutionsResponseHandler);

            OwnedAccessResponseHandler = ServerCommunications.m_reaction_getOwnedAccess;
            GetOwnedAccessCommunication = new Communication(Message.GetOwnedAccess, OwnedAccessResponseHandler);

            PurchasableResponseHandler = ServerCommunications.m_reaction_getPurchasableSubscriptions;
            GetPurchasableSubscriptionsCommunication = new Communication(Message.GetPurchasableSubscriptions, PurchasableResponseHandler);
        }
    }
}
