/*
 * Represents the content of one table cell as one of three cases: a TeX view, a control-entry
 * input, or an image. Each case has a New factory. Equality and hashing first compare a case tag
 * and then the payload, using F# generic equality and hashing. View returns the displayable
 * element for whichever case is present, and ScaleTo forwards scaling to it.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using FSUtils;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ViewModel;
using static Views.XamarinHelpers;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using GraphTypes;
using CSharpMath.Atom;
using Views.BasicViewsAndStyling;
using Views.TexView;
using Views.FormulaInput;
using Views.GraphControlsV;
using Gjallarhorn;

namespace Views.TableV
{
  /// <summary>
  /// F# callers must qualify case names with Cell.
  /// </summary>
  [Microsoft.FSharp.Core.RequireQualifiedAccess]
  internal abstract class Cell : IEquatable<Cell>, System.Collections.IStructuralEquatable
  {
    /// <summary>
    /// Each nested class is one case holding a single readonly item, built through the matching New
    /// factory below.
    /// </summary>
    internal class TeX : Cell { internal readonly UpdatingTexView item; [System.Diagnostics.DebuggerNonUserCode()] internal TeX(UpdatingTexView item) { this.item = item; } }
    internal static Cell NewTeX(UpdatingTexView item) { return new TeX(item); }
    internal class Input : Cell { internal readonly GCEntryV item; [System.Diagnostics.DebuggerNonUserCode()] internal Input(GCEntryV item) { this.item = item; } }
    internal static Cell NewInput(GCEntryV item) { return new Input(item); }
    internal class Image : Cell { internal readonly ImageV item; [System.Diagnostics.DebuggerNonUserCode()] internal Image(ImageV item) { this.item = item; } }
    internal static Cell NewImage(ImageV item) { return new Image(item); }

    public override string ToString() { return FSUtils.ToStr.anyToString(this); }
    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      if (this == null) return 0;
      else
      { int num = 0; var _this = this;
        if (_this is TeX)
        { var x = (TeX)(object)this; 
          // The tag is 0 for TeX, so the shifts add nothing and the hash is the payload hash minus
          // 1640531527.
          num = ((-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x.item)) + (num << 6)) + (num >> 2); return num;
        }
        else if (_this is Input)
        { var x = (Input)(object)this;
          // With tag 1, (1 << 6) adds 64 and (1 >> 2) adds 0. For example, a payload hash of 10
          // gives -1640531527 + 10 + 64 = -1640531453.
          num = 1; num = ((-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x.item)) + (num << 6)) + (num >> 2); return num;
        }
        else if (_this is Image)
        { var x = (Image)(object)this;
          // With tag 2, (2 << 6) adds 128, so an Image and an Input with equal payload hashes
          // still differ.
          num = 2; num = ((-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x.item)) + (num << 6)) + (num >> 2); return num;
        }      
      }
      // Reached for any Cell that is none of the three cases.
      return 0;
    }
    public sealed override int GetHashCode() { return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }
    /// <summary>
    /// Same rule as the typed Equals, but payloads are compared with the supplied comparer.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
      if (this == null) return obj == null;
      else
      {
        // A non-Cell or null argument falls through to false.
        var _this = obj as Cell;
        if (_this != null)
        { int num; var _thisCell = this;
          // Tags: Image 2, Input 1, anything else 0, which covers TeX.
          if (_thisCell is Image) num = 2;
          else if (_thisCell is Input) num = 1;
          else num = 0;
          int num2; var thisCell = _this;
          if (thisCell is Image) num2 = 2;
          else if (thisCell is Input) num2 = 1;
          else num2 = 0;
          // Cells of different cases are never equal, whatever their payloads.
          if (num == num2)
          { var _this2 = this;
            if (_this2 is TeX)
            {
              var x = (TeX)(object)this; var x2 = (TeX)(object)thisCell;
              return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x.item, x2.item);
            }
            else if (_this2 is Input)
            {
              var x = (Input)(object)this; var x2 = (Input)(object)thisCell;
              return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x.item, x2.item);
            }
            else if (_this2 is Image)
            {
              var x = (Image)(object)this; var x2 = (Image)(object)thisCell;
              return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x.item, x2.item);
            }
          }
        }
        return false; 
      }
    }

    /// <summary>
    /// TeX yields its inner canvas view, item.tv.skv. Input yields the entry's IGCView view.
    /// Anything else is treated as an Image whose item is itself the view.
    /// </summary>
    internal Xamarin.Forms.View View => (this is TeX) ? ((TeX)this).item.tv.skv : ((this is Input) ? ((IGCView)((Input)this).item).View : ((Image)this).item);

    internal void ScaleTo(double scale)
    {
      // Input cells ignore scaling; the other two cases forward it to their item.
      if (this is TeX) ((TeX)this).item.ScaleTo(scale);
      else if (this is Input) { }
      else ((Image)this).item.ScaleTo(scale);
    }

    /// <summary>
    /// Uses the same tag-then-payload rule as the comparer overload, comparing payloads with F#
    /// generic equality and no external comparer. A null argument gives false.
    /// </summary>
    public bool Equals(Cell obj)
    {
      if (this == null) return obj == null;
      else
      { if (obj != null)
        { int num; var _this = this;
          if (_this is Image) num = 2;
          else if (_this is Input) num = 1;
          else num = 0;
          int num2; var obj2 = obj;
          if (obj2 is Image) num2 = 2;
          else if (obj2 is Input) num2 = 1;
          else num2 = 0;
          if (num == num2)
          { var _this2 = this; var obj3 = obj;
            if (_this2 is TeX) { var x = (TeX)(object)this; var x2 = (TeX)(object)obj3; return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(x.item, x2.item); }
            else if (_this2 is Input) { var x = (Input)(object)this; var x2 = (Input)(object)obj3; return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(x.item, x2.item); }
            else if (_this2 is Image) { var x = (Image)(object)this; var x2 = (Image)(object)obj3; return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(x.item, x2.item); }
          }
          return false;
        }
        else
          return false;
      }
    }

    /// <summary>
    /// Forwards to the typed Equals only when obj is a Cell; null or any other type gives false.
    /// </summary>
    public sealed override bool Equals(object obj) { var _this = obj as Cell; if (_this != null) { return Equals(_this); } else return false; }

  }


}
