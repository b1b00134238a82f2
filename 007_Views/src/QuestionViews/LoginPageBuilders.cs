/*
 * Builds parts of a login screen: a centered vertical stack whose padding and spacing scale with
 * the device, and three F# function objects tied to login cards and an error label. The click
 * handler locks a card's content grid and starts the view model's asynchronous login without
 * waiting for it. The error handler passes a result to a message label. The enabled-state handler
 * applies one flag to four cards. Each handler reads its targets from public fields, which must be
 * set before Invoke runs.
 */
using System;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ViewModel.Login;
using Views;
using Xamarin.Forms;

namespace QuestionViews {
  internal static partial class LoginPageBuilders {
    internal static StackLayout CreateCenteredStack(FSharpList<View> l) {
        StackLayout a = new StackLayout();
        a.Orientation = StackOrientation.Vertical;
        // Thickness here takes horizontal then vertical: no side padding, and 15 scaled units top
        // and bottom. With a scale factor of 2 that gives 30 above and below, and 60 between
        // children.
        a.Padding = new Thickness(0.0, 15.0 * DevicePlatform.scaleFactor);
        a.Spacing = 30.0 * DevicePlatform.scaleFactor;
        a.HorizontalOptions = LayoutOptions.Center;
        XamarinHelpers.AddChildren(a, l);
        return a;
    }

    [Serializable]
    internal sealed partial class LoginClickHandler : FSharpFunc<Unit, Unit> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Views.Login.LoginCard @this;

        public Model.UsersAndInstitutions.AuthenticationProvider authProvider;

        public LoginVM vm;

        public override Unit Invoke(Unit unitVar0) {
            // The grid is disabled before login starts, so further taps cannot start a second
            // login. This handler never re-enables it.
            @this.contentGrid.IsEnabled = false;
            // Start returns at once. The null option means no explicit cancellation token is used.
            // The flag tells Login whether the device runs iOS.
            FSharpAsync.Start(
                vm.Login(authProvider, DevicePlatform.deviceOS == PlatformType.OS.iOS),
                null);
            return null;
        }
    }

    [Serializable]
    internal sealed class ErrorDisplayHandler : FSharpFunc<FSharpResult<string, string>, Unit> {
        public XamarinHelpers.MsgLabel errorL;

        [System.Diagnostics.DebuggerNonUserCode]
        internal ErrorDisplayHandler(XamarinHelpers.MsgLabel errorL) {
            this.errorL = errorL;
        }

        public override Unit Invoke(FSharpResult<string, string> m) {
            // The Ok or Error result is passed through as is; Show decides how each case is
            // displayed.
            errorL.Show(m, FSharpOption<double>.Some(double.PositiveInfinity));
            return null;
        }
    }

    [Serializable]
    internal sealed class EnabledStateHandler : FSharpFunc<bool, Unit> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Views.Login.LoginCard FirstCard;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Views.Login.LoginCard SecondCard;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Views.Login.LoginCard ThirdCard;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Views.Login.LoginCard FourthCard;

        [System.Diagnostics.DebuggerNonUserCode]
        internal EnabledStateHandler(Views.Login.LoginCard FirstCard, Views.Login.LoginCard SecondCard, Views.Login.LoginCard ThirdCard, Views.Login.LoginCard FourthCard) {
            this.FirstCard = FirstCard;
            this.SecondCard = SecondCard;
            this.ThirdCard = ThirdCard;
            this.FourthCard = FourthCard;
        }

        public override Unit Invoke(bool isEnabled) {
            // The cards are updated in order from first to fourth. If a card is null, the
            // exception comes at its turn, and the cards before it have already changed.
            foreach (var card in new[] { FirstCard, SecondCard, ThirdCard, FourthCard }) {
                card.SetEnabled(isEnabled);
            }
            return null;
        }
    }

  }
}
