/*
 * Small F# function objects and one lookup routine that work on a list of optional transitions,
 * one entry per step, and on formula terms and figures. StepLookup is the centre. For a variable,
 * it picks a value at step gStep in this order: the step's own transition if it matches, then the
 * end value of the latest earlier transition, then the start value of the next later one via
 * FindNextFrom. The choose, filter and symbol-matching closures feed these list pipelines. The
 * substitution closures apply one Substitutions object to terms, term–transition pairs or figures.
 * Closures that capture nothing are shared through static Instance fields.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EduTypes;
using GraphTypes;

namespace AnswerEvaluation {

internal static class TransitionHelpers {

      /// <summary>
      /// Drops the steps up to and including gStep, removes empty steps, keeps the transitions of
      /// the given variable and takes the first. Example: for steps [a:1→2, None, a:4→6] and gStep
      /// 0, the slice is [None, a:4→6], so the candidate is a:4→6 and the result is 4 when it
      /// applies to the start.
      /// </summary>
      internal static FSharpValueOption<double> FindNextFrom (int gStep,  FSharpList<FSharpOption<Transition>> steps, char @var, Microsoft.FSharp.Core.Unit unitVar0) {
            // GetSlice with start gStep + 1 and no end gives the tail after the current step. A
            // null F# option is None, so Choose with the identity closure removes empty steps.
            FSharpOption<Transition> option = ListModule.TryHead<Transition>(ListModule.Filter<Transition>(new TransitionHelpers.SymbolFilter(@var), ListModule.Choose<FSharpOption<Transition>, Transition>((OptionIdentity.Instance), steps.GetSlice(FSharpOption<int>.Some(gStep + 1), null))));
            // A null option is F#'s None, meaning no later transition exists for the variable.
            if (option == null) {
                  return FSharpValueOption<double>.ValueNone;
            }
            FSharpOption<Transition> value = option;
            Transition item = value.Value;
            // Only the first later transition for the variable counts. If its AppliesToStart flag is false
            // the result is ValueNone, and no later transition is tried.
            if (item.AppliesToStart) {
                  return FSharpValueOption<double>.NewValueSome(item.from);
            }
            return FSharpValueOption<double>.ValueNone;
      }

      [Serializable]
      internal sealed class SubstituteFtFunc : FSharpFunc<FormulaTerm, FormulaTerm> {
            /// <summary>
            /// Substitutions captured at construction and reused on every Invoke.
            /// </summary>
            public  Mathematics.SymbolicAlgebra.Substitution.Substitutions subs;
            [DebuggerNonUserCode]
            internal SubstituteFtFunc (Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) {
                  this.subs = subs;
            }
            public  override FormulaTerm Invoke (FormulaTerm ft) {
                  return ft.Replace(subs);
            }
      }

      [Serializable]
      internal sealed class SubstituteFtPairFunc : FSharpFunc<Tuple<FormulaTerm, FSharpOption<Transition>>, Tuple<FormulaTerm, FSharpOption<Transition>>> {
            public  Mathematics.SymbolicAlgebra.Substitution.Substitutions subs;
            [DebuggerNonUserCode]
            internal SubstituteFtPairFunc (Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) {
                  this.subs = subs;
            }
            public  override Tuple<FormulaTerm, FSharpOption<Transition>> Invoke (Tuple<FormulaTerm, FSharpOption<Transition>> tupledArg) {
                  FormulaTerm item = tupledArg.Item1;
                  FSharpOption<Transition> item2 = tupledArg.Item2;
                  return new Tuple<FormulaTerm, FSharpOption<Transition>>(item.Replace(subs), item2);
            }
      }

      [Serializable]
      internal sealed class TransitionScore : FSharpFunc<Tuple<FormulaTerm, FSharpOption<Transition>>, int> {
            [DebuggerNonUserCode]
            internal TransitionScore () {
            }
            public  override int Invoke (Tuple<FormulaTerm, FSharpOption<Transition>> tupledArg) {
                  FormulaTerm item = tupledArg.Item1;
                  FSharpOption<Transition> item2 = tupledArg.Item2;
                  if (item2 != null) {
                        return 2;
                  }
                  return 1;
            }
            /// <summary>
            /// Shared instance, since the closure holds no state.
            /// </summary>
            internal static readonly TransitionHelpers.TransitionScore Instance = new TransitionHelpers.TransitionScore();
      }

      [Serializable]
      internal sealed class SelectTransitionFunc : FSharpFunc<Tuple<FormulaTerm, FSharpOption<Transition>>, FSharpOption<Transition>> {
            [DebuggerNonUserCode]
            internal SelectTransitionFunc () {
            }
            public  override FSharpOption<Transition> Invoke (Tuple<FormulaTerm, FSharpOption<Transition>> tupledArg) {
                  return tupledArg.Item2;
            }
            internal static readonly TransitionHelpers.SelectTransitionFunc Instance = new TransitionHelpers.SelectTransitionFunc();
      }

      [Serializable]
      internal sealed class SymbolMatcher : FSharpFunc<Transition, bool> {
            public char @var;
            [DebuggerNonUserCode]
            internal SymbolMatcher (char @var) {
                  this.@var = @var;
            }
            public  override bool Invoke (Transition t) {
                  return t.Variable == @var;
            }
      }

      [Serializable]
      internal sealed class IdentityOptionFunc : FSharpFunc<FSharpOption<Transition>, FSharpOption<Transition>> {
            [DebuggerNonUserCode]
            internal IdentityOptionFunc () {
            }
            public  override FSharpOption<Transition> Invoke (FSharpOption<Transition> x) {
                  return x;
            }
            internal static readonly TransitionHelpers.IdentityOptionFunc Instance = new TransitionHelpers.IdentityOptionFunc();
      }

      [Serializable]
      internal sealed class StepLookup : FSharpFunc<char, ValueTuple<char, FSharpValueOption<double>>> {
            public int gStep;
            public bool start;
            public  FSharpList<FSharpOption<Transition>> steps;
            [DebuggerNonUserCode]
            internal StepLookup (int gStep, bool start,  FSharpList<FSharpOption<Transition>> steps) {
                  this.gStep = gStep;
                  this.start = start;
                  this.steps = steps;
            }
            /// <summary>
            /// Example: steps are [a:1→2 with AppliesToEnd, None, b:0→5] and gStep is 1. For a, step 1 holds
            /// None, the latest earlier a transition ends at 2, so the result is (a, 2). For b
            /// nothing earlier exists, so the next b transition gives 0, provided its AppliesToStart flag is
            /// set.
            /// </summary>
            public  override ValueTuple<char, FSharpValueOption<double>> Invoke (char @var) {
                  char item = @var;
                  // gStep must be a valid index into steps, because F# list indexing throws
                  // otherwise.
                  FSharpOption<Transition> option = steps[gStep];
                  FSharpOption<Transition> value;
                  Transition item2;
                  FSharpValueOption<double> item3;
                  // When the current step itself moves this variable, start picks its from value
                  // and otherwise its goesTo value. The AppliesTo flags are not consulted on this
                  // path.
                  if (option != null && option.Value.Variable == @var) {
                        value = option;
                        item2 = value.Value;
                        double num;
                        if (start) {
                              num = item2.from;
                        }
                        else {
                        num = item2.goesTo;
                        }
                        item3 = FSharpValueOption<double>.NewValueSome(num);
                  }
                  else {
                        FSharpValueOption<double> valueOption;
                        // Take(gStep) keeps steps 0 to gStep-1, so the current step is excluded.
                        // TryLast then gives the most recent earlier transition for the variable.
                        FSharpOption<Transition> option2 = ListModule.TryLast<Transition>(ListModule.Filter<Transition>(new TransitionHelpers.SymbolMatcher(@var), ListModule.Choose<FSharpOption<Transition>, Transition>((IdentityOptionFunc.Instance), ListModule.Take<FSharpOption<Transition>>(gStep, steps))));
                        FSharpValueOption<double> fSharpValueOption;
                        if (option2 == null) {
                              fSharpValueOption = FSharpValueOption<double>.ValueNone;
                        }
                        else {
                              value = option2;
                              item2 = value.Value;
                              // Only that latest earlier transition is checked. When its AppliesToEnd flag
                              // is false the result is ValueNone here even if an older transition
                              // had the flag set.
                              if (item2.AppliesToEnd) {
                                    fSharpValueOption = FSharpValueOption<double>.NewValueSome(item2.goesTo);
                              }
                              else {
                              fSharpValueOption = FSharpValueOption<double>.ValueNone;
                              }
                        }
                        valueOption = fSharpValueOption;
                        // Tag 0 is ValueNone, meaning there is no usable earlier end value. The
                        // code then falls back to the next later transition's start value, which
                        // may itself be ValueNone.
                        if (valueOption.Tag == 0) {
                              item3 = FindNextFrom(gStep, steps, @var, null);
                        }
                        else {
                        item3 = FSharpValueOption<double>.NewValueSome(valueOption.Item);
                        }
                  }
                  return new ValueTuple<char, FSharpValueOption<double>>(item, item3);
            }
      }

      [Serializable]
      internal sealed class SymbolOfTransition : FSharpFunc<Transition, char> {
            [DebuggerNonUserCode]
            internal SymbolOfTransition () {
            }
            public  override char Invoke (Transition t) {
                  return t.Variable;
            }
            internal static readonly TransitionHelpers.SymbolOfTransition Instance = new TransitionHelpers.SymbolOfTransition();
      }

      [Serializable]
      internal sealed class MapSymbolOption : FSharpFunc<FSharpOption<Transition>, FSharpOption<char>> {
            [DebuggerNonUserCode]
            internal MapSymbolOption () {
            }
            public  override FSharpOption<char> Invoke (FSharpOption<Transition> ts) {
                  return OptionModule.Map<Transition, char>(SymbolOfTransition.Instance, ts);
            }
            internal static readonly TransitionHelpers.MapSymbolOption Instance = new TransitionHelpers.MapSymbolOption();
      }

      [Serializable]
      internal sealed class SymbolFilter : FSharpFunc<Transition, bool> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public char @var;
            [DebuggerNonUserCode]
            internal SymbolFilter (char @var) {
                  this.@var = @var;
            }
            public  override bool Invoke (Transition t) {
                  return t.Variable == @var;
            }
      }

      [Serializable]
      internal sealed class OptionIdentity : FSharpFunc<FSharpOption<Transition>, FSharpOption<Transition>> {
            [DebuggerNonUserCode]
            internal OptionIdentity () {
            }
            public  override FSharpOption<Transition> Invoke (FSharpOption<Transition> x) {
                  return x;
            }
            internal static readonly TransitionHelpers.OptionIdentity Instance = new TransitionHelpers.OptionIdentity();
      }

      [Serializable]
      internal sealed class GraphOfFigure : FSharpFunc<Figure, FSharpOption<Graph>> {
            [DebuggerNonUserCode]
            internal GraphOfFigure () {
            }
            public  override FSharpOption<Graph> Invoke (Figure _arg1) {
                  Figure figure = _arg1;
                  if (!(figure is Figure.TableFigure) && !(figure is Figure.ImageFigure)) {
                        Figure.GraphFigure g = (Figure.GraphFigure)(object)_arg1;
                        return FSharpOption<Graph>.Some(g.item);
                  }
                  return null;
            }
            internal static readonly TransitionHelpers.GraphOfFigure Instance = new TransitionHelpers.GraphOfFigure();
      }

      [Serializable]
      internal sealed class SubstituteFigure : FSharpFunc<Figure, Figure> {
            public  Mathematics.SymbolicAlgebra.Substitution.Substitutions subs;
            [DebuggerNonUserCode]
            internal SubstituteFigure (Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) {
                  this.subs = subs;
            }
            public  override Figure Invoke (Figure f) {
                  return f.Replace(subs);
            }
      }
}
}
