// Constructors of the closure classes of UpdatesScreens.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using static Views.BasicViewsAndStyling.Labels;
using Views.TitleAndVersion;
using static Views.XamarinHelpers;
namespace QuestionViews {
  static partial class UpdatesScreens {
    partial class VersionHeaderSequence {
      internal VersionHeaderSequence(WelviLinTheLearningPlatformV view, bool showVersion, View title, StandardSized subheader, int state, View current) {
        this.view = view;
        this.showVersion = showVersion;
        this.title = title;
        this.subheader = subheader;
        this.state = state;
        this.current = current;
      }
    }
  }
}
