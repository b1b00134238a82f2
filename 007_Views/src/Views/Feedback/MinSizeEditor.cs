/*
 * An editor whose measured size is raised to an optional minimum width and height.
 */
using System;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Views.Feedback {
  [Serializable]
  internal partial class MinSizeEditor : Editor {
    internal FSharpOption<Double> minWidth;
    internal FSharpOption<Double> minHeight;
    /// <summary>
    /// DefaultArg falls back to the measured value, so None leaves that axis unchanged. For
    /// example, a measured width of 80 becomes 120 with minWidth Some 120, and stays 80 with Some
    /// 50.
    /// </summary>
    protected override global::Xamarin.Forms.SizeRequest OnMeasure(Double widthConstraint, Double heightConstraint) { var measured = base.OnMeasure(widthConstraint,heightConstraint); var width = measured.Request.Width; var height = measured.Request.Height; var newWidth = Math.Max(width,Operators.DefaultArg<Double>(minWidth,width)); var newHeight = Math.Max(height,Operators.DefaultArg<Double>(minHeight,height)); return new SizeRequest(new Size(newWidth,newHeight)); }
  }
}
