/*
 * Partial Xamarin.Forms view classes for coordinate entries, question parts, whole questions,
 * random question lists and document frames. Most of them keep a SimpleCD that collects the
 * disposable views they create, and their Dispose releases it. Answers flow from entry texts or a
 * QuestionPart's getAns function into view-model calls. QPartView swaps its QuestionPart in and
 * out of a container depending on editability, and on disposal saves a successful answer before
 * releasing its resources.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using FSUtils;

using Gjallarhorn;


using System.Drawing;
using SkiaSharp;

using static FSUtils.Helpers;
using Views.BasicViewsAndStyling;

using BaseViews = Views.BasicViewsAndStyling;
using static Views.BasicViewsAndStyling.Entries;
using EduTypes;
using Questions;
using Views.QPViews;
using QP = Questions.Question2;
using static Microsoft.FSharp.Core.FSharpResult<int, string>;

namespace Views.QPViews {
	[Serializable]
	public partial class CoordsFlV : StackLayout, IDisposable {
		internal FSharpList<BaseViews.Entries.MediumLarge> entries;
		public FSharpResult<FSharpList<FloatProperties>, QPAnsError> GetAns() {
			// Takes each entry's Text in list order and passes the string list to CoordsVM.getAns,
			// which returns either float properties or an answer error.
			return ViewModel.Question.CoordsVM.getAns(ListModule.Map(FSharpFunc<BaseViews.Entries.MediumLarge, string>.FromConverter(i => i.Text), entries));
		}
		/// <summary>
		/// Releases nothing, because this class keeps no disposables collection.
		/// </summary>
		void IDisposable.Dispose() { }
	}

	[Serializable]
	public partial class QuestionPart : ContentView, IDisposable {
		/// <summary>
		/// Callers invoke this with unit (null) to read the part's current answer.
		/// </summary>
		public FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>> GetAns => getAns;
		internal FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>> getAns;
		internal SimpleCD disposables;
		void IDisposable.Dispose() {
			disposables.Dispose();
		}
	}
}

namespace Views.Question {
	[Serializable]
	partial class QPartView : StackLayout, IDisposable {
		internal ViewModel.Question.QPVM viewModel;
		internal TeX.ParsingContext context;
		internal SimpleCD disposables;
		internal QP question;

		internal ContentView uiqpContainer = new ContentView();
		/// <summary>
		/// Here null is the F# None value, so Iterate and Map on it do nothing.
		/// </summary>
		internal FSharpOption<QuestionPart> uiqpOpt = null;
		internal FSharpOption<IDisposable> fixedAnsDisp = null;

		internal void UpdateUnsubmittedAnswersDict() {
			// The dictionary is written only when an interaction view model and a current part
			// both exist and the part's answer is Ok; error results are dropped.
			viewModel.QPInteractionVM.Iterate(ivm=>uiqpOpt.Iterate(p=>{var a=p.GetAns.Invoke(null); if(a.IsOk) ivm.UpdateUnsubmittedAnswersDict(a.ResultValue);}));
		}
		void IDisposable.Dispose() {
			// Saves the answer first, because the current part is among the disposables released
			// below.
			UpdateUnsubmittedAnswersDict();
			fixedAnsDisp.Iterate(d => d.Dispose());
			disposables.Dispose();
		}

		internal void refreshUiQpOpt(bool editable) {
			if (editable) {
				// Each editable refresh builds a new part seeded with previous answers and
				// evaluations and registers it in disposables, so earlier parts are released only
				// when this view is disposed.
				QuestionPart part = new QuestionPart(viewModel.PrevAnsWithEvals.Value, null, question, context, null);
				// The top margin scales with the platform factor: a factor of 2 gives 12.
				part.Margin = new Thickness(0, 6 * DevicePlatform.scaleFactor, 0, 0);
				disposables.Add(part);
				uiqpOpt = FSharpOption<QuestionPart>.Some(part);
			} else {
				uiqpOpt = null;
			}
			// When the view is not editable, the content becomes null and the container is
			// cleared.
			uiqpContainer.Content = uiqpOpt.Map(v => (View)v).ToObj();
		}
	}

	[Serializable]
	public partial class QuestionV : StackLayout, IDisposable {
		internal ViewModel.Question.QuestionVM viewModel;
		internal SimpleCD disposables = new SimpleCD();
		void IDisposable.Dispose() {
			disposables.Dispose();
		}
		public View TitleBarView(bool inTest) {
			// Every call builds and registers a new title bar whose score is mapped from the
			// question evaluation.
			TitleBar titleBar = new TitleBar(false, viewModel.TitleBarTex, viewModel.QEval.map(x => x.Score), null, inTest, null);
			disposables.Add(titleBar);
			return titleBar;
		}
	}
}

namespace Views.RandomQuestion {
	[Serializable]
	class RQLTodoV {
		internal FSharpFunc<Unit, Unit> getNewQ;
		internal ContentView contentView = new ContentView();

		/// <summary>
		/// Returns a red prompt while samples remain, a label plus a button that runs getNewQ once
		/// the condition is completed, and null, meaning no view, when all samples are finished but
		/// the condition is not completed.
		/// </summary>
		internal View getView(RQLTodoStatus rt) {
			if (rt.AllSamplesFinished) {
				if (rt.CCCompleted) {
					View completedLabel = new BaseViews.Labels.StandardSized() {
						Text = "You have completed the condition, but click here to try another variant:"
					};
					View getQButton = new BaseViews.RoundButton.Add().With(v => XamarinHelpers.AddButtonClick(v, getNewQ));
					return new StackLayout() { Orientation = StackOrientation.Horizontal }.With(sl => XamarinHelpers.SetChildren(sl, ListModule.OfArray(new View[] { completedLabel, getQButton })));
				} else {
					return null;
				}
			} else {
				var result = new BaseViews.Labels.StandardSized() {
					Text = "Complete the current variant to continue",
					TextColor = Xamarin.Forms.Color.FromRgb(150, 45, 62)
				};
				return result;
			}
		}
	}

	[Serializable]
	public partial class RandomQuestionListV : IDisposable {
		internal SimpleCD disposables = new SimpleCD();
		internal StackLayout stackLayout = new StackLayout();
		internal RQLTodoV todoV = new RQLTodoV();
		internal View titleBarV;
		internal RQLProgressV progressView;
		internal XamarinHelpers.MsgLabel errorV = new XamarinHelpers.MsgLabel();
		public View View {
			get {
				StackLayout result = new StackLayout () { Spacing = 0 };
				XamarinHelpers.SetChildren(result, ListModule.OfArray(new View [] {progressView, stackLayout, todoV.contentView, errorV}));
				return result;
			}
		}
		void IDisposable.Dispose() => disposables.Dispose();
	}
}

namespace Views.DocumentV {
	[Serializable]
	partial class QDV : IDisposable {
		internal Questions.QorSampledRQL question;
		internal SimpleCD disposables = new SimpleCD();
		internal StackLayout qStack = new StackLayout();
		internal View View {
			get {
				// Each read frames qStack under the question's title and registers the frame for
				// disposal.
				TitledAndFramed result = new TitledAndFramed(null, question.QData.Title, qStack, System.Drawing.Color.FromArgb(150, 45, 62));
				disposables.Add(result);
				return result;
			}
		}
		void IDisposable.Dispose() {
			disposables.Dispose();
		}
	}
	[Serializable]
	partial class RQLDV : IDisposable {
		internal SimpleCD disposables = new SimpleCD();
		internal StackLayout qStack = new StackLayout();
		internal View View {
			get {
				// Builds the same kind of frame as QDV but with no title.
				TitledAndFramed result = new TitledAndFramed(null, null, qStack, System.Drawing.Color.FromArgb(150, 45, 62));
				disposables.Add(result);
				return result;
			}
		}
		void IDisposable.Dispose() {
			disposables.Dispose();
		}
	}
}
