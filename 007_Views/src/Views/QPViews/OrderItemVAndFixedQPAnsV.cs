/*
 * OrderItemV holds a typeset TeX label, a selection check box and an optional question part.
 * setSelect keeps the flag, box, label colour and part visibility in step, and GetAns maps the
 * optional part to an answer result. Both classes release their collected disposables through
 * explicit Dispose.
 */
using System;
using Xamarin.Forms;
using ViewModel.Typesetting;
using FSUtils;
using Microsoft.FSharp.Core;

namespace Views.QPViews
{
    [Serializable]
    internal partial class OrderItemV :IDisposable
    {
        internal String TexSource;
        internal SimpleCD Disposables;
        internal TexView.TexView TexView;
        internal BasicViewsAndStyling.CheckBoxV SelectionBox;
        internal FSharpOption<QuestionPart> QuestionPartOption;
        internal bool selected;
        internal View Root;
        internal FSharpOption<FSharpResult<Questions.QPAns, Questions.QPAnsError>> GetAns(){
            // Gives None when QuestionPartOption is None; otherwise applies GetQPAnswer to the
            // part and wraps the resulting Ok answer or error.
            return OptionModule.Map<QuestionPart, FSharpResult<Questions.QPAns, Questions.QPAnsError>>(QuestionViews.QuestionViewBuilders.GetQPAnswer.Instance, QuestionPartOption);
        }
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }

        internal void setSelect(bool b)
        {
            selected = b;
            SelectionBox.Selected = b;
            // Rebuilds the paragraph from TexSource on every call, coloured black when selected
            // and gray otherwise.
            TexView.Para = Paragraph.FromTex(TexSource,null,FSharpOption<System.Drawing.Color>.Some(b?System.Drawing.Color.Black:System.Drawing.Color.Gray));
            // Does nothing when there is no question part; otherwise passes the flag to
            // SetVisibility for that part.
            OptionModule.Iterate<QuestionPart>(new QuestionViews.QuestionViewBuilders.SetVisibility(b), QuestionPartOption);
        }
    }
    [Serializable]
    public class FixedQPAnsV: ContentView,IDisposable
    {
        internal SimpleCD Disposables;

        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
}
