using System;
using System.Threading.Tasks;

namespace ViewModel.FileLoaderSaver
{
    public partial class FileLoaderSaver
    {
        /// <summary>
        /// The platform supplies how a file is written (returning whether it was saved) and how a
        /// chosen file is read back as lines.
        /// </summary>
        public FileLoaderSaver(Func<FileSaveData, Task<bool>> saveFile, Func<Task<string[]>> loadFileAsString)
        {
            this.saveFile = saveFile;
            this.loadFileAsString = loadFileAsString;
        }
    }
}
