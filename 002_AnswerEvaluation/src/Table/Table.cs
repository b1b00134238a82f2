/*
 * Defines two value types for table layout. TableCellStyle pairs a background Color with a text
 * Color, and TableMargin pairs vertical and horizontal float spacing. Both provide value equality
 * and hashing through FSharp.Core LanguagePrimitives helpers. TableMargin also provides an
 * ordering that compares vertical before horizontal. The fields are internal and not readonly, so
 * code in this assembly can change them, while outside code reads them only through properties.
 */
using Microsoft.FSharp.Core;
using System;
using System.Drawing;

namespace Table
{
  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.StructAttribute]
  public struct TableCellStyle : IEquatable<TableCellStyle>, global::System.Collections.IStructuralEquatable
  {
    /// <summary>
    /// Checked before textColor in both equality overloads.
    /// </summary>
    internal global::System.Drawing.Color bgColor;

    internal global::System.Drawing.Color textColor;

    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
      int num = 0;
      // Hashes textColor first and then folds in bgColor, so the two colors do not enter the
      // formula symmetrically. On the first step num is 0, so the shift terms add nothing and num
      // becomes -1640531527 + h(textColor).
      num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Drawing.Color>(comp, textColor) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Drawing.Color>(comp, bgColor) + ((num << 6) + (num >> 2)));
      return num;
    }

    public override int GetHashCode()
    {
      return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
      // Null or a boxed value of any other type returns false.
      if (!(obj is TableCellStyle))
      {
        return false;
      }
      TableCellStyle tableCellStyle = (TableCellStyle)obj;
      // Compares each Color with the supplied comparer, testing bgColor first and textColor only
      // if bgColor matches.
      if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.Drawing.Color>(comp, bgColor, tableCellStyle.bgColor))
      {
        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.Drawing.Color>(comp, textColor, tableCellStyle.textColor);
      }
      return false;
    }

    /// <summary>
    /// Accepts any Color, with no validation. A default(TableCellStyle) simply holds two default
    /// Colors.
    /// </summary>
    public TableCellStyle(Color bgColor, Color textColor)
    {
      this.bgColor = bgColor;
      this.textColor = textColor;
    }

    public global::System.Drawing.Color BackgroundColor
    {
      get
      {
        return bgColor;
      }
    }

    public global::System.Drawing.Color TextColor
    {
      get
      {
        return textColor;
      }
    }

    public bool Equals(TableCellStyle obj)
    {
      // Tests bgColor first and tests textColor only when the backgrounds match.
      if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Drawing.Color>(bgColor, obj.bgColor))
      {
        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Drawing.Color>(textColor, obj.textColor);
      }
      return false;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is TableCellStyle))
      {
        return false;
      }
      return Equals((TableCellStyle)obj);
    }
  }

  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.StructAttribute]
  public struct TableMargin : IEquatable<TableMargin>, global::System.Collections.IStructuralEquatable, global::System.IComparable<TableMargin>, global::System.IComparable, global::System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Compared first when ordering, so vertical decides the result unless the two values tie.
    /// </summary>
    internal float vertical;

    internal float horizontal;

    /// <summary>
    /// Orders by vertical and, only on a tie, by horizontal. Example: (1, 5) against (2, 0) gives
    /// -1 from vertical alone, while (1, 5) against (1, 3) ties and then gives 1.
    /// </summary>
    public int CompareTo(TableMargin obj)
    {
      global::System.Collections.IComparer comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      float num = this.vertical;
      float num2 = obj.vertical;
      int num3;
      if (num < num2)
      {
        num3 = -1;
      }
      else
      {
        if (num > num2)
        {
          num3 = 1;
        }
        else
        {
          // Reached only when neither < nor > holds. If the values are also unequal, at least one
          // of them is NaN, and the generic comparer decides the result.
          if ((num != num2) ? false : true)
          {
            num3 = 0;
          }
          else
          {
            num3 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comparer, num, num2);
          }
        }
      }
      int num4 = num3;
      if (num4 < 0)
      {
        return num4;
      }
      if (num4 > 0)
      {
        return num4;
      }
      comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      num = this.horizontal;
      num2 = obj.horizontal;
      if (num < num2)
      {
        return -1;
      }
      if (num > num2)
      {
        return 1;
      }
      if ((num != num2) ? false : true)
      {
        return 0;
      }
      return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comparer, num, num2);
    }

    /// <summary>
    /// Unboxes without a type check. A null argument throws NullReferenceException, and any other
    /// type throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
      return CompareTo((TableMargin)obj);
    }

    /// <summary>
    /// Follows the same order as CompareTo(TableMargin), but NaN cases are decided by the passed
    /// comparer instead of the generic one.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
      TableMargin tableMargin = (TableMargin)obj;
      int num;
      float num2 = this.vertical;
      float num3 = tableMargin.vertical;
      int num4;
      if (num2 < num3)
      {
        num4 = -1;
      }
      else
      {
        if (num2 > num3)
        {
          num4 = 1;
        }
        else
        {
          if ((num2 != num3) ? false : true)
          {
            num4 = 0;
          }
          else
          {
            num4 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, num2, num3);
          }
        }
      }
      num = num4;
      if (num < 0)
      {
        return num;
      }
      if (num > 0)
      {
        return num;
      }
      float num5 = this.horizontal;
      float num6 = tableMargin.horizontal;
      if (num5 < num6)
      {
        return -1;
      }
      if (num5 > num6)
      {
        return 1;
      }
      if ((num5 != num6) ? false : true)
      {
        return 0;
      }
      return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, num5, num6);
    }

    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
      int num = 0;
      // Hashes horizontal before vertical, the reverse of the comparison order; because the order
      // is fixed, equal margins still hash equally. The first step gives -1640531527 +
      // h(horizontal).
      num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, horizontal) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, vertical) + ((num << 6) + (num >> 2)));
      return num;
    }

    public override int GetHashCode()
    {
      return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
      // Null or any other type returns false.
      if (!(obj is TableMargin))
      {
        return false;
      }
      TableMargin tableMargin = (TableMargin)obj;
      // Uses plain ==, so a NaN in either field makes this overload return false even for an
      // identical copy, unlike Equals(TableMargin).
      if (this.vertical == tableMargin.vertical)
      {
        return this.horizontal == tableMargin.horizontal;
      }
      return false;
    }

    /// <summary>
    /// Takes vertical first, then horizontal. There is no range check, so negative or NaN values
    /// are stored as given.
    /// </summary>
    public TableMargin(float vertical, float horizontal)
    {
      this.vertical = vertical;
      this.horizontal = horizontal;
    }

    public float Vertical
    {
      get
      {
        return vertical;
      }
    }

    public float Horizontal
    {
      get
      {
        return horizontal;
      }
    }

    public bool Equals(TableMargin obj)
    {
      float num = this.vertical;
      float num2 = obj.vertical;
      // True when the values are equal or when both are NaN, since x != x holds only for NaN. A
      // NaN against a number is false, so (NaN, 1) equals (NaN, 1) here.
      if ((num == num2) ? true : ((num != num) ? (num2 != num2) : false))
      {
        num = this.horizontal;
        num2 = obj.horizontal;
        if (!((num == num2) ? true : ((num != num) ? (num2 != num2) : false)))
        {
          return false;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Delegates after an is-check, so it keeps the NaN-equals-NaN rule, and null returns false.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is TableMargin))
      {
        return false;
      }
      return Equals((TableMargin)obj);
    }
  }

}
