/*
 * Declares the two selection box kinds, radio button and check box, and the fields of a labelled
 * switch: a stack layout holding a styled switch and a boolean signal.
 */
namespace Views.BasicViewsAndStyling
{
   using System;
   using System.Diagnostics;
   using Xamarin.Forms;
   
   /// <summary>Type of selection box.</summary>
   [global::System.Serializable]
   [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
   public enum SelectionBoxType
   {
     /// <summary>
     /// Values are fixed at 0 and 1, so stored or compared values stay the same if members are
     /// reordered.
     /// </summary>
     RadioButton = 0,
     CheckBox = 1,
   }
   
   /// <summary>Labelled Switch.</summary>
   [global::System.Serializable]
   [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
   public partial class LabelledSwitch : global::Xamarin.Forms.StackLayout
   {
     /// <summary>
     /// Internal, so only code in this assembly reaches the styled switch control directly.
     /// </summary>
     internal global::Views.BasicViewsAndStyling.StyledSwitch ToggleSwitch;
     
     /// <summary>The signal for the switch.</summary>
     internal global::Gjallarhorn.ISignal<bool> IsOnSignal;
   }
}
