/*
 * Generic content view that keeps, in createFunc, a function turning a T value into a
 * Xamarin.Forms view.
 */
namespace Views.TypedCardsView
{
   using System;
   using Xamarin.Forms;
   
   [global::System.Serializable]
   [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
   internal partial class FuncView<T> : global::Xamarin.Forms.ContentView
   {
     internal global::Microsoft.FSharp.Core.FSharpFunc<T, global::Xamarin.Forms.View> createFunc;
   }
}
