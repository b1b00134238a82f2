/*
 * Internal, disposable contract for a TeX answer input: it exposes its view and returns either a
 * parsed answer or an error as an F# result.
 */
namespace Views.QPViews
{
   using System;
   using Xamarin.Forms;
   
   [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
   internal interface ITeXInput : global::System.IDisposable
   {
     global::Xamarin.Forms.View View
     {
       get;
     }
     
     global::Microsoft.FSharp.Core.FSharpResult<global::Questions.QPAns, global::Questions.QPAnsError> GetAns();
   }
}
