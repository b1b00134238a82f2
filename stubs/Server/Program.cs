// The replacement backend: the command line that starts it.
using System;
using System.IO;
using System.Text;
using System.Threading;
using Model.UsersAndInstitutions;

namespace ReplacementBackend
{
    /// <summary>
    /// Server --port N [--content FILE] [--secret TEXT] [--latest-version X] [--institution NAME --admin EMAIL]...
    /// Listens on 127.0.0.1:N until Ctrl+C. --content is the content data file (default: the
    /// content file beside the server); --secret verifies the sign-in tokens (default:
    /// SIGNIN_SECRET or the shared key file); --latest-version is the version announced as the
    /// latest (default: the app's own); each --institution is added with the following --admin
    /// as its admin. The paid courses of the content are offered as in-app subscriptions.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = -1;
            byte[] secret = null;
            var state = new ServerState();
            Institution last = null;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                    switch (args[i])
                    {
                        case "--port": port = int.Parse(Next()); break;
                        case "--content": FileTools.contentRealmPath = Path.GetFullPath(Next()); break;
                        case "--secret": secret = Encoding.UTF8.GetBytes(Next()); break;
                        case "--latest-version": state.LatestVersion = Version.Parse(Next()); break;
                        case "--institution": last = state.AddInstitution(Next()); break;
                        case "--admin":
                            var email = Next();
                            if (last == null) throw new ArgumentException("--admin follows an --institution");
                            state.AddMember(last.Id, email, Role.Admin);
                            break;
                        default:
                            if (port < 0 && int.TryParse(args[i], out var p)) port = p;
                            else throw new ArgumentException("Unknown argument " + args[i]);
                            break;
                    }
                }
                if (port <= 0 || port > 65535) throw new ArgumentException("--port is required");
                state.OfferContentCourses();
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: Server --port N [--content FILE] [--secret TEXT] [--latest-version X] [--institution NAME --admin EMAIL]...");
                return 2;
            }
            using (var backend = Backend.Start(port, secret, state))
            {
                var done = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
                Console.WriteLine("Replacement backend listening on " + backend.BaseUrl + " (content: " + FileTools.contentRealmPath + ")");
                done.Wait();
            }
            return 0;
        }
    }
}
