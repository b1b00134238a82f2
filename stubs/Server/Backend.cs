// The replacement backend: the HTTP side (HttpListener on 127.0.0.1): {base}/nonauth and the authenticated batch at {base}/messages.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using PeterO.Cbor;
using SignIn;
using static Model.ApiMessage;

namespace ReplacementBackend
{
    /// <summary>
    /// A running replacement backend. POST {BaseUrl}/nonauth takes a CBOR NonAuthenticatedMessage;
    /// POST {BaseUrl}/messages takes a CBOR list of Messages with "Authorization: Bearer token"
    /// and answers the CBOR list of Responses, one a message, in order. A missing, badly signed or
    /// expired token gets 401. Any path prefix before the last segment is accepted.
    /// </summary>
    public sealed class Backend : IDisposable
    {
        readonly HttpListener listener;
        readonly byte[] secret;
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        readonly Task loop;

        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port;
        ServerState State { get; }

        Backend(int port, byte[] secret, ServerState state)
        {
            Port = port;
            this.secret = secret;
            State = state;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            loop = Task.Run(Loop);
        }

        /// <summary>Starts on 127.0.0.1:port; the secret verifies tokens (LocalTokens.DefaultSecret() when null).</summary>
        public static Backend Start(int port, byte[] secret = null, ServerState state = null) =>
            new Backend(port, secret ?? LocalTokens.DefaultSecret(), state ?? new ServerState());

        /// <summary>Starts on a loopback port that is free now.</summary>
        public static Backend StartOnFreePort(byte[] secret = null, ServerState state = null)
        {
            for (int tries = 0; ; tries++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                try { return Start(port, secret, state); }
                catch (HttpListenerException) when (tries < 5) { }
            }
        }

        async Task Loop()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) when (stop.IsCancellationRequested) { return; }
                catch (HttpListenerException) { continue; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var response = ctx.Response;
            try
            {
                var path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                var endpoint = path.Substring(path.LastIndexOf('/') + 1);
                if (ctx.Request.HttpMethod != "POST" || (endpoint != "messages" && endpoint != "nonauth"))
                {
                    response.StatusCode = 404;
                    return;
                }
                CBORObject body;
                try
                {
                    using (var ms = new MemoryStream())
                    {
                        ctx.Request.InputStream.CopyTo(ms);
                        body = CBORObject.DecodeFromBytes(ms.ToArray());
                    }
                }
                catch (CBORException)
                {
                    response.StatusCode = 400;
                    return;
                }
                CBORObject answer;
                if (endpoint == "nonauth")
                {
                    NonAuthenticatedMessage m;
                    try { m = Serialization.Server.δNonAuthenticatedMessage(body); }
                    catch (Exception) { response.StatusCode = 400; return; }
                    answer = Serialization.Server.σNonAuthenticatedResponse(State.Answer(m));
                }
                else
                {
                    var auth = ctx.Request.Headers["Authorization"];
                    var claims = auth != null && auth.StartsWith("Bearer ", StringComparison.Ordinal)
                        ? LocalTokens.Verify(secret, auth.Substring(7).Trim(), DateTimeOffset.UtcNow)
                        : null;
                    if (claims == null)
                    {
                        response.StatusCode = 401;
                        return;
                    }
                    FSharpList<Message> messages;
                    try { messages = Serialization.Server.δMessages(body); }
                    catch (Exception) { response.StatusCode = 400; return; }
                    answer = Serialization.Server.σResponses(State.AnswerBatch(claims.Subject, claims.Email, claims.GivenName, claims.FamilyName, messages));
                }
                var bytes = answer.EncodeToBytes();
                response.StatusCode = 200;
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Request failed: " + e);
                try { response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        public void Dispose()
        {
            stop.Cancel();
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
            try { loop.Wait(TimeSpan.FromSeconds(5)); } catch (Exception) { }
        }
    }
}
