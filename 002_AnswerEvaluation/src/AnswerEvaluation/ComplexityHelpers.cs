/*
 * Judges whether a formula is more complex than a reference form, or trivial under light
 * simplification, using Complexity vectors. The static constructor sets the shared Complexity unit
 * values that ComplexityOfRational combines.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

using Formulas;
using Mathematics.SymbolicAlgebra.Simplification;
using Mathematics.Results;

namespace AnswerEvaluation {
internal static class ComplexityHelpers {
internal static bool IsMoreComplexThanSimplified(FSharpOption<Formulas.Formula> official, Formulas.Formula f, bool treatSurdsAsSimple) {
  // With no official form given, the reference is f fully simplified; otherwise the official form
  // is used as it stands.
  FSharpValueOption<Formulas.Formula> simplified = (official == null)
    ? Simplify.simplify(SimplificationLevel.Full, f)
    : FSharpValueOption<Formulas.Formula>.NewValueSome(official.Value);
  // If full simplification yields nothing, f is reported as more complex.
  if (simplified.IsNone) {
    return true;
  }
  Formulas.Formula simplifiedToCompare = simplified.Value;
  // Both sides are measured with the same flags so their vectors are comparable.
  return Complexity.ofFormula(true, treatSurdsAsSimple, f).IsVectorGreaterThan(Complexity.ofFormula(true, treatSurdsAsSimple, simplifiedToCompare));
}
internal static bool IsTrivialUnderLightSimplify(Formulas.Formula f, Unit unitVar0) {
  FSharpValueOption<Tuple<Formulas.Formula, bool>> tracked = Simplify.simplifyTracked(SimplificationLevel.Light, f);
  // No result from light simplification counts as trivial; otherwise the flag paired with the
  // result is returned.
  if (tracked.IsNone) {
    return true;
  }
  return tracked.Value.Item2;
}
internal static bool CompareAtLevel(Complexity @this, Complexity b, System.Int32 i) {
  return @this.atLeast(i) >= b.atLeast(i);
}
internal static Complexity ComplexityOfRational(Rational ra) {
  // Zero costs nothing; for example -3/4 costs PositiveFraction plus UnaryNegation, while 5 costs
  // just PositiveInteger.
  return ra.n == 0 ? new Complexity(0, 0, 0, 0, 0) : (ra.d == 1 ? ra.n > 0 ? Complexity.PositiveInteger : (Complexity.PositiveInteger) + (Complexity.UnaryNegation) : ra.n > 0 ? Complexity.PositiveFraction : (Complexity.PositiveFraction) + (Complexity.UnaryNegation));
}
static ComplexityHelpers() {
  Complexity.UnaryNegation = new Complexity(0, 0, 0, 0, 1);
  Complexity.PositiveInteger = new Complexity(0, 0, 0, 1, 0);
  Complexity.Variable = new Complexity(0, 0, 1, 0, 0);
  Complexity.Arithmetic = new Complexity(0, 0, 1, 0, 0);
  Complexity.ComplexBivariateOrUnivariate = new Complexity(0, 1, 0, 0, 0);
  Complexity.High = new Complexity(1, 0, 0, 0, 0);
  // This must run after PositiveInteger and Arithmetic are set, since it is built from them.
  Complexity.PositiveFraction = (2 * Complexity.PositiveInteger) + (Complexity.Arithmetic);
}
[Serializable]
internal sealed class IdentityBoolFunction : FSharpFunc<bool, bool> {
  [DebuggerNonUserCode]
  internal IdentityBoolFunction() {
  }
  public override bool Invoke(bool x) {
    return x;
  }
  internal static readonly IdentityBoolFunction Instance = new IdentityBoolFunction();
}
}
}
