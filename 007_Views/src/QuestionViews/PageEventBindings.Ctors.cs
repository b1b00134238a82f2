// Constructors of the closure classes of PageEventBindings.cs: each stores the values its caller passes, in field order.
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using ViewModel.Typesetting;
namespace QuestionViews
{
  static partial class PageEventBindings {
    partial class HeightRequestSetter {
      /// <summary>
      /// dpi and safetyMargin are copied in as numbers, so they stay fixed for this closure even if
      /// the caller's values change later.
      /// </summary>
      internal HeightRequestSetter(Views.TexView.TexView @this, float dpi, double safetyMargin) {
        this.@this = @this;
        this.dpi = dpi;
        this.safetyMargin = safetyMargin;
      }
    }
    partial class ParagraphPaintHandler {
      /// <summary>
      /// Captures only the TeX view, which the paint closure reads each time it runs.
      /// </summary>
      internal ParagraphPaintHandler(Views.TexView.TexView @this) {
        this.@this = @this;
      }
    }
    partial class ShrinkToFitHandler {
      internal ShrinkToFitHandler(Views.TexView.TexView @this, float dpi) {
        this.@this = @this;
        this.dpi = dpi;
      }
    }
    partial class FootnotePopupTouchHandler {
      internal FootnotePopupTouchHandler(Views.TexView.TexView @this) {
        this.@this = @this;
      }
    }
    partial class ParagraphSubstitutionHandler {
      /// <summary>
      /// System.Drawing.Color is a struct, so color is a copy; the template reference is shared
      /// with the caller.
      /// </summary>
      internal ParagraphSubstitutionHandler(Views.TexView.UpdatingTexView @this, EduTypes.FormulaTerm Template, System.Drawing.Color color) {
        this.@this = @this;
        this.Template = Template;
        this.color = color;
      }
    }
  }
}
