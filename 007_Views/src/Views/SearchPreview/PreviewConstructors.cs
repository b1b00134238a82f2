/*
 * Builds the read-only previews shown for search results: bullet lists, test items, figures,
 * document contents, questions, tests, documents and folders. Several constructors hand themselves
 * to a sequence builder from SearchPreviewBuilders and add the children it yields. The rest add
 * their children directly. Every preview keeps a composite disposable. Nested previews and typeset
 * views go into the parent's disposable, so disposing the outer preview also disposes what it
 * contains.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using FSUtils;
using Views.BasicViewsAndStyling;
using SPB = QuestionViews.SearchPreviewBuilders;

namespace Views.SearchPreview
{
    public partial class BulletView
    {
        /// <summary>A heading and a typeset bullet a line.</summary>
        internal BulletView(string description, IReadOnlyList<string> bullets)
        {
            // The disposable is set before the builder is handed this view. The sequence is turned
            // into a list at once, so every child exists before any is added.
            this.cd = new SimpleCD();
            XamarinHelpers.AddChildren(this, SeqModule.ToList(new SPB.BulletViewSequence(this, description, bullets, null, 0, null)));
        }
    }

    internal partial class TestItemsPreview
    {
        /// <summary>Each item of a test, numbered, previewed in turn.</summary>
        internal TestItemsPreview(ImmutableArray<Questions.TestItem> items, bool authorized)
        {
            this.disposables = new SimpleCD();
            XamarinHelpers.AddChildren(this, SeqModule.ToList(new SPB.TestItemsPreviewSequence(this, items, authorized, 0, null, null, null, null, 0, null)));
        }
    }

    internal partial class FiguresPreview
    {
        /// <summary>Each graph panel, numbered.</summary>
        internal FiguresPreview(ImmutableArray<GraphTypes.GPanel> panels, bool authorized)
        {
            this.disposables = new SimpleCD();
            XamarinHelpers.AddChildren(this, SeqModule.ToList(new SPB.FiguresPreviewSequence(this, panels, authorized, null, null, 0, null)));
        }
    }

    internal partial class DocumentContentsV
    {
        /// <summary>The numbered section titles of a document.</summary>
        internal DocumentContentsV(FSharpList<Tuple<FSharpList<int>, Document.Section>> contents)
        {
            this.cd = new SimpleCD();
            XamarinHelpers.AddChildren(this, SeqModule.ToList(new SPB.DocumentContentsSequence(this, contents, null, 0, null)));
        }
    }

    public partial class QuestionPreview
    {
        /// <summary>A question as it reads: its text, its figure and the text of each part, without inputs.</summary>
        public QuestionPreview(Questions.QorSampledRQL q, bool authorized)
        {
            this.cd = new SimpleCD();
            Questions.QuestionData qdata = q.QData;
            // The question's text comes first, then its figure, then each part, which sets the
            // on-screen order.
            var main = new Views.TexView.TexView(qdata.MainTeX, false, null, null);
            this.cd.Add(main);
            // The stack receives the TexView's canvas, while the TexView itself goes to cd for
            // disposal.
            this.Children.Add(main.skv);
            // GPanel is an F# option, and null means None, so a question without a figure gets no
            // panel.
            if (qdata.GPanel != null)
            {
                var gpv = new Views.GraphPanel.GraphPanelV(qdata.GPanel.Value, authorized, true, true, false, null, null);
                this.cd.Add(gpv);
                this.Children.Add(gpv.ContentLayout);
            }
            foreach (Questions.QPart part in qdata.QParts)
            {
                // Parts with null or empty TeX are skipped, so no blank canvas rows appear.
                if (string.IsNullOrEmpty(part.TeX)) continue;
                var tv = new Views.TexView.TexView(part.TeX, false, null, null);
                this.cd.Add(tv);
                this.Children.Add(tv.skv);
            }
        }
    }

    /// <summary>A test: its title, description, tags and a preview of its items.</summary>
    [Serializable]
    internal class TestPreview : StackLayout, IDisposable
    {
        /// <summary>
        /// Initialised at the field, so it exists before the constructor adds the items preview to
        /// it.
        /// </summary>
        internal SimpleCD cd = new SimpleCD();

        internal TestPreview(Questions.Test t, bool authorized)
        {
            this.Children.Add(new Labels.Header1 { Text = t.Title });
            // A null or empty description adds no label.
            if (!string.IsNullOrEmpty(t.Description)) this.Children.Add(new Labels.StandardSized { Text = t.Description });
            this.Children.Add(new Views.Test.TagV(t.Tags) { HorizontalOptions = LayoutOptions.Start });
            var items = new TestItemsPreview(t.Items, authorized);
            this.cd.Add(items);
            this.Children.Add(items);
        }

        /// <summary>
        /// Disposing through IDisposable disposes the items preview.
        /// </summary>
        void IDisposable.Dispose() => cd.Dispose();
    }

    internal partial class DocumentPreview
    {
        /// <summary>A document: its title and its table of contents.</summary>
        internal DocumentPreview(Document.Document d, bool authorized, ServerComm.ServerComm sc)
        {
            this.cd = new SimpleCD();
            this.Children.Add(new Labels.Header1 { Text = d.Title });
            var contents = new DocumentContentsV(d.DocumentContents);
            this.cd.Add(contents);
            this.Children.Add(contents);
        }
    }

    public partial class FolderPreview
    {
        /// <summary>A folder: its description and the titles of what it holds.</summary>
        public FolderPreview(EduTypes.PreviewableFolderRecord f)
        {
            // Unlike the other previews, this one uses a ConcurrentCD.
            this.cd = new ConcurrentCD();
            // A null description becomes an empty heading, and there is one bullet per contained
            // record title, in order.
            var bullets = new BulletView(f.Description ?? "", f.ContentsRecords.Select(sr => sr.Title).ToList());
            this.cd.Add(bullets);
            this.Children.Add(bullets);
        }
    }
}
