using System;
using System.Collections.Immutable;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using PeterO.Cbor;
using Questions;
using static Model.ApiMessage;
using static Model.Subscriptions;

namespace ServerComm.Helpers
{
    public partial class Communication
    {
        /// <summary>A message to send and the reaction that receives the server's answer to it.</summary>
        public Communication(Message message, FSharpFunc<Response, Unit> action)
        {
            this.message = message;
            this.action = action;
        }
    }

    /// <summary>
    /// The communications whose reactions write the server's answers into ServerCommDataStore.
    /// </summary>
    internal static class ServerCommunications
    {
        private static FSharpFunc<Response, Unit> Reaction(string what, Action<Response> react) =>
            FuncConvert.FromAction<Response>(r =>
            {
                if (r.IsError)
                    Log.Error(what + ": " + ((Response.Error)r).Item);
                else
                    react(r);
            });

        private static void Unexpected(string what, Response r) =>
            Log.Error("Unexpected response to " + what + ": " + r.ToString());

        internal static readonly FSharpFunc<Response, Unit> m_reaction_getUserData = Reaction("GetUserData", r =>
        {
            if (r.IsUserData) ServerCommDataStore.currUser.Value = FSharpOption<User>.Some(((Response.UserData)r).Item);
            else Unexpected("GetUserData", r);
        });

        /// <summary>
        /// Stores the institutions and invitations. The current institution is kept (with its
        /// status as now given) while the user is still in it; otherwise the first institution
        /// becomes current, or none when there is none.
        /// </summary>
        internal static readonly FSharpFunc<Response, Unit> m_reaction_getMyInstitutions = Reaction("GetMyInstitutions", r =>
        {
            if (!r.IsInstitutions) { Unexpected("GetMyInstitutions", r); return; }
            var insts = (Response.Institutions)r;
            ServerCommDataStore.currInstitutions.Value = insts.institutions;
            ServerCommDataStore.currInvitations.Value = insts.invitations;
            var current = ServerCommDataStore.currInstStatus.Value;
            FSharpOption<InstitutionalStatus> stillIn = current == null ? null :
                ListModule.TryFind(FuncConvert.FromFunc<InstitutionalStatus, bool>(s => s.Institution.Id == current.Value.Institution.Id), insts.institutions);
            if (stillIn != null)
                ServerCommDataStore.currInstStatus.Value = stillIn;
            else
                ServerCommDataStore.currInstStatus.Value = ListModule.TryHead(insts.institutions);
        });

        internal static readonly FSharpFunc<Response, Unit> m_reaction_getOwnedAccess = Reaction("GetOwnedAccess", r =>
        {
            if (r.IsOwnedAccesses) ServerCommDataStore.dictionaryOwnedAccesses.Value = ListModule.OfArray(((Response.OwnedAccesses)r).Item);
            else Unexpected("GetOwnedAccess", r);
        });

        internal static readonly FSharpFunc<Response, Unit> m_reaction_getPurchasableSubscriptions = Reaction("GetPurchasableSubscriptions", r =>
        {
            if (r.IsPurchasableSubscriptions) ServerCommDataStore.purchasableSubscriptions.Value = ListModule.OfArray(((Response.PurchasableSubscriptions)r).Item);
            else Unexpected("GetPurchasableSubscriptions", r);
        });

        internal static Communication getUserDataComm => GraphRendering.ServerCommState.GetUserDataCommunication;
        internal static Communication getMyInstitutionsComm => GraphRendering.ServerCommState.GetInstitutionsCommunication;
        internal static Communication getOwnedAccessesComm => GraphRendering.ServerCommState.GetOwnedAccessCommunication;
        internal static Communication getPurchasableSubscriptionsComm => GraphRendering.ServerCommState.GetPurchasableSubscriptionsCommunication;

        /// <summary>The assignments given to this user at the institution.</summary>
        internal static Communication getAssignmentsComm(short institutionId) =>
            new Communication(Message.NewGetMyTestAssignmentsAtInstitution(institutionId), Reaction("GetMyTestAssignmentsAtInstitution", r =>
            {
                if (r.IsTestAssignments) ServerCommDataStore.currAssignments.Value = ((Response.TestAssignments)r).Item;
                else Unexpected("GetMyTestAssignmentsAtInstitution", r);
            }));

        /// <summary>Joins the institution (and class) the code is for; the institutions are fetched after it.</summary>
        internal static Communication useInstitutionJoinCode(string code) =>
            new Communication(Message.NewUseCodeToJoinInstitution(code), Reaction("UseCodeToJoinInstitution", r =>
            {
                if (!r.IsOk) Unexpected("UseCodeToJoinInstitution", r);
            }));
    }

    internal static partial class ServerCommDataStore
    {
        /// <summary>
        /// A mutable that starts from the stored value and saves every new value with save.
        /// </summary>
        internal static IMutatable<T> createMutableWithBinding<T>(T initial, FSharpFunc<T, Unit> save)
        {
            var m = new Gjallarhorn.Internal.Mutable<T>(initial);
            SignalModule.Subscription.create(save, m);
            return m;
        }

        /// <summary>Forgets everything the server told about the user who logged out.</summary>
        internal static void resetDataOnLogout()
        {
            currUser.Value = null;
            currInstStatus.Value = null;
            currInstitutions.Value = FSharpList<InstitutionalStatus>.Empty;
            currInvitations.Value = FSharpList<InstitutionalStatus>.Empty;
            institutionClasses.Value = FSharpResult<FSharpSet<Class>, string>.NewOk(SetModule.Empty<Class>());
            currUserClasses.Value = FSharpResult<FSharpSet<Class>, string>.NewOk(SetModule.Empty<Class>());
            currAssignments.Value = ImmutableArray<TestAssignment>.Empty;
            purchasableSubscriptions.Value = FSharpList<PurchasableSubscription>.Empty;
            dictionaryOwnedAccesses.Value = FSharpList<OwnedAccess>.Empty;
            loginOperation = null;
        }
    }

    /// <summary>Plain conversions of the stored server data.</summary>
    internal static class Conversions
    {
        /// <summary>The classes, or the empty set when they could not be had.</summary>
        internal static FSharpSet<Class> InstOrEmpty(FSharpResult<FSharpSet<Class>, string> classes) =>
        ServerCommData.ClassResultToSet.ClassResultToSetInstance.Invoke(classes);
    }

    /// <summary>What the user's accesses and the subscriptions on offer come to.</summary>
    internal static class UserCommData
    {
        /// <summary>Every course the owned accesses grant, each once.</summary>
        internal static EduTypes.CourseRecord[] Courses(FSharpList<OwnedAccess> oas) =>
            ServerCommData.OwnedAccessesToCourses.OwnedAccessesToCoursesInstance.Invoke(oas);

        /// <summary>Whether some course on offer is not yet accessible.</summary>
        internal static bool TimeHasExtension(FSharpList<PurchasableSubscription> psl, EduTypes.CourseRecord[] crl) =>
            ServerCommData.UnownedCoursesCheck.UnownedCoursesCheckInstance.Invoke(psl, crl);
    }

    /// <summary>
    /// Sends batches of messages to the server: one HTTP POST of the CBOR-encoded message list to
    /// {BaseUrl}/messages, with the access token as a bearer token; the answer is the CBOR list
    /// of responses, one a message, in order.
    /// </summary>
    internal static class NetworkPosterAndResponder
    {
        internal static FSharpFunc<FSharpOption<string>, FSharpFunc<FSharpList<Message>, FSharpAsync<FSharpResult<FSharpList<Response>, string>>>> postManyToServer(Authentication.AuthenticationStore authStore) =>
            FuncConvert.FromFunc<FSharpOption<string>, FSharpList<Message>, FSharpAsync<FSharpResult<FSharpList<Response>, string>>>(
                (accessTokenOverride, messages) => FSharpAsync.AwaitTask(postMany(authStore, accessTokenOverride, messages)));

        internal static async Task<FSharpResult<FSharpList<Response>, string>> postMany(Authentication.AuthenticationStore authStore, FSharpOption<string> accessTokenOverride, FSharpList<Message> messages)
        {
            try
            {
                FSharpOption<string> token = accessTokenOverride;
                if (token == null && authStore != null)
                    token = (await FSharpAsync.StartAsTask(authStore.tryRefreshReturningNewAccessToken(), null, null)).Item1;
                using (var content = ab.ad.ServerCommInstantiation.SerializeToContent.Invoke(Serialization.Server.σMessages(messages)))
                using (var request = new HttpRequestMessage(HttpMethod.Post, ab.ad.ServerCommInstantiation.BaseUrl + "/messages") { Content = content })
                {
                    if (token != null)
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.Value);
                    using (var response = await ab.ad.ServerCommInstantiation.Client.SendAsync(request))
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            var error = $"Http Error: {response.StatusCode}";
                            Log.Error(error);
                            return FSharpResult<FSharpList<Response>, string>.NewError(error);
                        }
                        var bytes = await response.Content.ReadAsByteArrayAsync();
                        return FSharpResult<FSharpList<Response>, string>.NewOk(Serialization.Server.δResponses(CBORObject.DecodeFromBytes(bytes)));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Exception(e, "postManyToServer failure");
                return FSharpResult<FSharpList<Response>, string>.NewError(e.Message);
            }
        }
    }
}

namespace EduProtoBuff
{
    /// <summary>The request body: the CBOR bytes of the request.</summary>
    public static class Request
    {
        /// <summary>Encodes the CBOR object into the body; the key is not used.</summary>
        public static HttpContent encodeAndMakeByteArrayContent(CBORObject cbor, string key) =>
            new ByteArrayContent(cbor.EncodeToBytes());
    }
}

namespace Persistence
{
    public static class Encryption
    {
        /// <summary>The key the request encoder is given; nothing sets one.</summary>
        public static string currentKey = null;
    }
}
