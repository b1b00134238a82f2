// Constructors of the closure classes of GraphPanelHelpers.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
namespace QuestionViews
{
  static partial class GraphPanelHelpers {
    partial class FigureWidthSelector {
      /// <summary>
      /// Each of these single-argument factories and selectors depends only on the panel it is
      /// built with.
      /// </summary>
      internal FigureWidthSelector(Views.GraphPanel.GraphPanelV @this) {
        this.@this = @this;
      }
    }
    partial class FigureViewFactory {
      internal FigureViewFactory(Views.GraphPanel.GraphPanelV @this) {
        this.@this = @this;
      }
    }
    partial class CaptionViewFactory {
      internal CaptionViewFactory(Views.GraphPanel.GraphPanelV @this) {
        this.@this = @this;
      }
    }
    partial class CaptionOptionSelector {
      internal CaptionOptionSelector(Views.GraphPanel.GraphPanelV @this) {
        this.@this = @this;
      }
    }
    partial class StepClickHandler {
      /// <summary>
      /// The step index i is fixed when the handler is made, so each handler stays tied to its own
      /// step even when several are built in a loop.
      /// </summary>
      internal StepClickHandler(Views.GraphPanel.GraphPanelV @this, int i) {
        this.@this = @this;
        this.i = i;
      }
    }
    partial class NumberedTexViewFactory {
      internal NumberedTexViewFactory(Views.GraphPanel.GraphPanelV @this) {
        this.@this = @this;
      }
    }
    partial class StepClickCallback {
      /// <summary>
      /// This works like StepClickHandler: i holds the step this callback was made for.
      /// </summary>
      internal StepClickCallback(Views.GraphPanel.GraphPanelV @this, int i) {
        this.@this = @this;
        this.i = i;
      }
    }
    partial class StepNumberLabelFactory {
      internal StepNumberLabelFactory(Views.GraphPanel.GraphPanelV @this) {
        this.@this = @this;
      }
    }
    partial class GraphControlViewSequence {
      /// <summary>
      /// The enumerator, pc and current are taken exactly as given, so the sequence carries on from
      /// whatever position the caller sets up.
      /// </summary>
      internal GraphControlViewSequence(Views.GraphPanel.GraphPanelV @this, IEnumerator<GraphTypes.GraphControl> @enum, int pc, Views.GraphControlsV.IGCView current) {
        this.@this = @this;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }
    }
    partial class ScaleChangedHandler {
      /// <summary>
      /// F# lists are immutable, so the handler always works with exactly the figure views and
      /// framed figures that existed when it was made.
      /// </summary>
      internal ScaleChangedHandler(Views.GraphPanel.GraphPanelV @this, FSharpList<Views.GraphPanel.FigureV> figureVs, FSharpList<Xamarin.Forms.ContentView> framedFigures) {
        this.@this = @this;
        this.figureVs = figureVs;
        this.framedFigures = framedFigures;
      }
    }
  }
}
