/*
 * Defines two F# unions in this namespace. MachineDragOptions has Normal, Constraint and Function
 * cases, each built through a New* factory. FGLabelFixedRelPosition has shared Start, End and
 * AwayFromPoint instances plus an AtAngle case that carries an angle. Every equality, comparison
 * and hash method first checks that both values are the same case, by subclass test or integer
 * tag, before it looks at fields. MachineDragOptions passes field-level equality and hashing to
 * FastGraphHelpers and forwards SetVar updates into the MachineCalc objects its cases hold, while
 * FGLabelFixedRelPosition does its own ordering and hashing and turns a GraphTypes.LPos plus an
 * offset into a case and a Vector2D shift.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GraphRendering;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace ViewModel.FastGraphs
{
  /// <summary>
  /// Abstract base of the drag-option union; the concrete case is the runtime subclass, so methods
  /// dispatch with type tests rather than a stored tag. Every case field is readonly and set once
  /// in its constructor.
  /// </summary>
  [Serializable]
  [RequireQualifiedAccess]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class MachineDragOptions :
    IEquatable<MachineDragOptions>,
    IStructuralEquatable
  {
    /// <summary>
    /// Internal, so only this assembly can derive cases; other callers get values through
    /// NewNormal, NewConstraint and NewFunction.
    /// </summary>
    [DebuggerNonUserCode]
    internal MachineDragOptions()
    {
    }

    /// <summary>
    /// Case 0. Any of the three arguments may be None, so a Normal value can carry no variable
    /// characters and no snap value at all.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static MachineDragOptions NewNormal(
      FSharpOption<char> _xVar,
      FSharpOption<char> _yVar,
      FSharpOption<double> _snap)
    {
      return new MachineDragOptions.Normal(_xVar, _yVar, _snap);
    }

    /// <summary>
    /// Case 1. Unlike Normal, both variable characters are required here, and the snap values are
    /// kept separately for X and Y.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static MachineDragOptions NewConstraint(
      char _xVar,
      char _yVar,
      MachinePoint _parametric,
      MachineCalc.MachineCalc _initial,
      MachineCalc.MachineCalc _final,
      FSharpOption<double> _snapX,
      FSharpOption<double> _snapY)
    {
      return new MachineDragOptions.Constraint(_xVar, _yVar, _parametric, _initial, _final, _snapX, _snapY);
    }

    /// <summary>
    /// Case 2. Holds a single MachineCalc, which SetVar updates, plus one optional snap value.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static MachineDragOptions NewFunction(
      char _xVar,
      char _yVar,
      MachineCalc.MachineCalc item3,
      FSharpOption<double> _xSnap)
    {
      return new MachineDragOptions.Function(_xVar, _yVar, item3, _xSnap);
    }

    public override string ToString()
    {
      // FSUtils.ToStr.anyToString prints the case name together with its fields.
      return FSUtils.ToStr.anyToString(this);
    }

    /// <summary>
    /// Yields 0 for a null receiver; otherwise the hash of case and fields is left to
    /// FastGraphHelpers.HashMachineDragOptions with the supplied comparer.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      return this == null ? 0 : FastGraphHelpers.HashMachineDragOptions(comp, this, null);
    }

    /// <summary>
    /// Routes through the comparer overload with LanguagePrimitives.GenericEqualityComparer, so
    /// both hash paths share one implementation.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Returns false when obj is null or not a MachineDragOptions, and true on the null-receiver
    /// path only when obj is also null.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        MachineDragOptions machineDragOptions = obj as MachineDragOptions;
        if (machineDragOptions != null)
        {
          // Maps each value to a case index, Normal 0, Constraint 1, Function 2, with anything
          // that is neither Function nor Constraint falling to 0. Values of different cases are
          // unequal without calling the helper, so EqualMachineDragOptions only sees pairs of the
          // same case.
          int num1 = this is MachineDragOptions.Function ? 2 : (this is MachineDragOptions.Constraint ? 1 : 0);
          int num2 = machineDragOptions is MachineDragOptions.Function ? 2 : (machineDragOptions is MachineDragOptions.Constraint ? 1 : 0);
          return num1 == num2 && FastGraphHelpers.EqualMachineDragOptions(this, machineDragOptions, comp, null);
        }
        else
          return false;
      }
      else
        return obj == null;
    }

    /// <summary>
    /// Exposes the converter from FastGraphHelpers as an F# function from GraphTypes.DragOptions,
    /// so it can be passed directly wherever an FSharpFunc of that shape is expected.
    /// </summary>
    public static FSharpFunc<GraphTypes.DragOptions, MachineDragOptions> FromDragOptions
    {
      get
      {
        return FastGraphHelpers.DragOptionsConverter.Instance;
      }
    }

    /// <summary>
    /// Pushes one MCUpdate into every MachineCalc the current case holds; a Normal value holds none
    /// and returns without doing anything.
    /// </summary>
    public void SetVar(MachineCalc.MCUpdate mcu)
    {
      MachineDragOptions machineDragOptions = this;
      MachineDragOptions.Constraint constraint = machineDragOptions as MachineDragOptions.Constraint;
      if (constraint == null)
      {
        // Function case: item3 is the only calculation that receives the update.
        if (machineDragOptions is MachineDragOptions.Function)
        {
          MachineDragOptions.Function function = (MachineDragOptions.Function) machineDragOptions;
          MachineCalc.MachineCalc machineCalc = function.item3;
          machineCalc.SetVar(mcu);
          return;
        }
        return;
      }
      MachinePoint machinePoint1 = constraint._parametric;
      MachineCalc.MachineCalc machineCalc1 = constraint._initial;
      MachineCalc.MachineCalc machineCalc2 = constraint._final;
      // For Constraint the update goes, in this order, to the parametric point's X and Y
      // calculations, then to the initial and final calculations.
      machinePoint1.XCalc.SetVar(mcu);
      machinePoint1.YCalc.SetVar(mcu);
      machineCalc1.SetVar(mcu);
      machineCalc2.SetVar(mcu);
    }

    /// <summary>
    /// Typed equality with the same case-index check as the comparer overload, but the field
    /// comparison goes to FastGraphHelpers.StructurallyEqualMachineDragOptions and takes no
    /// comparer.
    /// </summary>
    public bool Equals(MachineDragOptions obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int num1 = this is MachineDragOptions.Function ? 2 : (this is MachineDragOptions.Constraint ? 1 : 0);
          MachineDragOptions machineDragOptions = obj;
          int num2 = machineDragOptions is MachineDragOptions.Function ? 2 : (machineDragOptions is MachineDragOptions.Constraint ? 1 : 0);
          return num1 == num2 && FastGraphHelpers.StructurallyEqualMachineDragOptions(this, obj, null);
        }
        else
          return false;
      }
      else
        return obj == null;
    }

    /// <summary>
    /// A null or differently typed obj gives false at once; otherwise the typed Equals decides.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      MachineDragOptions machineDragOptions = obj as MachineDragOptions;
      return machineDragOptions != null && this.Equals(machineDragOptions);
    }

    /// <summary>The union case named <c>Normal</c>.</summary>
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Normal : MachineDragOptions
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<char> _xVar;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<char> _yVar;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<double> _snap;

      /// <summary>
      /// Stores the three options as given, None included, with no validation, so any combination
      /// is accepted.
      /// </summary>
      [DebuggerNonUserCode]
      internal Normal(FSharpOption<char> _xVar, FSharpOption<char> _yVar, FSharpOption<double> _snap)
      {
        this._xVar = _xVar;
        this._yVar = _yVar;
        this._snap = _snap;
      }
    }

    /// <summary>The union case named <c>Constraint</c>.</summary>
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Constraint : MachineDragOptions
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly char _xVar;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly char _yVar;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly MachinePoint _parametric;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly MachineCalc.MachineCalc _initial;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly MachineCalc.MachineCalc _final;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<double> _snapX;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<double> _snapY;

      /// <summary>
      /// Stores all seven arguments unchanged with no validation; SetVar later reads _parametric,
      /// _initial and _final from these fields.
      /// </summary>
      [DebuggerNonUserCode]
      internal Constraint(
        char _xVar,
        char _yVar,
        MachinePoint _parametric,
        MachineCalc.MachineCalc _initial,
        MachineCalc.MachineCalc _final,
        FSharpOption<double> _snapX,
        FSharpOption<double> _snapY)
      {
        this._xVar = _xVar;
        this._yVar = _yVar;
        this._parametric = _parametric;
        this._initial = _initial;
        this._final = _final;
        this._snapX = _snapX;
        this._snapY = _snapY;
      }
    }

    /// <summary>The union case named <c>Function</c>.</summary>
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Function : MachineDragOptions
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly char _xVar;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly char _yVar;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly MachineCalc.MachineCalc item3;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<double> _xSnap;

      /// <summary>
      /// item3 is the only MachineCalc in this case and the one SetVar forwards to.
      /// </summary>
      [DebuggerNonUserCode]
      internal Function(
        char _xVar,
        char _yVar,
        MachineCalc.MachineCalc item3,
        FSharpOption<double> _xSnap)
      {
        this._xVar = _xVar;
        this._yVar = _yVar;
        this.item3 = item3;
        this._xSnap = _xSnap;
      }
    }
  }

  /// <summary>
  /// Label-placement union with four cases identified by _tag: Start 0, End 1, AtAngle 2,
  /// AwayFromPoint 3. Only AtAngle carries data and is allocated per value; the other three are
  /// exposed as shared instances.
  /// </summary>
  [Serializable]
  [RequireQualifiedAccess]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public class FGLabelFixedRelPosition :
    IEquatable<FGLabelFixedRelPosition>,
    IStructuralEquatable,
    IComparable<FGLabelFixedRelPosition>,
    IComparable,
    IStructuralComparable
  {
    /// <summary>
    /// Drives every equality, comparison and hash method; AtAngle sets it to 2 through its base
    /// constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Created once in the static initializer. Because Start, End and AwayFromPoint return these
    /// fields, values of those cases obtained through the properties are also reference-equal.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FGLabelFixedRelPosition _unique_Start = new FGLabelFixedRelPosition(0);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FGLabelFixedRelPosition _unique_End = new FGLabelFixedRelPosition(1);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FGLabelFixedRelPosition _unique_AwayFromPoint = new FGLabelFixedRelPosition(3);

    /// <summary>
    /// Internal, so new tags cannot be made outside this assembly; the tag passed has to be one of
    /// the four case numbers for the tag checks below to hold.
    /// </summary>
    [DebuggerNonUserCode]
    internal FGLabelFixedRelPosition(int _tag)
    {
      this._tag = _tag;
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FGLabelFixedRelPosition Start
    {
      [DebuggerNonUserCode] get
      {
        return FGLabelFixedRelPosition._unique_Start;
      }
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FGLabelFixedRelPosition End
    {
      [DebuggerNonUserCode] get
      {
        return FGLabelFixedRelPosition._unique_End;
      }
    }

    /// <summary>
    /// Each call allocates a fresh AtAngle, so two values with equal angles are equal by Equals and
    /// CompareTo but not by reference.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static FGLabelFixedRelPosition NewAtAngle(double _angle)
    {
      return new FGLabelFixedRelPosition.AtAngle(_angle);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FGLabelFixedRelPosition AwayFromPoint
    {
      [DebuggerNonUserCode] get
      {
        return FGLabelFixedRelPosition._unique_AwayFromPoint;
      }
    }

    /// <summary>
    /// Mirrors _tag and lets callers switch on the case without type tests.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
      [DebuggerNonUserCode] get
      {
        return this._tag;
      }
    }

    public override string ToString()
    {
      return FSUtils.ToStr.anyToString(this);
    }

    /// <summary>
    /// Orders first by tag, giving Start &lt; End &lt; AtAngle &lt; AwayFromPoint; num - tag stays
    /// within -3..3, e.g. Start against AwayFromPoint gives 0 - 3 = -3. Only AtAngle pairs go on to
    /// compare angles; two values of any other same case compare as 0.
    /// </summary>
    public int CompareTo(FGLabelFixedRelPosition obj)
    {
      // A null sorts before any non-null value and compares equal to another null.
      if (this != null)
      {
        if (obj != null)
        {
          int num = this._tag;
          int tag = obj._tag;
          if (num != tag)
            return num - tag;
          if (this.Tag != 2)
            return 0;
          FGLabelFixedRelPosition.AtAngle atAngle1 = (FGLabelFixedRelPosition.AtAngle) this;
          FGLabelFixedRelPosition.AtAngle atAngle2 = (FGLabelFixedRelPosition.AtAngle) obj;
          IComparer genericComparer = LanguagePrimitives.GenericComparer;
          double angle1 = atAngle1._angle;
          double angle2 = atAngle2._angle;
          // Ordinary doubles are settled by <, > or ==; only when none holds, which happens when
          // either angle is NaN, does the F# generic comparer decide.
          if (angle1 < angle2)
            return -1;
          return angle1 > angle2 ? 1 : (angle1 == angle2 ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, angle1, angle2));
        }
        else
          return 1;
      }
      else
        return obj != null ? -1 : 0;
    }

    /// <summary>
    /// Casts without checking, so an argument of another type throws InvalidCastException; a null
    /// argument passes the cast and ranks below the receiver.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((FGLabelFixedRelPosition) obj);
    }

    /// <summary>
    /// Same ordering as the typed CompareTo, except that the NaN fallback uses the supplied
    /// comparer instead of LanguagePrimitives.GenericComparer; the cast throws for a foreign type
    /// just as above.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      FGLabelFixedRelPosition relPosition = (FGLabelFixedRelPosition) obj;
      if (this != null)
      {
        if (relPosition != null)
        {
          int num = this._tag;
          int tag = relPosition._tag;
          if (num != tag)
            return num - tag;
          if (this.Tag != 2)
            return 0;
          FGLabelFixedRelPosition.AtAngle atAngle1 = (FGLabelFixedRelPosition.AtAngle) this;
          FGLabelFixedRelPosition.AtAngle atAngle2 = (FGLabelFixedRelPosition.AtAngle) relPosition;
          double angle1 = atAngle1._angle;
          double angle2 = atAngle2._angle;
          if (angle1 < angle2)
            return -1;
          return angle1 > angle2 ? 1 : (angle1 == angle2 ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, angle1, angle2));
        }
        else
          return 1;
      }
      else
        return relPosition != null ? -1 : 0;
    }

    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        int num = 0;
        // Field-less cases hash to their tag (Start 0, End 1, AwayFromPoint 3). For AtAngle num is
        // 2, so (num << 6) + (num >> 2) is 128 + 0 = 128, and the result is a fixed constant plus
        // the comparer's hash of the angle plus 128, wrapping on int overflow.
        if (this.Tag == 2)
        {
          FGLabelFixedRelPosition.AtAngle atAngle = (FGLabelFixedRelPosition.AtAngle) this;
          num = 2;
          return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, atAngle._angle) + ((num << 6) + (num >> 2)));
        }
        return this._tag;
      }
      else
        return 0;
    }

    /// <summary>
    /// Delegates to the comparer overload with F#'s generic equality comparer.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        FGLabelFixedRelPosition relPosition = obj as FGLabelFixedRelPosition;
        if (relPosition != null)
        {
          int num1 = this._tag;
          int tag = relPosition._tag;
          if (num1 != tag)
            return false;
          if (this.Tag != 2)
            return true;
          FGLabelFixedRelPosition.AtAngle atAngle1 = (FGLabelFixedRelPosition.AtAngle) this;
          FGLabelFixedRelPosition.AtAngle atAngle2 = (FGLabelFixedRelPosition.AtAngle) relPosition;
          // Plain ==, so two AtAngle values whose angles are both NaN are unequal here, while the
          // typed Equals below treats them as equal.
          return atAngle1._angle == atAngle2._angle;
        }
        else
          return false;
      }
      else
        return obj == null;
    }

    /// <summary>
    /// Turns a GraphTypes.LPos into a placement case plus an offset of length addOffSet along one
    /// axis. Tags 0 and 1 keep Start and End with the offset along +X and -X; tags 2 to 5 become
    /// AtAngle with π, 0, π/2 and -π/2. For example, addOffSet 4 with tag 5 gives AtAngle(-π/2) and
    /// offset (0, 4).
    /// </summary>
    public static Tuple<FGLabelFixedRelPosition, GraphTypes.Vector2D> FromLPosWithAddOffset(
      GraphTypes.LPos lPos,
      double addOffSet)
    {
      switch (lPos.Tag)
      {
        case 0:
          return new Tuple<FGLabelFixedRelPosition, GraphTypes.Vector2D>(FGLabelFixedRelPosition.Start, new GraphTypes.Vector2D(addOffSet, 0.0));
        case 1:
          return new Tuple<FGLabelFixedRelPosition, GraphTypes.Vector2D>(FGLabelFixedRelPosition.End, new GraphTypes.Vector2D(-addOffSet, 0.0));
        case 2:
          return new Tuple<FGLabelFixedRelPosition, GraphTypes.Vector2D>(FGLabelFixedRelPosition.NewAtAngle(Math.PI), new GraphTypes.Vector2D(-addOffSet, 0.0));
        case 3:
          return new Tuple<FGLabelFixedRelPosition, GraphTypes.Vector2D>(FGLabelFixedRelPosition.NewAtAngle(0.0), new GraphTypes.Vector2D(addOffSet, 0.0));
        case 4:
        // Tag 4 and any tag outside 0..6 land here, giving AtAngle(π/2) with the offset on -Y.
        default:
          return new Tuple<FGLabelFixedRelPosition, GraphTypes.Vector2D>(FGLabelFixedRelPosition.NewAtAngle(Math.PI / 2), new GraphTypes.Vector2D(0.0, -addOffSet));
        case 5:
          return new Tuple<FGLabelFixedRelPosition, GraphTypes.Vector2D>(FGLabelFixedRelPosition.NewAtAngle(-Math.PI / 2), new GraphTypes.Vector2D(0.0, addOffSet));
        // The explicit angle is passed through unchanged and addOffSet is ignored, so the offset
        // is the zero vector.
        case 6:
          GraphTypes.LPos.AtAngle atAngle = (GraphTypes.LPos.AtAngle) lPos;
          double θ = atAngle.θ;
          return new Tuple<FGLabelFixedRelPosition, GraphTypes.Vector2D>(FGLabelFixedRelPosition.NewAtAngle(θ), new GraphTypes.Vector2D(0.0, 0.0));
      }
    }

    public bool Equals(FGLabelFixedRelPosition obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int num1 = this._tag;
          int tag = obj._tag;
          if (num1 != tag)
            return false;
          if (this.Tag != 2)
            return true;
          FGLabelFixedRelPosition.AtAngle atAngle1 = (FGLabelFixedRelPosition.AtAngle) this;
          FGLabelFixedRelPosition.AtAngle atAngle2 = (FGLabelFixedRelPosition.AtAngle) obj;
          double angle1 = atAngle1._angle;
          double angle2 = atAngle2._angle;
          // angle1 != angle1 is true only for NaN, so two NaN angles count as equal here; any
          // other pair needs ==, under which 0.0 and -0.0 are equal.
          return angle1 == angle2 || angle1 != angle1 && angle2 != angle2;
        }
        else
          return false;
      }
      else
        return obj == null;
    }

    /// <summary>
    /// Returns false for null or a foreign type before delegating to the typed Equals, so its NaN
    /// rule applies to this override too.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      FGLabelFixedRelPosition relPosition = obj as FGLabelFixedRelPosition;
      return relPosition != null && this.Equals(relPosition);
    }

    /// <summary>The union case named <c>AtAngle</c>.</summary>
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class AtAngle : FGLabelFixedRelPosition
    {
      /// <summary>
      /// Stored exactly as passed, with no normalisation, so π and -π are distinct, unequal values.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly double _angle;

      [DebuggerNonUserCode]
      internal AtAngle(double _angle)
        : base(2)
      {
        this._angle = _angle;
      }
    }
  }
}
