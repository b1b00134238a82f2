// Stand-in for the Xamarin.Forms platform: the file saver and file picker the app is given (FileLoaderSaver), over a folder.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ViewModel.FileLoaderSaver;

namespace FormsHost
{
    internal static class Files
    {
        /// The files of the folder that FILES_FOLDER names: a saved file is written there under its
        /// suggested name (a character no file name takes made _); the file picked is the one
        /// FILES_PICK names (in that folder), else the first there by name, else none (no lines).
        /// No folder set: none (the device offers no files).
        internal static FileLoaderSaver FromEnvironment()
        {
            var folder = Environment.GetEnvironmentVariable("FILES_FOLDER");
            if (string.IsNullOrWhiteSpace(folder)) return null;
            folder = Path.GetFullPath(folder.Trim());
            return new FileLoaderSaver(
                fsd => Task.Run(() =>
                {
                    Directory.CreateDirectory(folder);
                    var path = Path.Combine(folder, string.Join("_", fsd.SuggestedFileName.Split(Path.GetInvalidFileNameChars())));
                    File.WriteAllText(path, fsd.Content);
                    Console.WriteLine("File saved: " + path);
                    return true;
                }),
                () => Task.Run(() =>
                {
                    var pick = Environment.GetEnvironmentVariable("FILES_PICK");
                    var path = !string.IsNullOrWhiteSpace(pick) ? Path.Combine(folder, pick.Trim())
                        : Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
                    Console.WriteLine("File picked: " + (path ?? "none"));
                    return path != null && File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                }));
        }
    }
}
