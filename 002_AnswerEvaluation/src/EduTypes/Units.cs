/*
 * Units wraps an F# list of (name, exponent) pairs, and its equality, hashing and ordering all
 * defer to that list, so the same parts in a different order make different Units. TeX maps each
 * pair through the superscript formatter, keeping list order, and joins the results with TeX thin
 * spaces inside \mathrm{...}.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace EduTypes
{

  /// <summary>A representation of units and their TeX statements</summary>
  [Serializable]
  public struct Units : IEquatable<Units>,
    IStructuralEquatable, IComparable<Units>, IComparable, IStructuralComparable
  {

    public int CompareTo(Units obj)
    {
      return units.CompareTo(obj.units, GenericComparer);
    }
    public int CompareTo(object obj)
    {
      // Unboxing fails for any object that is not a Units, so mixed-type comparisons throw rather
      // than return a value.
      return CompareTo((Units)obj);
    }
    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
      Units units = (Units)obj;
      return this.units.CompareTo(units.units, comp);
    }

    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      int num = 0;
      // num is always 0 here, so the result is just -1640531527 plus the list's hash, using the
      // same combining step as the other structural types.
      return -1640531527 + ((units.GetHashCode(comp) + ((num << 6) + (num >> 2))));
    }

    public override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
      if (!(obj is Units))
      {
        return false;
      }
      Units units = (Units)obj;
      return this.units.Equals(units.units, comp);
    }

    public Units(FSharpList<System.Tuple<string, int>> units)
    { this.units = units; }

    internal FSharpList<System.Tuple<string, int>> units;
    public FSharpList<System.Tuple<string, int>> UnitParts => this.units;
    public string TeX
    {
      get
      {
        string prefix = @"\mathrm{";
        var parts = ListModule.Map<Tuple<string, int>, string>(AnswerEvaluation.ExponentFormatting.SuperscriptFormatter.Instance, this.units);
        string separator = "\\,";
        // For two parts rendered as a and b this yields \mathrm{a\,b}, and an empty list yields
        // \mathrm{}.
        return prefix + StringModule.Concat(separator, parts) + "}";
      }
    }


    public bool Equals(Units obj)
    {
      return HashCompare.GenericEqualityERIntrinsic(this.units, obj.units);
    }
    public override bool Equals(object obj)
    {
      if (!(obj is Units))
      {
        return false;
      }
      Units units = (Units)obj;
      return this.Equals(units);
    }
  }
}
