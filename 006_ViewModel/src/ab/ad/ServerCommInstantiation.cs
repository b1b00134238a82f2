using Microsoft.FSharp.Core;
using System.Net.Http;
using System.Net.Http.Headers;

using PeterO.Cbor;

namespace ab.ad
{
    /// <summary>
    /// The base address is a setting: the environment variable SERVER_BASE_URL read when the class
    /// is first used, or whatever the start sets BaseUrl to before the first request; without either
    /// it is taken from the database selected in Connections.
    /// </summary>
    public static class ServerCommInstantiation
    {
        /// <summary>URI of the server</summary>
        public static string BaseUrl = System.Environment.GetEnvironmentVariable("SERVER_BASE_URL") ??
            (Connections.currentDb == Connections.Databases.Dev
            ? "https://dataserver-dev.example/api" :
                Connections.currentDb == Connections.Databases.Prod1
                ? "https://dataserver-prod1.example/api" :
                Connections.currentDb == Connections.Databases.Prod2
                ? "https://dataserver-prod2.example/api"
                : throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\ServerCommInstantiation.fs", 15, 14));

        /// <summary>Media type of the binary payloads</summary>
        internal static readonly MediaTypeHeaderValue OctetStreamMediaType =
            new MediaTypeHeaderValue("application/octet-stream");
        /// <summary>Encodes the given CBOR object into byte array content for a request</summary>
        internal static readonly FSharpFunc<CBORObject, ByteArrayContent> SerializeToContent = FSharpFunc<CBORObject, ByteArrayContent>.FromConverter(cbort =>
        {
            // The CBOR object is encoded with the encryption key current at call time, not the key
            // present when this function was created.
            HttpContent httpContent = EduProtoBuff.Request.encodeAndMakeByteArrayContent(cbort, Persistence.Encryption.currentKey);
            httpContent.Headers.ContentType = OctetStreamMediaType;
            // The cast assumes the encoder returns a ByteArrayContent; any other HttpContent type
            // throws InvalidCastException here.
            return (ByteArrayContent)httpContent;
        });
        /// <summary>Global client; needed as larger amount of data can only be transmitted with fewer instances of the client</summary>
        internal static readonly HttpClient Client = new HttpClient();

        /// <summary>Sets the default headers of the shared client</summary>
        static ServerCommInstantiation()
        {
            // These headers go on every request sent through the shared client, so they are set
            // once here rather than per call.
            Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));
            Client.DefaultRequestHeaders.Add("version", AppVersions.currentVersion.ToString());
        }
    }
}
