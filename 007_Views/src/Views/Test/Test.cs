/*
 * Test-page view classes. TestItemV, AssignmentInfoBar and TestControlV release their collected
 * disposables, and PrevNextButton wraps its click in a delayed async. SummaryPage handles
 * navigation clicks by moving the test view model's current index to the clicked item. When
 * assignment settings exist, an exam that has not started goes through an asynchronous start
 * prompt, and any other unstarted assignment is started directly before navigating.
 */
using System;
using FSUtils;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Xamarin.Forms;
namespace Views.Test
{
    [Serializable]
    partial class TestItemV : ContentView,IDisposable
    {
        internal SimpleCD Disposables;
        internal View TestBodyView;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
    [Serializable]
    partial class SummaryPage : StackLayout
    {
        internal ViewModel.Test.TestVM TestViewModel;
        internal XamarinHelpers.DisplayAlert displayAlert;

        internal FSharpOption<ViewModel.Question.AssignmentSettingsVM> AssignmentSettingsOption;
        internal void navClick(int clickNavItem, Unit unitVar0)
        {
            switch(AssignmentSettingsOption){
                // F# represents None as null, so having no settings option means navigation
                // happens at once.
                case null:{
                    TestViewModel.CurrentIndex.Value=FSharpOption<int>.Some(clickNavItem);
                    break;
                }
                // Matches only an Exam whose assignment has not started. The prompt gets this
                // page, the clicked index and the exam settings, and StartImmediate begins it on
                // the current thread. This branch does not set CurrentIndex itself.
                case var x when x.Value.AssignmentSettings is Questions.AssignmentSettings.Exam exam && !x.Value.IsStarted.Value:{
                    var examSettings=exam.Item;
                    var starter = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new QuestionViews.TestPageHelpers.ExamStartPrompt(this, clickNavItem, examSettings));
                    FSharpAsync.StartImmediate(starter, null);
                    break;
                }
                default:{
                    // Reached by non-exam settings and by exams that have already started. An
                    // unstarted assignment is started before the index changes.
                    if(AssignmentSettingsOption.Value.IsStarted.Value==false){
                        AssignmentSettingsOption.Value.StartAssignment();}
                    TestViewModel.CurrentIndex.Value=FSharpOption<int>.Some(clickNavItem);
                    break;
                }
            }
        }
    }

    [Serializable]
    public class AssignmentInfoBar : ContentView, IDisposable
    {

        internal SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }

    [Serializable]
    public class PrevNextButton : BasicViewsAndStyling.RoundButton.SymbolSmallerBlue
    {
        internal FSharpFunc<Unit, Unit> click;

        internal FSharpAsync<Unit> asyncClick()
        {
            // Delay defers the ClickWithDelay body until the async is run, so calling asyncClick
            // by itself does nothing.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new QuestionViews.TestPageHelpers.ClickWithDelay(this));
        }
    }

    [Serializable]
    public partial class TestControlV:StackLayout,IDisposable
    {
        internal SimpleCD Disposables;
        internal FSharpOption<IDisposable> currentTiv;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
            // currentTiv is disposed after Disposables, and only when it holds a value.
            OptionModule.Iterate<IDisposable>(QuestionViews.TestPageHelpers.DisposeItemAction.Instance, currentTiv);
        }
    }
}
