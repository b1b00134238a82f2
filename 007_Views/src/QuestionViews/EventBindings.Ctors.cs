// Constructors of the closure classes of EventBindings.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections;
using System.Collections.Generic;
using Gjallarhorn;
using Views;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace QuestionViews {
  using SysColor = System.Drawing.Color;
  static partial class EventBindings {
    partial class TintPaintFactory {
      internal TintPaintFactory(SkiaCanvasHolder holder) {
        this.holder = holder;
      }
    }
    partial class SizeChangedRedrawer {
      internal SizeChangedRedrawer(SkiaCanvasHolder holder, float referenceWidth, float referenceHeight) {
        this.holder = holder;
        this.referenceWidth = referenceWidth;
        this.referenceHeight = referenceHeight;
      }
    }
  }
}
