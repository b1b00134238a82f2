/*
 * Holds a figure ready for rendering as one of three cases: graph, table or image. FromFigure
 * builds it from a GraphTypes.Figure, turning a graph into a MachineGraph with the
 * MutableVarHolder, passing a table through and giving an image a width of 500 when none is set.
 * Caption and TargetWidth each read the matching field of whichever case this is. Equality and
 * hashing compare the case first and then its fields. The IEqualityComparer overloads defer to the
 * given comparer, while Equals(MachineFigure) treats two NaN widths as equal.
 */
using System;
using GraphTypes;
using ViewModel.FastGraphs;

namespace ViewModel.GraphPanel
{
    /// <summary>
    /// Corresponds exactly to a GraphTypes.Figure, but precompiled to make rendering faster
    /// </summary>
    [Serializable]
    public abstract class MachineFigure
        : IEquatable<MachineFigure>, System.Collections.IStructuralEquatable
    {
        /// <summary>
        /// The internal constructor means types can derive from this class only inside this
        /// assembly, so code elsewhere cannot add cases beyond the three nested ones.
        /// </summary>
        internal MachineFigure() { }//[Generated]

        /// <summary>
        /// Like Figure, the graph has a target width (and a height that is determined from the target width and aspect ratio)
        /// </summary>
        [Serializable]
        public class GraphFigure : MachineFigure
        {
            /// <summary>
            /// The precompiled graph; its optionalTemplate serves as the caption and its totalWidth
            /// as the target width.
            /// </summary>
            internal readonly MachineGraph item;
            new public MachineGraph Item { get { return item; } }//[Generated]
            internal GraphFigure(MachineGraph item) { this.item = item; }//[Generated]
        }

        /// <summary>
        /// Like Figure, tables have a specified size
        /// </summary>
        [Serializable]
        public class TableFigure : MachineFigure
        {
            /// <summary>
            /// Passed through from the figure unchanged; the table supplies its own Caption and
            /// Width.
            /// </summary>
            internal readonly Table.Table item;
            new public Table.Table Item { get { return item; } }//[Generated]
            internal TableFigure(Table.Table item) { this.item = item; }//[Generated]
        }

        /// <summary>
        /// Like Figure, images have a specified targetWidth and optional caption
        /// </summary>
        [Serializable]
        public class ImageFigure : MachineFigure
        {
            internal readonly GraphTypes.Image item1;
            internal readonly double _targetWidth;
            /// <summary>
            /// Only images store a caption here; the other cases take theirs from their item.
            /// </summary>
            internal readonly Microsoft.FSharp.Core.FSharpOption<EduTypes.FormulaTerm> _caption;
            new public GraphTypes.Image Item1 { get { return item1; } }//[Generated]
            /// <summary>
            /// Always a concrete number, since FromFigure fills 500 when the figure gives none.
            /// </summary>
            new public double targetWidth { get { return _targetWidth; } }//[Generated]
            internal ImageFigure(GraphTypes.Image item1, double _targetWidth, Microsoft.FSharp.Core.FSharpOption<EduTypes.FormulaTerm> _caption) { this.item1 = item1; this._targetWidth = _targetWidth; this._caption = _caption; }//[Generated]
        }

        /// <summary>
        /// Factory methods, one per case; NewG, NewT and NewI build the graph, table and image
        /// cases.
        /// </summary>
        public static MachineFigure NewG(MachineGraph item) { return new GraphFigure(item); }//[Generated]
        public static MachineFigure NewT(Table.Table item) { return new TableFigure(item); }//[Generated]
        public static MachineFigure NewI(GraphTypes.Image item1, double _targetWidth, Microsoft.FSharp.Core.FSharpOption<EduTypes.FormulaTerm> _caption) { return new ImageFigure(item1, _targetWidth, _caption); }//[Generated]
        /// <summary>
        /// FSUtils.ToStr.anyToString is structured formatting, so the text shows the case name and every field,
        /// including internal ones.
        /// </summary>
        public override string ToString() { return FSUtils.ToStr.anyToString(this); }//[Generated]
        /// <summary>
        /// Each case seeds num with its tag (graph 0, table 1, image 2) and folds in each field as
        /// num = C + fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2), with int overflow wrapping.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {//[Generated]
            MachineFigure _unionEqualityThis = this;
            if (object.ReferenceEquals(_unionEqualityThis, null)) return 0;//[Generated]
            int num = 0;
            MachineFigure _unionEqualityThat = this;
            if (_unionEqualityThat is MachineFigure.GraphFigure _unionEqualityThatG) {//[Generated]
                num = 0;
                // With the seed 0 both shifts add nothing, so a graph hashes to C plus its item's
                // hash.
                num = (-1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unionEqualityThatG.item) + (num << 6) + (num >> 2)));
                return num;
            } else if (_unionEqualityThat is MachineFigure.TableFigure _unionEqualityThatT) {//[Generated]
                // Seed 1 adds (1 << 6) + (1 >> 2) = 64 + 0 = 64 on top of C plus the table's hash.
                num = 1;
                num = (-1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unionEqualityThatT.item) + (num << 6) + (num >> 2)));
                return num;
            } else if (_unionEqualityThat is MachineFigure.ImageFigure _unionEqualityThatI) {//[Generated]
                // Seed 2 contributes 128 before the fields are folded in.
                num = 2;
                // Fields are folded in the order caption, width, image, so swapping these lines
                // changes every image hash.
                num = (-1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unionEqualityThatI._caption) + (num << 6) + (num >> 2)));//[Generated]
                num = (-1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unionEqualityThatI._targetWidth) + (num << 6) + (num >> 2)));//[Generated]
                num = (-1640531527 + (_unionEqualityThatI.item1.GetHashCode(comp) + (num << 6) + (num >> 2)));//[Generated]
                return num;//[Generated]
            } else return 0;
        }//[Generated]
        /// <summary>
        /// Delegates to the comparer overload with F#'s generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode() { return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }//[Generated]
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {//[Generated]
            MachineFigure _unionEqualityThis = this;
            if (object.ReferenceEquals(_unionEqualityThis, null)) return object.ReferenceEquals(obj, null);//[Generated]
            MachineFigure _unionEqualityThat = obj as MachineFigure;//[Generated]
            if (_unionEqualityThat != null) {//[Generated]
                // Anything that is neither image nor table counts as case 0, a graph.
                int _unionEqualityIndx1 = _unionEqualityThis is MachineFigure.ImageFigure ? 2 : _unionEqualityThis is MachineFigure.TableFigure ? 1 : 0;//[Generated]
                int _unionEqualityIndx2 = _unionEqualityThat is MachineFigure.ImageFigure ? 2 : _unionEqualityThat is MachineFigure.TableFigure ? 1 : 0;//[Generated]
                // A case mismatch returns false before any field is read, which is why the casts
                // below cannot fail.
                if (_unionEqualityIndx1 == _unionEqualityIndx2) {//[Generated]
                    MachineFigure _unionEqualityThis1 = this;
                    if (_unionEqualityThis1 is MachineFigure.GraphFigure _unionEqualityThis1G) {//[Generated]
                        MachineFigure.GraphFigure _unionEqualityThat1 = (MachineFigure.GraphFigure)_unionEqualityThat;//[Generated]
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _unionEqualityThis1G.item, _unionEqualityThat1.item);//[Generated]
                    } else if (_unionEqualityThis1 is MachineFigure.TableFigure _unionEqualityThis1T) {//[Generated]
                        MachineFigure.TableFigure _unionEqualityThat1 = (MachineFigure.TableFigure)_unionEqualityThat;//[Generated]
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _unionEqualityThis1T.item, _unionEqualityThat1.item);//[Generated]
                    } else if (_unionEqualityThis1 is MachineFigure.ImageFigure _unionEqualityThis1I) {//[Generated]
                        MachineFigure.ImageFigure _unionEqualityThat1 = (MachineFigure.ImageFigure)_unionEqualityThat;//[Generated]
                        // Image, width and caption are compared in that order, stopping at the
                        // first difference.
                        if (_unionEqualityThis1I.item1.Equals(_unionEqualityThat1.item1, comp)) {//[Generated]
                            // Plain == makes two NaN widths unequal here, unlike in
                            // Equals(MachineFigure).
                            if (_unionEqualityThis1I._targetWidth == _unionEqualityThat1._targetWidth) {//[Generated]
                                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _unionEqualityThis1I._caption, _unionEqualityThat1._caption);//[Generated]
                            } else {
                                return false;
                            }
                        } else {
                            return false;
                        }
                    } else return false;
                } else {
                    return false;
                }
            } else {
                return false;
            }
        }//[Generated]

        /// <summary>
        /// Precompile a figure into a machineFigure: currently just turn a G into a machine graph by adding in the missing mutable var values
        /// </summary>
        public static MachineFigure FromFigure(GraphTypes.Figure f, ViewModel.MutableVarHolder.MutableVarHolder mvh)
        {
            // Tables need no precompiling and keep the same Table instance.
            if (f is GraphTypes.Figure.TableFigure ft)
            {
                return MachineFigure.NewT(ft.Item);
            }
            else if (f is GraphTypes.Figure.ImageFigure fi)
            {
                // A figure without a target width gets 500.0.
                var targetWidth = Microsoft.FSharp.Core.Operators.DefaultArg(fi.targetWidth, 500.0);
                return MachineFigure.NewI(fi.Item1, targetWidth, fi.caption);
            }
            else
            {
                // Any figure that is neither table nor image is cast as a graph; another case
                // would throw InvalidCastException.
                var g = (GraphTypes.Figure.GraphFigure)f;
                var graph = g.Item;
                // The MachineGraph gets the holder so the graph has the mutable variable values it
                // needs to render.
                return MachineFigure.NewG(new ViewModel.FastGraphs.MachineGraph(graph, mvh));
            }
        }

        /// <summary>
        /// The caption, if any, of a machine figure
        /// </summary>
        public Microsoft.FSharp.Core.FSharpOption<EduTypes.FormulaTerm> Caption
        {
            get
            {
                if (this is MachineFigure.GraphFigure g)
                {
                    // A graph's caption comes from its optionalTemplate.
                    return g.item.optionalTemplate;
                }
                else if (this is MachineFigure.TableFigure t)
                {
                    return t.item.Caption;
                }
                else
                {
                    // Reached only for images, since the three cases are exhaustive.
                    var i = (MachineFigure.ImageFigure)(this);
                    return i._caption;
                }
            }
        }

        /// <summary>
        /// TargetWidth of a MachineFigure
        /// </summary>
        public double TargetWidth
        {
            get
            {
                if (this is MachineFigure.GraphFigure g)
                {
                    // Graphs report their totalWidth, tables their Width, images the stored width.
                    return g.item.totalWidth;
                }
                else if (this is MachineFigure.TableFigure t)
                {
                    return t.item.Width;
                }
                else
                {
                    var i = (MachineFigure.ImageFigure)(this);
                    return i._targetWidth;
                }
            }
        }
        /// <summary>
        /// Mirrors the comparer overload but uses ER equality for the fields.
        /// </summary>
        public bool Equals(MachineFigure obj) {//[Generated]
    MachineFigure _unionEqualityThis = this;//[Generated]
    if (object.ReferenceEquals(_unionEqualityThis, null)) return object.ReferenceEquals(obj, null);//[Generated]
    if (obj != null) {//[Generated]
        int _unionEqualityIndx1 = _unionEqualityThis is MachineFigure.ImageFigure ? 2 : _unionEqualityThis is MachineFigure.TableFigure ? 1 : 0;//[Generated]
        int _unionEqualityIndx2 = obj is MachineFigure.ImageFigure ? 2 : obj is MachineFigure.TableFigure ? 1 : 0;//[Generated]
        if (_unionEqualityIndx1 == _unionEqualityIndx2) {//[Generated]
            MachineFigure _unionEqualityThis1 = this;//[Generated]
            if (_unionEqualityThis1 is MachineFigure.GraphFigure _unionEqualityThis1G) {//[Generated]
                MachineFigure.GraphFigure _unionEqualityObj1 = (MachineFigure.GraphFigure)obj;//[Generated]
                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_unionEqualityThis1G.item, _unionEqualityObj1.item);//[Generated]
            } else if (_unionEqualityThis1 is MachineFigure.TableFigure _unionEqualityThis1T) {//[Generated]
                MachineFigure.TableFigure _unionEqualityObj1 = (MachineFigure.TableFigure)obj;//[Generated]
                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_unionEqualityThis1T.item, _unionEqualityObj1.item);//[Generated]
            } else if (_unionEqualityThis1 is MachineFigure.ImageFigure _unionEqualityThis1I) {//[Generated]
                MachineFigure.ImageFigure _unionEqualityObj1 = (MachineFigure.ImageFigure)obj;//[Generated]
                if (_unionEqualityThis1I.item1.Equals(_unionEqualityObj1.item1)) {//[Generated]
                    var thisDouble = _unionEqualityThis1I._targetWidth;
                    var thatDouble = _unionEqualityObj1._targetWidth;
                    // x != x is true only for NaN, so two NaN widths compare equal here; otherwise
                    // the widths must be equal.
                    if (thisDouble == thatDouble || (thisDouble != thisDouble) && (thatDouble != thatDouble)) {//[Generated]
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_unionEqualityThis1I._caption, _unionEqualityObj1._caption);//[Generated]
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            } else return false;
        } else {
            return false;
        }
    } else {
        return false;
    }
}//[Generated]
        /// <summary>
        /// Null or any object that is not a MachineFigure is unequal; the rest go through
        /// Equals(MachineFigure).
        /// </summary>
        public sealed override bool Equals(object obj) {//[Generated]
    MachineFigure _unionEqualityObj = obj as MachineFigure;//[Generated]
    if (_unionEqualityObj != null) {//[Generated]
        return Equals(_unionEqualityObj);//[Generated]
    } else return false;
}//[Generated]
    }
}
