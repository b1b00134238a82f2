/*
 * Wraps event wiring and small UI actions as F# function objects, so F# code can pass them around
 * as values. One canvas-holding pair adds and removes a handler on a SkiaSharp canvas's Touch
 * event, and a factory turns a curried F# callback into an EventHandler for it. Removal works only
 * with the same delegate instance that was added, so a caller must keep the handler the factory
 * returned. The remaining closures close the shared pop-up, or forward a solution step to its
 * solution view's ssViews.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace QuestionViews
{
    static partial class PageEventBindings
    {
        /// <summary>Adds the handler to the canvas' touch event (F# event wiring).</summary>
        [Serializable]
        internal sealed class TouchAttacher : FSharpFunc<EventHandler<SKTouchEventArgs>, Unit>
        {
            public SKCanvasView canvas;

            internal TouchAttacher(SKCanvasView canvas)
            {
                this.canvas = canvas;
            }

            public override Unit Invoke(EventHandler<SKTouchEventArgs> eventDelegate)
            {
                canvas.Touch += eventDelegate;
                // Seen from C#, F#'s unit value is null, so returning null is the unit result.
                return null;
            }
        }

        /// <summary>Removes the same delegate instance that TouchAttacher added.</summary>
        [Serializable]
        internal sealed class TouchDetacher : FSharpFunc<EventHandler<SKTouchEventArgs>, Unit>
        {
            public SKCanvasView canvas;

            internal TouchDetacher(SKCanvasView canvas)
            {
                this.canvas = canvas;
            }

            public override Unit Invoke(EventHandler<SKTouchEventArgs> eventDelegate)
            {
                canvas.Touch -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The factory holds no state, so one shared Instance serves every caller. Each call builds
        /// a new lambda, though, so two calls for the same callback give delegates that do not
        /// equal each other.
        /// </summary>
        [Serializable]
        internal sealed class TouchHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>>, EventHandler<SKTouchEventArgs>>
        {
            internal static readonly TouchHandlerFactory Instance = new TouchHandlerFactory();

            public override EventHandler<SKTouchEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>> callback)
            {
                // InvokeFast passes sender and args together. When the callback accepts two
                // arguments at once, this avoids building the partial application.
                return (sender, e) => FSharpFunc<object, SKTouchEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }
    }

    static partial class FeedbackSubmitter
    {
        /// <summary>Closes the feedback pop-up.</summary>
        [Serializable]
        internal sealed class ClosePopUpAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// This action captures nothing, hence the single static Instance.
            /// </summary>
            internal static readonly ClosePopUpAction Instance = new ClosePopUpAction();

            public override Unit Invoke(Unit unitVar)
            {
                Views.XamarinHelpers.PopUp.close();
                return null;
            }
        }
    }

    internal static class QuestionViewClosures
    {
        /// <summary>Maps one solution step to its views through the solution view.</summary>
        [Serializable]
        internal sealed class SolViewSsViewsFuncAlt : FSharpFunc<Questions.SS, FSharpList<View>>
        {
            public Views.Question.SolView @this;

            /// <summary>
            /// Keeps the solution view. Invoke just forwards each step to its ssViews.
            /// </summary>
            internal SolViewSsViewsFuncAlt(Views.Question.SolView @this)
            {
                this.@this = @this;
            }

            public override FSharpList<View> Invoke(Questions.SS ss)
            {
                return @this.ssViews(ss);
            }
        }
    }
}
