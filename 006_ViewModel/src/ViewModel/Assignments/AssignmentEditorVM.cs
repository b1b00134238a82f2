/*
 * Wraps an assignment id and a server connection so that saving settings or deleting the
 * assignment can run as F# async workflows. Each method hands this instance to a helper object,
 * and the result comes back as an Ok or Error string.
 */
using System;
using GraphRendering;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Questions;

namespace ViewModel.Assignments
{
    [Serializable]
    public class AssignmentEditorVM
    {
        /// <summary>
        /// Internal so the helper objects, which receive this instance, can read the id and the
        /// connection.
        /// </summary>
        internal int taId;
        internal ServerComm.ServerComm serverComm;

        public AssignmentEditorVM(int taId, ServerComm.ServerComm serverComm)
        {
            this.taId = taId;
            this.serverComm = serverComm;
        }

        public FSharpAsync<FSharpResult<string, string>> Save(AssignmentSettings settings)
        {
            // Delay defers building the helper until the async is started, so calling Save alone
            // does nothing. Each start builds a fresh helper with the same settings.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<FSharpResult<string, string>>>(
                    _ => new GraphRendering.AssignmentHelpers.UpdateAssignedQuestionSetAsync { @this = this, settings = settings }.Invoke(null)));
        }

        public FSharpAsync<FSharpResult<string, string>> Delete()
        {
            // Deferred the same way as Save.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<FSharpResult<string, string>>>(
                    _ => new GraphRendering.AssignmentHelpers.DeleteTestAssignmentAsync(this).Invoke(null)));
        }
    }
}
