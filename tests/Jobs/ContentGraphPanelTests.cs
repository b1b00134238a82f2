using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xunit;
using FSUtils;
using GraphTypes;
using Views.Graph;
using Views.GraphControlsV;
using Views.GraphPanel;
using static Tests.ViewModels.Build;
using static Tests.Views.Window;

namespace Tests.Jobs
{
    /// <summary>A graph panel as its view builds it: controls, steps and a draggable point move what is plotted.</summary>
    public class ContentGraphPanelTests
    {
        static T WaitFor<T>(Func<T> f, Func<T, bool> ok)
        {
            var until = DateTime.UtcNow.AddSeconds(5);
            var v = f();
            while (!ok(v) && DateTime.UtcNow < until) { Thread.Sleep(10); v = f(); }
            return v;
        }

        /// <summary>
        /// y = ax² + b on [-4, 4]², a set by a slider (steps of 0.5), b typed in an entry, a point
        /// (p, q) to drag, and a second step that grows a from 1 to 3.
        /// </summary>
        static GPanel Panel()
        {
            var axis = new AxisSettings(F("-4"), F("4"), null, null, null, null, null, null);
            var style = new GStyle(null, null, null);
            var point = new DraggablePoint(new Point(F("1"), F("2")), DragOptions.NewNormal(Some('p'), Some('q'), null), FSharpList<char>.Empty, FSharpList<char>.Empty, null);
            var graph = new Graph(ImmutableArray.Create(
                Tuple.Create(Graph2.NewѪPlot(F("ax^2+b"), null, null), style, GAppear.Always),
                Tuple.Create(Graph2.NewDraggablePointGeneral(point), style, GAppear.Always)),
                new BoundingBox(axis, axis, null, null, null), null, null, null);
            var steps = GSteps.NewGeneral(ListModule.OfArray(new[] {
                Tuple.Create(EduTypes.FormulaTerm.NewTeX("Start"), (FSharpOption<Transition>)null),
                Tuple.Create(EduTypes.FormulaTerm.NewTeX("Grow"), Some(new Transition('a', 0.05, 1, 3, false, true))) }));
            return new GPanel(7501, "Parabola", steps, ListModule.OfArray(new[] { Figure.NewG(graph) }),
                ImmutableArray.Create(
                    GraphControl.NewѪSlider(new SliderData('a', 0, 4, 1, null, null, Some(0.5), 1, GAppear.Always, null)),
                    GraphControl.NewѪEntry(new EntryData('b', 0, null, false, GAppear.Always, null))),
                null, null, null);
        }

        /// <summary>Whether the graph is drawn at (x, y): the pixel there differs from the plot's background.</summary>
        static bool DrawnAt(global::ViewModel.Graph.GraphVM g, double x, double y)
        {
            using var bmp = new SKBitmap(400, 400);
            using var canvas = new SKCanvas(bmp);
            // Painted on the main thread, as the view paints, so it does not meet the view's own painting.
            FormsHost.Host.Invoke(() => g.Paint(canvas, 400, 400, new SimpleCD()));
            int px = (int)Math.Round((x + 4) * 50), py = (int)Math.Round(400 - (y + 4) * 50);
            var background = bmp.GetPixel(395, 5);
            for (int i = -2; i <= 2; i++)
                for (int j = -2; j <= 2; j++)
                    if (bmp.GetPixel(px + i, py + j) != background) return true;
            return false;
        }

        [Fact]
        public void ControlsStepsAndADraggedPointChangeWhatIsPlotted()
        {
            FormsHost.Host.Init();
            FormsHost.Host.Invoke(() => global::Views.XamarinHelpers.uiCtx);
            var view = FormsHost.Host.Invoke(() => new GraphPanelV(Panel(), true, false, true, true, null, null));
            try
            {
                var vm = view.PanelModel;
                var vars = vm.Mutables;
                var inside = FormsHost.Host.Invoke(() => Tree(view.ContentLayout).ToList());
                var graph = inside.OfType<GraphView>().Single();
                var slider = inside.OfType<GCSliderV>().Single();
                var entry = inside.OfType<global::Views.BasicViewsAndStyling.Entries.MediumLarge>().ElementAt(1); // after the slider's own box
                Assert.True(DrawnAt(graph.viewModel, 0.5, 0.25));

                // The slider's value is snapped to its step; the entry takes only numbers.
                FormsHost.Host.Invoke(() => slider.s.Value = 2.3);
                FormsHost.Host.Invoke(() => entry.Text = "1.5");
                FormsHost.Host.Invoke(() => entry.Text = "1.5x");
                Assert.Equal((2.5, 1.5), (vars.GetFloatValue('a'), vars.GetFloatValue('b')));
                Assert.True(DrawnAt(graph.viewModel, 0.5, 2.125));
                Assert.False(DrawnAt(graph.viewModel, 0.5, 0.25));

                // The second step starts a at 1 and its transition carries it to 3.
                Assert.Equal(0, vm.CurrentStep.Value);
                FormsHost.Host.Invoke(() => vm.ClickOnStep(1));
                Assert.Equal(1, vm.CurrentStep.Value);
                Assert.Equal((2, 3.0), WaitFor(() => (vm.CurrentAppear.Value, vars.GetFloatValue('a')), t => t == (2, 3.0)));
                Assert.True(DrawnAt(graph.viewModel, 0.5, 2.25));

                // The point is pressed where it is drawn and dragged to (-2, -1).
                FormsHost.Host.Invoke(() => graph.InvalidateSurface());
                var size = graph.CanvasSize;
                SKPoint at(double x, double y) => new SKPoint((float)((x + 4) / 8 * size.Width), (float)(size.Height - (y + 4) / 8 * size.Height));
                void touch(SKTouchAction a, SKPoint p) =>
                    FormsHost.Host.Invoke(() => ((ISKCanvasViewController)graph).OnTouch(new SKTouchEventArgs(1, a, p, a != SKTouchAction.Released)));
                touch(SKTouchAction.Pressed, at(1, 2));
                touch(SKTouchAction.Moved, at(-1, 0));
                touch(SKTouchAction.Moved, at(-2, -1));
                touch(SKTouchAction.Released, at(-2, -1));
                Assert.Equal(-2.0, vars.GetFloatValue('p'), 1);
                Assert.Equal(-1.0, vars.GetFloatValue('q'), 1);
                Assert.True(DrawnAt(graph.viewModel, -2, -1));
            }
            finally
            {
                FormsHost.Host.Invoke(() => ((IDisposable)view).Dispose());
            }
        }
    }
}
