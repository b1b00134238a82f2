/*
 * Wraps one of three displayable figures (a graph view, a table or an image) in a closed union.
 * The cases are the nested GraphFigure, TableFigure and ImageFigure classes, built through NewG,
 * NewT or NewI. Callers can treat every figure alike: View yields the Xamarin.Forms element to
 * place on screen, ScaleTo passes a scale on to the wrapped item, and SetAppear reaches graphs
 * only. Equality and hashing first compare which case a figure is, then compare the wrapped items
 * with F# generic equality, so figures of different kinds are never equal. Every dispatch here
 * treats a figure that is neither a table nor an image as a graph.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Gjallarhorn;
using FSUtils;
using Views.Graph;
using Views.TableV;
using Views.BasicViewsAndStyling;
using ViewModel.GraphPanel;
using Xamarin.Forms;

namespace Views {
namespace GraphPanel {
/// V stands for view.
/// An acceptable presentable is either a part of the frontend or some sort of figure.
[System.Serializable]
public abstract class FigureV : global::System.IEquatable<global::Views.GraphPanel.FigureV>, global::System.Collections.IStructuralEquatable
{
  /// <summary>
  /// The internal constructor keeps types outside this assembly from deriving further cases that
  /// the type checks below would treat as graphs.
  /// </summary>
  internal FigureV() { }
  /// <summary>
  /// Each factory wraps the given item in its case; graphs get tag 0, tables tag 1 and images tag 2
  /// in the equality and hashing code below.
  /// </summary>
  public static global::Views.GraphPanel.FigureV NewG(global::Views.Graph.GraphView item)
  {
    return new global::Views.GraphPanel.FigureV.GraphFigure(item);
  }
  public static global::Views.GraphPanel.FigureV NewT(global::Views.TableV.TableV item)
  {
    return new global::Views.GraphPanel.FigureV.TableFigure(item);
  }
  public static global::Views.GraphPanel.FigureV NewI(global::Views.BasicViewsAndStyling.ImageV item)
  {
    return new global::Views.GraphPanel.FigureV.ImageFigure(item);
  }
  /// <summary>
  /// Prints the case name and its item in structured form.
  /// </summary>
  public override string ToString() {
    return FSUtils.ToStr.anyToString(this);
  }
  /// <summary>
  /// Hashes the wrapped item with the supplied comparer, then adds a fixed offset and the case tag
  /// mixed as (tag &lt;&lt; 6) + (tag &gt;&gt; 2). A table (tag 1) adds 64, an image (tag 2) adds
  /// 128 and a graph (tag 0) adds 0, so equal items in different cases usually hash differently.
  /// </summary>
  public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
  if (this != null) {
    int num;
    if (this is global::Views.GraphPanel.FigureV.TableFigure) {
        global::Views.GraphPanel.FigureV.TableFigure converted_0 = (global::Views.GraphPanel.FigureV.TableFigure)this;
        num = 1;
        return -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Views.TableV.TableV>(comp, converted_0.item) + ((num << 6) + (num >> 2));
    }
    else if (this is global::Views.GraphPanel.FigureV.ImageFigure) {
        global::Views.GraphPanel.FigureV.ImageFigure converted_1 = (global::Views.GraphPanel.FigureV.ImageFigure)this;
        num = 2;
        return -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Views.BasicViewsAndStyling.ImageV>(comp, converted_1.item) + ((num << 6) + (num >> 2));
    }
    else {
        global::Views.GraphPanel.FigureV.GraphFigure converted_2 = (global::Views.GraphPanel.FigureV.GraphFigure)this;
        num = 0;
        return -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Views.Graph.GraphView>(comp, converted_2.item) + ((num << 6) + (num >> 2));
    }
  } else return 0;
  }
  /// <summary>
  /// Hashes through F#'s generic equality comparer, so equal wrapped items in the same case give
  /// equal hashes.
  /// </summary>
  public sealed override int GetHashCode() { return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }
  /// <summary>
  /// Comparer-based equality for IStructuralEquatable. A null or non-figure argument gives false.
  /// The case tags are then computed as in hashing (image 2, table 1, otherwise 0), and they must
  /// match before the items are compared with the supplied comparer.
  /// </summary>
  public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
  if (this != null) {
    global::Views.GraphPanel.FigureV tmp_0 = obj as global::Views.GraphPanel.FigureV;
    if (tmp_0 != null) {
      int num = (this is global::Views.GraphPanel.FigureV.ImageFigure) ? (2) : ((this is global::Views.GraphPanel.FigureV.TableFigure) ? (1) : (0));
      int num1 = (tmp_0 is global::Views.GraphPanel.FigureV.ImageFigure) ? (2) : ((tmp_0 is global::Views.GraphPanel.FigureV.TableFigure) ? (1) : (0));
      if (num == num1) {
        if (this is global::Views.GraphPanel.FigureV.TableFigure) {
            global::Views.GraphPanel.FigureV.TableFigure converted_0 = (global::Views.GraphPanel.FigureV.TableFigure)this;
            global::Views.GraphPanel.FigureV.TableFigure tmp_2 = (global::Views.GraphPanel.FigureV.TableFigure)tmp_0;
            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Views.TableV.TableV>(comp, converted_0.item, tmp_2.item);
        }
        else if (this is global::Views.GraphPanel.FigureV.ImageFigure) {
            global::Views.GraphPanel.FigureV.ImageFigure converted_1 = (global::Views.GraphPanel.FigureV.ImageFigure)this;
            global::Views.GraphPanel.FigureV.ImageFigure tmp_1 = (global::Views.GraphPanel.FigureV.ImageFigure)tmp_0;
            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Views.BasicViewsAndStyling.ImageV>(comp, converted_1.item, tmp_1.item);
        }
        else {
            global::Views.GraphPanel.FigureV.GraphFigure converted_2 = (global::Views.GraphPanel.FigureV.GraphFigure)this;
            global::Views.GraphPanel.FigureV.GraphFigure tmp_3 = (global::Views.GraphPanel.FigureV.GraphFigure)tmp_0;
            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Views.Graph.GraphView>(comp, converted_2.item, tmp_3.item);
        }
      } else return false;
    } else return false;
  } else return (obj == null);
  }
  /// <summary>
  /// Returns the element to add to a layout. For a table this is its Layout; image and graph items
  /// are returned as they are, because they are themselves Views.
  /// </summary>
  public View View {
    get {
      if (this is FigureV.TableFigure) {
        FigureV.TableFigure converted_0 = (FigureV.TableFigure)this;
        TableV.TableV table = converted_0.item;
        return table.Layout;
      }
      else if (this is FigureV.ImageFigure) {
        FigureV.ImageFigure converted_0 = (FigureV.ImageFigure)this;
        var i = converted_0.item;
        return i;
      }
      else {
        FigureV.GraphFigure converted_0 = (FigureV.GraphFigure)this;
        var g = converted_0.item;
        return g;
      }
    }
  }
  /// <summary>
  /// Only graph figures react, and tables and images ignore the call. The graph's SetAppear is a
  /// function value held by the view, and it is invoked with gAppear.
  /// </summary>
  public void SetAppear(int gAppear) {
    if (!(this is FigureV.TableFigure) && !(this is FigureV.ImageFigure)) {
      FigureV.GraphFigure converted_0 = (FigureV.GraphFigure)this;
      var g = converted_0.item;
      g.SetAppear.Invoke(gAppear);
    }
  }
  /// <summary>
  /// Passes the scale to whichever item is wrapped; tables expose this as scaleTo, images and
  /// graphs as ScaleTo.
  /// </summary>
  public void ScaleTo(double scale) {
    if (this is FigureV.TableFigure) {
      FigureV.TableFigure converted_0 = (FigureV.TableFigure)this;
      converted_0.item.scaleTo(scale);
    }
    else if (this is FigureV.ImageFigure) {
      FigureV.ImageFigure converted_0 = (FigureV.ImageFigure)this;
      var i = converted_0.item;
      i.ScaleTo(scale);
    }
    else {
      FigureV.GraphFigure converted_0 = (FigureV.GraphFigure)this;
      var g = converted_0.item;
      g.ScaleTo(scale);
    }
  }
  /// <summary>
  /// Typed equality, used by Equals(object). It makes the same null and tag checks as the comparer
  /// overload, but compares the items with F# generic equality instead of a caller-supplied
  /// comparer.
  /// </summary>
  public bool Equals(global::Views.GraphPanel.FigureV obj) {
    if (this != null) {
      if (obj != null) {
        int num = (this is global::Views.GraphPanel.FigureV.ImageFigure) ? (2) : ((this is global::Views.GraphPanel.FigureV.TableFigure) ? (1) : (0));
        int num1 = (obj is global::Views.GraphPanel.FigureV.ImageFigure) ? (2) : ((obj is global::Views.GraphPanel.FigureV.TableFigure) ? (1) : (0));
        if (num == num1) {
          if (this is global::Views.GraphPanel.FigureV.TableFigure) {
              global::Views.GraphPanel.FigureV.TableFigure converted_0 = (global::Views.GraphPanel.FigureV.TableFigure)this;
              global::Views.GraphPanel.FigureV.TableFigure converted_2 = (global::Views.GraphPanel.FigureV.TableFigure)obj;
              return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Views.TableV.TableV>(converted_0.item, converted_2.item);
          }
          else if (this is global::Views.GraphPanel.FigureV.ImageFigure) {
              global::Views.GraphPanel.FigureV.ImageFigure converted_1 = (global::Views.GraphPanel.FigureV.ImageFigure)this;
              global::Views.GraphPanel.FigureV.ImageFigure converted_3 = (global::Views.GraphPanel.FigureV.ImageFigure)obj;
              return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Views.BasicViewsAndStyling.ImageV>(converted_1.item, converted_3.item);
          }
          else {
              global::Views.GraphPanel.FigureV.GraphFigure converted_2 = (global::Views.GraphPanel.FigureV.GraphFigure)this;
              global::Views.GraphPanel.FigureV.GraphFigure converted_4 = (global::Views.GraphPanel.FigureV.GraphFigure)obj;
              return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Views.Graph.GraphView>(converted_2.item, converted_4.item);
          }
        } else return false;
      } else return false;
    } else return obj == null;
  }
  /// <summary>
  /// Any argument that is not a FigureV, including null, is unequal; otherwise the typed Equals
  /// decides.
  /// </summary>
  public sealed override bool Equals(object obj) {
    global::Views.GraphPanel.FigureV tmp_0 = obj as global::Views.GraphPanel.FigureV;
    if (tmp_0 != null) {
      global::Views.GraphPanel.FigureV that = tmp_0;
      return this.Equals(that);
    }
    return false;
  }
  [System.Serializable]
  public class GraphFigure : global::Views.GraphPanel.FigureV {
    /// <summary>
    /// Set once by the constructor; this is the value that View, ScaleTo, SetAppear, equality and
    /// hashing all read.
    /// </summary>
    internal readonly global::Views.Graph.GraphView item;
    internal GraphFigure(global::Views.Graph.GraphView item){ this.item = item; }
  }
  [System.Serializable]
  public class TableFigure : global::Views.GraphPanel.FigureV {
    /// <summary>
    /// Tag 1 in equality and hashing; View returns this table's Layout rather than the table
    /// itself.
    /// </summary>
    internal readonly global::Views.TableV.TableV item;
    internal TableFigure(global::Views.TableV.TableV item){ this.item = item; }
  }
  [System.Serializable]
  public class ImageFigure : global::Views.GraphPanel.FigureV {
    /// <summary>
    /// Tag 2 in equality and hashing; the tag computations check for this case before TableFigure.
    /// </summary>
    internal readonly global::Views.BasicViewsAndStyling.ImageV item;
    internal ImageFigure(global::Views.BasicViewsAndStyling.ImageV item){ this.item = item; }
  }
}
}
}
