using System;
using System.IO;
using Realms;
using Xunit;
using GeneralRealmTypes;

namespace Tests.LocalDb
{
    /// <summary>
    /// The tests that use the general realm (dictionary, attempts) run one at a time, with the realm in
    /// a temporary folder instead of the user's data folder. The content realm is the shipped file.
    /// </summary>
    [CollectionDefinition("General realm")]
    public class GeneralRealmCollection : ICollectionFixture<GeneralRealm> { }

    public sealed class GeneralRealm : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "localdb-tests-" + Guid.NewGuid().ToString("N"));

        public GeneralRealm() =>
            GeneralConfig.Config = new RealmConfiguration(Path.Combine(dir, "General.realm"))
            {
                SchemaVersion = GeneralConfig.Config.SchemaVersion,
                ObjectClasses = GeneralConfig.Config.ObjectClasses
            };

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
