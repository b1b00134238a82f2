/*
 * Contract for the main window: callers set its content as a pair of view type and view, and read
 * back the view the implementation renders.
 */
namespace Views.MainWindow
{
   using System;
   using Xamarin.Forms;
   
   [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
   public interface IMainView
   {
     global::System.Tuple<global::Views.MainWindow.ViewType, global::Xamarin.Forms.View> Content
     {
       set;
     }
     
     /// Get the view of the implementation
     global::Xamarin.Forms.View View
     {
       get;
     }
   }
}
