// Constructors of the closure classes of FunctionHelpers.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
namespace QuestionViews{
  static partial class FunctionHelpers {
    partial class CellBuilder {
      /// <summary>
      /// The table and the mutable-variable holder are stored as references, so the closure sees
      /// later changes made to either one.
      /// </summary>
      internal CellBuilder(Views.TableV.TableV @this, ViewModel.MutableVarHolder.MutableVarHolder mutables) {
        this.@this = @this;
        this.mutables = mutables;
      }
    }
    partial class HeaderRowBackground {
      internal HeaderRowBackground(Views.TableV.TableV @this) {
        this.@this = @this;
      }
    }
    partial class BodyRowBackground {
      /// <summary>
      /// firstNonHeaderRow is an int copy that is fixed when the closure is built.
      /// </summary>
      internal BodyRowBackground(Views.TableV.TableV @this, int firstNonHeaderRow) {
        this.@this = @this;
        this.firstNonHeaderRow = firstNonHeaderRow;
      }
    }
    partial class ScaleToFitHandler {
      internal ScaleToFitHandler(Views.TableV.TableV @this) {
        this.@this = @this;
      }
    }
  }
}
