using System.IO;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using GeneralRealmTypes;

namespace Views
{
  internal static class PermanentStorageCommand
  {
    /// <summary>
    /// Prepares the app's permanent storage, the folder that its local database is kept in, so
    /// that the files the app keeps go there. Nothing is done until the returned async is run; a
    /// failure (no right to write there, a file in the folder's place) is the async's exception.
    /// </summary>
    internal static FSharpAsync<Unit> moveFiles() =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => {
        Directory.CreateDirectory(Path.GetDirectoryName(GeneralConfig.Config.DatabasePath));
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }));
  }
}
