using System;
using System.IO;
using System.Text;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Realms;
using GeneralRealmTypes;
using ReplacementBackend;
using SignIn;

namespace Tests.Server
{
    /// <summary>
    /// The replacement backend on a free loopback port, with the app's server address pointed at it.
    /// </summary>
    static class Servers
    {
        public static readonly byte[] Secret = Encoding.UTF8.GetBytes("server-tests-secret");

        public static Backend Start(ServerState state)
        {
            var backend = Backend.StartOnFreePort(Secret, state);
            ab.ad.ServerCommInstantiation.BaseUrl = backend.BaseUrl + "/api";
            return backend;
        }

        public static T Run<T>(FSharpAsync<T> a) => FSharpAsync.RunSynchronously(a, FSharpOption<int>.Some(30000), null);
    }

    /// <summary>
    /// One device of one account: the app's ServerComm over the sign-in stand-in, with a general
    /// realm of its own in a temporary folder (a new device starts with nothing synced). One device
    /// at a time; disposing logs out and puts the previous realm back.
    /// </summary>
    sealed class Device : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "server-tests-" + Guid.NewGuid().ToString("N"));
        readonly RealmConfiguration previous = GeneralConfig.Config;
        public readonly ServerComm.ServerComm Comm;

        public Device(string email, string first, string last, byte[] secret = null)
        {
            GeneralConfig.Config = new RealmConfiguration(Path.Combine(dir, "General.realm"))
            {
                SchemaVersion = previous.SchemaVersion,
                ObjectClasses = previous.ObjectClasses
            };
            Comm = new ServerComm.ServerComm(new Authentication.AuthenticationStore(new LocalAuthenticationService(email, first, last, secret ?? Servers.Secret)));
        }

        public void Dispose()
        {
            Servers.Run(Comm.Logout());
            GeneralConfig.Config = previous;
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
