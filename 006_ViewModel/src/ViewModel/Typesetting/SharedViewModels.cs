/*
 * Declares shared state types across several namespaces: typesetting styles and typefaces, graph
 * painting and re-entrancy blocking, navigation menu items, search results, question attempts,
 * subscription items, fast-graph data and file-save data. Most are partial classes that hold
 * internal fields and no methods. Several fields are F# functions, options or lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Gjallarhorn;
using Model.Navigation;
using SymbolicAlgebra = Mathematics.SymbolicAlgebra;

namespace ViewModel.Typesetting {
    [Serializable]
    public enum Style { Normal, Bold, Italic, Symbol }
    [Serializable]
    public partial class SKTypefaces {
        /// <summary>
        /// Four typeface slots whose names match the four Style values.
        /// </summary>
        internal SkiaSharp.SKTypeface symbol, normal, italic, bold;
    }
    /// <summary>
    /// Internal, unlike Style, so only code in this assembly can use it.
    /// </summary>
    [Serializable]
    enum Inseparable { Normal, NewLine, Paragraph, DisplayMath }
}

namespace ViewModel.Graph {
    [Serializable]
    internal partial class RetainedPaintable { internal RetainedObject RetainedSource; internal FSharpValueOption<SkiaSharp.SKMatrix> matrix; }
    /// <summary>Used to block recursive actions when repeated setting values</summary>
    [Serializable]
    internal partial class Blocker {
        /// <summary>The action which has been blocked from recurring while another one is in progress.</summary>
        internal FSharpFunc<Unit, Unit> action;
        /// <summary>Whether the action is presently blocked from executing.</summary>
        internal bool isBlocked;
        /// <summary>Whether the action will be queued to happen afterwards</summary>
        internal bool actionQueued;
    }
    [Serializable]
    internal enum XTextAlign { Left, Center, Right, YAxisNumber }

    [Serializable]
    internal enum YTextAlign { Bottom, Line, Center, Top }
}

namespace ViewModel.MainWindow {
    [Serializable]
    public partial class MasterItem {
        /// <summary>
        /// selected is a predicate that, given a NavPage, returns whether this item counts as
        /// selected. getNavPage takes unit, so the page record is produced when the function is
        /// called rather than stored in the item.
        /// </summary>
        internal FSharpFunc<NavPage, bool> selected;
        internal string icon;
        internal FSharpFunc<Unit, NavPageRecord> getNavPage;
        internal string description;
    }
}

namespace ViewModel.MutableVarHolder {
    /// <summary>
    /// Anything exposing a Substitutions value; UpdatingFT and CalcBB each hold one as their
    /// SubsProvider.
    /// </summary>
    public interface IGetSubs {
        SymbolicAlgebra.Substitution.Substitutions Subs { get; }
    }
}

namespace ViewModel.Search {
    [Serializable]
    public partial class SearchResultsVM {
        /// <summary>
        /// SearchResults is a public Gjallarhorn signal that subscribers can observe.
        /// stagedSearchResults is a plain mutable list kept apart from the signal.
        /// </summary>
        public ISignal<ImmutableArray<EduTypes.SearchResult>> SearchResults;
        internal ISignal<FSharpOption<string>> searchResultText;
        internal SearchResultItem.DisplayedFrom displayedFrom;
        internal List<EduTypes.SearchResult> stagedSearchResults;
    }
}



namespace ViewModel.Question {
    [Serializable]
    public enum HintSolButtonStatus { Nothing, Hint, Sol }
    [Serializable]
    public partial class QuestionViewAttemptsVM {
        internal Questions.Attempts.QorSampledRQLAttempts Attempts; internal ImmutableArray<QPVM> QuestionViewModels;
    }
}

namespace ViewModel.Subscriptions {
    [Serializable]
    public partial class PurchasableSubscriptionItemData {
        internal Model.Subscriptions.PurchasableSubscription Subscription;
        internal string priceText;
        internal bool enabled;
    }
}

namespace ViewModel.FastGraphs {
    [Serializable]
    public partial class UpdatingFT {
        internal MutableVarHolder.IGetSubs SubsProvider;
        internal EduTypes.FormulaTerm FormulaData;
    }
    [Serializable]
    public partial class MutableData {
        /// <summary>
        /// init and value are separate fields, so the starting data stays available next to the
        /// current data.
        /// </summary>
        internal Formulas.UnivariateDataF init;
        internal Formulas.UnivariateDataF value;
    }
    [Serializable]
    public partial class CalcBB {
        internal MutableVarHolder.IGetSubs SubsProvider;
        internal GraphTypes.BoundingBox Bounds;
        internal char xVar, yVar;
        internal string xLabelTex, yLabelTex;
        internal AxisSettingsValue XAxisSettings, YAxisSettings;
    }
    [Serializable]
    public partial class MutableFloat {
        /// <summary>
        /// var is an F# option, so None is a valid state; adjusts is an immutable F# list of chars.
        /// </summary>
        internal FSharpOption<char> var;
        internal FSharpList<char> adjusts;
        internal double Value;
    }
}

namespace ViewModel {
    [Serializable]
    public partial class FileSaveData {
        internal string suggestedFileName, content;
    }
}
