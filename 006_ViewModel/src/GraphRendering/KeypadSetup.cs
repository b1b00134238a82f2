/*
 * Sets up the formula keypad and the typed-text shortcuts, and supplies small function objects for
 * the view models' input handling. The static constructor builds key sequences and assigns them to
 * static fields of FormulaInputKeypadVM and to FormulaInputVM.replacements. It runs only when a
 * member of KeypadSetup is first used; using the nested classes alone does not run it. The nested
 * classes wrap single operations as F# function values: mapping characters to keys, raising a
 * LaTeX-change event, applying or testing a shortcut, handling a TeX parse failure, appending
 * atoms, and matching variables behind the cursor.
 */
#pragma warning disable 1591

namespace GraphRendering {

  using System;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using TeX;
  using CSharpMath.Atom;
  using CSharpMath.Atom.Atoms;
  using CSharpMath.Editor;
  using ViewModel.FormulaInput;
  using K = CSharpMath.Editor.MathKeyboardInput;

  internal static class KeypadSetup {

    /// <summary>
    /// Returns the key for the n-th variable that the parsing context needs, if there is one.
    /// </summary>
    internal static FSharpOption<KD> FindVariableKey(ParsingContext settings, int n) {
      // The needed variables are copied into an F# list; TryItem returns None when n is outside
      // it, so the result is None then. For example, with variables x and y, n = 1 gives the key
      // for y and n = 2 gives None.
      FSharpList<char> variables = SeqModule.ToList(settings.VariablesNeeded);
      return OptionModule.Map<char, KD>(CharToKey.Instance, ListModule.TryItem(n, variables));
    }

    /// <summary>
    /// Moves the index n positions back.
    /// </summary>
    internal static MathListIndex MoveBack(MathListIndex index, int n) {
      // Expects n ≥ 0. Each pass steps one position back through Previous; n = 0 returns the index
      // unchanged.
      while (n != 0) {
        index = index.Previous;
        n = n - 1;
      }
      return index;
    }

    /// <summary>
    /// Keeps the argument order, which is the order the presses are sent in.
    /// </summary>
    static FSharpList<K> Keys(params K[] keys) => ListModule.OfArray(keys);

    /// <summary>
    /// Pairs the typed word with the presses that replace it, in the tuple shape that ReplaceAction
    /// and PreviousAtomsPredicate read.
    /// </summary>
    static Tuple<string, FSharpList<K>> Shortcut(string text, params K[] keys) =>
      new Tuple<string, FSharpList<K>>(text, Keys(keys));

    static KeypadSetup() {
      // Each function sequence is the function press followed by a round-bracket pair; abs and
      // sqrt are single presses.
      var sin   = Keys(K.Sine, K.BothRoundBrackets);
      var cos   = Keys(K.Cosine, K.BothRoundBrackets);
      var tan   = Keys(K.Tangent, K.BothRoundBrackets);
      var asin  = Keys(K.ArcSine, K.BothRoundBrackets);
      var acos  = Keys(K.ArcCosine, K.BothRoundBrackets);
      var atan  = Keys(K.ArcTangent, K.BothRoundBrackets);
      var sinh  = Keys(K.HyperbolicSine, K.BothRoundBrackets);
      var cosh  = Keys(K.HyperbolicCosine, K.BothRoundBrackets);
      var tanh  = Keys(K.HyperbolicTangent, K.BothRoundBrackets);
      var abs   = Keys(K.Absolute);
      var ln    = Keys(K.NaturalLogarithm, K.BothRoundBrackets);
      var sqrt  = Keys(K.SquareRoot);

      // The twelve lists are stored in this order.
      FormulaInputKeypadVM.univariateInputs =
        ListModule.OfArray(new[] { sin, cos, tan, asin, acos, atan, sinh, cosh, tanh, abs, ln, sqrt });

      // After LogarithmWithBase, the sequence moves right once, inserts the bracket pair, then
      // moves left twice.
      var logBase = Keys(K.LogarithmWithBase, K.Right, K.BothRoundBrackets, K.Left, K.Left);
      FormulaInputKeypadVM.bivariateInputs = ListModule.OfArray(new[] { logBase });

      // The arithmetic keys are stored wrapped in Some, unlike the keys assigned directly below.
      FormulaInputKeypadVM.DIV   = FSharpOption<KD>.Some(FormulaInputKeypadVM.arithGrey("∕", K.Slash));
      FormulaInputKeypadVM.TIMES = FSharpOption<KD>.Some(FormulaInputKeypadVM.arithGrey("×", K.Multiply));
      FormulaInputKeypadVM.PLUS  = FSharpOption<KD>.Some(FormulaInputKeypadVM.arithGrey("+", K.Plus));
      FormulaInputKeypadVM.MINUS = FSharpOption<KD>.Some(FormulaInputKeypadVM.arithGrey("−", K.Minus));
      FormulaInputKeypadVM.DOT   = FSharpOption<KD>.Some(FormulaInputKeypadVM.arithWhite("·", K.Decimal));

      FormulaInputKeypadVM.EulerKey = FormulaInputKeypadVM.MathKey("e", Keys(K.SmallE), KDFontSize.Standard);
      FormulaInputKeypadVM.PiKey = FormulaInputKeypadVM.MathKey("𝜋", Keys(K.SmallPi), KDFontSize.Standard);

      FormulaInputKeypadVM.LEFT  = FormulaInputKeypadVM.greySymbol("\uE82C", K.Left);
      FormulaInputKeypadVM.RIGHT = FormulaInputKeypadVM.greySymbol("\uE82D", K.Right);

      FormulaInputKeypadVM.LeftBracketKey = FormulaInputKeypadVM.GreyKey("(", K.LeftRoundBracket);
      FormulaInputKeypadVM.RightBracketKey = FormulaInputKeypadVM.GreyKey(")", K.RightRoundBracket);

      FormulaInputKeypadVM.BSPACE = FormulaInputKeypadVM.greySmall("DEL", K.Backspace);
      FormulaInputKeypadVM.CLEAR  = FormulaInputKeypadVM.greySmall("AC", K.Clear);

      FormulaInputKeypadVM.SqrtKey = FormulaInputKeypadVM.MathKey("√", sqrt, KDFontSize.Standard);
      // The squared key sends Power, the digit 2 and then Right, so it is three presses, while POW
      // sends only Power.
      FormulaInputKeypadVM.SQUARED = FormulaInputKeypadVM.MathKey("𝑥²", Keys(K.Power, K.D2, K.Right), KDFontSize.Standard);
      FormulaInputKeypadVM.POW     = FormulaInputKeypadVM.MathKey("𝑥ⁿ", Keys(K.Power), KDFontSize.Standard);
      FormulaInputKeypadVM.LnKey   = FormulaInputKeypadVM.MathKey("ln", ln, KDFontSize.Standard);
      FormulaInputKeypadVM.FACT    = FormulaInputKeypadVM.MathKey("!", Keys(K.Factorial), KDFontSize.Standard);
      FormulaInputKeypadVM.LOGBASE = FormulaInputKeypadVM.MathKey("log", logBase, KDFontSize.Standard);
      // MOD reuses the abs sequence.
      FormulaInputKeypadVM.MOD     = FormulaInputKeypadVM.MathKey("\uE821", abs, KDFontSize.VerySmall);

      // The three-letter trig labels use Small; the longer inverse and hyperbolic labels use
      // VerySmall.
      FormulaInputKeypadVM.SIN  = FormulaInputKeypadVM.MathKey("sin", sin, KDFontSize.Small);
      FormulaInputKeypadVM.COS  = FormulaInputKeypadVM.MathKey("cos", cos, KDFontSize.Small);
      FormulaInputKeypadVM.TAN  = FormulaInputKeypadVM.MathKey("tan", tan, KDFontSize.Small);
      FormulaInputKeypadVM.ASIN = FormulaInputKeypadVM.MathKey("sin⁻¹", asin, KDFontSize.VerySmall);
      FormulaInputKeypadVM.ACOS = FormulaInputKeypadVM.MathKey("cos⁻¹", acos, KDFontSize.VerySmall);
      FormulaInputKeypadVM.ATAN = FormulaInputKeypadVM.MathKey("tan⁻¹", atan, KDFontSize.VerySmall);
      FormulaInputKeypadVM.HSIN = FormulaInputKeypadVM.MathKey("sinh", sinh, KDFontSize.VerySmall);
      FormulaInputKeypadVM.HCOS = FormulaInputKeypadVM.MathKey("cosh", cosh, KDFontSize.VerySmall);
      FormulaInputKeypadVM.HTAN = FormulaInputKeypadVM.MathKey("tanh", tanh, KDFontSize.VerySmall);

      // Typed words that are turned into the matching key presses.
      FormulaInputVM.replacements =
        ListModule.OfArray(new[] {
          Shortcut("ln",   K.NaturalLogarithm),
          Shortcut("log",  K.Logarithm),
          Shortcut("sin",  K.Sine),
          Shortcut("cos",  K.Cosine),
          Shortcut("tan",  K.Tangent),
          Shortcut("sec",  K.Secant),
          Shortcut("csc",  K.Cosecant),
          Shortcut("cot",  K.Cotangent),
          Shortcut("exp",  K.SmallE, K.Power),
          Shortcut("sqrt", K.SquareRoot),
        });
    }

    /// <summary>
    /// Lets VariableKey be passed as an F# function to OptionModule.Map; it holds no state, so one
    /// Instance is shared.
    /// </summary>
    internal sealed class CharToKey : FSharpFunc<char, KD> {
      internal static readonly CharToKey Instance = new CharToKey();

      internal CharToKey() {
      }

      public override KD Invoke(char c) {
        return FormulaInputKeypadVM.VariableKey(c);
      }
    }

    /// <summary>
    /// Remembers the last LaTeX it announced in the shared ref and raises latexChanged only when
    /// the keyboard's LaTeX differs from it. The ref is updated before triggering, so repeated
    /// calls with the same text raise the event once. All three fields must be assigned before
    /// Invoke.
    /// </summary>
    internal sealed class LatexChangeNotifier : FSharpFunc<Unit, Unit> {
      public FormulaInputVM Vm;
      public FSharpEvent<string> latexChanged;
      public FSharpRef<string> currentTriggeredTex;

      /// <summary>
      /// Returning null is the F# unit value.
      /// </summary>
      public override Unit Invoke(Unit unitVar0) {
        var tex = Vm.keyboard.LaTeX;
        if (!String.Equals(tex, currentTriggeredTex.Value)) {
          currentTriggeredTex.Value = tex;
          latexChanged.Trigger(tex);
        }
        return null;
      }
    }

    /// <summary>
    /// A unit-to-unit function with no effect; the single Instance is reused.
    /// </summary>
    internal sealed class NoOpAction : FSharpFunc<Unit, Unit> {
      internal static readonly NoOpAction Instance = new NoOpAction();

      internal NoOpAction() {
      }

      public override Unit Invoke(Unit _) {
        return null;
      }
    }

    /// <summary>
    /// Applies a shortcut by passing the typed word's length and its presses to replace; for
    /// example, "sqrt" passes 4 with the SquareRoot press.
    /// </summary>
    internal sealed class ReplaceAction : FSharpFunc<Tuple<string, FSharpList<K>>, Unit> {
      public FormulaInputVM Vm;

      internal ReplaceAction(FormulaInputVM vm) {
        Vm = vm;
      }

      public override Unit Invoke(Tuple<string, FSharpList<K>> replacement) {
        string text = replacement.Item1;
        FSharpList<K> inputs = replacement.Item2;
        Vm.replace(text.Length, inputs);
        return null;
      }
    }

    /// <summary>
    /// True when previousAtomsAre holds for the shortcut's word; the press list is not consulted.
    /// </summary>
    internal sealed class PreviousAtomsPredicate : FSharpFunc<Tuple<string, FSharpList<K>>, bool> {
      public FormulaInputVM Owner;

      internal PreviousAtomsPredicate(FormulaInputVM owner) {
        Owner = owner;
      }

      public override bool Invoke(Tuple<string, FSharpList<K>> replacement) {
        return Owner.previousAtomsAre(replacement.Item1);
      }
    }

    /// <summary>
    /// Returns the list it receives unchanged.
    /// </summary>
    internal static class IdentityFunc {
      internal static MathList Invoke(MathList list) {
        return list;
      }
    }

    /// <summary>
    /// Ignores its argument and logs the TeX it was built with, then returns a new empty MathList,
    /// so the caller still receives a list.
    /// </summary>
    internal sealed class TexParseFallback {
      public string Tex;

      public TexParseFallback(string tex) {
        Tex = tex;
      }

      internal MathList Invoke(string _) {
        Log.Error("Could not parse TeX: " + Tex);
        return new MathList();
      }
    }

    /// <summary>
    /// Adds each atom it receives to the end of List, in call order.
    /// </summary>
    internal sealed class AtomAppender : FSharpFunc<MathAtom, Unit> {
      public MathList List;

      internal AtomAppender(MathList list) {
        List = list;
      }

      public override Unit Invoke(MathAtom atom) {
        List.Add(atom);
        return null;
      }
    }

    /// <summary>
    /// For a character c at position i of Source, steps back Source.Length − i from insertionIndex
    /// and compares that atom with a Variable for c. With Source "xy", ('x', 0) checks two
    /// positions back and ('y', 1) one position back, so the last character matches the atom just
    /// before insertionIndex. All three fields must be assigned before Invoke.
    /// </summary>
    internal sealed class VariableMatchPredicate : FSharpFunc<Tuple<char, int>, bool> {
      public FormulaInputVM Vm;
      public string Source;
      public MathListIndex insertionIndex;

      public override bool Invoke(Tuple<char, int> charAndIndex) {
        char c = charAndIndex.Item1;
        int i = charAndIndex.Item2;
        MathListIndex index = MoveBack(insertionIndex, Source.Length - i);
        MathAtom atom = Vm.keyboard.MathList.AtomAt(index);
        return atom.EqualsAtom(new Variable(c.ToString()));
      }
    }

    /// <summary>
    /// Takes the index first and the character second, and returns them as (character, index), the
    /// pair shape VariableMatchPredicate reads; one shared Instance.
    /// </summary>
    internal sealed class TupleMaker : OptimizedClosures.FSharpFunc<int, char, Tuple<char, int>> {
      internal static readonly TupleMaker Instance = new TupleMaker();

      internal TupleMaker() {
      }

      public override Tuple<char, int> Invoke(int i, char c) {
        return new Tuple<char, int>(c, i);
      }
    }
  }
}
