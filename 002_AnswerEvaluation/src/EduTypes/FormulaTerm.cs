/*
 * Defines FormulaTerm, a value with six cases: raw TeX text, a footnote, a formula with an
 * optional transform list and number display, univariate data, a conditional that picks a term by
 * statement, and a list of terms. Each case is a nested subclass identified by an integer tag.
 * GetTexInner walks a term and passes text and footnotes to two callbacks. GetTeX gathers only the
 * text into one string, while GetHyperTex splits the output into HyperTex elements around
 * footnotes. Replace rebuilds a term with substitutions applied, Variables collects its variable
 * characters, and hashing mixes the tag with each field's hash.
 */
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using FunctionClosures = AnswerEvaluation.FormulaRendering.FunctionClosures;

namespace EduTypes {
  [CompilationMapping(SourceConstructFlags.SumType)]
  [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), RequireQualifiedAccess]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public abstract partial class FormulaTerm : IEquatable<FormulaTerm>, IStructuralEquatable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    [DebuggerNonUserCode]
    internal FormulaTerm(int _tag) {
      this._tag = _tag;
    }
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static FormulaTerm NewTeX(string item) {
      return new FormulaTerm.TeX(item);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static FormulaTerm NewFootnote(string item) {
      return new FormulaTerm.Footnote(item);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static FormulaTerm NewѪFormula(Formulas.Formula item1, FSharpOption<FSharpList<Formulas.FTran>> item2, FSharpOption<FloatDisplay> item3, bool _includeDollars) {
      return new FormulaTerm.ѪFormula(item1, item2, item3, _includeDollars);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    public static FormulaTerm NewDataF(Formulas.UnivariateDataF item1, FSharpOption<FloatDisplay> item2) {
      return new FormulaTerm.DataF(item1, item2);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    public static FormulaTerm NewConditional(FSharpList<Tuple<Formulas.Statement, FormulaTerm>> item1, FormulaTerm _defaultFT) {
      return new FormulaTerm.Conditional(item1, _defaultFT);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
    public static FormulaTerm NewѪList(ImmutableArray<FormulaTerm> item) {
      return new FormulaTerm.ѪList(item);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
    public int Tag {
      [DebuggerNonUserCode]
      get {
        return this._tag;
      }
    }
    public override string ToString() {
      return FSUtils.ToStr.anyToString(this);
    }

    /// <summary>
    /// Starts from the tag and folds in each field, so two cases with equal payloads still hash
    /// differently. Fields are folded from the last to the first, and nested FormulaTerm fields
    /// recurse through the same comparer.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if (this != null) {
        int hash = 0;
        switch (this.Tag) {
          case 0:
            FormulaTerm.TeX tex = (FormulaTerm.TeX)((object)this);
            hash = 0;
            int texSeed = -1640531527;
            string item = tex.item;
            int texItemHash;
            if (item != null) {
              texItemHash = item.GetHashCode();
            }
            else {
              texItemHash = 0;
            }
            // Each step computes constant + (fieldHash + (hash << 6) + (hash >> 2)). For a TeX
            // with a null item, hash is 0 and the item hash is 0, giving exactly -1640531527. A
            // Footnote with a null item starts at 1, adds 64 + 0, and gives -1640531463.
            hash = (texSeed + (texItemHash + ((hash << 6) + (hash >> 2))));
            break;
          case 1:
            FormulaTerm.Footnote footnote = (FormulaTerm.Footnote)((object)this);
            hash = 1;
            int footnoteSeed = -1640531527;
            item = footnote.item;
            int footnoteItemHash;
            if (item != null) {
              footnoteItemHash = item.GetHashCode();
            }
            else {
              footnoteItemHash = 0;
            }
            hash = (footnoteSeed + (footnoteItemHash + ((hash << 6) + (hash >> 2))));
            break;
          case 2:
            FormulaTerm.ѪFormula formula = (FormulaTerm.ѪFormula)((object)this);
            hash = 2;
            // The bool counts as 1 or 0, so ѪFormula terms that differ only in dollar wrapping
            // hash differently.
            hash = (-1640531527 + ((formula._includeDollars ? 1 : 0) + ((hash << 6) + (hash >> 2))));
            hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<FloatDisplay>>(comp, formula.item3) + ((hash << 6) + (hash >> 2))));
            hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<FSharpList<Formulas.FTran>>>(comp, formula.item2) + ((hash << 6) + (hash >> 2))));
            hash = (-1640531527 + (formula.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2))));
            break;
          case 3:
            FormulaTerm.DataF dataF = (FormulaTerm.DataF)((object)this);
            hash = 3;
            hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<FloatDisplay>>(comp, dataF.item2) + ((hash << 6) + (hash >> 2))));
            hash = (-1640531527 + (dataF.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2))));
            break;
          case 4:
            FormulaTerm.Conditional conditional = (FormulaTerm.Conditional)((object)this);
            hash = 4;
            // The default term is hashed first and the branch list second, so the same terms in a
            // different arrangement give a different result.
            hash = (-1640531527 + (conditional._defaultFT.GetHashCode(comp) + ((hash << 6) + (hash >> 2))));
            hash = (-1640531527 + (conditional.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2))));
            break;
          case 5:
            FormulaTerm.ѪList list = (FormulaTerm.ѪList)((object)this);
            hash = 5;
            // The array is hashed through the comparer, so element terms contribute structurally
            // rather than by reference.
            hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<FormulaTerm>>(comp, list.item) + ((hash << 6) + (hash >> 2))));
            break;
        }
        return hash;
      }
      return 0;
    }
    /// <summary>
    /// Sealed so every case shares this structural hash, using the generic equality comparer.
    /// </summary>
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }


    /// <summary>
    /// Uses a loop so that a Conditional replaces t and continues without a nested call, while a
    /// list recurses once per element. Text arrives in document order, and each footnote reaches
    /// its callback at the point where it occurs, between the text around it.
    /// </summary>
    public static void GetTexInner(FSharpFunc<string, Unit> addText, FSharpFunc<string, Unit> addFootnote, FormulaTerm t, FSharpList<Formulas.FTran> defaultFTran, FloatDisplay defaultFD, [OptionalArgument] FSharpOption<bool> inMathMode) {
      while (true) {
        switch (t.Tag) {
          case 0:
            addText.Invoke(((FormulaTerm.TeX)t).item);
            return;
          case 1:
            addFootnote.Invoke(((FormulaTerm.Footnote)t).item);
            return;
          case 2: {
              FormulaTerm.ѪFormula rePat = (FormulaTerm.ѪFormula)t;
              // Per-term settings win, and the caller's defaults apply only when the term's option
              // is None.
              FloatDisplay floatDisplay = Operators.DefaultArg<FloatDisplay>(rePat.item3, defaultFD);
              FSharpList<Formulas.FTran> transformation = Operators.DefaultArg<FSharpList<Formulas.FTran>>(rePat.item2, defaultFTran);
              Formulas.Formula item = rePat.item1;
              bool includeDollars = rePat._includeDollars;
              string arg;
              FSharpValueOption<Formulas.Formula> transformed = Formulas.FTransform.transform(transformation, item);
              // A ValueNone from the transform means it produced no formula; the literal ERR is
              // emitted in its place so rendering carries on.
              if (transformed.Tag == 0) {
                arg = "ERR";
              }
              else {
                arg = global::TeX.Display.formula(floatDisplay).Invoke(transformed.Item);
              }
              string arg2 = arg;
              // Without dollars the TeX goes out as is. With them it becomes $...$, so "x^2" is
              // emitted as "$x^2$".
              if (!includeDollars) {
                addText.Invoke(arg2);
              }
              else {
                addText.Invoke("$" + arg2 + "$");
              }
              return;
            }
          case 3: {
              FormulaTerm.DataF rePat2 = (FormulaTerm.DataF)t;
              Formulas.UnivariateDataF item = rePat2.item1;
              FSharpFunc<string, Unit> appendText = addText;
              // A None display falls back to FloatDisplay.DefaultFloatDisplay directly, not to
              // defaultFD. Only the first item of the returned tuple is emitted.
              FloatDisplay floatDisplay2 = Operators.DefaultArg<FloatDisplay>(rePat2.item2, FloatDisplay.DefaultFloatDisplay);
              appendText.Invoke(global::TeX.Display.univariateDataFwithBrackets(floatDisplay2, item).Item1);
              return;
            }
          case 4: {
              FormulaTerm.Conditional conditional = (FormulaTerm.Conditional)t;
              FSharpList<Tuple<Formulas.Statement, FormulaTerm>> item2 = conditional.item1;
              FormulaTerm item3 = conditional._defaultFT;
              // Finds the first pair accepted by StatementTrueFilter. A None result (null for an
              // F# option) means no branch matched, so the default term is rendered.
              FSharpOption<Tuple<Formulas.Statement, FormulaTerm>> fromMaybe = ListModule.TryFind<Tuple<Formulas.Statement, FormulaTerm>>(FunctionClosures.StatementTrueFilter.Instance, item2);
              FormulaTerm t2 = (fromMaybe != null) ? fromMaybe.Value.Item2 : item3;
              // Reassigning t and breaking out of the switch lets the while loop render the chosen
              // branch with the same callbacks and defaults.
              t = t2;
              break;
            }
          case 5: {
              FormulaTerm.ѪList rePat3 = (FormulaTerm.ѪList)t;
              // Elements render in array order into the same callbacks; an empty list emits
              // nothing.
              foreach (FormulaTerm current in rePat3.item) {
                GetTexInner(addText, addFootnote, current, defaultFTran, defaultFD, inMathMode);
              }
              return;
            }
          default:
            return;
        }
      }
    }

    /// <summary>
    /// Footnotes are routed to IgnoreString.Instance instead of the builder, so the returned string
    /// holds only the TeX text pieces.
    /// </summary>
    public string GetTeX(Microsoft.FSharp.Collections.FSharpList<Formulas.FTran> defaultFTran, FloatDisplay defaultFD, [OptionalArgument] FSharpOption<bool> inMathMode) {
      System.Text.StringBuilder SB = new System.Text.StringBuilder();
      FormulaTerm.GetTexInner(new FunctionClosures.StringBuilderAppender(SB), FunctionClosures.IgnoreString.Instance, this, defaultFTran, defaultFD, inMathMode);
      return SB.ToString();
    }
    /// <summary>
    /// The shared ref cell holds the builder for pending text. The footnote collector receives both
    /// the element builder and that cell, so footnotes can be placed among the text elements.
    /// </summary>
    internal HyperTex GetHyperTex(Microsoft.FSharp.Collections.FSharpList<Formulas.FTran> defaultFTran, FloatDisplay defaultFD) {
      ImmutableArray<HyperTexElement>.Builder builder = ImmutableArray.CreateBuilder<HyperTexElement>();
      FSharpRef<StringBuilder> tmp = new FSharpRef<System.Text.StringBuilder>(new StringBuilder());
      FSharpFunc<string, Unit> addText = new FunctionClosures.CurrentBuilderAppender(tmp);
      FSharpFunc<string, Unit> addFootnote = new FunctionClosures.TexFootnoteCollector(builder, tmp);
      // inMathMode is passed as Some(false) here rather than left unset.
      FormulaTerm.GetTexInner(addText, addFootnote, this, defaultFTran, defaultFD, FSharpOption<bool>.Some(false));
      // Whatever text is still in the cell's builder after the walk is added as the last Tex
      // element. Without this step, text after the final footnote would not appear.
      builder.Add(HyperTexElement.NewTex(tmp.contents.ToString()));
      return new HyperTex(builder.ToImmutable());
    }

    /// <summary>
    /// Returns a new term and leaves this one unchanged. ѪFormula keeps its transform, display and
    /// dollar settings and changes only the formula. Lists and conditionals recurse into their
    /// children.
    /// </summary>
    public FormulaTerm Replace(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) {
      switch (this.Tag) {
        case 2: {
            FormulaTerm.ѪFormula rePat = (FormulaTerm.ѪFormula)((object)this);
            Formulas.Formula item = rePat.item1;
            FSharpOption<FSharpList<Formulas.FTran>> item2 = rePat.item2;
            FSharpOption<FloatDisplay> item3 = rePat.item3;
            bool includeDollars = rePat._includeDollars;
            return FormulaTerm.NewѪFormula(Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, item), item2, item3, includeDollars);
        }
        case 5: {
            FormulaTerm.ѪList rePat2 = (FormulaTerm.ѪList)((object)this);
            return FormulaTerm.NewѪList(FSUtils.ImmArray.map<FormulaTerm, FormulaTerm>(new FunctionClosures.SubstitutionApplier(subs), rePat2.item));
        }
        case 4: {
            FormulaTerm.Conditional rePat3 = (FormulaTerm.Conditional)((object)this);
            // Substitutions reach both every branch pair, through StatementFtSubstituter, and the
            // default term, and the branch order stays the same.
            return FormulaTerm.NewConditional(ListModule.Map<Tuple<Formulas.Statement, FormulaTerm>, Tuple<Formulas.Statement, FormulaTerm>>(new FunctionClosures.StatementFtSubstituter(subs), rePat3.item1), rePat3.defaultFT.Replace(subs));
        }
        case 3: {
            FormulaTerm.DataF rePat4 = (FormulaTerm.DataF)((object)this);
            Formulas.UnivariateDataF item4 = rePat4.item1;
            FSharpOption<FloatDisplay> item5 = rePat4.item2;
            return FormulaTerm.NewDataF(Mathematics.SymbolicAlgebra.Substitution.StatisticalFormula.replaceDataF(subs, item4), item5);
        }
        // TeX and Footnote hold no formula, so the same instance is returned.
        default:
          return this;
      }
    }
    /// <summary>
    /// The default transform list is the single LightSimplify step, which applies only to ѪFormula
    /// terms that carry no transform list of their own.
    /// </summary>
    public HyperTex GetHyperTexDefault() {
      FormulaTerm self = this;
      return self.GetHyperTex(FSharpList<Formulas.FTran>.Cons(Formulas.FTran.LightSimplify, FSharpList<Formulas.FTran>.Empty), FloatDisplay.DefaultFloatDisplay);
    }

    /// <summary>
    /// Substitution happens before rendering, so the transform and display act on the replaced
    /// formula.
    /// </summary>
    public HyperTex ReplaceAndGetHyperTeXDefault(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) {
      FormulaTerm self = this;
      return self.Replace(subs).GetHyperTex(FSharpList<Formulas.FTran>.Cons(Formulas.FTran.LightSimplify, FSharpList<Formulas.FTran>.Empty), FloatDisplay.DefaultFloatDisplay);
    }

    /// <summary>
    /// Conditional takes the union over every branch and its default, not only the branch that
    /// would render. TeX, Footnote and DataF give the empty set, and so does an empty list.
    /// </summary>
    public FSharpSet<char> Variables {
      get {
        switch (this.Tag) {
          case 0:
            break;
          case 1:
            break;
          case 2: {
              FormulaTerm.ѪFormula rePat = (FormulaTerm.ѪFormula)((object)this);
              return rePat.item1.Variables;
            }
          case 3:
            break;
          case 4: {
              FormulaTerm.Conditional rePat2 = (FormulaTerm.Conditional)((object)this);
              // Each pair adds its own set through StatementFtVariableUnion; the result is unioned
              // with the default term's variables.
              return SetModule.UnionMany<char>(ListModule.Map<Tuple<Formulas.Statement, FormulaTerm>, FSharpSet<char>>(FunctionClosures.StatementFtVariableUnion.Instance, rePat2.item1)) + rePat2.defaultFT.Variables;
            }
          case 5: {
              FormulaTerm.ѪList rePat3 = (FormulaTerm.ѪList)((object)this);
              return SetModule.UnionMany<char>(FSUtils.ImmArray.map<FormulaTerm, FSharpSet<char>>(FunctionClosures.FtVariablesSelector.Instance, rePat3.item));
            }
          default:
            return SetModule.Empty<char>();
        }
        // TeX, Footnote and DataF break out of the switch and reach this empty set.
        return SetModule.Empty<char>();
      }
    }
    /// <summary>
    /// Null or a non-FormulaTerm object gives false; otherwise the typed Equals overload decides.
    /// </summary>
    public sealed override bool Equals(object obj) {
      FormulaTerm tt = obj as FormulaTerm;
      return tt != null && this.Equals(tt);
    }

    [SpecialName, Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class TeX : FormulaTerm {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string item;
      [DebuggerNonUserCode]
      internal TeX(string item) : base(0) {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
      public string Item {
        [DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }
    [SpecialName, Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Footnote : FormulaTerm {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string item;
      [DebuggerNonUserCode]
      internal Footnote(string item) : base(1) {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
      public string Item {
        [DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }
    [SpecialName, Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class ѪFormula : FormulaTerm {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Formulas.Formula item1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<FSharpList<Formulas.FTran>> item2;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<FloatDisplay> item3;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool _includeDollars;
      [DebuggerNonUserCode]
      internal ѪFormula(Formulas.Formula item1, FSharpOption<FSharpList<Formulas.FTran>> item2, FSharpOption<FloatDisplay> item3, bool _includeDollars) : base(2) {
        this.item1 = item1;
        this.item2 = item2;
        this.item3 = item3;
        this._includeDollars = _includeDollars;
      }
      [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
      public Formulas.Formula Item1 {
        [DebuggerNonUserCode]
        get {
          return this.item1;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2, 1), DebuggerNonUserCode]
      public FSharpOption<FSharpList<Formulas.FTran>> Item2 {
        [DebuggerNonUserCode]
        get {
          return this.item2;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2, 2), DebuggerNonUserCode]
      public FSharpOption<FloatDisplay> Item3 {
        [DebuggerNonUserCode]
        get {
          return this.item3;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2, 3), DebuggerNonUserCode]
      public bool includeDollars {
        [DebuggerNonUserCode]
        get {
          return this._includeDollars;
        }
      }
    }
    [SpecialName, Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class DataF : FormulaTerm {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Formulas.UnivariateDataF item1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<FloatDisplay> item2;
      [DebuggerNonUserCode]
      internal DataF(Formulas.UnivariateDataF item1, FSharpOption<FloatDisplay> item2) : base(3) {
        this.item1 = item1;
        this.item2 = item2;
      }
      [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
      public Formulas.UnivariateDataF Item1 {
        [DebuggerNonUserCode]
        get {
          return this.item1;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 3, 1), DebuggerNonUserCode]
      public FSharpOption<FloatDisplay> Item2 {
        [DebuggerNonUserCode]
        get {
          return this.item2;
        }
      }
    }
    [SpecialName, Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Conditional : FormulaTerm {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<Tuple<Formulas.Statement, FormulaTerm>> item1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FormulaTerm _defaultFT;
      [DebuggerNonUserCode]
      internal Conditional(FSharpList<Tuple<Formulas.Statement, FormulaTerm>> item1, FormulaTerm _defaultFT) : base(4) {
        this.item1 = item1;
        this._defaultFT = _defaultFT;
      }
      [CompilationMapping(SourceConstructFlags.Field, 4, 0), DebuggerNonUserCode]
      public FSharpList<Tuple<Formulas.Statement, FormulaTerm>> Item1 {
        [DebuggerNonUserCode]
        get {
          return this.item1;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 4, 1), DebuggerNonUserCode]
      public FormulaTerm defaultFT {
        [DebuggerNonUserCode]
        get {
          return this._defaultFT;
        }
      }
    }
    [SpecialName, Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class ѪList : FormulaTerm {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly ImmutableArray<FormulaTerm> item;
      [DebuggerNonUserCode]
      internal ѪList(ImmutableArray<FormulaTerm> item) : base(5) {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 5, 0), DebuggerNonUserCode]
      public ImmutableArray<FormulaTerm> Item {
        [DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }
  }
}
