/*
 * Wraps Xamarin.Forms and SkiaSharp events as F# functions that drive a TexView's canvas and view
 * model: repainting, setting the canvas height from a measured width, shrinking content to the
 * current width, opening footnote popups on touch, and re-typesetting a paragraph when
 * substitutions arrive. Each class holds the view and any scaling values in public fields, which
 * must be set before Invoke runs. Invoke returns null, which stands for the F# unit value.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Xamarin.Forms;

using SkiaSharp;
using SkiaSharp.Views.Forms;
using ViewModel.Typesetting;

namespace QuestionViews
{
    internal static partial class PageEventBindings
    {
        /// <summary>
        /// Lets F# code request a repaint; InvalidateSurface makes the canvas raise PaintSurface
        /// again.
        /// </summary>
        internal sealed class InvalidateCanvasAction : FSharpFunc<Unit, Unit>
        {
            public SKCanvasView objectArg;

            internal InvalidateCanvasAction(SKCanvasView objectArg)
            {
                this.objectArg = objectArg;
            }

            public override Unit Invoke(Unit unitVar)
            {
                objectArg.InvalidateSurface();
                return null;
            }
        }

        internal sealed partial class HeightRequestSetter : FSharpFunc<float, Unit>
        {
            public Views.TexView.TexView @this;
            public float dpi;
            public double safetyMargin;

            public override Unit Invoke(float w)
            {
                // Divides the pixel measure by dpi to get device-independent units, then adds
                // safetyMargin; with w=300, dpi=2 and safetyMargin=4 the HeightRequest becomes
                // 154.
                @this.skv.HeightRequest = FSUtils.Measure.float32ToFloat(w / dpi) + safetyMargin;
                return null;
            }
        }

        internal sealed partial class ParagraphPaintHandler : FSharpFunc<SKPaintSurfaceEventArgs, Unit>
        {
            public Views.TexView.TexView @this;

            public override Unit Invoke(SKPaintSurfaceEventArgs ea)
            {
                var canvas = ea.Surface.Canvas;
                // Clearing before vm.Render keeps the previous frame from showing through.
                canvas.Clear(SKColors.Transparent);
                // The surface width in pixels is the width the view model lays out against.
                @this.vm.Render(canvas, 1.0f * ea.Info.Width);
                return null;
            }
        }

        internal sealed partial class ShrinkToFitHandler : FSharpFunc<EventArgs, Unit>
        {
            public Views.TexView.TexView @this;
            public float dpi;

            public override Unit Invoke(EventArgs _arg1)
            {
                // The reverse of HeightRequestSetter: the view width in units times dpi gives
                // pixels.
                @this.vm.ShrinkToFit(FSUtils.Measure.toFloat32(@this.skv.Width) * dpi);
                return null;
            }
        }

        internal sealed partial class FootnotePopupTouchHandler : FSharpFunc<SKTouchEventArgs, Unit>
        {
            public Views.TexView.TexView @this;

            public override Unit Invoke(SKTouchEventArgs e)
            {
                // Only the initial press is handled; move and release events return without a
                // popup.
                if (e.ActionType == SKTouchAction.Pressed)
                {
                    // Hit-tests the touch point in the view model; None means the point is not on
                    // a footnote.
                    FSharpValueOption<string> footnote = @this.vm.FindFootnote(e.Location.X, e.Location.Y);
                    if (footnote.IsNone)
                    {
                        return null;
                    }

                    // The footnote text is typeset as TeX into a new TexView with default style
                    // and color.
                    var texView = new Views.TexView.TexView(
                        Paragraph.FromTex(footnote.Item, FSharpOption<ViewModel.Typesetting.Style>.None, FSharpOption<System.Drawing.Color>.None),
                        false,
                        FSharpOption<float>.None,
                        FSharpOption<bool>.None);

                    var popup = new Views.BasicViewsAndStyling.PaddedPopupPage(null);
                    ScrollView contents = Views.BasicViewsAndStyling.PaddedPopupPage.FullSizePopupWithContents(
                        FSharpList<View>.Cons(texView.skv, FSharpList<View>.Empty), true);
                    contents.HorizontalOptions = LayoutOptions.FillAndExpand;
                    popup.Content = contents;

                    // The TexView goes to PopUp.show as an IDisposable together with the popup.
                    Views.XamarinHelpers.PopUp.show(FSharpOption<IDisposable>.Some(texView), popup);
                }
                return null;
            }
        }

        internal sealed partial class ParagraphSubstitutionHandler : FSharpFunc<Mathematics.SymbolicAlgebra.Substitution.Substitutions, Unit>
        {
            public Views.TexView.UpdatingTexView @this;
            public EduTypes.FormulaTerm Template;
            public System.Drawing.Color color;

            public override Unit Invoke(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
            {
                // Each substitution set rebuilds the paragraph from the template in the fixed
                // color, and the new paragraph replaces the old one.
                @this.tv.Para = Paragraph.FromHyperTex(
                    Template.ReplaceAndGetHyperTeXDefault(subs),
                    FSharpOption<ViewModel.Typesetting.Style>.None,
                    FSharpOption<System.Drawing.Color>.Some(color));
                return null;
            }
        }
    }
}
