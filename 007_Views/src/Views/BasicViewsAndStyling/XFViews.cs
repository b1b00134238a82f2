/*
 * Defines shared sizes for controls and layouts, each a base value multiplied by the device scale
 * factor. The public Sizes modules only return fields of ScaledSizes, whose static constructor
 * computes all three once on first use. That constructor first reads DevicePlatform, so any
 * platform initialization failure surfaces here as well.
 */
namespace Views.BasicViewsAndStyling
{
   using System.Diagnostics;
   using Xamarin.Forms;
   
   /// <summary>Sizes of various elements.</summary>
   /// <remarks>
   /// General sizes used by controls and layouts. Intended to ensure a consistent user experience.
   /// </remarks>
   [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module), 
    global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
   public static class Sizes
   {
     [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
     public static class Border
     {
       /// <summary>Width of a horizontal line.</summary>
       [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
       public static double HorizontalLine
       {
         get
         {
            return global::QuestionViews.ScaledSizes.HorizontalLineHeight;
         }
       }
     }
     
     [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
     public static class ButtonSet
     {
       /// <summary>The <c>Height</c> of <c>ButtonSet</c>-buttons.</summary>
       [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
       public static double Height
       {
         get
         {
            return global::QuestionViews.ScaledSizes.ButtonSetHeight;
         }
       }
     }
     
     [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
     public static class MasterDetailPane
     {
       /// <summary>The <c>Width</c> of the navigation bar on master-detail pages.</summary>
       [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
       public static double width
       {
         get
         {
            return global::QuestionViews.ScaledSizes.MasterDetailPaneWidth;
         }
       }
     }
   }
}

namespace QuestionViews
{
  /// <summary>
  /// Values are fixed after first use and are never recomputed.
  /// </summary>
  internal static class ScaledSizes
  {
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly double MasterDetailPaneWidth;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly double ButtonSetHeight;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly double HorizontalLineHeight;
    static ScaledSizes()
    {
      double paneWidth;
      // iOS gets a wider base. On a phone, iOS gives 100 × 0.7 = 70 and other systems give 80 ×
      // 0.7 = 56; on a tablet the widths are 100 and 80.
      if (global::DevicePlatform.deviceOS == global::PlatformType.OS.iOS)
      {
        paneWidth = 100.0 * global::DevicePlatform.scaleFactor;
      }
      else
      {
        paneWidth = 80.0 * global::DevicePlatform.scaleFactor;
      }
      MasterDetailPaneWidth = paneWidth;
      // Phone: 40 × 0.7 = 28; TV: 40 × 0.75 = 30; tablet: 40.
      ButtonSetHeight = 40.0 * global::DevicePlatform.scaleFactor;
      // Phone: 2 × 0.7 = 1.4; tablet: 2.
      HorizontalLineHeight = 2.0 * global::DevicePlatform.scaleFactor;
    }
  }
}
