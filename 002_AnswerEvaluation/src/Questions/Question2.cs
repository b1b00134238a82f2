/*
 * Defines Question2, an F# union of 24 question cases made usable from C#, where each case is a
 * nested subclass built through a static New factory and identified by the integer stored in _tag.
 * Structural hashing switches on Tag, casts this to the matching subclass and folds the case
 * number and then each field into one int with a shift-add-constant mix. Fields are folded from
 * the last constructor parameter back to the first in every case. The parameterless GetHashCode
 * sends all hashing through F#'s generic equality comparer, so plain .NET hashing and F#
 * structural hashing take the same per-case path.
 */
namespace Questions
{
  using Mathematics.SymbolicAlgebra.Substitution;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using System;
  
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
  [global::System.Serializable]
  [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  public abstract partial class Question2 : global::System.IEquatable<Question2>, global::System.Collections.IStructuralEquatable
  {
    /// <summary>
    /// Case index read by Tag and by the switch in GetHashCode; it is set once in the constructor
    /// and never changes, so a value cannot switch cases after it is built.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    
    /// <summary>
    /// Internal, so only types in this assembly can derive from Question2; outside code can create
    /// cases only through the New factories below.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal Question2(int _tag)
    {
      this._tag = _tag;
    }
    
    /// <summary>
    /// The UnionCase index on each factory is the number GetHashCode expects in Tag for that
    /// subclass. Index 0 is not listed in the switch and is reached through its default branch. The
    /// Ѫ-named factories are hidden from editor completion, while the plainly named ones stay
    /// visible.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static Question2 NewѪInt(int item1, NamedVarCond item2, Substitutions _context)
    {
      // Each call returns a new object. Two calls with equal arguments give distinct references,
      // so only structural comparison makes them match.
      return new Question2.ѪInt(item1, item2, _context);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static Question2 NewѪFlPrec(double _exactAns, EduTypes.FloatPrecision item2, FSharpOption<EduTypes.Units> item3, NamedVarCond item4, Substitutions _context)
    {
      // Arguments are stored in parameter order. GetHashCode folds them in reverse, from _context
      // back to _exactAns.
      return new Question2.ѪFlPrec(_exactAns, item2, item3, item4, _context);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    public static Question2 NewComplex(global::System.Numerics.Complex item1, double _precision)
    {
      return new Question2.Complex(item1, _precision);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
    public static Question2 NewStr(string item)
    {
      return new Question2.Str(item);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static Question2 NewѪMat(double[,] item1, int _dp, FSharpOption<EduTypes.Units> item3)
    {
      return new Question2.ѪMat(item1, _dp, item3);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static Question2 NewѪMatFormulas(Formulas.Formula[,] item1, Formulas.FormulaProperty _additionalGlobalRequirement, FSharpOption<EduTypes.Units> item3)
    {
      return new Question2.ѪMatFormulas(item1, _additionalGlobalRequirement, item3);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
    public static Question2 NewCoordsFl(FSharpList<double> item1, EduTypes.FloatPrecision item2)
    {
      return new Question2.CoordsFl(item1, item2);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)]
    public static Question2 NewCoordsFormulas(FSharpList<Formulas.Formula> item1, Formulas.FormulaProperty _globalRequirement)
    {
      return new Question2.CoordsFormulas(item1, _globalRequirement);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static Question2 NewѪMCf(FSharpList<Tuple<string, bool>> item1, int _correctOptionNumber, FSharpOption<Formulas.Formula> _correctFormula, bool _randomize)
    {
      return new Question2.ѪMCf(item1, _correctOptionNumber, _correctFormula, _randomize);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static Question2 NewѪMCs(FSharpList<Tuple<string, bool>> item1, bool _randomize)
    {
      return new Question2.ѪMCs(item1, _randomize);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 10)]
    public static Question2 NewOrder(FSharpList<Tuple<string, FSharpOption<Question2>>> _choices, FSharpOption<int> _numberValid)
    {
      return new Question2.Order(_choices, _numberValid);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 11)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static Question2 NewѪFaEqualPlusCond(Formulas.Formula item1, Formulas.FormulaProperty item2, FSharpOption<EduTypes.Units> item3, NamedVarCond item4, Substitutions _context)
    {
      return new Question2.ѪFaEqualPlusCond(item1, item2, item3, item4, _context);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 12)]
    public static Question2 NewFormulaCondition(Formulas.FormulaProperty item1, Formulas.Formula _exampleRight, FSharpOption<EduTypes.Units> item3)
    {
      return new Question2.FormulaCondition(item1, _exampleRight, item3);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 13)]
    public static Question2 NewGraph(GraphTypes.GPanel item1, Formulas.Statement _requirement, FSharpList<Tuple<char, double>> _aRightAnswer)
    {
      return new Question2.Graph(item1, _requirement, _aRightAnswer);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 14)]
    public static Question2 NewFaSetCond(FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> item1, bool _revealNumber)
    {
      return new Question2.FaSetCond(item1, _revealNumber);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 15)]
    public static Question2 NewFlSet(FSharpList<double> _exactAnswers, bool _revealNumber, EduTypes.FloatPrecision item3, FSharpOption<EduTypes.Units> item4)
    {
      return new Question2.FlSet(_exactAnswers, _revealNumber, item3, item4);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 16)]
    public static Question2 NewSetMatFl(FSharpList<double[,]> item1, bool _revealNumber, EduTypes.FloatPrecision item3, FSharpOption<EduTypes.Units> item4)
    {
      return new Question2.SetMatFl(item1, _revealNumber, item3, item4);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 17)]
    public static Question2 NewSetMatFa(FSharpList<Tuple<Formulas.Formula[,], Formulas.FormulaProperty>> item1, bool _revealNumber, FSharpOption<EduTypes.Units> item3)
    {
      return new Question2.SetMatFa(item1, _revealNumber, item3);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 18)]
    public static Question2 NewSetCoordsFl(FSharpList<FSharpList<double>> item1, bool _revealNumber, EduTypes.FloatPrecision item3)
    {
      return new Question2.SetCoordsFl(item1, _revealNumber, item3);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 19)]
    public static Question2 NewSetCoordsFa(FSharpList<Tuple<FSharpList<Formulas.Formula>, Formulas.FormulaProperty>> item1, bool _revealNumber)
    {
      return new Question2.SetCoordsFa(item1, _revealNumber);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 20)]
    public static Question2 NewComplexSet(FSharpList<global::System.Numerics.Complex> _exactAnswers, bool _revealNumber, double _precision)
    {
      return new Question2.ComplexSet(_exactAnswers, _revealNumber, _precision);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 21)]
    public static Question2 NewEquation(Formulas.Equation item)
    {
      return new Question2.Equation(item);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 22)]
    public static Question2 NewIntervals(FSharpList<global::Intervals.Interval> item1, bool _revealNumber, global::Intervals.RangeInputType _rangeInputType)
    {
      return new Question2.Intervals(item1, _revealNumber, _rangeInputType);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 23)]
    public static Question2 NewRatio(Formulas.Formula item1, Formulas.Formula item2)
    {
      return new Question2.Ratio(item1, item2);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      get
      {
        return this._tag;
      }
    }
    
    /// <summary>
    /// Builds the hash per case: a starts as the case number, and each field then gives a =
    /// -1640531527 + fieldHash + ((a &lt;&lt; 6) + (a &gt;&gt; 2)). Example for Str holding null: a
    /// = 3, then -1640531527 + 0 + (192 + 0) = -1640531335. Sums past the int range wrap under C#'s
    /// default unchecked arithmetic, and &gt;&gt; keeps the sign of a negative a.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
      if (this != null)
      {
        int a = 0;
        
        // Cases 1 to 23 are listed explicitly. Any other tag, including 0, falls to default and is
        // cast to ѪInt.
        switch (this.Tag)
        {
          case 1:
          {
            // The cast succeeds only if the object created with tag 1 is really a ѪFlPrec;
            // otherwise it throws InvalidCastException.
            Question2.ѪFlPrec item0 = (Question2.ѪFlPrec)this;
            // Seeding a with the case number lets two cases with identical field values still hash
            // differently.
            a = 1;
            // Option fields and some others go through GenericHashWithComparerIntrinsic. F#
            // represents None as null, so calling a method on the field directly would fail for
            // None.
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Substitutions>(comp, item0._context) + ((a << 6) + (a >> 2));
            // item4 is hashed by calling its own GetHashCode(comp) directly, so the call depends
            // on the field holding an object.
            a = -1640531527 + item0.item4.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, item0.item3) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item2.GetHashCode(comp) + ((a << 6) + (a >> 2));
            // The double goes through the comparer-aware helper, so how doubles hash is decided by
            // the comparer, not by this code.
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, item0._exactAns) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 2:
          {
            Question2.Complex item0 = (Question2.Complex)this;
            a = 2;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, item0._precision) + ((a << 6) + (a >> 2));
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Numerics.Complex>(comp, item0.item1) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 3:
          {
            Question2.Str item0 = (Question2.Str)this;
            a = 3;
            // The string is copied to a local so it is read once for both the null test and the
            // hash call.
            string item_a = item0.item;
            
            // Uses the string's own hash, not comp, so a custom comparer has no effect on this
            // case.
            a = -1640531527 + (((object)item_a != null ? item_a.GetHashCode() : 0)) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 4:
          {
            Question2.ѪMat item0 = (Question2.ѪMat)this;
            a = 4;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, item0.item3) + ((a << 6) + (a >> 2));
            // The int is added unchanged. With a = 4 before the seed step applies, decimalPlaces
            // of 2 adds exactly 2 to that step's sum.
            a = -1640531527 + item0.decimalPlaces + ((a << 6) + (a >> 2));
            // The 2-D array is hashed through the generic helper, so its contents rather than its
            // reference decide the value when the comparer is structural.
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[,]>(comp, item0.item1) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 5:
          {
            Question2.ѪMatFormulas item0 = (Question2.ѪMatFormulas)this;
            a = 5;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, item0.item3) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0._additionalGlobalRequirement.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Formulas.Formula[,]>(comp, item0.item1) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 6:
          {
            Question2.CoordsFl item0 = (Question2.CoordsFl)this;
            a = 6;
            a = -1640531527 + item0.item2.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 7:
          {
            Question2.CoordsFormulas item0 = (Question2.CoordsFormulas)this;
            a = 7;
            a = -1640531527 + item0._globalRequirement.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 8:
          {
            Question2.ѪMCf item0 = (Question2.ѪMCf)this;
            a = 8;
            // Booleans become 1 or 0 before mixing. For FaSetCond with _revealNumber true: a = 14,
            // then -1640531527 + 1 + (896 + 3) = -1640530627.
            a = -1640531527 + (item0._randomize ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Formulas.Formula>>(comp, item0._correctFormula) + ((a << 6) + (a >> 2));
            // The option number is added as a raw int, like decimalPlaces in case 4.
            a = -1640531527 + item0._correctOptionNumber + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 9:
          {
            Question2.ѪMCs item0 = (Question2.ѪMCs)this;
            a = 9;
            a = -1640531527 + (item0._randomize ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 10:
          {
            Question2.Order item0 = (Question2.Order)this;
            a = 10;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<int>>(comp, item0._numberValid) + ((a << 6) + (a >> 2));
            // The choices list holds optional nested Question2 values, and its structural hash
            // calls back into this method for each nested question.
            a = -1640531527 + item0._choices.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 11:
          {
            Question2.ѪFaEqualPlusCond item0 = (Question2.ѪFaEqualPlusCond)this;
            a = 11;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Substitutions>(comp, item0._context) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item4.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, item0.item3) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item2.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 12:
          {
            Question2.FormulaCondition item0 = (Question2.FormulaCondition)this;
            a = 12;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, item0.item3) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0._exampleRight.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 13:
          {
            Question2.Graph item0 = (Question2.Graph)this;
            a = 13;
            a = -1640531527 + item0._aRightAnswer.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0._requirement.GetHashCode(comp) + ((a << 6) + (a >> 2));
            // The panel is hashed through the generic helper rather than its own method, so comp
            // governs it like the other values routed this way.
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<GraphTypes.GPanel>(comp, item0.item1) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 14:
          {
            Question2.FaSetCond item0 = (Question2.FaSetCond)this;
            a = 14;
            // The flag is folded before the list, matching the reverse-of-parameters order used in
            // every case.
            a = -1640531527 + (item0._revealNumber ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 15:
          {
            Question2.FlSet item0 = (Question2.FlSet)this;
            a = 15;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, item0.item4) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item3.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + (item0._revealNumber ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0._exactAnswers.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 16:
          {
            Question2.SetMatFl item0 = (Question2.SetMatFl)this;
            a = 16;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, item0.item4) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item3.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + (item0._revealNumber ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 17:
          {
            Question2.SetMatFa item0 = (Question2.SetMatFa)this;
            a = 17;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, item0.item3) + ((a << 6) + (a >> 2));
            a = -1640531527 + (item0._revealNumber ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 18:
          {
            Question2.SetCoordsFl item0 = (Question2.SetCoordsFl)this;
            a = 18;
            a = -1640531527 + item0.item3.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + (item0._revealNumber ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 19:
          {
            Question2.SetCoordsFa item0 = (Question2.SetCoordsFa)this;
            a = 19;
            a = -1640531527 + (item0._revealNumber ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 20:
          {
            Question2.ComplexSet item0 = (Question2.ComplexSet)this;
            a = 20;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, item0._precision) + ((a << 6) + (a >> 2));
            a = -1640531527 + (item0._revealNumber ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0._exactAnswers.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 21:
          {
            Question2.Equation item0 = (Question2.Equation)this;
            a = 21;
            // Equation is the only field here, so the result is one mix step applied to the seed
            // 21.
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Formulas.Equation>(comp, item0.item) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 22:
          {
            Question2.Intervals item0 = (Question2.Intervals)this;
            a = 22;
            // _rangeInputType uses its own comparer-aware hash, and its value changes the result
            // even when the intervals are equal.
            a = -1640531527 + item0._rangeInputType.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + (item0._revealNumber ? 1 : 0) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          case 23:
          {
            Question2.Ratio item0 = (Question2.Ratio)this;
            a = 23;
            a = -1640531527 + item0.item2.GetHashCode(comp) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item1.GetHashCode(comp) + ((a << 6) + (a >> 2));
            return a;
          }
          
          // Reached for tag 0, the ѪInt case, and for any tag not listed above; the cast throws if
          // the object is not a ѪInt.
          default:
          {
            Question2.ѪInt item0 = (Question2.ѪInt)this;
            a = 0;
            a = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Substitutions>(comp, item0._context) + ((a << 6) + (a >> 2));
            a = -1640531527 + item0.item2.GetHashCode(comp) + ((a << 6) + (a >> 2));
            // item1 is an int added directly. Because it is folded last, a change in it shifts the
            // final hash by the same amount, apart from wraparound.
            a = -1640531527 + item0.item1 + ((a << 6) + (a >> 2));
            return a;
          }
        }
      }
      else
      {
        // Returns 0 on this branch, with no case number or field mixing.
        return 0;
      }
    }
    
    /// <summary>
    /// Sealed, so case subclasses cannot replace this hash with one that disagrees with the
    /// structural hash.
    /// </summary>
    public sealed override int GetHashCode()
    {
      // Uses F#'s generic equality comparer, so dictionaries and hash sets see the same structural
      // hash that F# code computes.
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
  }
}
