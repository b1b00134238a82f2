/*
 * Represents logical statements as a tagged union. A base Statement holds an integer tag: the two
 * shared instances True and False use tags 0 and 1, and the nested subclasses Rel, And, Or, Not
 * and Satisfies carry their payloads under tags 2 to 6. The Statement constructors are internal,
 * so outside code builds cases through the New* factory methods. Hashing switches on the tag and
 * folds each payload's hash into a running value, and Equals(object) hands any Statement to the
 * typed equality. RationalFunction keeps a numerator and a denominator polynomial, divides by
 * cross-multiplying, and OfFormula builds one from a formula by splitting top-level division nodes
 * recursively and reading every other node as a polynomial.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FSUtils;

namespace Formulas
{
  [Serializable]
  [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public partial class Statement : System.IEquatable<Statement>, System.Collections.IStructuralEquatable
  {
    /// <summary>
    /// The case index 0 to 6 that Tag, the hash switch and each subclass constructor must agree on;
    /// a subclass passing a different number would be hashed as the wrong case.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Stores only the tag; each subclass passes its own case number, and the two payload-free
    /// cases call this once each to build their shared instances.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    internal Statement(int _tag)
    {
      this._tag = _tag;
    }
    /// <summary>
    /// True and False each return one shared instance, so every True is the same object and carries
    /// tag 0, and every False carries tag 1.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static Statement True { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return Statement._unique_True; } }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static Statement False { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return Statement._unique_False; } }
    /// <summary>
    /// Each New* factory wraps its arguments in the matching nested subclass, and the
    /// CompilationMapping number on it equals the tag that subclass passes to the base constructor.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static Statement NewRel(Mathematics.Results.Relation item1, Formula item2, Formula item3)
    {
      return new Statement.Rel(item1, item2, item3);
    }
    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    public static Statement NewAnd(FSharpList<Statement> item)
    {
      return new Statement.And(item);
    }
    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    public static Statement NewOr(FSharpList<Statement> item)
    {
      return new Statement.Or(item);
    }
    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
    public static Statement NewNot(Statement item)
    {
      return new Statement.Not(item);
    }
    [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
    public static Statement NewSatisfies(Formula item1, FormulaProperty item2)
    {
      return new Statement.Satisfies(item1, item2);
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public int Tag
    {
      [System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._tag;
      }
    }
    /// <summary>
    /// Built once when the class is initialized; the True and False properties hand out these
    /// instances rather than new ones.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Statement _unique_True = new Statement(0);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Statement _unique_False = new Statement(1);
    /// <summary>
    /// Starts num at the case's tag, then takes each payload field from last to first. For each
    /// field it sets num to that field's hash plus num shifted left 6, plus num shifted right 2,
    /// plus a fixed constant. Nested statements inside And, Or and Not are hashed through comp, so
    /// the whole tree is hashed recursively. Example for Not: num starts at 5, and one mixing step
    /// folds in the inner statement's hash.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      if (this != null)
      {
        var this_1 = (object)this;
        int num = 0;
        switch (this.Tag)
        {
          // True and False have no payload and drop out of the switch to return their tag, so they
          // hash to 0 and 1.
          case 0:
          case 1:
            break;
          case 2:
            {
              Statement.Rel rel = (Statement.Rel)this_1;
              num = 2;
              num = -1640531527 + (rel.item3.GetHashCode(comp) + ((num << 6) + (num >> 2)));
              num = -1640531527 + (rel.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
              // The relation value is hashed with its own GetHashCode, not through comp as the two
              // formulas are.
              num = -1640531527 + (rel.item1.GetHashCode() + ((num << 6) + (num >> 2)));
              return num;
            }
          case 3:
            {
              Statement.And and = (Statement.And)this_1;
              num = 3;
              num = -1640531527 + (and.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
              return num;
            }
          case 4:
            {
              Statement.Or or = (Statement.Or)this_1;
              num = 4;
              num = -1640531527 + (or.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
              return num;
            }
          case 5:
            {
              Statement.Not not = (Statement.Not)this_1;
              num = 5;
              num = -1640531527 + (not.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
              return num;
            }
          case 6:
            {
              Statement.Satisfies satisfies = (Statement.Satisfies)this_1;
              num = 6;
              num = -1640531527 + (satisfies.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
              num = -1640531527 + (satisfies.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
              return num;
            }
        }
        return this._tag;
      }
      else
      {
        return 0;
      }
    }
    /// <summary>
    /// Calls the comparer overload with F#'s generic equality comparer, so lists and nested
    /// statements are hashed by content rather than by reference.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// A null or a non-Statement argument gives false; otherwise the typed Equals(Statement)
    /// decides.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      var that = obj as Statement;
      if (that != null) { return this.Equals(that); }
      else return false;
    }
    /// <summary>
    /// Tag 2 case: item1 is the relation, and item2 and item3 are the two formulas it is applied
    /// to.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName]
    public class Rel : Statement
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Mathematics.Results.Relation item1;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Formula item2;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Formula item3;
      [System.Diagnostics.DebuggerNonUserCode]
      internal Rel(Mathematics.Results.Relation item1, Formula item2, Formula item3) : base(2)
      {
        this.item1 = item1;
        this.item2 = item2;
        this.item3 = item3;
      }
      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      [System.Diagnostics.DebuggerNonUserCode]
      public Mathematics.Results.Relation Item1 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item1; } }
      [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
      [System.Diagnostics.DebuggerNonUserCode]
      public Formula Item2 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item2; } }
      [CompilationMapping(SourceConstructFlags.Field, 2, 2)]
      [System.Diagnostics.DebuggerNonUserCode]
      public Formula Item3 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item3; } }
    }
    /// <summary>
    /// Tag 3 case over an F# list of statements; the constructor stores the list without checking
    /// its length.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName]
    public class And : Statement
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly FSharpList<Statement> item;
      [System.Diagnostics.DebuggerNonUserCode]
      internal And(FSharpList<Statement> item) : base(3)
      {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
      [System.Diagnostics.DebuggerNonUserCode]
      public FSharpList<Statement> Item { [System.Diagnostics.DebuggerNonUserCode] get { return this.item; } }
    }
    /// <summary>
    /// Tag 4 case, with the same list payload shape as And.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName]
    public class Or : Statement
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly FSharpList<Statement> item;
      [System.Diagnostics.DebuggerNonUserCode]
      internal Or(FSharpList<Statement> item) : base(4)
      {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
      [System.Diagnostics.DebuggerNonUserCode]
      public FSharpList<Statement> Item { [System.Diagnostics.DebuggerNonUserCode] get { return this.item; } }
    }
    /// <summary>
    /// Tag 5 case, wrapping a single statement.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName]
    public class Not : Statement
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Statement item;
      [System.Diagnostics.DebuggerNonUserCode]
      internal Not(Statement item) : base(5)
      {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
      [System.Diagnostics.DebuggerNonUserCode]
      public Statement Item { [System.Diagnostics.DebuggerNonUserCode] get { return this.item; } }
    }
    /// <summary>
    /// Tag 6 case, pairing a formula item1 with a FormulaProperty item2.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName]
    public class Satisfies : Statement
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Formula item1;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly FormulaProperty item2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal Satisfies(Formula item1, FormulaProperty item2) : base(6)
      {
        this.item1 = item1;
        this.item2 = item2;
      }
      [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
      [System.Diagnostics.DebuggerNonUserCode]
      public Formula Item1 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item1; } }
      [CompilationMapping(SourceConstructFlags.Field, 6, 1)]
      [System.Diagnostics.DebuggerNonUserCode]
      public FormulaProperty Item2 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item2; } }
    }
  }
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class RationalFunction
  {
    /// <summary>
    /// Kept exactly as built; nothing here reduces common factors or normalizes signs.
    /// </summary>
    internal Polynomial numerator;
    internal Polynomial denominator;

    /// <summary>
    /// Divides by cross-multiplying, so (a/b) / (c/d) gives (a*d)/(b*c). Example: (x/1) / ((x+1)/1)
    /// yields numerator x*1 and denominator 1*(x+1). The result is not reduced, so repeated
    /// division keeps growing both polynomials.
    /// </summary>
    public static RationalFunction operator /(RationalFunction u, RationalFunction v)
    {
      var c = u.numerator * v.denominator;
      var d = u.denominator * v.numerator;
      return new RationalFunction(c, d);
    }

    /// <summary>
    /// Returns None when any part cannot be read as a polynomial in x. A Divide node converts both
    /// sides recursively, and Map2 gives a result only if both succeed. Example: (1/x)/x first
    /// turns 1/x into 1*1 over 1*x, then divides by x/1 to give 1*1 over (1*x)*x.
    /// </summary>
    public static FSharpOption<RationalFunction> OfFormula(char x, Formula f)
    {
      switch(f) {
        case Formula.BinaryFormula f2 when f2.item1 == Mathematics.Results.Bivariate.Divide:
          {
            var den = f2.item3; var num = f2.item2;
            var c = OptionModule.Map2(FuncConvert.FromFunc<RationalFunction, RationalFunction, RationalFunction>((u, v) => u / v), OfFormula(x, num), OfFormula(x, den));
            return c;
          }
        default: { 
          // Only a top-level Divide is split; any other node, including a product or sum that
          // contains a division, must convert whole through Polynomial.FromFormula, and the result
          // is put over a denominator built from 1.
          var p = Polynomial.FromFormula(x, f);
          var d = OptionModule.Map(FuncConvert.FromFunc<Polynomial, RationalFunction>(i => new RationalFunction(i, 1)), p);
          return d;
        }      
      }
    } 
  }
}
