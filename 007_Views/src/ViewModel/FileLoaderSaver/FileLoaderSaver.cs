/*
 * Exposes the saveFile and loadFileAsString delegates as F# async workflows for F# callers.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Threading.Tasks;

namespace ViewModel.FileLoaderSaver
{
    public partial class FileLoaderSaver
    {
        internal Func<FileSaveData, Task<bool>> saveFile;
        internal Func<Task<string[]>> loadFileAsString;

        /// <summary>
        /// Delay defers calling saveFile until the workflow is started, and each start calls it
        /// again; a null delegate throws only then.
        /// </summary>
        public FSharpAsync<bool> SaveFileAsync(FileSaveData fsd) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<bool>>.FromConverter(_ => FSharpAsync.AwaitTask(saveFile(fsd))));

        public FSharpAsync<string[]> LoadFileAsStringAsync() => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<string[]>>.FromConverter(_ => FSharpAsync.AwaitTask(loadFileAsString())));
    }

}
