/*
 * Holds login state for the login view. Login returns a delayed workflow from a LoginClosures
 * computation that gets this instance, the provider and the detailed-errors flag, and nothing runs
 * until the caller starts it.
 */
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using GraphRendering;

namespace ViewModel.Login
{
    public partial class LoginVM
    {
        internal ServerComm.ServerComm ServerConnection;

        internal IMutatable<FSharpResult<string,string>> uiLoginMessage;
        internal IMutatable<bool> uiEnabled;
        internal IMutatable<FSharpResult<string,string>> LoginResultMessage;
        internal IMutatable<bool> EnabledState;

        internal ISignal<FSharpOption<string>> PrimaryErrorSignal;
        internal ISignal<FSharpOption<string>> SecondaryErrorSignal;

        public FSharpAsync<Unit> Login(Model.UsersAndInstitutions.AuthenticationProvider authProvider, bool showDetailedErrors) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LoginClosures.LoginStartComputation(this, authProvider, showDetailedErrors));

        /// <summary>
        /// The public properties expose LoginResultMessage and EnabledState, not the uiLoginMessage
        /// and uiEnabled fields.
        /// </summary>
        public IMutatable<FSharpResult<string, string>> UiLoginMessage => LoginResultMessage;
        public IMutatable<bool> UiEnabled => EnabledState;
    }
}
