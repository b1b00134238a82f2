/*
 * Lazy sequences for graph drawing: two evaluate a calculator over grids of doubles, and two step
 * a variable on a FastGraph and yield the paintables built for each step. CalcSeriesEnumerator
 * evaluates CalculateWith2 at one fixed x for each y. SeriesArrayEnumerator turns that into one
 * float array per x. The paintable enumerators write each step's value into fg through SetVar and
 * setIterator, then pass fg to updateFromFG and yield what it returns. They change fg as they run,
 * so every batch matches the value set just before it, and two enumerations over the same fg
 * should not be interleaved.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace GraphRendering{
	static partial class GraphDrawing {
		/// <summary>
		/// Yields one float per entry of ys, in order. For example, x = 2 and ys = [0, 1] give
		/// CalculateWith2(2, 0) and CalculateWith2(2, 1), each narrowed from double to float.
		/// </summary>
		internal sealed class CalcSeriesEnumerator : IEnumerable<float> {
			public MachineCalc.MachineCalc Calculator;
			public double[] ys;
			public double x;
			public CalcSeriesEnumerator(MachineCalc.MachineCalc Calculator, double[] ys, double x) : base() {
				this.Calculator = Calculator;
				this.ys = ys;
				this.x = x;
			}
			/// <summary>
			/// The sequence is computed on demand, so every new enumeration calculates again, and
			/// an empty ys yields nothing.
			/// </summary>
			public IEnumerator<float> GetEnumerator() {
				foreach (double a in ys) {
					yield return (float)Calculator.CalculateWith2(x, a);
				}
			}
			IEnumerator IEnumerable.GetEnumerator() {
				return GetEnumerator();
			}
		}
		/// <summary>
		/// Builds a grid with one row per x and one column per y.
		/// </summary>
		internal sealed class SeriesArrayEnumerator : IEnumerable<float[]> {
			public MachineCalc.MachineCalc Calculator;
			public double[] xs;
			public double[] ys;
			public SeriesArrayEnumerator(MachineCalc.MachineCalc Calculator, double[] xs, double[] ys) : base() {
				this.Calculator = Calculator;
				this.xs = xs;
				this.ys = ys;
			}
			public IEnumerator<float[]> GetEnumerator() {
				foreach (double a in xs) {
					// ToArray forces the inner lazy sequence, so each row is fully computed before
					// it is yielded. With xs = [0, 1] and ys = [0, 1, 2], this yields two arrays
					// of three floats.
					yield return SeqModule.ToArray<float>(new GraphDrawing.CalcSeriesEnumerator(Calculator, ys, a));
				}
			}
			IEnumerator IEnumerable.GetEnumerator() {
				return GetEnumerator();
			}
		}
		/// <summary>
		/// Sweeps the variable over the whole numbers 0 to n - 1, redrawing from fg at each value.
		/// </summary>
		internal sealed class PaintableSweepEnumerator : IEnumerable<ViewModel.Graph.RetainedPaintable> {
			public ViewModel.Graph.GraphVM graph;
			public float skW;
			public SkiaSharp.SKRect rect;
			public float Ax;
			public float Ay;
			public FSharpFunc<double, float> toSKCoordX;
			public FSharpFunc<double, float> toSKCoordY;
			public FSharpFunc<GraphTypes.Vector2D, SkiaSharp.SKPoint> toSKPoint;
			public FSharpFunc<ViewModel.FastGraphs.NativeGProperties, FSharpFunc<SkiaSharp.SKPaintStyle, SkiaSharp.SKPaint>> getPaintWithNgps;
			public ViewModel.FastGraphs.NativeGProperties tupledArg1;
			public FSUtils.ConcurrentCD tupledArg2;
			public char @var;
			public FSharpFunc<double, Unit> setIterator;
			public ViewModel.FastGraphs.FastGraph fg;
			public int n;
			public PaintableSweepEnumerator(ViewModel.Graph.GraphVM graph, float skW, SkiaSharp.SKRect rect, float Ax, float Ay, FSharpFunc<double, float> toSKCoordX, FSharpFunc<double, float> toSKCoordY, FSharpFunc<GraphTypes.Vector2D, SkiaSharp.SKPoint> toSKPoint, FSharpFunc<ViewModel.FastGraphs.NativeGProperties, FSharpFunc<SkiaSharp.SKPaintStyle, SkiaSharp.SKPaint>> getPaintWithNgps, ViewModel.FastGraphs.NativeGProperties tupledArg1, FSUtils.ConcurrentCD tupledArg2, char @var, FSharpFunc<double, Unit> setIterator, ViewModel.FastGraphs.FastGraph fg, int n) : base() {
				this.graph = graph;
				this.skW = skW;
				this.rect = rect;
				this.Ax = Ax;
				this.Ay = Ay;
				this.toSKCoordX = toSKCoordX;
				this.toSKCoordY = toSKCoordY;
				this.toSKPoint = toSKPoint;
				this.getPaintWithNgps = getPaintWithNgps;
				this.tupledArg1 = tupledArg1;
				this.tupledArg2 = tupledArg2;
				this.@var = @var;
				this.setIterator = setIterator;
				this.fg = fg;
				this.n = n;
			}
			public IEnumerator<ViewModel.Graph.RetainedPaintable> GetEnumerator() {
				// If n is zero or negative, this yields nothing. Each index is turned into a
				// double before it is handed on.
				for (int a = 0; a < n; a++) {
					double b = a;
					// The variable is set on fg and passed to setIterator before updateFromFG
					// runs, so the paintables built for this step see the new value.
					this.fg.SetVar(MachineCalc.MCUpdate.NewSetVar(new global::System.ValueTuple<char, double>(@var, b)));
					setIterator.Invoke(b);
					// The inner results are yielded one by one. fg keeps this step's value until
					// they are used up and the loop moves on.
					foreach (ViewModel.Graph.RetainedPaintable c in GraphDrawing.updateFromFG(graph, skW, rect, Ax, Ay, toSKCoordX, toSKCoordY, toSKPoint, getPaintWithNgps, fg, tupledArg1, tupledArg2)) {
						yield return c;
					}
				}
			}
			IEnumerator IEnumerable.GetEnumerator() {
				return GetEnumerator();
			}
		}
		/// <summary>
		/// Sweeps the variable over a range of doubles whose bounds and step come from three
		/// calculators.
		/// </summary>
		internal sealed class PaintableRangeEnumerator : IEnumerable<ViewModel.Graph.RetainedPaintable> {
			public ViewModel.Graph.GraphVM graph;
			public float skW;
			public SkiaSharp.SKRect rect;
			public float Ax;
			public float Ay;
			public FSharpFunc<double, float> toSKCoordX;
			public FSharpFunc<double, float> toSKCoordY;
			public FSharpFunc<GraphTypes.Vector2D, SkiaSharp.SKPoint> toSKPoint;
			public FSharpFunc<ViewModel.FastGraphs.NativeGProperties, FSharpFunc<SkiaSharp.SKPaintStyle, SkiaSharp.SKPaint>> getPaintWithNgps;
			public ViewModel.FastGraphs.NativeGProperties tupledArg1;
			public FSUtils.ConcurrentCD tupledArg2;
			public char @var;
			public MachineCalc.MachineCalc step;
			public FSharpFunc<double, Unit> setIterator;
			public MachineCalc.MachineCalc goesTo;
			public MachineCalc.MachineCalc from;
			public ViewModel.FastGraphs.FastGraph fg;
			public PaintableRangeEnumerator(ViewModel.Graph.GraphVM graph, float skW, SkiaSharp.SKRect rect, float Ax, float Ay, FSharpFunc<double, float> toSKCoordX, FSharpFunc<double, float> toSKCoordY, FSharpFunc<GraphTypes.Vector2D, SkiaSharp.SKPoint> toSKPoint, FSharpFunc<ViewModel.FastGraphs.NativeGProperties, FSharpFunc<SkiaSharp.SKPaintStyle, SkiaSharp.SKPaint>> getPaintWithNgps, ViewModel.FastGraphs.NativeGProperties tupledArg1, FSUtils.ConcurrentCD tupledArg2, char @var, MachineCalc.MachineCalc step, FSharpFunc<double, Unit> setIterator, MachineCalc.MachineCalc goesTo, MachineCalc.MachineCalc from, ViewModel.FastGraphs.FastGraph fg) : base() {
				this.graph = graph;
				this.skW = skW;
				this.rect = rect;
				this.Ax = Ax;
				this.Ay = Ay;
				this.toSKCoordX = toSKCoordX;
				this.toSKCoordY = toSKCoordY;
				this.toSKPoint = toSKPoint;
				this.getPaintWithNgps = getPaintWithNgps;
				this.tupledArg1 = tupledArg1;
				this.tupledArg2 = tupledArg2;
				this.@var = @var;
				this.step = step;
				this.setIterator = setIterator;
				this.goesTo = goesTo;
				this.from = from;
				this.fg = fg;
			}
			public IEnumerator<ViewModel.Graph.RetainedPaintable> GetEnumerator() {
				// The three calculators are evaluated once, when enumeration starts, and the F#
				// range includes both ends. For example, from = 0, step = 0.5 and goesTo = 1 give
				// 0, 0.5 and 1.
				foreach (double a in Operators.OperatorIntrinsics.RangeDouble(this.from.Calculate(), this.step.Calculate(), this.goesTo.Calculate())) {
					// Unlike the sweep version, setIterator runs before SetVar, but both still run
					// before updateFromFG.
					setIterator.Invoke(a);
					fg.SetVar(MachineCalc.MCUpdate.NewSetVar(new global::System.ValueTuple<char, double>(@var, a)));
					foreach (ViewModel.Graph.RetainedPaintable b in GraphDrawing.updateFromFG(graph, skW, rect, Ax, Ay, toSKCoordX, toSKCoordY, toSKPoint, getPaintWithNgps, fg, tupledArg1, tupledArg2)) {
						yield return b;
					}
				}
			}
			IEnumerator IEnumerable.GetEnumerator() {
				return GetEnumerator();
			}
		}
	}
}
