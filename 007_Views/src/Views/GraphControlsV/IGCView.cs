namespace Views.GraphControlsV
{
   using System;
   using Xamarin.Forms;
   
   /// <summary>
   /// A graph view that owns resources; callers must dispose it when it is removed.
   /// </summary>
   [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
   public interface IGCView : global::System.IDisposable
   {
     /// <summary>The actually rendered view.</summary>
     global::Xamarin.Forms.View View
     {
       get;
     }
     
     /// <summary>Whether the view is enabled.</summary>
     bool IsEnabled
     {
       // Write-only, so callers cannot read the enabled state back through this interface.
       set;
     }
     
     /// <summary>Appearance options of the graph views.</summary>
     global::GraphTypes.GAppear Appear
     {
       get;
     }
   }
}
