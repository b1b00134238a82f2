/*
 * Works out which variable letters and flags an answer parser should accept for a question. Each
 * context holds the set of needed letters plus three flags: imaginary i, equations allowed, and
 * unit vectors i, j, k. Each factory builds a new context instead of changing an existing one.
 * FromFormulaProperty walks a property tree, derives a context for each leaf from its target
 * formulas, and merges the branches of And, Or and OfForm through Combine, which unions the
 * letters and ORs the flags. VariablesNeeded folds the imaginary flag back in as the letter i, so
 * contexts that pass through Combine or AllowEquations store i in their letter set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Formulas;
using Mathematics;
using FSUtils;


namespace TeX 
{
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class ParsingContext
  {
    /// <summary>
    /// Flags for the answer parser. vecIJK is set when unit vectors i, j or k appear as variables
    /// (a plain i, j or k is then read as one), iIsImaginary reads i as the imaginary unit, and
    /// equationIsPossibleAnswer lets an equation be accepted.
    /// </summary>
    internal bool vecIJK;
    /// <summary>
    /// Letters the answer may use, not counting the imaginary i; read them through VariablesNeeded
    /// to get i added.
    /// </summary>
    internal FSharpSet<char> varsNeeded;
    internal bool iIsImaginary;
    internal bool equationIsPossibleAnswer;
    /// <summary>
    /// Shared fallback returned by Default, used for the integer OfForm case and for property kinds
    /// with no case of their own.
    /// </summary>
    internal static ParsingContext defaultContext;
    /// <summary>
    /// Returns a new set with 'i' added when iIsImaginary holds, leaving the stored set unchanged.
    /// Example: varsNeeded {x} with iIsImaginary gives {i, x}.
    /// </summary>
    public FSharpSet<char> VariablesNeeded {
      get {
        if (iIsImaginary) { return varsNeeded.Add('i'); }
        else return varsNeeded;
      }
    }
    public bool EquationIsPossibleAnswer {
      get { return equationIsPossibleAnswer; }
    }
    public static ParsingContext Default { get { return defaultContext; } }

    /// <summary>
    /// Context for one target: its variables, imaginary i if it contains a complex value, equations
    /// off, and the last flag set when a unit vector i, j or k is a variable.
    /// </summary>
    public static ParsingContext FromTargetFormula(Formulas.Formula f) {
      FSharpSet<char> s = f.Variables; 
      // Constructor arguments are, in order, the letters, the imaginary flag, the equation flag
      // and the unit-vector flag; every factory below uses this order.
      return new ParsingContext(s, f.ContainsComplex, false, SetModule.Exists(FuncConvert.FromFunc<char, bool>(SpecialVariableChars.isVecChar), s)); 
    }

    /// <summary>
    /// Unions the letters of all given formulas and turns on imaginary i if any formula holds a
    /// complex value, while equations and unit vectors stay off. An empty sequence yields no
    /// letters and all flags off.
    /// </summary>
    public static ParsingContext FromFormulas(IEnumerable<Formula> s) 
    {    
      var varsNeeded = SetModule.UnionMany(SeqModule.Map(FuncConvert.FromFunc<Formula, FSharpSet<char>>(f => f.Variables), s));
      var iIsImaginary = SeqModule.Exists(FuncConvert.FromFunc<Formula, bool>(f => f.ContainsComplex), s);
      return new ParsingContext(varsNeeded, iIsImaginary, false, false);
    }

    /// <summary>
    /// Merges contexts by set union of letters and logical OR of each flag. It reads
    /// VariablesNeeded, so a context with imaginary i adds the letter i to the merged set as well
    /// as setting the flag. Example: {x} merged with {y}, where the second allows equations, gives
    /// {x, y} with equations allowed.
    /// </summary>
    public static ParsingContext Combine(IEnumerable<ParsingContext> s) 
    {
      var varsNeeded = SetModule.UnionMany(SeqModule.Map(FuncConvert.FromFunc<ParsingContext, FSharpSet<char>>(f => f.VariablesNeeded), s));
      var iIsImaginary = SeqModule.Exists(FuncConvert.FromFunc<ParsingContext, bool>(f => f.iIsImaginary), s);
      var iIsPossibleAnswer = SeqModule.Exists(FuncConvert.FromFunc<ParsingContext, bool>(f => f.EquationIsPossibleAnswer), s);
      var includesVecIJK = SeqModule.Exists(FuncConvert.FromFunc<ParsingContext, bool>(f => f.vecIJK), s);
      return new ParsingContext(varsNeeded, iIsImaginary, iIsPossibleAnswer, includesVecIJK);
    }

    /// <summary>
    /// Copies a context with equations turned on; because it copies VariablesNeeded, an imaginary
    /// context now also stores i in its letter set.
    /// </summary>
    public static ParsingContext AllowEquations(ParsingContext pc) {
      return new ParsingContext(pc.VariablesNeeded, pc.iIsImaginary, true, pc.vecIJK);
    }

    /// <summary>
    /// Dispatches on the property kind, and each case picks the formulas whose letters the answer
    /// may use.
    /// </summary>
    public static ParsingContext FromFormulaProperty(FormulaProperty fp) {
      switch(fp) {
        case FormulaProperty.Relation _:
          var pRel = ((FormulaProperty.Relation) fp);
          return FromTargetFormula(pRel.item2);

        case FormulaProperty.IsCoprimeTo _:
          var pIC = ((FormulaProperty.IsCoprimeTo) fp);
          return FromTargetFormula(pIC.item);

        case FormulaProperty.EvaluatesTo _:
          var p = ((FormulaProperty.EvaluatesTo) fp);
          var l = p.item1;
          // The letters given values by the inputs are the ones needed.
          var varList = SeqModule.ToList(l.numeric.Select(t => t.Key));
          var vars = new FSharpSet<char>(varList);
          return new ParsingContext(vars, false, false, false);

        case FormulaProperty.IsAFactorOf _:
          var pIAFO = ((FormulaProperty.IsAFactorOf) fp);
          var pIAFOP = pIAFO.item;
          var vars2 = SetModule.Singleton(pIAFOP.var);
          return new ParsingContext(vars2, false, false, false);
      
        // The four up-to-constant and class cases take the target's context and add the letter c,
        // so an answer may contain a constant c.
        case FormulaProperty.EqualUpToConstant _: 
          var pEC = ((FormulaProperty.EqualUpToConstant) fp);
          var pEC2 = FromTargetFormula(pEC._g);
          return new ParsingContext(pEC2.VariablesNeeded.Add('c'), pEC2.iIsImaginary, false, pEC2.vecIJK);

        case FormulaProperty.IsAdditiveClass _: 
          var pIAC = ((FormulaProperty.IsAdditiveClass) fp);
          var pIAC2 = FromTargetFormula(pIAC.item);
          return new ParsingContext(pIAC2.VariablesNeeded.Add('c'), pIAC2.iIsImaginary, false, pIAC2.vecIJK);

        case FormulaProperty.EqualUpToMultiplicativeConstant _: 
          var pEMC = ((FormulaProperty.EqualUpToMultiplicativeConstant) fp);
          var pEMC2 = FromTargetFormula(pEMC.item);
          return new ParsingContext(pEMC2.VariablesNeeded.Add('c'), pEMC2.iIsImaginary, false, pEMC2.vecIJK);

        case FormulaProperty.IsMultiplicativeClass _:
          var pIMC = ((FormulaProperty.IsMultiplicativeClass) fp);
          var pIMC2 = FromTargetFormula(pIMC.item);
          return new ParsingContext(pIMC2.VariablesNeeded.Add('c'), pIMC2.iIsImaginary, false, pIMC2.vecIJK);

        case FormulaProperty.IsFactorizedPolynomial _:
          var fac = ((FormulaProperty.IsFactorizedPolynomial) fp);
          return FromTargetFormula(fac._f);

        // Uses the outer form's letters minus its free variables. Example: outer letters {a, x}
        // with free variables {a} give {x}. The unit-vector flag is off here.
        case FormulaProperty.OuterForm _: 
          var p1 = ((FormulaProperty.OuterForm) fp);
          var outerForm = p1._outerForm;
          var l2 = p1._freeVars;
          var ivs3 = outerForm.Variables;
          var excl3 = new FSharpSet<char>(l2);
          return new ParsingContext(ivs3 - excl3, outerForm.ContainsComplex, false, false);

        // Takes the outer letters minus the names bound by the inner equalities, plus every letter
        // on their right-hand sides. Example: outer {u, x} with the inner pair (u, x+y) gives {x}
        // plus {x, y}, which is {x, y}.
        case FormulaProperty.OuterFormWithInnerEqualities _: 
          var p2 = ((FormulaProperty.OuterFormWithInnerEqualities) fp);    
          var innerVars = p2._innerVars;
          var outerForm2 = p2._outerForm;
          var ovs2 = outerForm2.Variables;
          var excl21 = FSUtils.ImmArray.map(FuncConvert.FromFunc<Tuple<char, Formula>, char>(t => t.Item1), innerVars);
          var excl2 = new FSharpSet<char>(excl21);
          var incl = ovs2 - excl2;
          var ivs2 = FSUtils.ImmArray.map(FuncConvert.FromFunc<Tuple<char, Formula>, FSharpSet<char>>(t => t.Item2.Variables), innerVars);
          var ivs = SetModule.UnionMany(ivs2);
          var vars3 = incl + ivs;
          return new ParsingContext(vars3, outerForm2.ContainsComplex, false, false);

        // Pools the formula with both sides of the given equation; equations remain off, since
        // FromFormulas never turns them on.
        case FormulaProperty.EqualsGivenEquation _:
          var e = ((FormulaProperty.EqualsGivenEquation) fp);
          var f = e.item1; var eq = e.item2;
          return FromFormulas(FSharpList<Formula>.Cons(f, FSharpList<Formula>.Cons(eq.lhs, FSharpList<Formula>.Cons(eq.rhs, FSharpList<Formula>.Empty))));

        // A negated property needs the same letters and flags as the property itself.
        case FormulaProperty.Not _: 
          var pN = ((FormulaProperty.Not) fp);
          var pN2 = pN.item;
          return FromFormulaProperty(pN2);

        // And and Or both combine their branches' contexts, so letters and flags from every branch
        // are accepted.
        case FormulaProperty.And _: 
          var and = ((FormulaProperty.And) fp);
          var l3 = and.item;
          var l4 = ListModule.Map(FuncConvert.FromFunc<FormulaProperty, ParsingContext>(x => FromFormulaProperty(x)), l3);
          return Combine(l4);

        case FormulaProperty.Or _: 
          var or = ((FormulaProperty.Or) fp);
          var l5 = or.item;
          var l6 = ListModule.Map(FuncConvert.FromFunc<FormulaProperty, ParsingContext>(x => FromFormulaProperty(x)), l5);
          return Combine(l6);
        
        case FormulaProperty.OfForm _: 
          var of = ((FormulaProperty.OfForm) fp);
          var f2 = of.item;
          // An integer form needs no letters, so the default context is returned; any other form
          // is cast to Minus, and its two sub-properties are combined.
          if (f2 is FForm.IntegerCase) {
            return Default;
          }
          var m = ((FForm.Minus) f2);
          var ps = FSharpList<ParsingContext>.Cons(FromFormulaProperty(m.item1), FSharpList<ParsingContext>.Cons(FromFormulaProperty(m.item2), FSharpList<ParsingContext>.Empty));
          return Combine(ps);

        default:
          return Default;
      }
    }
  }
}
