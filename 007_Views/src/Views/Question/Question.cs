/*
 * Question view classes bundle Xamarin.Forms views with a SimpleCD collection that their explicit
 * Dispose releases. SolView turns a solution structure into a flat F# list of views. Plain
 * solutions become one typeset view in SolutionColor, and figures become one graph panel.
 * Sequences map each item through SolViewSsViewsFuncAlt bound to this SolView and concatenate the
 * results. Every view owner that ssViews creates is added to Disposables, so disposing the SolView
 * also releases them.
 */
using System;
using FSUtils;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using ViewModel.Typesetting;
using Xamarin.Forms;

namespace Views.Question
{
    [Serializable]
    partial class SolView:ContentView,IDisposable
    {
        internal System.Drawing.Color SolutionColor;
        internal SimpleCD Disposables;

        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }

        /// <summary>
        /// The default branch handles every tag other than Figure and Seq and reads ss.SolTex from
        /// the structure.
        /// </summary>
        internal FSharpList<View> ssViews(Questions.SS ss)
        {
            switch(ss.Tag){
                default:{
                    var tv=new TexView.TexView(Paragraph.FromTex(ss.SolTex,null,Microsoft.FSharp.Core.FSharpOption<System.Drawing.Color>.Some(SolutionColor)),true,null,null);
                    // The margin is scaled by DevicePlatform.scaleFactor, so it grows with that factor
                    // rather than being a fixed 5.
                    tv.skv.Margin=new Thickness(5*DevicePlatform.scaleFactor,5*DevicePlatform.scaleFactor,0,0);
                    // FillAndExpand lets the typeset view take the remaining horizontal width of
                    // its container.
                    tv.skv.HorizontalOptions=LayoutOptions.FillAndExpand;
                    // Registering tv ties its lifetime to this SolView's Disposables.
                    Disposables.Add(tv);
                    return ListModule.OfSeq(new View[] {tv.skv});
                }
                case Questions.SS.Tags.Figure:{
                    var figure=((Questions.SS.Figure)ss).Item;
                    // The panel wraps only this one figure, with no steps and no graph controls.
                    var gpanel=new GraphTypes.GPanel(-1,"",GraphTypes.GSteps.None,
                        FSharpList<GraphTypes.Figure>.Cons(figure,FSharpList<GraphTypes.Figure>.Empty)
                        ,FSharpList<GraphTypes.GraphControl>.Empty,
                        null,null,null);

                    var graphPanelV=new GraphPanel.GraphPanelV(gpanel,true,false,true,true,null,null);

                    // Registered like the TeX view, so disposing SolView releases the graph panel
                    // as well.
                    Disposables.Add(graphPanelV);
                    return ListModule.OfSeq(new View[] {graphPanelV.ContentLayout});
                }
                case Questions.SS.Tags.Seq:{
                    var ssL=((Questions.SS.Seq)ss).Item;
                    // Each element yields its own list of views. Concat flattens them in element
                    // order, so an empty Seq gives an empty list.
                    var views=ListModule.Map(new QuestionViews.QuestionViewClosures.SolViewSsViewsFuncAlt(this),ssL);
                    return ListModule.Concat(views);
                }
            }
        }
    }
    [Serializable]
    class HintV:IDisposable
    {
        internal TexView.TexView TexView;
        internal BasicViewsAndStyling.AnnotatedView annotatedView;
        /// <summary>
        /// Only TexView is disposed here; annotatedView is only held as a field.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)TexView).Dispose();
        }
    }
    [Serializable]
    partial class FixedAnswerViewWithEval: Grid,IDisposable
    {
        internal SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
    [Serializable]
    partial class FixedAnswersViewWithEvaluations: StackLayout,IDisposable
    {
        internal SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
    [Serializable]
    class QPGrid:IDisposable
    {
        /// <summary>
        /// Holds a Grid together with the disposables of its content.
        /// </summary>
        internal Grid Grid;
        internal SimpleCD Disposables;
        void IDisposable.
            Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
    [Serializable]
    partial class TitleBar: Frame,IDisposable
    {
        internal SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
}
