/*
 * Random-question view holders each pair their views with a SimpleCD collection that their
 * explicit Dispose releases. SingleRQLQV also keeps a sampled random-question view model and flips
 * its IsExpanded flag through toggle. TitleVarV keeps a TitleBar, and RQLProgressBox keeps a
 * progress view.
 */
using System;
using Xamarin.Forms;
using FSUtils;

namespace Views.RandomQuestion{
    [Serializable]
    partial class RQLProgressBox : IDisposable
    {
        internal SimpleCD Disposables;
        internal View ProgressView;
        /// <summary>
        /// Because this is an explicit interface implementation, Dispose can only be called through
        /// an IDisposable reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
    [Serializable]
    partial class RQLConditionL: IDisposable
    {
        internal BasicViewsAndStyling.Labels.MediumLarge conditionL;
        internal SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
    [Serializable]
    partial class RQLProgressV : StackLayout,IDisposable
    {
        internal SimpleCD Disposables;

        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
    [Serializable]
    partial class SingleRQLQV:StackLayout,IDisposable
    {
        internal ViewModel.RandomQuestion.SampledRQLVM RandomQuestionVM;
        internal SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }

        internal void toggle()
        {
            // The expanded state lives in the view model rather than in this view, and repeated
            // calls alternate it between true and false.
            RandomQuestionVM.IsExpanded.Value=!RandomQuestionVM.IsExpanded.Value;
        }
    }
    [Serializable]
    class TitleVarV: IDisposable
    {
        internal SimpleCD Disposables;
        internal Question.TitleBar titleBarF;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
    [Serializable]
    public partial class RandomQuestionAttemptsV:ContentView,IDisposable
    {
        internal SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
}
