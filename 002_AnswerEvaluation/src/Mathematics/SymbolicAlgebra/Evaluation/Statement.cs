/*
 * Decides whether a logical statement tree is true without substituting inputs. The result is
 * ValueSome true or false when it can be settled and ValueNone when it cannot. evaluateWithoutSubs
 * switches on the statement's case: constants answer directly, relations evaluate and compare both
 * sides, And and Or recurse over their child lists, Not negates its child's result, and Satisfies
 * uses the formula-properties check. BoolNegation is the function object that Not passes to
 * ValueOption.Map.
 */
using Mathematics.Results;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mathematics.SymbolicAlgebra.Evaluation
{
  public static class Statement 
  {
                              public static FSharpValueOption<bool> evaluateWithoutSubs(Formulas.Statement s)
                              {
                                if (s.IsTrue)         { return FSharpValueOption<bool>.NewValueSome(true); }
                                if (s.IsFalse)        { return FSharpValueOption<bool>.NewValueSome(false); }
                                // When both sides evaluate, the relation is checked by value. If
                                // either side cannot be evaluated, only Equals gets a second
                                // chance through the hybrid equality test on the unevaluated
                                // formulas, and every other relation is undecided.
                                if (s.IsRel)          { 
                                                        var x = (Formulas.Statement.Rel) s;
                                                        var rel = x.item1;
                                                        var y = x.item2;
                                                        var z = x.item3;
                                                        var y_ = Formula.evalWithoutInputs.Invoke(y);
                                                        var z_ = Formula.evalWithoutInputs.Invoke(z);
                                                        FSharpValueOption<bool> f;
                                                        if ((y_.IsSome && z_.IsSome))   {
                                                          var a = z_.Value;
                                                          // b holds the left side's value and a the right
                                                          // side's, so probablySatisfies receives them in
                                                          // left, right order despite the letters.
                                                          var b = y_.Value;
                                                          f = FSharpValueOption<bool>.NewValueSome(Result.probablySatisfies(rel, b, a));
                                                        }
                                                        else if (rel == Results.Relation.Equals) { f = Equality.tryHybridEqualityTest(y, z); }
                                                        else { f = FSharpValueOption<bool>.ValueNone; }
                                                        return f;
                                                      }
                                // d holds the running result over the list, in order. A child is
                                // evaluated only while d is still ValueSome true, so the first
                                // false or undecided child fixes the result and later children are
                                // skipped. An empty list gives true. Example: [true, undecided,
                                // false] yields ValueNone, not false.
                                if (s.IsAnd)          { 
                                                        var c = (Formulas.Statement.And) s;
                                                        var c_ = c.item;
                                                        var d = FSharpValueOption<bool>.NewValueSome(true);
                                                        var f = c_;
                                                        // TailOrNull is null only on the empty list, so the
                                                        // loop visits each element once, with f as the
                                                        // current cell and g as its tail.
                                                        var g = f.TailOrNull;
                                                        while (g != null) {
                                                          var h = f.HeadOrDefault;
                                                          var ef = d;var ff = FSharpValueOption<bool>.NewValueSome(true);
                                                          if (ef.Equals(ff, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer)) {
                                                            d = evaluateWithoutSubs(h);
                                                          }
                                                          f = g;
                                                          g = f.TailOrNull;
                                                        }
                                                        return d;
                                                      }
                                // Mirrors And. Children are evaluated while d is still ValueSome
                                // false, the first true or undecided child fixes the result, and
                                // an empty list gives false.
                                if (s.IsOr)           { 
                                                        var c = (Formulas.Statement.Or) s;
                                                        var c_ = c.item;
                                                        var d = FSharpValueOption<bool>.NewValueSome(false);
                                                        var f = c_;
                                                        var g = f.TailOrNull;
                                                        while (g != null) {
                                                          var h = f.HeadOrDefault;
                                                          var ef = d;var ff = FSharpValueOption<bool>.NewValueSome(false);
                                                          if (ef.Equals(ff, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer)) {
                                                            d = evaluateWithoutSubs(h);
                                                          }
                                                          f = g;
                                                          g = f.TailOrNull;
                                                        }
                                                        return d;
                                                      }
                                if (s.IsNot)          { 
                                                        var c = (Formulas.Statement.Not) s;
                                                        var c_ = c.item;
                                                        // An undecided child stays ValueNone; only a decided
                                                        // value is flipped.
                                                        return ValueOption.Map<bool, bool>(BoolNegation.Instance, evaluateWithoutSubs(c_));
                                                      }
                                // This case is never undecided: a non-error outcome from
                                // isSatisfiedBy gives true, and an error gives false. item1 is
                                // passed first and item2 second.
                                if (s.IsSatisfies)    { 
                                                        var x = (Formulas.Statement.Satisfies) s;
                                                        var y = x.item2;
                                                        var z = x.item1;
                                                        var y_ = Formulas.FormulaProperties.isSatisfiedBy(z, y);
                                                        return FSharpValueOption<bool>.NewValueSome(!(y_.IsError));
                                                      }
                                // Any other statement case is reported as undecided.
                                return FSharpValueOption<bool>.ValueNone;
                              }

                              /// <summary>
                              /// Subclasses FSharpFunc so that plain negation can be passed to
                              /// ValueOption.Map. The class has no instance state, so the one
                              /// static Instance is reused.
                              /// </summary>
                              [System.Serializable]
                              internal sealed class BoolNegation : FSharpFunc<bool, bool>
                              {
                                internal static readonly BoolNegation Instance = new BoolNegation();

                                internal BoolNegation() { }

                                public override bool Invoke(bool value) { return !value; }
                              }
  }
}
