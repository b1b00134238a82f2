/*
 * Builds a lesson whose first section holds some text with a footnote, a required question and a
 * closing text, followed by two subsections. It creates the lesson's DocumentV on the host's main
 * thread against the replacement backend and checks what is visible before and after the question
 * is answered wrongly and then rightly. It then paints the intro paragraph into a bitmap and
 * probes every pixel for a footnote hit.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using Questions;
using ReplacementBackend;
using Tests.LocalDb;
using Tests.Server;
using global::ViewModel.Typesetting;
using DE = Document.DocumentElement;
using static Tests.ViewModels.Build;
using static Tests.Views.Window;

namespace Tests.Jobs
{
    /// <summary>A lesson as its view builds it: sections shown as the lesson says, a required question, a footnote.</summary>
    [Collection("General realm")]
    public class ContentDocumentTests
    {
        public ContentDocumentTests(GeneralRealm realm) { }

        /// <summary>
        /// Turns its arguments into an F# list for the Document constructors.
        /// </summary>
        static FSharpList<T> L<T>(params T[] xs) => ListModule.OfArray(xs);

        /// <summary>
        /// An element counts as shown only if neither it nor any ancestor has IsVisible false. A
        /// label inside a hidden StackLayout is therefore not shown, even though its own IsVisible
        /// is true.
        /// </summary>
        static bool Shown(Element e)
        {
            for (; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        /// <summary>
        /// The same TeX is used in the lesson and in the paragraph renderer, so both parts of the
        /// test see the same footnote.
        /// </summary>
        const string Intro = "Read this\\footnote{Seven is prime.} first.";

        [Fact]
        public void WhatFollowsARequiredQuestionShowsOnceItIsAnsweredRight()
        {
            FormsHost.Host.Init();
            FormsHost.Host.Invoke(() => global::Views.XamarinHelpers.uiCtx);
            // Question 7401 has one integer part asking 3+4, whose answer is 7.
            var q = Question(7401, IntPart("3+4?", 7));
            // The true flag marks the question as required, and ShowFirst opens only the first of
            // the two subsections.
            var doc = Document.Document.Construct(7401, new Document.Section("Lesson",
                DE.NewSeq(L(DE.NewTeX(Intro), DE.NewQuestion(q, true), DE.NewTeX("Well done."))),
                FSharpOption<FSharpList<Document.Section>>.Some(L(
                    new Document.Section("Sums", DE.NewTeX("one"), null, null),
                    new Document.Section("Products", DE.NewTeX("two"), null, null))),
                FSharpOption<Document.InitSubsectionDisplay>.Some(Document.InitSubsectionDisplay.ShowFirst)),
                FSharpList<EduTypes.Tag>.Empty, true);
            using (Servers.Start(new ServerState()))
            {
                var sc = new ServerComm.ServerComm(new Authentication.AuthenticationStore(new SignIn.LocalAuthenticationService("dee@lesson.test", "Dee", "Lesson", Servers.Secret)));
                var view = FormsHost.Host.Invoke(() => new global::Views.DocumentV.DocumentV(doc, sc, null));
                // These casts rely on the view's layout: child 1 is the body, the body's first
                // child holds the lesson content, the rest of the body are the section grids, and
                // child 2 is the closing label. A change in layout makes them throw.
                var body = (StackLayout)view.Children[1];
                var content = ((StackLayout)body.Children[0]).Children;
                var sections = body.Children.Skip(1).Cast<Grid>().ToArray();
                var end = (Label)view.Children[2];
                (bool, bool, bool, bool, bool) shown() => FormsHost.Host.Invoke(() =>
                    (Shown(content[0]), Shown(content[1]), Shown(content[2]), Shown(sections[0]), Shown(sections[1])));

                // Numbered titles; only the first section starts open.
                Assert.Equal(new[] { "1. Sums", "2. Products" }, sections.Select(g => ((Label)g.Children[0]).Text));
                // A section counts as open when its grid holds a StackLayout of content; only Sums
                // has one.
                Assert.Equal((true, false), (sections[0].Children.OfType<StackLayout>().Any(), sections[1].Children.OfType<StackLayout>().Any()));

                // Up to the required question the lesson shows; after it, nothing until it is answered right.
                Assert.Equal((true, true, false, false, false), shown());
                // The closing label asks for an answer while the required question is unanswered.
                Assert.Equal("Answer the question to continue.", end.Text);
                // The question has a single part, so QPVMs[0] is the part that receives the
                // submissions.
                var part = FormsHost.Host.Invoke(() => Tree(view).OfType<global::Views.Question.QuestionV>().Single()).viewModel.QPVMs[0].QPInteractionVM.Value;
                // A wrong answer of 6 leaves everything after the question hidden.
                part.Submit.Invoke(QPAns.NewInt(6));
                Assert.Equal((true, true, false, false, false), shown());
                part.Submit.Invoke(QPAns.NewInt(7));
                // The right answer, 7, reveals the closing text and both section grids.
                Assert.Equal((true, true, true, true, true), shown());
                Assert.Equal("Lesson completed - well done!", FormsHost.Host.Invoke(() => end.Text));
                FormsHost.Host.Invoke(() => ((IDisposable)view).Dispose());
            }

            // The footnote's mark, where it is painted, gives its text; the words around it give none.
            using (var para = new ParagraphRendererVM(Paragraph.FromTex(Intro, null, null), DevicePlatform.skiaTypefaces.Value, 20f, false, FuncConvert.FromAction(() => { })))
            using (var bmp = new SKBitmap(400, 100))
            using (var canvas = new SKCanvas(bmp))
            {
                Assert.True(para.Paragraph.HasFootnotes);
                para.Render(canvas, 400);
                // Checks each of the 400×100 pixels and keeps the x of every point that
                // FindFootnote maps to a footnote.
                var hits = (from x in Enumerable.Range(0, 400) from y in Enumerable.Range(0, 100)
                            let f = para.FindFootnote(x, y) where f.IsSome select (x, f.Item)).ToList();
                Assert.NotEmpty(hits);
                Assert.All(hits, h => Assert.Equal("Seven is prime.", h.Item));
                // The hits span between 1 and 20 pixels across, so only the painted mark answers,
                // not the whole line of text.
                Assert.InRange(hits.Max(h => h.x) - hits.Min(h => h.x), 1, 20);
            }
        }
    }
}
