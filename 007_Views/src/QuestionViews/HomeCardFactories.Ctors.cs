// Constructors of the closure classes of HomeCardFactories.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using CourseSelectionVM = ViewModel.HomeVM.CourseSelectionVM;
using View = Xamarin.Forms.View;
namespace QuestionViews
{
  static partial class HomeCardFactories {
    partial class RecentItemsSequence {
      /// <summary>
      /// The open enumerator and the state code are passed in from outside, so the caller decides
      /// where this sequence starts.
      /// </summary>
      internal RecentItemsSequence(Views.Home.RecentItemsV Owner, IEnumerator<View> Enumerator, int StateCode, View current) {
        this.Owner = Owner;
        this.Enumerator = Enumerator;
        this.StateCode = StateCode;
        this.current = current;
      }
    }
    partial class SearchResultCardFactory {
      /// <summary>
      /// Keeps only the owning recent-items view, which is the sole value it needs when it is
      /// invoked.
      /// </summary>
      internal SearchResultCardFactory(Views.Home.RecentItemsV Owner) {
        this.Owner = Owner;
      }
    }
    partial class IntroViewsSequence {
      /// <summary>
      /// Unlike RecentItemsSequence, this one takes no enumerator, only the owner, a state code and
      /// a current view.
      /// </summary>
      internal IntroViewsSequence(Views.Home.RecentItemsV Owner, int StateCode, View current) {
        this.Owner = Owner;
        this.StateCode = StateCode;
        this.current = current;
      }
    }
  }
}
