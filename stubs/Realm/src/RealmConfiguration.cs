// Stand-in for Realm: where a store lives and which classes it holds.
using System;
using System.IO;

namespace Realms {
    public class RealmConfiguration {
        /// <summary>
        /// The file of the store. A relative path is taken inside the user's local application
        /// data folder, as a bare file name is in the app's default folder.
        /// </summary>
        public string DatabasePath { get; }
        public ulong SchemaVersion { get; set; }
        public Type[] ObjectClasses { get; set; }
        /// <summary>A read-only store loads its file and refuses every write transaction.</summary>
        public bool IsReadOnly { get; set; }

        public RealmConfiguration(string path) {
            DatabasePath = Path.IsPathRooted(path)
                ? Path.GetFullPath(path)
                : Path.GetFullPath(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                        Environment.SpecialFolderOption.Create), path));
        }
    }
}
