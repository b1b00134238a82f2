// Constructors of the closure classes of OnboardingHelpers.cs: each stores the values its caller passes, in field order.
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
namespace QuestionViews
{
  static partial class OnboardingHelpers {
    partial class PageViewFactory {
      internal PageViewFactory(Views.Onboarding.OnboardingV onboarding) {
        this.onboarding = onboarding;
      }
    }
  }
}
