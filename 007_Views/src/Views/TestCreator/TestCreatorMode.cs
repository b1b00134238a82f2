/*
 * The test creator's two modes, selecting questions or trying the test, with fixed values 0 and 1.
 */
namespace Views.TestCreator
{
   using System;
   using Xamarin.Forms;
   
   /// <summary>Test-creator mode</summary>
   [global::System.Serializable]
   [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
   internal enum TestCreatorMode
   {
     SelectQs = 0,
     TryTest = 1,
   }
}
