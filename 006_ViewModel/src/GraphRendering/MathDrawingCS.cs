/*
 * Implements the per-item callbacks that graph dragging and rendering code passes to F# collection
 * and option functions, as small FSharpFunc subclasses plus one hand-written sequence. For
 * dragging, DragDistanceSquared scores each draggable point against the position (TransformX,
 * TransformY) and NearestPointTracker keeps the best index in beingDragged. DragPointUpdater then
 * turns snapped coordinates into variable assignments according to the point's drag options and
 * submits them through mutables.TrySetVars. For rendering, LinearXMap and LinearYMap are combined
 * by ToSkPointMapper or AffineToSkMapper into graph-to-SkiaSharp point mappings, path appenders
 * build SKPath geometry, and PaintableSequence yields grid, axes and labels in a fixed order. The
 * classes keep state only in public fields, and several share mutable objects such as FSharpRef
 * cells, a builder or an SKPath with the code that created them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using SkiaSharp;
using Mathematics;
using MachineCalc;
using GraphTypes;
using CSharpMath.Rendering;
using CSharpMath.SkiaSharp;
using FSUtils;
using ViewModel.FastGraphs;
using ViewModel.Graph;
namespace GraphRendering {
internal static partial class GraphDrawing {
/// <summary>
/// Predicate over (variable, value) pairs: each call assigns the value through
/// SetVariableAndRefresh on the captured graph and passes that call's boolean result straight back.
/// </summary>
[global::System.Serializable]      
internal sealed class CharValueFilter : FSharpFunc<ValueTuple<char,double>,bool> {
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   GraphVM @this;

public override bool Invoke(ValueTuple<char,double> entry) {
return GraphDrawing.SetVariableAndRefresh(this.@this,entry.Item1,entry.Item2);
}
}

/// <summary>
/// Returns its argument unchanged, so it can serve as a predicate that keeps only true entries; the
/// single shared Instance is used because the class holds no state.
/// </summary>
[global::System.Serializable]      
internal sealed class IdentityBool : FSharpFunc<bool,bool> {
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal IdentityBool() {
}

public override bool Invoke(bool x) {
return x;
}

internal static readonly IdentityBool Instance=new IdentityBool();
}

/// <summary>
/// Two-argument form taking the graph index and its (graph, properties, appearance) triple
/// together, as indexed iteration supplies them.
/// </summary>
[global::System.Serializable]      
internal sealed class GraphAppearanceUpdater : OptimizedClosures.FSharpFunc<int,Tuple<FastGraph,NativeGProperties,GAppear>,Unit> {
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   GraphVM @this;
public   MCUpdate McUpdate;

public override Unit Invoke(int i,Tuple<FastGraph,NativeGProperties,GAppear> tupledArg) {
FastGraph graph=tupledArg.Item1;
// The slot is marked invalid before SetVar pushes McUpdate into the graph, so the entry for index
// i is not left marked valid after its variables change; properties and appearance are ignored.
@this.graphsValid[i]=false;
graph.SetVar(McUpdate);
return null;
}
}

/// <summary>
/// Squared Euclidean distance, in drawable coordinates, from a draggable point to (TransformX,
/// TransformY). X and Y are scaled separately with the stored width, height and start offsets, then
/// differenced. For example, a point mapping to (10, 20) against (13, 24) gives 9 + 16 = 25.
/// </summary>
[global::System.Serializable]      
internal sealed class DragDistanceSquared : FSharpFunc<ValueTuple<MutableFloat,MutableFloat,MachineDragOptions>,double> {
public   GraphVM Graph;
public   double TransformX;
public   double TransformY;
public   double TransformWidth;
public   double TransformHeight;
public   double xStartRelativeToDrawable;
public   double yStartRelativeToDrawable;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal DragDistanceSquared(GraphVM graph,double transformX,double transformY,double transformWidth,double transformHeight,double xStartRelativeToDrawable,double yStartRelativeToDrawable) {
this.Graph=graph;
this.TransformX=transformX;
this.TransformY=transformY;
this.TransformWidth=transformWidth;
this.TransformHeight=transformHeight;
this.xStartRelativeToDrawable=xStartRelativeToDrawable;
this.yStartRelativeToDrawable=yStartRelativeToDrawable;
}

public override double Invoke(ValueTuple<MutableFloat,MutableFloat,MachineDragOptions> point) {
MutableFloat mutableY=point.Item2;
MutableFloat mutableX=point.Item1;
double delta=GraphDrawing.ScaleXToDrawable(Graph,TransformWidth,xStartRelativeToDrawable,mutableX.Value)-TransformX;
double squared=delta*delta;
delta=GraphDrawing.ScaleYToDrawable(Graph,TransformHeight,yStartRelativeToDrawable,mutableY.Value)-TransformY;
return squared+( delta* delta);
}
}

/// <summary>
/// Running minimum over (index, distance) pairs, writing into FSharpRef cells shared with the
/// caller. The caller's starting minD decides what can win: if it starts at positive infinity, the
/// first finite distance is accepted, and a NaN distance is never accepted because both comparisons
/// are false.
/// </summary>
[global::System.Serializable]      
internal sealed class NearestPointTracker : OptimizedClosures.FSharpFunc<int,double,Unit> {
public   GraphVM Graph;
public   FSharpRef<double> minD;
public   FSharpRef<int> MinAdjacent;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal NearestPointTracker(GraphVM graph,FSharpRef<double> minD,FSharpRef<int> minAdjacent) {
this.Graph=graph;
this.minD=minD;
this.MinAdjacent=minAdjacent;
}

public override Unit Invoke(int i,double d) {
// Ties are broken by CountAdjusts: with minD = 25 and MinAdjacent = 2, a new point at distance 25
// with count 1 replaces the current one, while one with count 3 is ignored.
if(d < minD.contents || (d == minD.contents && GraphDrawing.CountAdjusts(Graph,i) < MinAdjacent.contents)){
minD.contents=d;
MinAdjacent.contents=GraphDrawing.CountAdjusts(Graph,i);
Graph.beingDragged= FSharpValueOption<int>.NewValueSome(i);
}
return null;
}
}

/// <summary>
/// Invoked once per present x variable through OptionModule.Iterate. It appends that variable's
/// dragged-point assignments, computed from the snapped x, into the builder shared with
/// DragPointUpdater.
/// </summary>
[global::System.Serializable]      
internal sealed class XCharSnapCollector : FSharpFunc<char,Unit> {
public   GraphVM Graph;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   double XSnapDelta;
public   MutableFloat MutableX;
public   FSharpOption<double> snap;
public   ImmutableArray<ValueTuple<char,double>>.Builder Builder;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal XCharSnapCollector(GraphVM graph,double xSnapDelta,MutableFloat mutableX,FSharpOption<double> snap,ImmutableArray<ValueTuple<char,double>>.Builder builder) {
this.Graph=graph;
this.XSnapDelta=xSnapDelta;
this.MutableX=mutableX;
this.snap=snap;
this.Builder=builder;
}

public override Unit Invoke(char xv) {
Builder.AddRange(GraphDrawing.BuildDraggedPoints(Graph,xv,GraphTypes.DragOptions.Snap(snap,XSnapDelta),MutableX));
return null;
}
}

/// <summary>
/// Y counterpart of XCharSnapCollector: it snaps with YSnapDelta and writes into the same shared
/// builder, so both axes end up in one array.
/// </summary>
[global::System.Serializable]      
internal sealed class YCharSnapCollector : FSharpFunc<char,Unit> {
public   GraphVM Graph;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   double YSnapDelta;
public   MutableFloat MutableY;
public   FSharpOption<double> snap;
public   ImmutableArray<ValueTuple<char,double>>.Builder Builder;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal YCharSnapCollector(GraphVM graph,double ySnapDelta,MutableFloat mutableY,FSharpOption<double> snap,ImmutableArray<ValueTuple<char,double>>.Builder builder) {
this.Graph=graph;
this.YSnapDelta=ySnapDelta;
this.MutableY=mutableY;
this.snap=snap;
this.Builder=builder;
}

public override Unit Invoke(char yv) {
Builder.AddRange(GraphDrawing.BuildDraggedPoints(Graph,yv,GraphTypes.DragOptions.Snap(snap,YSnapDelta),MutableY));
return null;
}
}

/// <summary>
/// Squared distance from the parametric curve at t to the target. Numeric.minimum minimizes it to
/// find the parameter nearest the snapped position.
/// </summary>
[global::System.Serializable]      
internal sealed class ParametricDistance : FSharpFunc<double,double> {
public   MachinePoint Point;
public   double TargetX;
public   double TargetY;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal ParametricDistance(MachinePoint point,double targetX,double targetY) {
this.Point=point;
TargetX=targetX;
TargetY=targetY;
}

public override double Invoke(double t) {
GraphTypes.Vector2D position=Point.CalculateWith(t);
return ( (position.X - TargetX) * (position.X - TargetX)) + ( (position.Y - TargetY) * (position.Y - TargetY));
}
}

/// <summary>
/// Moves the draggable point at index i. It reads its drag options, converts the snap deltas into
/// target coordinates, and submits the resulting variable assignments in a single TrySetVars call,
/// so x and y are applied together.
/// </summary>
[global::System.Serializable]      
internal sealed class DragPointUpdater : FSharpFunc<int,Unit> {
public   GraphVM Graph;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   double XSnapDelta;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   double YSnapDelta;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal DragPointUpdater(GraphVM graph,double xSnapDelta,double ySnapDelta) {
this.Graph=graph;
this.XSnapDelta=xSnapDelta;
this.YSnapDelta=ySnapDelta;
}

public override Unit Invoke(int i) {
ValueTuple<MutableFloat,MutableFloat,MachineDragOptions> point=Graph.draggablePoints[i];
MachineDragOptions options=point.Item3;
MutableFloat mutableY=point.Item2;
MutableFloat mutableX=point.Item1;
CalcBB bounds=Graph.mBB;
// The bounds object's axis settings are recomputed from getXAS and getYAS before any snapping or
// curve evaluation in the branches below.
bounds.XAxisSettings = bounds.getXAS();
bounds.YAxisSettings = bounds.getYAS();
if( options is MachineDragOptions.Constraint){
MachineDragOptions.Constraint constraint=(MachineDragOptions.Constraint)options;
char yVar=constraint._yVar;
char xVar=constraint._xVar;
FSharpOption<double> snapY=constraint._snapY;
FSharpOption<double> snapX=constraint._snapX;
MachinePoint parametric=constraint._parametric;
MachineCalc.MachineCalc initial=constraint._initial;
MachineCalc.MachineCalc final=constraint._final;
double tBest;
// The snapped values are the requested position only; the values actually written come from the
// curve point at tBest, so the point stays on the parametric path even when the requested position
// is off it.
double snappedX=GraphTypes.DragOptions.Snap(snapX,XSnapDelta);
double snappedY=GraphTypes.DragOptions.Snap(snapY,YSnapDelta);
// The search interval comes from evaluating the initial and final expressions now, so it follows
// the current variable values.
double tMin=initial.Calculate();
double tMax=final.Calculate();
FSharpFunc<double,double> distance=new ParametricDistance(parametric,snappedX,snappedY);
tBest=Mathematics.Numeric.minimum(distance,tMin,tMax,4,20);
GraphTypes.Vector2D result=parametric.CalculateWith(tBest);
ImmutableArray<ValueTuple<char,double>> xValues=GraphDrawing.BuildDraggedPoints(Graph,xVar,result.X,mutableX);
ImmutableArray<ValueTuple<char,double>> yValues=GraphDrawing.BuildDraggedPoints(Graph,yVar,result.Y,mutableY);
// Both axes' assignments are concatenated so the x and y variables are submitted in one call.
Graph.mutables.TrySetVars(xValues.AddRange(yValues));
return null;
}
if( options is MachineDragOptions.Function){
MachineDragOptions.Function function=(MachineDragOptions.Function)options;
char yVar=function._yVar;
char xVar=function._xVar;
FSharpOption<double> xSnap=function._xSnap;
MachineCalc.MachineCalc curve=function.item3;
// Only x follows the snapped position; y is recomputed from the curve at that x, keeping the point
// on the function graph.
double x=GraphTypes.DragOptions.Snap(xSnap,XSnapDelta);
ImmutableArray<ValueTuple<char,double>> xValues=GraphDrawing.BuildDraggedPoints(Graph,xVar,x,mutableX);
double y=curve.CalculateWith(x);
ImmutableArray<ValueTuple<char,double>> yValues=GraphDrawing.BuildDraggedPoints(Graph,yVar,y,mutableY);
Graph.mutables.TrySetVars(xValues.AddRange(yValues));
return null;
}
// Any options value that is neither Constraint nor Function is handled as Normal, and this cast
// throws InvalidCastException if it is some other case.
MachineDragOptions.Normal normal=(MachineDragOptions.Normal)options;
FSharpOption<char> yVarOption=normal._yVar;
FSharpOption<char> xVarOption=normal._xVar;
FSharpOption<double> snap=normal._snap;
// Each axis variable is optional. An absent one contributes nothing, so with both absent
// TrySetVars receives an empty array. Both axes share one snap option but use different deltas.
ImmutableArray<ValueTuple<char,double>>.Builder builder=ImmutableArray.CreateBuilder<ValueTuple<char,double>>();
FSharpFunc<char,Unit> xCollector=new XCharSnapCollector(Graph,XSnapDelta,mutableX,snap,builder);
OptionModule.Iterate<char>(xCollector,xVarOption);
FSharpFunc<char,Unit> yCollector=new YCharSnapCollector(Graph,YSnapDelta,mutableY,snap,builder);
OptionModule.Iterate<char>(yCollector,yVarOption);
ImmutableArray<ValueTuple<char,double>> values=builder.ToImmutable();
Graph.mutables.TrySetVars(values);
return null;
}
}

/// <summary>
/// True when the graph has a draggable point, a toggle shape or a toggle statement. The lookups run
/// in that order and stop at the first match.
/// </summary>
[global::System.Serializable]      
internal sealed class HasInteractiveElement : FSharpFunc<Tuple<FastGraph,NativeGProperties,GAppear>,bool> {
public   GraphVM Graph;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal HasInteractiveElement(GraphVM graph) {
this.Graph=graph;
}

public override bool Invoke(Tuple<FastGraph,NativeGProperties,GAppear> tupledArg) {
FastGraph graph=tupledArg.Item1;
FSharpValueOption<ValueTuple<MutableFloat,MutableFloat,MachineDragOptions>> draggable=Graph.getDraggablePoint.Invoke(graph);
if( draggable.IsSome){
return true;
}
FSharpValueOption<ValueTuple<char,FastShape,bool>> toggleShape=Graph.getToggleShape.Invoke(graph);
if( toggleShape.IsSome){
return true;
}
FSharpValueOption<ValueTuple<char,UpdatingCondition>> toggleStatement=Graph.getToggleStatement.Invoke(graph);
return toggleStatement.IsSome;
}
}

/// <summary>
/// Linear map from a graph x to a canvas coordinate, computed in single precision after casting x
/// to float. For example, scale 2 and offset 5 map x = 3 to 11.
/// </summary>
[global::System.Serializable]      
internal sealed class LinearXMap : FSharpFunc<double,float> {
public   float ScaleX;
public   float OffsetX;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal LinearXMap(float scaleX,float offsetX) {
this.ScaleX=scaleX;
this.OffsetX=offsetX;
}

public override float Invoke(double x) {
return ( ( ScaleX * ((float)x) ) + OffsetX);
}
}

/// <summary>
/// Same single-precision linear map as LinearXMap, applied to y with its own scale and offset.
/// </summary>
[global::System.Serializable]      
internal sealed class LinearYMap : FSharpFunc<double,float> {
public   float ScaleY;
public   float OffsetY;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal LinearYMap(float scaleY,float offsetY) {
this.ScaleY=scaleY;
this.OffsetY=offsetY;
}

public override float Invoke(double y) {
return ( ( ScaleY * ((float)y) ) + OffsetY);
}
}

/// <summary>
/// Builds an SKPoint by mapping X and Y independently through the two supplied coordinate
/// functions.
/// </summary>
[global::System.Serializable]      
internal sealed class ToSkPointMapper : FSharpFunc<GraphTypes.Vector2D,SKPoint> {
public   FSharpFunc<double,float> toSKCoordX;
public   FSharpFunc<double,float> toSKCoordY;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal ToSkPointMapper(FSharpFunc<double,float> toSKCoordX,FSharpFunc<double,float> toSKCoordY) {
this.toSKCoordX=toSKCoordX;
this.toSKCoordY=toSKCoordY;
}

public override SKPoint Invoke(GraphTypes.Vector2D p) {
return new SKPoint(toSKCoordX.Invoke(p.X),toSKCoordY.Invoke(p.Y));
}
}

/// <summary>
/// Two-argument form that forwards the properties and paint style to CreateStrokePaint for the
/// captured graph.
/// </summary>
[global::System.Serializable]      
internal sealed class PaintFactory : OptimizedClosures.FSharpFunc<NativeGProperties,SKPaintStyle,SKPaint> {
public   GraphVM Graph;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal PaintFactory(GraphVM graph) {
this.Graph=graph;
}

public override SKPaint Invoke(NativeGProperties style,SKPaintStyle skps) {
return GraphDrawing.CreateStrokePaint(Graph,style,skps);
}
}

/// <summary>
/// Draws each retained paintable onto the captured canvas through DrawRetainedPaintable, passing
/// along the shared disposeTracker.
/// </summary>
[global::System.Serializable]      
internal sealed class PaintableDrawer : FSharpFunc<RetainedPaintable,Unit> {
public   SimpleCD disposeTracker;
public   SKCanvas canvas;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal PaintableDrawer(SimpleCD disposeTracker,SKCanvas canvas) {
this.disposeTracker=disposeTracker;
this.canvas=canvas;
}

public override Unit Invoke(RetainedPaintable rp) {
GraphDrawing.DrawRetainedPaintable(disposeTracker,canvas,rp);
return null;
}
}

/// <summary>
/// Enumerates the grid's paintables, then the axes', then xLabel and yLabel when present. State 0
/// means not started and 7 means finished. States 1–2 hold the grid enumerator and 3–4 the axes
/// enumerator, while 5 and 6 mark a yielded x or y label.
/// </summary>
[global::System.Serializable]      
internal sealed class PaintableSequence : GeneratedSequenceBase<RetainedPaintable> {
public   GraphVM Graph;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   IEnumerator<RetainedPaintable> GridEnumerator;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   IEnumerator<RetainedPaintable> AxesEnumerator;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   int State;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   RetainedPaintable current;
public PaintableSequence(GraphVM graph,IEnumerator<RetainedPaintable> gridEnumerator,IEnumerator<RetainedPaintable> axesEnumerator,int state,RetainedPaintable current) {
this.Graph=graph;
this.GridEnumerator=gridEnumerator;
this.AxesEnumerator=axesEnumerator;
this.State=state;
this.current=current;
}

/// <summary>
/// Returns 1 after storing the next item in current, and 0 when the sequence is exhausted, which
/// also clears current.
/// </summary>
public override int GenerateNext(ref IEnumerable<RetainedPaintable> next) {
int step=State;
// A fresh instance starts at state 0 and enters here. It opens the grid enumerator, then falls
// straight into step 2 to fetch the first item.
if(step < 1 || step > 7){
GridEnumerator = ((IEnumerable<RetainedPaintable>)Graph.gridPath.retainedPaintables).GetEnumerator();
State=1;
step=2;
}
if(step == 2){
if(GridEnumerator.MoveNext()){
RetainedPaintable item=GridEnumerator.Current;
State=2;
current=item;
return 1;
}
step=1;
}
if(step == 1){
// State is set to 7 before the enumerator is disposed, so if Dispose throws, Close will not try to
// dispose it a second time.
State=7;
LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<RetainedPaintable>>(GridEnumerator);
GridEnumerator=null;
AxesEnumerator=((IEnumerable<RetainedPaintable>)Graph.axesPath.retainedPaintables).GetEnumerator();
State=3;
step=4;
}
if(step == 4){
if(AxesEnumerator.MoveNext()){
RetainedPaintable item=AxesEnumerator.Current;
State=4;
current=item;
return 1;
}
step=3;
}
if(step == 3){
State=7;
LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<RetainedPaintable>>(AxesEnumerator);
AxesEnumerator=null;
FSharpOption<RetainedPaintable> xLabel=Graph.xLabel;
// An F# option holding None is represented as null, which is why presence is tested with a null
// comparison.
if(!( null == xLabel)){
State=5;
current=xLabel.Value;
return 1;
}
step=5;
}
if(step == 5){
FSharpOption<RetainedPaintable> yLabel=Graph.yLabel;
if(!( null == yLabel)){
State=6;
current=yLabel.Value;
return 1;
}
step=6;
}
if(step == 6){
State=7;
}
current=null;
return 0;
}
/// <summary>
/// Disposes whichever enumerator is still open, based on the state, and repeats until State reaches
/// 7. It keeps the last exception raised and rethrows it only after cleanup has finished.
/// </summary>
public override void Close() {
Exception error=null;
while(State != 7){
try {
switch( State ) {
case 1:
case 2:
State=7;
LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<RetainedPaintable>>(GridEnumerator);
break;
case 3:
case 4:
State=7;
LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<RetainedPaintable>>(AxesEnumerator);
break;
}
State=7;
current=null;
}
catch( Exception e ) {
error=e;
}
}
if(!( null == error )){
throw error;
}
}
/// <summary>
/// True only while a grid or axes enumerator is held, which is when Close has something to dispose.
/// </summary>
public override bool CheckClose {
get {
switch( State ) {
case 1:
case 2:
case 3:
case 4:
return true;
default:
return false;
}
}
}
[global::System.Diagnostics.DebuggerNonUserCode( )]
public override RetainedPaintable LastGenerated {
get {
return current;
}
}
/// <summary>
/// Each enumeration gets a new state-0 instance, so gridPath, axesPath and the labels are read
/// again when that enumeration starts.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode( )]
public override IEnumerator<RetainedPaintable> GetFreshEnumerator() {
return new PaintableSequence(Graph,null,null,0,null);
}
}

/// <summary>
/// Applies the 2×3 affine matrix [M00 M01 M02; M10 M11 M12] to the point before mapping it to
/// canvas coordinates. For example, the identity with M02 = 5 sends (1, 2) to (6, 2).
/// </summary>
[global::System.Serializable]      
internal sealed class AffineToSkMapper : FSharpFunc<GraphTypes.Vector2D,SKPoint> {
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   FSharpFunc<double,float> toSKCoordX;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   FSharpFunc<double,float> toSKCoordY;
public   double M00;
public   double M01;
public   double M02;
public   double M10;
public   double M11;
public   double M12;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal AffineToSkMapper(FSharpFunc<double,float> toSKCoordX,FSharpFunc<double,float> toSKCoordY,double m00,double m01,double m02,double m10,double m11,double m12) {
this.toSKCoordX=toSKCoordX;
this.toSKCoordY=toSKCoordY;
this.M00=m00;
this.M01=m01;
this.M02=m02;
this.M10=m10;
this.M11=m11;
this.M12=m12;
}

public override SKPoint Invoke(GraphTypes.Vector2D v2D) {
GraphTypes.Vector2D transformed=new GraphTypes.Vector2D(( (M00*v2D.X)+( M01*v2D.Y) ) + M02,( (M10*v2D.X)+( M11*v2D.Y) ) + M12);
return new SKPoint(toSKCoordX.Invoke(transformed.X),toSKCoordY.Invoke(transformed.Y));
}
}

[global::System.Serializable]      
internal sealed class PathLineAppender : FSharpFunc<Tuple<SKPoint,SKPoint>,Unit> {
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   SKPath tupledArg0;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   DrawingState tupledArg2;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal PathLineAppender(SKPath tupledArg0,DrawingState tupledArg2) {
this.tupledArg0=tupledArg0;
this.tupledArg2=tupledArg2;
}

/// <summary>
/// Appends segment (s, e) to the caller's SKPath. Inside is read on every call, so the caller can
/// change it between segments to start a new contour or continue the current one.
/// </summary>
public override Unit Invoke(Tuple<SKPoint,SKPoint> tupledArg) {
var s=tupledArg.Item1;
var e=tupledArg.Item2;
// When tupledArg2.Inside is set, the segment continues from the current path end without a MoveTo, so
// consecutive segments join into one contour.
if(!( tupledArg2.Inside)){
tupledArg0.MoveTo(s);
}
tupledArg0.LineTo(e);
return null;
}
}

[global::System.Serializable]      
internal sealed class RectanglePathAppender : FSharpFunc<Tuple<SKPoint,SKPoint>,Unit> {
public   SKPath path;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal RectanglePathAppender(SKPath path) {
this.path=path;
}

/// <summary>
/// Outlines the axis-aligned rectangle with opposite corners s and e, ending back at s rather than
/// calling Close. For example, s = (0,0) and e = (4,3) give (0,0), (4,0), (4,3), (0,3), (0,0).
/// </summary>
public override Unit Invoke(Tuple<SKPoint,SKPoint> tupledArg) {
SKPoint s=tupledArg.Item1;
SKPoint e=tupledArg.Item2;
path.MoveTo(s);
path.LineTo(new SKPoint(e.X, s.Y));
path.LineTo(e);
path.LineTo(new SKPoint(s.X, e.Y));
path.LineTo(s);
return null;
}
}

[global::System.Serializable]      
internal sealed class IndexMatcher : FSharpFunc<double,bool> {
public   int Index;
[global::System.Diagnostics.DebuggerNonUserCode( )]
internal IndexMatcher(int index) {
this.Index=index;
}

/// <summary>
/// The cast truncates toward zero, so 2.9 matches Index 2 and -0.5 matches Index 0.
/// </summary>
public override bool Invoke(double d) {
int value=(int)d;
return value == Index;
}
}

[global::System.Serializable]      
internal sealed partial class DecorationDrawer : FSharpFunc<SKPoint,Unit> {
/// <summary>
/// Only this class's state is declared here: the graph, the target SKPath, the line decoration and
/// a midpoint.
/// </summary>
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public   GraphVM Graph;
public   SKPath path;
public   GraphTypes.LineDecoration Decoration;
public   SKPoint midPoint;
}
}
}
