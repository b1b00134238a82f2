/*
 * Static helpers for a graph view model's drawing. They turn point markers, traced curves, bars,
 * line ends, tick marks and labels into retained ellipses and paths in canvas coordinates, with
 * sizes multiplied by the view model's scale. Many of the paints and paths they create are added
 * to a ConcurrentCD, which DisposeAction disposes later. Tick ranges and axis text come from the
 * range and format helpers. The nested FSharpFunc classes are function objects: selectors pull
 * draggable points and click-to-toggle data out of FastGraph values by tag, and the other classes
 * invalidate graphs, push MCUpdate values into graphs and their transforms, or forward new values
 * to the refresh routines.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using FSUtils;
using GraphTypes;
using V2D = GraphTypes.Vector2D;
using SkiaSharp;
using CSharpMath.SkiaSharp;
using Mathematics.SymbolicAlgebra.Substitution;
using MachineCalc;
using ViewModel.FastGraphs;
using ViewModel.Graph;

using M = System.Math;

namespace GraphRendering
{
    using ValueOption = Microsoft.FSharp.Core.ValueOption;
    internal static partial class GraphDrawing
    {
		/// <summary>
		/// Builds a square of half-width radius × scale around the canvas point, so radius 3 at
		/// scale 2 gives a 12 × 12 box. It returns one ellipse when that box touches rect and an
		/// empty array otherwise.
		/// </summary>
		internal static RetainedPaintable[] DrawPointMarker(GraphVM t, SKRect rect, ConcurrentCD cd, FSharpFunc<SKPaintStyle, SKPaint> getPaint, FSharpFunc<V2D, SKPoint> toSKP, V2D centre, double radius, bool filled) {
	SKRect bounds;
	SKPoint position = toSKP.Invoke( centre );
	float size = (float)radius * t.scale;
	bounds = new SKRect( position.X - size, position.Y - size, position.X + size, position.Y + size );
	// Culls markers that lie wholly outside the visible rectangle, so they create no paint.
	if( rect.IntersectsWith( bounds ) ) {
		FSharpFunc<SKPaintStyle,SKPaint> value = getPaint;
		SKPaintStyle sKPaintStyle;
		if( filled ) {
			sKPaintStyle = SKPaintStyle.StrokeAndFill;
		}
		else {
			sKPaintStyle = SKPaintStyle.Stroke;
		}
		SKPaint paint;
		SKPaint val = value.Invoke( sKPaintStyle );
		// The paint is registered with cd so it is disposed together with the other drawing
		// resources.
		cd.Add( val );
		paint = val;
		return new RetainedPaintable[1]
		{
				new RetainedPaintable( RetainedObject.NewREllipse( bounds, paint ), FSharpValueOption<SKMatrix>.ValueNone )
		};
	}
	return new RetainedPaintable[0];
}

/// <summary>
/// Evaluates the start and end parameters, then traces the curve between them into one path with
/// TraceCurveSegments. The path and its paint are registered in cd, and the whole curve comes back
/// as a single path paintable.
/// </summary>
internal static RetainedPaintable[] CreateMachinePointPaintables(GraphVM t, SKRect rect, ConcurrentCD cd, FSharpFunc<SKPaintStyle, SKPaint> getPaint, FSharpFunc<V2D, SKPoint> toSKP, MachinePoint machinePoint, MachineCalc.MachineCalc startCalc, MachineCalc.MachineCalc endCalc, bool traceOption1, bool traceOption2, bool filled, bool shadeToAxis) {
	SKPath path;
	SKPath val = new SKPath();
	cd.Add( val );
	path = val;
	FSharpFunc<SKPaintStyle,SKPaint> value = getPaint;
	SKPaintStyle arg1;
	if( filled ) {
		arg1 = SKPaintStyle.StrokeAndFill;
	}
	else {
		arg1 = SKPaintStyle.Stroke;
	}
	SKPaint paint;
	SKPaint val2 = value.Invoke( arg1 );
	cd.Add( val2 );
	paint = val2;
	double start = startCalc.Calculate();
	double end = endCalc.Calculate();
	SKPoint sKPoint = toSKP.Invoke( machinePoint.CalculateWith( start ) );
	// The tracing state starts from the first curve point and records whether rect contains it.
	DrawingState drawingState = new DrawingState( sKPoint, rect.Contains( sKPoint ), false );
	if( filled ) {
		// A filled path opens at GraphVM.nearest(rect, firstPoint) rather than at the raw point.
		path.MoveTo( GraphVM.nearest( rect, sKPoint ) );
	}
	drawingState = TraceCurveSegments( t, rect, machinePoint, path, drawingState, traceOption1, traceOption2, filled, start, end, toSKP );
	// Closes the shading down to the axis. It draws from the end point's x at y = 0, back along
	// the axis to the start x, then up to the start point. A curve from (1,2) to (3,5) appends
	// (3,0), (1,0) and (1,2).
	if( filled && shadeToAxis ) {
		V2D arg2 = machinePoint.CalculateWith( start );
		V2D arg = machinePoint.CalculateWith( end );
		path.LineTo( toSKP.Invoke( new V2D( arg.X, 0.0 ) ) );
		path.LineTo( toSKP.Invoke( new V2D( arg2.X, 0.0 ) ) );
		path.LineTo( toSKP.Invoke( arg2 ) );
	}
	return new RetainedPaintable[1]
	{
			new RetainedPaintable( RetainedObject.NewRPath( path, paint ), FSharpValueOption<SKMatrix>.ValueNone )
	};
}

/// <summary>
/// Measures the label with unbounded width and projects each corner's offset from the box centre
/// onto direction. It returns direction scaled by (−minimum projection + 4 × scale), which pushes
/// the box's near edge about 4 × scale beyond the anchor when direction has unit length. For a 20 ×
/// 10 box and direction (1,0), the minimum is −10, so the offset is (10 + 4·scale, 0).
/// </summary>
internal static Tuple<SKPoint, XTextAlign, YTextAlign> MeasureLabelPlacement(GraphVM t, SKPoint direction, MathPainter painter) {
	RectangleF rectangleF = painter.Measure( float.PositiveInfinity );
	SKPoint[] corners = new SKPoint[]
	{
			new SKPoint( rectangleF.Left, rectangleF.Top ),
			new SKPoint( rectangleF.Right, rectangleF.Top ),
			new SKPoint( rectangleF.Left, rectangleF.Bottom ),
			new SKPoint( rectangleF.Right, rectangleF.Bottom )
	};
	SKPoint centre = new SKPoint( (rectangleF.Left + rectangleF.Right) / 2f, (rectangleF.Top + rectangleF.Bottom) / 2f );
	float minProjection = corners.Select( corner => SkiaExtensions.Dot( direction, corner - centre ) ).Min();
	// Both alignments are centred because the offset is measured from the label's centre.
	return new Tuple<SKPoint, XTextAlign, YTextAlign>( SkiaExtensions.Scale( direction, -minProjection + 4f * t.scale ), XTextAlign.Center, YTextAlign.Center );
}

/// <summary>
/// Outlines a bar from lowerValue to upperValue on x, reaching from zero to value on y. Using
/// max(0,value) for one corner and min(0,value) for the other lets negative values extend below the
/// axis. For value −3, the corners are (lower, 0) and (upper, −3). When constrainedRectangle yields
/// no corner pair, nothing is added.
/// </summary>
internal static void DrawConstrainedRectangle(SKRect rect, FSharpFunc<V2D, SKPoint> toSKP, SKPath path, double lowerValue, double upperValue, double value) {
	ValueOption.Iterate<Tuple<SKPoint, SKPoint>>( new RectangleOutlineDrawer( path ), GraphVM.constrainedRectangle( rect, toSKP.Invoke( new V2D( lowerValue, M.Max( 0.0, value ) ) ), toSKP.Invoke( new V2D( upperValue, M.Min( 0.0, value ) ) ) ) );
}

/// <summary>
/// MoveTo starts a new subpath, so segments added one after another are never joined.
/// </summary>
internal static void AddLineSegment(SKPath path, SKPoint start, SKPoint end) {
	path.MoveTo( start );
	path.LineTo( end );
}

/// <summary>
/// Infinite and Normal ends add nothing. ClosedEnd returns a solid dot of radius 6 × scale in the
/// graph colour. OpenEnd returns a background-coloured disc followed by the same circle drawn with
/// the line's paint, so the outline lands on top. Arrow writes its barbs straight into path and
/// returns no paintable. The default branch throws for any other LineEnd value.
/// </summary>
internal static RetainedPaintable[] CreateLineEndPaintables(GraphVM t, SKRect rect, NativeGProperties ngps, SKPath path, SKPaint paint, SKPoint start, SKPoint end, LineEnd lineEnd) {
	SKPaint fillPaint;
	float r;
	switch( lineEnd ) {
		case LineEnd.Infinite:
		case LineEnd.Normal:
			return new RetainedPaintable[0];
		case LineEnd.ClosedEnd:
			fillPaint = CreateSolidPaint( ngps.SkiaColor );
			r = 6f * t.scale;
			return new RetainedPaintable[1]
			{
					new RetainedPaintable( RetainedObject.NewREllipse( new SKRect( end.X - r, end.Y - r, end.X + r, end.Y + r ), fillPaint ), FSharpValueOption<SKMatrix>.ValueNone )
			};
		case LineEnd.OpenEnd:
		{
			// Filling with the background colour makes the open end look hollow.
			Color color = t.mBB.Bounds.BackgroundCol;
			fillPaint = CreateSolidPaint( new SKColor( color.R, color.G, color.B ) );
			r = 6f * t.scale;
			return new RetainedPaintable[2]
			{
					new RetainedPaintable( RetainedObject.NewREllipse( new SKRect( end.X - r, end.Y - r, end.X + r, end.Y + r ), fillPaint ), FSharpValueOption<SKMatrix>.ValueNone ),
					new RetainedPaintable( RetainedObject.NewREllipse( new SKRect( end.X - r, end.Y - r, end.X + r, end.Y + r ), paint ), FSharpValueOption<SKMatrix>.ValueNone )
			};
		}
		case LineEnd.Arrow:
			// Arrowheads are drawn only when the end point is inside rect. When Normalize gives no
			// direction, no barbs are drawn.
			if( SkiaExtensions.Contains( rect, end ) ) {
				ValueOption.Iterate<SKPoint>( new ArrowheadDrawer( t, path, end ), SkiaExtensions.Normalize( start - end ) );
			}
			return new RetainedPaintable[0];
		default:
			throw new MatchFailureException( "D:\\a\\1\\s\\ViewModels\\GraphVM.fs", 899, 30 );
	}
}

internal static void AddTickMark(GraphVM t, SKPath path, SKPoint uN, SKPoint p) {
	// Draws a mark 16 × scale long, centred on p, along uN.
	AddLineSegment( path, p + SkiaExtensions.Scale( uN, 8f * t.scale ), p - SkiaExtensions.Scale( uN, 8f * t.scale ) );
}

internal static void AddArrowheadBarbs(GraphVM t, SKPath path, SKPoint u, SKPoint p) {
	// The barbs meet at a point 6 × scale past p along u.
	SKPoint sKPoint = p + SkiaExtensions.Scale( u, 6f * t.scale );
	// Walks the two-element list of u rotated by +2.6 and −2.6. The loop stops at the empty node,
	// whose TailOrNull is null, so each barb is drawn once and is 14 × scale long.
	for( FSharpList<SKPoint> fSharpList = FSharpList<SKPoint>.Cons( SkiaExtensions.Rotate( u, 2.6f ), FSharpList<SKPoint>.Cons( SkiaExtensions.Rotate( u, -2.6f ), FSharpList<SKPoint>.Empty ) ); fSharpList.TailOrNull != null; fSharpList = fSharpList.TailOrNull ) {
		SKPoint headOrDefault = fSharpList.HeadOrDefault;
		AddLineSegment( path, sKPoint, sKPoint + SkiaExtensions.Scale( headOrDefault, 14f * t.scale ) );
	}
}

internal static RetainedPaintable CreateCirclePaintable(SKPaint paintFill, float r, SKPoint p) {
	return new RetainedPaintable( RetainedObject.NewREllipse( new SKRect( p.X - r, p.Y - r, p.X + r, p.Y + r ), paintFill ), FSharpValueOption<SKMatrix>.ValueNone );
}

internal static double GetXGridValue(GraphVM t, double step, int i) {
	// Grid values are counted from the axis minimum: min −5, step 2 and i 3 give 1.
	return t.mBB.XAxisSettings.min + step * i;
}

internal static double GetYGridValue(GraphVM t, double step, int j) {
	return t.mBB.YAxisSettings.min + step * j;
}

/// <summary>
/// Returns the separation and the first and last tick indices. A tick's value is its index times
/// xSep. The last index leaves out the final 4% of the axis span. With min −5, max 10 and sep 2:
/// first = ceil(−2.5) = −2, and last = floor((10 − 0.6) / 2) = 4.
/// </summary>
internal static (double, int, int) GetXTickRange(GraphVM t, double xSep) {
	double step = xSep;
	int first = (int)M.Ceiling( t.mBB.XAxisSettings.min / xSep );
	double xMax = t.mBB.XAxisSettings.max;
	int last = (int)M.Floor( (xMax - 0.04 * (t.mBB.XAxisSettings.max - t.mBB.XAxisSettings.min)) / xSep );
	return (step, first, last);
}

/// <summary>
/// Uses the same rule as GetXTickRange for the y axis, but returns a reference Tuple.
/// </summary>
internal static Tuple<double, int, int> GetYTickRange(GraphVM t, double ySep) {
	double step = ySep;
	int first = (int)M.Ceiling( t.mBB.YAxisSettings.min / ySep );
	double yMax = t.mBB.YAxisSettings.max;
	int last = (int)M.Floor( (yMax - 0.04 * (t.mBB.YAxisSettings.max - t.mBB.YAxisSettings.min)) / ySep );
	return new Tuple<double, int, int>( step, first, last );
}

/// <summary>
/// Returns axis text. Zero is written "0". Magnitudes above 9999 or below 0.0001 use LaTeX
/// scientific notation with a mantissa rounded to one decimal, so 12345 becomes "1.2 \times
/// 10^{4}". Other values use the current culture's default ToString.
/// </summary>
internal static string FormatAxisValue(double x) {
	double magnitude = M.Abs( x );
	if( x == 0.0 ) {
		return "0";
	}
	if( magnitude > 9999.0 || magnitude < 0.0001 ) {
		double exponent = M.Floor( M.Log10( M.Abs( x ) ) );
		double mantissa = M.Round( x / M.Pow( 10.0, exponent ), 1 );
		return mantissa.ToString() + " \\times 10^{" + exponent.ToString() + "}";
	}
	return x.ToString();
}

/// <summary>
/// Gives the fraction t along p→q at which the segment reaches a boundary line. The direction of q
/// from p picks the case. Moving left with y not decreasing, the sign of the cross product about a
/// chooses the vertical line x = mrx or the horizontal line y = mpy. Moving right or straight with
/// y increasing, the cross product about b chooses between y = mpy and x = mpx. Every other
/// direction returns 0. For p = (10,0), q = (0,10) and the x = 5 branch, t = 0.5.
/// </summary>
internal static float ComputeClipParameter(SKPoint p, SKPoint q, float mrx, float mpx, float mpy, SKPoint a, SKPoint b, Unit unitVar) {
	if( q.X < p.X && q.Y >= p.Y ) {
		if( SkiaExtensions.Cross( p - a, q - a ) <= 0f ) {
			return (mrx - p.X) / (q.X - p.X);
		}
		return (mpy - p.Y) / (q.Y - p.Y);
	}
	if( q.X >= p.X && q.Y > p.Y ) {
		if( SkiaExtensions.Cross( p - b, q - b ) <= 0f ) {
			return (mpy - p.Y) / (q.Y - p.Y);
		}
		return (mpx - p.X) / (q.X - p.X);
	}
	return 0f;
}

/// <summary>
/// Returns, in ascending order, the indices of the graphics whose variable set contains c.
/// varsInGraphs is read by the same index, so it needs at least graphics.Length entries.
/// </summary>
internal static int[] FilterGraphIndices(GraphVM @this, ImmutableArray<FSharpSet<char>> varsInGraphs, char c) {
	GraphVM graphVM = @this;
	return (from index in Enumerable.Range( 0, graphVM.graphics.Length )
		where varsInGraphs[index].Contains( c )
		select index).ToArray();
}

/// <summary>
/// A shared function object that disposes the ConcurrentCD it receives. It returns null, which is
/// how F# represents unit.
/// </summary>
[Serializable]
internal sealed class DisposeAction : FSharpFunc<ConcurrentCD, Unit>
{
	internal static readonly DisposeAction Instance = new DisposeAction();

	[DebuggerNonUserCode]
	internal DisposeAction()
	{
	}

	public override Unit Invoke(ConcurrentCD d)
	{
		d.Dispose();
		return null;
	}
}

/// <summary>
/// Holds an event and triggers it with the unit argument each time it is invoked.
/// </summary>
[Serializable]
internal sealed class InvalidateSurfaceHandler : FSharpFunc<Unit, Unit>
{
	public FSharpEvent<Unit> invalidateSurface;

	[DebuggerNonUserCode]
	internal InvalidateSurfaceHandler(FSharpEvent<Unit> invalidateSurface)
	{
		this.invalidateSurface = invalidateSurface;
	}

	public override Unit Invoke(Unit arg00)
	{
		invalidateSurface.Trigger( arg00 );
		return null;
	}
}

/// <summary>
/// A shared selector for the FastGraph case with tag 9, DraggablePoint. It returns that case's
/// fields in order item1, item2, item3; the swapped local names do not change that order. Any other
/// case gives ValueNone.
/// </summary>
[Serializable]
internal sealed class DraggablePointSelector : FSharpFunc<FastGraph, FSharpValueOption<ValueTuple<MutableFloat, MutableFloat, MachineDragOptions>>>
{
	internal static readonly DraggablePointSelector Instance = new DraggablePointSelector();

	[DebuggerNonUserCode]
	internal DraggablePointSelector()
	{
	}

	public override FSharpValueOption<ValueTuple<MutableFloat, MutableFloat, MachineDragOptions>> Invoke(FastGraph fastGraph)
	{
		if(fastGraph.Tag == 9)
		{
			FastGraph.DraggablePoint draggablePoint = (FastGraph.DraggablePoint)fastGraph;
			MutableFloat item = draggablePoint.item2;
			MutableFloat item2 = draggablePoint.item1;
			MachineDragOptions item3 = draggablePoint.item3;
			return FSharpValueOption<ValueTuple<MutableFloat, MutableFloat, MachineDragOptions>>.NewValueSome(new ValueTuple<MutableFloat, MutableFloat, MachineDragOptions>( item2, item, item3 ));
		}
		return FSharpValueOption<ValueTuple<MutableFloat, MutableFloat, MachineDragOptions>>.ValueNone;
	}
}

/// <summary>
/// Applies the captured selector through the view model's selectFromFastGraph instead of calling it
/// on fg directly.
/// </summary>
[Serializable]
internal sealed class DraggablePointSelectorWithVM : FSharpFunc<FastGraph, FSharpValueOption<ValueTuple<MutableFloat, MutableFloat, MachineDragOptions>>>
{
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	public GraphVM @this;

	public FSharpFunc<FastGraph, FSharpValueOption<ValueTuple<MutableFloat, MutableFloat, MachineDragOptions>>> getDraggablePoint;

	public override FSharpValueOption<ValueTuple<MutableFloat, MutableFloat, MachineDragOptions>> Invoke(FastGraph fg)
	{
		return @this.selectFromFastGraph<ValueTuple<MutableFloat, MutableFloat, MachineDragOptions>>( getDraggablePoint, fg );
	}
}

/// <summary>
/// Matches tag 11, ClickToToggleShape. It returns the variable character from item1, the shape from
/// item3 and the flag allowing a toggle as well as a move.
/// </summary>
[Serializable]
internal sealed class ToggleShapeSelector : FSharpFunc<FastGraph, FSharpValueOption<ValueTuple<char, FastShape, bool>>>
{
	internal static readonly ToggleShapeSelector Instance = new ToggleShapeSelector();

	[DebuggerNonUserCode]
	internal ToggleShapeSelector()
	{
	}

	public override FSharpValueOption<ValueTuple<char, FastShape, bool>> Invoke(FastGraph fastGraph)
	{
		if(fastGraph.Tag == 11)
		{
			FastGraph.ClickToToggleShape clickToToggleShape = (FastGraph.ClickToToggleShape)fastGraph;
			char item = clickToToggleShape.item1;
			FastShape item2 = clickToToggleShape.item3;
			bool allowToggleInAdditionToMove = clickToToggleShape._allowToggleInAdditionToMove;
			return FSharpValueOption<ValueTuple<char, FastShape, bool>>.NewValueSome(new ValueTuple<char, FastShape, bool>( item, item2, allowToggleInAdditionToMove ));
		}
		return FSharpValueOption<ValueTuple<char, FastShape, bool>>.ValueNone;
	}
}

/// <summary>
/// Passes fg and the captured shape selector to the view model's selectFromFastGraph.
/// </summary>
[Serializable]
internal sealed class ToggleShapeSelectorWithVM : FSharpFunc<FastGraph, FSharpValueOption<ValueTuple<char, FastShape, bool>>>
{
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	public GraphVM @this;

	public FSharpFunc<FastGraph, FSharpValueOption<ValueTuple<char, FastShape, bool>>> getToggleShape;

	public override FSharpValueOption<ValueTuple<char, FastShape, bool>> Invoke(FastGraph fg)
	{
		return @this.selectFromFastGraph<ValueTuple<char, FastShape, bool>>( getToggleShape, fg );
	}
}

/// <summary>
/// Matches tag 10, ClickToToggle, and returns its character from item1 and its condition from
/// item3.
/// </summary>
[Serializable]
internal sealed class ToggleStatementSelector : FSharpFunc<FastGraph, FSharpValueOption<ValueTuple<char, UpdatingCondition>>>
{
	internal static readonly ToggleStatementSelector Instance = new ToggleStatementSelector();

	[DebuggerNonUserCode]
	internal ToggleStatementSelector()
	{
	}

	public override FSharpValueOption<ValueTuple<char, UpdatingCondition>> Invoke(FastGraph fastGraph)
	{
		if(fastGraph.Tag == 10)
		{
			FastGraph.ClickToToggle clickToToggle = (FastGraph.ClickToToggle)fastGraph;
			char item = clickToToggle.item1;
			UpdatingCondition item2 = clickToToggle.item3;
			return FSharpValueOption<ValueTuple<char, UpdatingCondition>>.NewValueSome(new ValueTuple<char, UpdatingCondition>( item, item2 ));
		}
		return FSharpValueOption<ValueTuple<char, UpdatingCondition>>.ValueNone;
	}
}

/// <summary>
/// Passes fg and the captured statement selector to the view model's selectFromFastGraph.
/// </summary>
[Serializable]
internal sealed class ToggleStatementSelectorWithVM : FSharpFunc<FastGraph, FSharpValueOption<ValueTuple<char, UpdatingCondition>>>
{
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	public GraphVM @this;

	public FSharpFunc<FastGraph, FSharpValueOption<ValueTuple<char, UpdatingCondition>>> getToggleStatement;

	public override FSharpValueOption<ValueTuple<char, UpdatingCondition>> Invoke(FastGraph fg)
	{
		return @this.selectFromFastGraph<ValueTuple<char, UpdatingCondition>>( getToggleStatement, fg );
	}
}

/// <summary>
/// Forwards the variable/value pairs to QueueInvalidateIfChanged for the captured view model.
/// </summary>
[Serializable]
internal sealed class ApplyValuesAction : FSharpFunc<ImmutableArray<ValueTuple<char, double>>, Unit>
{
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	public GraphVM @this;

	public override Unit Invoke(ImmutableArray<ValueTuple<char, double>> l)
	{
		QueueInvalidateIfChanged( @this, l );
		return null;
	}
}

/// <summary>
/// Forwards the substitutions and the values to RefreshWithSubstitutions for the captured view
/// model.
/// </summary>
[Serializable]
internal sealed class ApplySubstitutionAction : FSharpFunc<Tuple<Substitutions, ImmutableArray<ValueTuple<char, double>>>, Unit>
{
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	public GraphVM @this;

	public override Unit Invoke(Tuple<Substitutions, ImmutableArray<ValueTuple<char, double>>> tupledArg)
	{
		RefreshWithSubstitutions( @this, tupledArg );
		return null;
	}
}

/// <summary>
/// Applies the captured update to each transform it is given.
/// </summary>
[Serializable]
internal sealed class FastTransformUpdater : FSharpFunc<FastTransform, Unit>
{
	public MCUpdate mcu;

	[DebuggerNonUserCode]
	internal FastTransformUpdater(MCUpdate mcu)
	{
		this.mcu = mcu;
	}

	public override Unit Invoke(FastTransform a)
	{
		a.SetVar( mcu );
		return null;
	}
}

/// <summary>
/// For graph index i, clears the valid flag first. It then applies the update to the graph's fast
/// transform, when one is present, and finally to the graph itself.
/// </summary>
[Serializable]
internal sealed class GraphInvalidationUpdater : FSharpFunc<int, Unit>
{
	public MCUpdate mcu;

	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	public GraphVM @this;

	public override Unit Invoke(int i)
	{
		@this.graphsValid[i] = false;
		Tuple<FastGraph, NativeGProperties, GAppear> tuple = @this.graphics[i];
		NativeGProperties item = tuple.Item2;
		FastGraph item2 = tuple.Item1;
		FSharpValueOption<FastTransform> ts = item.FastTransform;
		FastTransformUpdater updater = new FastTransformUpdater( mcu );
		if(ts.IsSome)
		{
			updater.Invoke( ts.Value );
		}
		item2.SetVar( mcu );
		return null;
	}
}

/// <summary>
/// Tests whether graph index i is in the view model's appearing set.
/// </summary>
[Serializable]
internal sealed class GraphAppearingPredicate : FSharpFunc<int, bool>
{
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	public GraphVM @this;

	public override bool Invoke(int i)
	{
		return @this.appearing.Contains(i);
	}
}
    }
}
