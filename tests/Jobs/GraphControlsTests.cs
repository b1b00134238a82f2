/*
 * Builds one graph panel in code with an animated slider, a formula input and a sampled dice,
 * opens its view on the Forms host thread and works each control as a user would. Every UI read
 * and write goes through FormsHost.Host.Invoke, while the panel model's Mutables are read directly
 * to check the values the controls set. The slider comes first because its animation starts when
 * the view opens, then its value box, then the keypad and the dice. The view is always disposed in
 * the finally block, even when an assert fails.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;
using GraphTypes;
using Views.FormulaInput;
using Views.GraphControlsV;
using Views.GraphPanel;
using static Tests.ViewModels.Build;
using static Tests.Views.Window;

namespace Tests.Jobs
{
    /// <summary>A graph panel's animated slider, its value box, the formula keypad's variables and a sampled dice.</summary>
    public class GraphControlsTests
    {
        static GPanel Panel()
        {
            // Both axes share this one AxisSettings running from -4 to 4.
            var axis = new AxisSettings(F("-4"), F("4"), null, null, null, null, null, null);
            // The single plot's formula uses the slider's variable a and the formula input's
            // variable f, so either control changes what is plotted.
            var graph = new Graph(ImmutableArray.Create(Tuple.Create(Graph2.NewѪPlot(F("ax+f"), null, null), new GStyle(null, null, null), GAppear.Always)),
                new BoundingBox(axis, axis, null, null, null), null, null, null);
            // The slider for a starts at 1, which the test waits to see change; the formula input
            // for f starts at 1 and lists only x for its keypad; the sampled data d draws 600
            // values from a discrete uniform on 1 to 6.
            return new GPanel(7517, "Controls", GSteps.None, ListModule.OfArray(new[] { Figure.NewG(graph) }),
                ImmutableArray.Create(
                    GraphControl.NewѪSlider(new SliderData('a', -2, 2, 1, Some("a"), Some(Tuple.Create(4.0, true)), null, 2, GAppear.Always, null)),
                    GraphControl.NewѪFormula(new GCFormulaInput('f', F("1"), null, ListModule.OfArray(new[] { 'x' }), GAppear.Always)),
                    GraphControl.NewѪSampledData(new GCSampledData('d', 600,
                        StatisticalTypes.Distribution.NewDiscrete(StatisticalTypes.DiscreteDistribution.NewUniform(F("1"), F("6"))), GAppear.Always))),
                null, null, null);
        }

        /// <summary>
        /// Sends the click through IButtonController on the host thread, so the button's Clicked
        /// handlers run as a real tap's would.
        /// </summary>
        static void Click(Button b) => FormsHost.Host.Invoke(() => ((IButtonController)b).SendClicked());

        [Fact]
        public void AnimatedSliderPlaysOnOpenItsBoxSetsItAndTheKeypadAndDiceWork()
        {
            FormsHost.Host.Init();
            // The value read here is discarded; the read only has to happen on the host thread
            // before the panel view is built.
            FormsHost.Host.Invoke(() => global::Views.XamarinHelpers.uiCtx);
            var view = FormsHost.Host.Invoke(() => new GraphPanelV(Panel(), true, false, true, true, null, null));
            try
            {
                // Mutables holds the values the controls write, and reading it off the host thread
                // lets the test poll while the animation runs.
                var vars = view.PanelModel.Mutables;
                var inside = FormsHost.Host.Invoke(() => Tree(view.ContentLayout).ToList());
                var slider = inside.OfType<GCSliderV>().Single();
                var play = FormsHost.Host.Invoke(() => Tree(slider).OfType<Button>().Single());

                // It plays from the start, showing the pause glyph; the first tap pauses it.
                Assert.Equal("\uf00e", play.Text);
                // Polls every 10 ms for up to five seconds until the animation moves a away from
                // its start of 1; the assert after the loop fails if it never moved.
                var until = DateTime.UtcNow.AddSeconds(5);
                while (vars.GetFloatValue('a') == 1 && DateTime.UtcNow < until) Thread.Sleep(10);
                Assert.NotEqual(1, vars.GetFloatValue('a'));
                Click(play);
                Assert.Equal("\uf00f", play.Text);

                // Its box, once the platform focuses it, sets the value.
                var box = FormsHost.Host.Invoke(() => Tree(slider).OfType<Entry>().Single());
                // IsFocused has no public setter, so its BindablePropertyKey is fetched by
                // reflection and set through SetValueFromRenderer, as a renderer would on focus;
                // the text is set only after that.
                var focused = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
                FormsHost.Host.Invoke(() => { ((IElementController)box).SetValueFromRenderer(focused, true); box.Text = "0.5"; });
                Assert.Equal(0.5, vars.GetFloatValue('a'));

                // The keypad has the allowed variable's key: 2x is typed and set.
                var fi = inside.OfType<FormulaInputV>().Single();
                // A press on the formula input's canvas opens its keypad, whose keys the helper
                // below then finds by their text anywhere in the content layout.
                FormsHost.Host.Invoke(() => ((ISKCanvasViewController)fi.canvasView).OnTouch(new SKTouchEventArgs(1, SKTouchAction.Pressed, new SKPoint(1, 1), true)));
                Button key(string t) => FormsHost.Host.Invoke(() => Tree(view.ContentLayout).OfType<Button>().First(b => b.Text == t));
                // AC clears the starting formula 1, then 2 and x type 2x, which Set writes into
                // the substitutions under f.
                foreach (var k in new[] { "AC", "2", "x" }) Click(key(k));
                Click(key("Set"));
                Assert.Equal(F("2x"), vars.AllSubstitutions.Value.Formulas.Single(t => t.Item1 == 'f').Item2);

                // 600 throws of a dice 1..6 give each face, 6 too.
                Click(key("Sample"));
                // The sampled data for d comes back as a Dataset of 600 values.
                var d = (Formulas.UnivariateDataF.Dataset)vars.AllSubstitutions.Value.Data.Single(t => t.Item1 == 'd').Item2;
                Assert.Equal(600, d.Item.Length);
                // The distinct values, sorted, must be exactly the faces 1 to 6, so the top face
                // is drawn as well as the bottom one.
                Assert.Equal(new[] { 1.0, 2, 3, 4, 5, 6 }, d.Item.Distinct().OrderBy(v => v));
            }
            finally
            {
                FormsHost.Host.Invoke(() => ((IDisposable)view).Dispose());
            }
        }
    }
}
