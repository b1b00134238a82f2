/*
 * Table cells are modelled as a closed set of three kinds: a formula term, an input slot holding a
 * letter and an initial formula, and an image with a width. Hashing and equality give each kind a
 * tag (0, 1 and 2) and then combine that kind's fields. Replace on a cell applies a symbolic
 * substitution to whatever formula it carries, and Table.Replace maps it over every cell and the
 * caption to build a new table.
 */
using EduTypes;
using M = Mathematics.SymbolicAlgebra;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace Table {

  /// <summary>type of contents of table cells</summary>
  [Serializable]
  public abstract class TableTerm :
    IEquatable<TableTerm>,
    System.Collections.IStructuralEquatable
  {
    [Serializable]
    public class FromFT : TableTerm
    {
      internal readonly EduTypes.FormulaTerm item;
      internal FromFT(EduTypes.FormulaTerm item) { this.item = item; }
      public EduTypes.FormulaTerm Item => item;
    }
    [Serializable]
    public class Input : TableTerm
    {
      internal readonly char item1;
      internal readonly Formulas.Formula _init;
      internal Input(char item1, Formulas.Formula _init) { this.item1 = item1; this._init = _init; }
      public char Item1 => item1;
      public Formulas.Formula InitialFormula => _init;
    }
    [Serializable]
    public class Image : TableTerm
    {
      internal readonly GraphTypes.Image item1;
      internal readonly double _width;
      internal Image(GraphTypes.Image item1, double _width) { this.item1 = item1; this._width = _width; }
      public GraphTypes.Image Item1 => item1;
      public double width => _width;
    }
    /// <summary>
    /// The constructor is internal, so new kinds cannot be added outside the assembly, and code
    /// elsewhere builds cells only through the New... factory methods.
    /// </summary>
    internal TableTerm() { }
    public static TableTerm NewFromFT(EduTypes.FormulaTerm item) { return new TableTerm.FromFT(item); }
    public static TableTerm NewInput(char item1, Formulas.Formula _init) { return new TableTerm.Input(item1, _init); }
    public static TableTerm NewImage(GraphTypes.Image item1, double _width) { return new TableTerm.Image(item1, _width); }
    public override string ToString()
    {
      return FSUtils.ToStr.anyToString(this);
    }

    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      if (this == null) { return 0; }
      int num = 0;
      TableTerm tT = this;
      if (!(tT is FromFT))
      {
        if (!(tT is Input))
        {
          if (!(tT is Image))
          {
            return num;
          }
          TableTerm.Image image = ((Image)this);
          // The seed is the Image tag 2, and the width and then the picture are folded in with the
          // step num = -1640531527 + (h + (num << 6) + (num >> 2)).
          num = 2;
          int num2 = -1640531527;
          double width = image._width;
          int hashWithComparerIntrinsic = HashCompare.GenericHashWithComparerIntrinsic<double>(comp, width);
          num = num2 + ((hashWithComparerIntrinsic + ((num << 6) + (num >> 2))));
          int num3 = -1640531527;
          GraphTypes.Image picture = image.item1;
          int num4 = picture.GetHashCode(comp);
          num = num3 + ((num4 + ((num << 6) + (num >> 2))));
          return num;
        }
        TableTerm.Input input = ((Input)this);
        num = 1;
        int num5 = -1640531527;
        Formulas.Formula formula = input._init;
        int num6 = formula.GetHashCode(comp);
        num = num5 + ((num6 + ((num << 6) + (num >> 2))));
        int num7 = -1640531527;
        char c = input.item1;
        int num8 = c;
        int num9 = c;
        // The char fills both halves of the int: 'A' (65) becomes 65 << 16 | 65 = 4259905.
        int num10 = (num8 << 16 | num9);
        num = num7 + ((num10 + ((num << 6) + (num >> 2))));
        return num;
      }
      TableTerm.FromFT from = ((FromFT)this);
      // FromFT uses tag 0 as its seed, so a formula cell and an input cell start from different
      // values even when the hashes of their contents collide.
      num = 0;
      int num11 = -1640531527;
      EduTypes.FormulaTerm ft = from.item;
      int num12 = ft.GetHashCode(comp);
      num = num11 + ((num12 + ((num << 6) + (num >> 2))));
      return num;
    }

    public sealed override int GetHashCode()
    {
      return GetHashCode(GenericEqualityComparer);
    }

    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
      if (this != null)
      {
        // Equality that takes a comparer is delegated to the shared TableTermComparers routine,
        // which receives the comparer and null as its last argument.
        return AnswerEvaluation.TableTermComparers.AreTableTermsEqual(this, obj, comp, null);
      }
      return obj == null;
    }
    public TableTerm Replace(M.Substitution.Substitutions subs)
    {
      TableTerm tT = this;
      if (!(tT is Input))
      {
        if (tT is Image)
        {
          return this;
        }

        // Any cell that is neither Input nor Image is assumed to be FromFT, and images come back
        // unchanged because they carry no formula.
        return NewFromFT(((FromFT)this).item.Replace(subs));
      }
      TableTerm.Input input = (Input)(this);
      char item1 = input.item1;
      Formulas.Formula init = input._init;
      // The input letter is kept, and only the initial formula goes through the substitution.
      return NewInput(item1, M.Substitution.Formula.replace(subs, init));
    }

    public bool Equals(TableTerm obj)
    {
      if (this != null) {
        if (obj != null) {
          int num;
          TableTerm tT = this;
          if (tT is Image)
          {
            num = 2;
          }
          else if (tT is Input)
          {
            num = 1;
          }
          else
          {
            num = 0;
          }
          TableTerm tT2 = obj;
          int num2;
          if (tT2 is Image)
          {
            num2 = 2;
          }
          else if (tT2 is Input)
          {
            num2 = 1;
          }
          else
          {
            num2 = 0;
          }
          // Cells of different kinds are never equal, so the fields are compared only when both
          // tags match.
          if (num == num2)
          {
            TableTerm tT3 = this;
            if (tT3 is Input)
            {
              TableTerm.Input input = ((Input)this);
              TableTerm.Input input2 = ((Input)obj);
              if (input.item1 != input2.item1)
              {
                return false;
              }
              // Both the letter and the initial formula must match, with the letter checked first.
              return input._init.Equals(input2._init);
            }
            if (tT3 is Image)
            {
              TableTerm.Image image = ((Image)this);
              TableTerm.Image image2 = ((Image)obj);
              if (!image.item1.Equals(image2.item1))
              {
                return false;
              }
              double width = image._width;
              double width2 = image2._width;
              // A NaN width counts as equal to another NaN width, unlike plain ==, so an image
              // cell with a NaN width still equals itself.
              return width == width2 || (width != width && width2 != width2);
            }
            FromFT fromFT = ((FromFT)this);
            TableTerm.FromFT fromFT2 = ((FromFT)obj);
            return fromFT.item.Equals(fromFT2.item);
          }
          return false;
        }
        return false;
      }
      return !(obj != null);
    }

    public sealed override bool Equals(object obj)
    {
      // A null reference or an object of another type makes the as-cast yield null, so the result
      // is false.
      TableTerm tT = obj as TableTerm;
      if (tT != null)
      {
        return Equals(tT);
      }
      return false;
    }
  }

  /// <summary>A table record</summary>
  [Serializable]
  public partial class Table
  {
    internal FSharpOption<TableMargin> margin;
    internal TableTerm[,] contents;
    internal FSharpOption<FormulaTerm> caption;
    internal int nRows;
    internal int nCols;
    internal FSharpList<double> columnWidths;
    internal double totalWidth;
    internal TableStyle tableStyle;

    public TableStyle Style => this.tableStyle;
    public TableTerm[,] Contents => contents;
    public FSharpList<double> ColumnWidths => columnWidths;
    public int NCols => nCols;
    public int NRows => nRows;
    public FSharpOption<FormulaTerm> Caption => caption;
    public double Width => totalWidth;

    public Table Replace(M.Substitution.Substitutions subs)
    {
      // Every cell is mapped through ReplaceTableTerm, and the caption is mapped only when
      // present. The current width, style and column widths are passed wrapped in Some, and the
      // margin is passed as is, so only formula content can differ in the new table.
      return new Table(
        Array2DModule.Map<TableTerm, TableTerm>(new AnswerEvaluation.TableTermComparers.ReplaceTableTerm(subs), contents),
        FSharpOption<double>.Some(totalWidth),
        FSharpOption<TableStyle>.Some(tableStyle),
        FSharpOption<FSharpList<double>>.Some(columnWidths),
        OptionModule.Map<FormulaTerm, FormulaTerm>(new AnswerEvaluation.TableTermComparers.ReplaceFormulaTerm(subs), caption),
        margin
        );
    }
    public FSharpOption<TableMargin> Margin => margin;

  }
}
