// Constructors of the closure classes of DocumentSectionBuilders.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
namespace QuestionViews
{
  static partial class DocumentSectionBuilders {
    partial class ProofToggleAction {
      /// <summary>
      /// Stores the proof view as its sole field.
      /// </summary>
      internal ProofToggleAction(Views.DocumentV.ProofDEV @this) {
        this.@this = @this;
      }
    }
    partial class ProofToggleCallback {
      internal ProofToggleCallback(Views.DocumentV.ProofDEV @this) {
        this.@this = @this;
      }
    }
    partial class RevealToggleAction {
      /// <summary>
      /// The revealing view is the only captured value.
      /// </summary>
      internal RevealToggleAction(Views.DocumentV.RevealingView @this) {
        this.@this = @this;
      }
    }
    partial class RevealToggleCallback {
      internal RevealToggleCallback(Views.DocumentV.RevealingView @this) {
        this.@this = @this;
      }
    }
    partial class SubsectionViewFactory {
      internal SubsectionViewFactory(Views.DocumentV.SectionV @this) {
        this.@this = @this;
      }
    }
    partial class SectionContentSequence {
      /// <summary>
      /// The int pc and the current View are supplied by the caller rather than defaulted here. The
      /// caller therefore decides the starting point of this object's state.
      /// </summary>
      internal SectionContentSequence(Views.DocumentV.SectionV @this, int pc, View current) {
        this.@this = @this;
        this.pc = pc;
        this.current = current;
      }
    }
    partial class BuildSectionStack {
      internal BuildSectionStack(Views.DocumentV.SectionV @this) {
        this.@this = @this;
      }
    }
    partial class ElementViewMapper {
      internal ElementViewMapper(Views.DocumentV.SectionV @this, int listLevel) {
        this.@this = @this;
        this.listLevel = listLevel;
      }
    }
    partial class ColumnRowSequence {
      /// <summary>
      /// FSharpList is immutable, so the stored rows cannot change. The enumerator is a live
      /// object, though, and its position is shared with any other holder. Both are built over
      /// Tuple&lt;ColumnWidth, DocumentElement&gt;.
      /// </summary>
      internal ColumnRowSequence(Views.DocumentV.SectionV @this, FSharpList<Tuple<Document.ColumnWidth, Document.DocumentElement>> rows, IEnumerator<Tuple<Document.ColumnWidth, Document.DocumentElement>> @enum, int pc, View current) {
        this.@this = @this;
        this.rows = rows;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }
    }
    partial class RowGroupSequence {
      /// <summary>
      /// The enumerator yields Tuple&lt;View, View&gt;, but current is typed
      /// IEnumerable&lt;View&gt;. So the current value held here is a sequence of views, not a
      /// single view.
      /// </summary>
      internal RowGroupSequence(Views.DocumentV.SectionV @this, FSharpList<Tuple<Document.DocumentElement, Document.DocumentElement>> elementPairs, IEnumerator<Tuple<View, View>> @enum, int pc, IEnumerable<View> current) {
        this.@this = @this;
        this.elementPairs = elementPairs;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }
    }
    partial class BuildTwoColumnGrid {
      /// <summary>
      /// Stores the pair list alongside the section view; BuildPairStack below takes the same two
      /// arguments.
      /// </summary>
      internal BuildTwoColumnGrid(Views.DocumentV.SectionV @this, FSharpList<Tuple<Document.DocumentElement, Document.DocumentElement>> elementPairs) {
        this.@this = @this;
        this.elementPairs = elementPairs;
      }
    }
    partial class BuildPairStack {
      internal BuildPairStack(Views.DocumentV.SectionV @this, FSharpList<Tuple<Document.DocumentElement, Document.DocumentElement>> elementPairs) {
        this.@this = @this;
        this.elementPairs = elementPairs;
      }
    }
    partial class ListItemSequence {
      internal ListItemSequence(int listLevel, Document.ListType listType, FSharpRef<int> number, Document.DocumentElement element, Views.DocumentV.SectionV @this, bool isList, int pc, View current) {
        this.listLevel = listLevel;
        this.listType = listType;
        this.number = number;
        this.element = element;
        this.@this = @this;
        this.isList = isList;
        this.pc = pc;
        this.current = current;
      }
    }
    partial class ElementPairMapper {
      internal ElementPairMapper(Views.DocumentV.SectionV @this) {
        this.@this = @this;
      }
    }
    partial class SubmitInvoker {
      /// <summary>
      /// The closure holds a DocumentV rather than a SectionV.
      /// </summary>
      internal SubmitInvoker(Views.DocumentV.DocumentV @this) {
        this.@this = @this;
      }
    }
  }
}
