/*
 * Defines two closed sets of cases used by answer evaluation. GAppear says for which integer
 * indices something appears: always, from a given index onward, or only at listed indices.
 * GraphControl wraps one of four control data records: slider, entry, sampled data or formula.
 * Each case is a nested subclass holding one readonly item and is built through a static factory,
 * so outside code cannot add cases. Equality, hashing and (for GAppear) ordering always check the
 * case first and then the payload, and the Initial… accessors return ValueNone for cases that
 * carry no such value.
 */
namespace GraphTypes
{
	using Microsoft.FSharp.Core;

	/// <summary>
	/// Three cases: Always with no data, From with one int, and At with an F# list of ints.
	/// Ordering puts every Always before every From and every From before every At, and only then
	/// compares payloads.
	/// </summary>
	[global::System.Serializable]
	[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
	[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
	public abstract class GAppear : global::System.IEquatable<GAppear>, global::System.Collections.IStructuralEquatable, global::System.IComparable<GAppear>, global::System.IComparable, global::System.Collections.IStructuralComparable
	{
		/// <summary>
		/// Only ever created once, into _unique_Always, so all Always values share a single
		/// instance and match by type in the tag checks below.
		/// </summary>
		[global::System.Serializable]
		internal class _Always : global::GraphTypes.GAppear
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			internal _Always()
			{
			}
		}

		/// <summary>
		/// The int is an inclusive lower bound: IsShownAt returns true for any index at or above
		/// it.
		/// </summary>
		[global::System.Serializable]
		public class From : global::GraphTypes.GAppear
		{
			[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			internal readonly int item;

			[global::System.Diagnostics.DebuggerNonUserCode]
			internal From(int item)
			{
				this.item = item;
			}

			[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
			[global::System.Diagnostics.DebuggerNonUserCode]
			public int Item
			{
				[global::System.Diagnostics.DebuggerNonUserCode]
				get
				{
					return this.item;
				}
			}
		}

		/// <summary>
		/// The list holds the individual indices; IsShownAt passes it with the index to
		/// GraphComparers.ContainsElement.
		/// </summary>
		[global::System.Serializable]
		public class At : global::GraphTypes.GAppear
		{
			[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			internal readonly global::Microsoft.FSharp.Collections.FSharpList<int> item;

			[global::System.Diagnostics.DebuggerNonUserCode]
			internal At(global::Microsoft.FSharp.Collections.FSharpList<int> item)
			{
				this.item = item;
			}

			[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
			[global::System.Diagnostics.DebuggerNonUserCode]
			public global::Microsoft.FSharp.Collections.FSharpList<int> Item
			{
				[global::System.Diagnostics.DebuggerNonUserCode]
				get
				{
					return this.item;
				}
			}
		}

		/// <summary>
		/// Shared instance returned by Always; no other _Always is created in this file.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		internal static readonly GAppear _unique_Always = new GAppear._Always();

		/// <summary>
		/// Internal, so code outside this assembly can only get values through Always, NewFrom and
		/// NewAt.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal GAppear()
		{
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public static GAppear Always
		{
			[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return GAppear._unique_Always;
			}
		}

		/// <summary>
		/// Formatting is delegated entirely to FSUtils.ToStr.anyToString.
		/// </summary>
		public override string ToString()
		{
			return FSUtils.ToStr.anyToString(this);
		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
		public static GAppear NewFrom(int item)
		{
			return new GAppear.From(item);
		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
		public static GAppear NewAt(global::Microsoft.FSharp.Collections.FSharpList<int> item)
		{
			return new GAppear.At(item);
		}

		/// <summary>
		/// Compares case tags first, then payloads of the same case. Example: From(5) against
		/// At([1]) gives tags 1 and 2 and returns -1; From(3) against From(7) returns -1; two
		/// Always return 0. A null argument returns 1, so null sorts before any value.
		/// </summary>
		public int CompareTo(GAppear obj)
		{
			if (this == null)
			{
				return (obj != null) ? (-1) : 0;
			}
			if (obj == null)
			{
				return 1;
			}
			// Tag is taken from the runtime type: At is 2, From is 1, anything else (Always) is 0,
			// matching the case numbers in the CompilationMapping attributes.
			int tag = (this is GAppear.At) ? 2 : ((this is GAppear.From) ? 1 : 0);
			int otherTag = (obj is GAppear.At) ? 2 : ((obj is GAppear.From) ? 1 : 0);
			if (tag != otherTag)
			{
				// Tags lie in 0..2, so this difference stays within -2..2 and cannot overflow.
				return tag - otherTag;
			}
			GAppear.From from = this as GAppear.From;
			if (from != null)
			{
				int item = from.item;
				int otherItem = ((GAppear.From)obj).item;
				// Uses explicit comparisons because subtracting the two ints could overflow, for
				// example int.MinValue minus 1.
				return (item < otherItem) ? (-1) : ((item > otherItem) ? 1 : 0);
			}
			GAppear.At at = this as GAppear.At;
			if (at != null)
			{
				// F# lists compare element by element with the generic comparer, so [1;2] sorts
				// before [1;3] and before [2].
				return at.item.CompareTo(((At)obj).item, LanguagePrimitives.GenericComparer);
			}
			return 0;
		}

		/// <summary>
		/// The cast throws InvalidCastException for a non-GAppear argument; null passes through and
		/// yields 1.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((GAppear)obj);
		}

		/// <summary>
		/// Same ordering as CompareTo(GAppear), except that At lists are compared with the caller's
		/// comparer rather than the generic one.
		/// </summary>
		public int CompareTo(object obj, global::System.Collections.IComparer comp)
		{
			GAppear gAppear = (GAppear)obj;
			if (this == null)
			{
				return (gAppear == null) ? 0 : (-1);
			}
			if (gAppear == null)
			{
				return 1;
			}
			int tag = (this is GAppear.At) ? 2 : ((this is GAppear.From) ? 1 : 0);
			int otherTag = (gAppear is GAppear.At) ? 2 : ((gAppear is GAppear.From) ? 1 : 0);
			if (tag != otherTag)
			{
				return tag - otherTag;
			}
			GAppear.From from = this as GAppear.From;
			if (from != null)
			{
				int item = from.item;
				int otherItem = ((GAppear.From)gAppear).item;
				return (item < otherItem) ? (-1) : ((item > otherItem) ? 1 : 0);
			}
			GAppear.At at = this as GAppear.At;
			if (at != null)
			{
				return at.item.CompareTo(((At)gAppear).item, comp);
			}
			return 0;
		}

		/// <summary>
		/// Mixes the case tag into the payload hash so equal payloads in different cases tend to
		/// differ. Example for From(5): hash is 1, (1 &lt;&lt; 6) + (1 &gt;&gt; 2) is 64, and the
		/// result is -1640531527 + 5 + 64. Always returns 0.
		/// </summary>
		public int GetHashCode(global::System.Collections.IEqualityComparer comp)
		{
			if (this == null)
			{
				return 0;
			}
			GAppear.From from = this as GAppear.From;
			if (from != null)
			{
				int hash = 1;
				return -1640531527 + (from.item + ((hash << 6) + (hash >> 2)));
			}
			GAppear.At at = this as GAppear.At;
			if (at != null)
			{
				// For At the tag term is (2 << 6) + (2 >> 2) = 128, added to the list's structural
				// hash under comp.
				int hash = 2;
				return -1640531527 + (at.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
			}
			return 0;
		}

		/// <summary>
		/// Hashes with the generic equality comparer so values that Equals(GAppear) treats as equal
		/// get the same hash.
		/// </summary>
		public sealed override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// Returns false for non-GAppear arguments and for different cases; two Always values are
		/// equal through the final return true.
		/// </summary>
		public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
		{
			if (this == null)
			{
				return obj == null;
			}
			GAppear gAppear = obj as GAppear;
			if (gAppear == null)
			{
				return false;
			}
			int tag = (this is GAppear.At) ? 2 : ((this is GAppear.From) ? 1 : 0);
			int otherTag = (gAppear is GAppear.At) ? 2 : ((gAppear is GAppear.From) ? 1 : 0);
			if (tag != otherTag)
			{
				return false;
			}
			GAppear.From from = this as GAppear.From;
			if (from != null)
			{
				return from.item == ((GAppear.From)gAppear).item;
			}
			GAppear.At at = this as GAppear.At;
			if (at != null)
			{
				return at.item.Equals((object)((GAppear.At)gAppear).item, comp);
			}
			// Reached only when both sides are Always, which carry no data.
			return true;
		}

		/// <summary>
		/// Decides whether index i is covered. From(3) gives false for 2 and true for 3 and above;
		/// At gives the result of GraphComparers.ContainsElement for i and its list; Always gives
		/// true for every i.
		/// </summary>
		public bool IsShownAt(int i)
		{
			GAppear.From from = this as GAppear.From;
			if (from != null)
			{
				return from.item <= i;
			}
			GAppear.At at = this as GAppear.At;
			if (at != null)
			{
				return global::AnswerEvaluation.GraphComparers.ContainsElement<int>(i, at.item);
			}
			return true;
		}

		/// <summary>
		/// Same case-then-payload rule as the comparer overload, but At lists are compared with F#
		/// generic equality directly.
		/// </summary>
		public bool Equals(GAppear obj)
		{
			if (this == null)
			{
				return obj == null;
			}
			if (obj == null)
			{
				return false;
			}
			int tag = (this is GAppear.At) ? 2 : ((this is GAppear.From) ? 1 : 0);
			int otherTag = (obj is GAppear.At) ? 2 : ((obj is GAppear.From) ? 1 : 0);
			if (tag != otherTag)
			{
				return false;
			}
			GAppear.From from = this as GAppear.From;
			if (from != null)
			{
				return from.item == ((GAppear.From)obj).item;
			}
			GAppear.At at = this as GAppear.At;
			if (at != null)
			{
				return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Collections.FSharpList<int>>(at.item, ((GAppear.At)obj).item);
			}
			return true;
		}

		/// <summary>
		/// Anything that is not a GAppear, including null, is unequal.
		/// </summary>
		public sealed override bool Equals(object obj)
		{
			GAppear gAppear = obj as GAppear;
			if (gAppear != null)
			{
				return this.Equals(gAppear);
			}
			return false;
		}
	}

	/// <summary>
	/// Four cases, each holding one data record; unlike GAppear the case is stored as an int _tag
	/// passed up by each subclass constructor, and only equality is provided, with no ordering.
	/// </summary>
	[global::System.Serializable]
	[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
	[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
	public abstract class GraphControl : global::System.IEquatable<GraphControl>, global::System.Collections.IStructuralEquatable
	{
		/// <summary>
		/// Tag 0; every switch below handles it in the default branch, so any tag outside 1..3 is
		/// read as a slider.
		/// </summary>
		[global::System.Serializable]
		public class ѪSlider : global::GraphTypes.GraphControl
		{
			[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			internal readonly SliderData item;

			[global::System.Diagnostics.DebuggerNonUserCode]
			internal ѪSlider(SliderData item)
				: base(0)
			{
				this.item = item;
			}

			[global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 0, 0)]
			[global::System.Diagnostics.DebuggerNonUserCode]
			public SliderData Item
			{
				[global::System.Diagnostics.DebuggerNonUserCode]
				get
				{
					return this.item;
				}
			}
		}

		/// <summary>
		/// Tag 1; carries EntryData, which supplies both a variable and an initial number.
		/// </summary>
		[global::System.Serializable]
		public class ѪEntry : global::GraphTypes.GraphControl
		{
			[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			internal readonly EntryData item;

			[global::System.Diagnostics.DebuggerNonUserCode]
			internal ѪEntry(EntryData item)
				: base(1)
			{
				this.item = item;
			}

			[global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 1, 0)]
			[global::System.Diagnostics.DebuggerNonUserCode]
			public EntryData Item
			{
				[global::System.Diagnostics.DebuggerNonUserCode]
				get
				{
					return this.item;
				}
			}
		}

		/// <summary>
		/// Tag 2; the only case that yields an initial dataset, and it has no initial number.
		/// </summary>
		[global::System.Serializable]
		public class ѪSampledData : global::GraphTypes.GraphControl
		{
			[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			internal readonly GCSampledData item;

			[global::System.Diagnostics.DebuggerNonUserCode]
			internal ѪSampledData(GCSampledData item)
				: base(2)
			{
				this.item = item;
			}

			[global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 2, 0)]
			[global::System.Diagnostics.DebuggerNonUserCode]
			public GCSampledData Item
			{
				[global::System.Diagnostics.DebuggerNonUserCode]
				get
				{
					return this.item;
				}
			}
		}

		/// <summary>
		/// Tag 3; the only case that yields an initial formula.
		/// </summary>
		[global::System.Serializable]
		public class ѪFormula : global::GraphTypes.GraphControl
		{
			[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			internal readonly GCFormulaInput item;

			[global::System.Diagnostics.DebuggerNonUserCode]
			internal ѪFormula(GCFormulaInput item)
				: base(3)
			{
				this.item = item;
			}

			[global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 3, 0)]
			[global::System.Diagnostics.DebuggerNonUserCode]
			public GCFormulaInput Item
			{
				[global::System.Diagnostics.DebuggerNonUserCode]
				get
				{
					return this.item;
				}
			}
		}

		/// <summary>
		/// Set once by the constructor; the switches cast to the subclass matching this value, so a
		/// tag that did not match its subclass would make those casts throw.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly int _tag;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public int Tag
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._tag;
			}
		}

		/// <summary>
		/// Internal, so cases can be created only through the NewѪ… factories and the subclasses
		/// here.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal GraphControl(int _tag)
		{
			this._tag = _tag;
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
		public static GraphControl NewѪSlider(SliderData item)
		{
			return new GraphControl.ѪSlider(item);
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
		public static GraphControl NewѪEntry(EntryData item)
		{
			return new GraphControl.ѪEntry(item);
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
		public static GraphControl NewѪSampledData(GCSampledData item)
		{
			return new GraphControl.ѪSampledData(item);
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
		public static GraphControl NewѪFormula(GCFormulaInput item)
		{
			return new GraphControl.ѪFormula(item);
		}

		public override string ToString()
		{
			return FSUtils.ToStr.anyToString(this);
		}

		/// <summary>
		/// Same mixing scheme as GAppear: tag 3 adds (3 &lt;&lt; 6) + (3 &gt;&gt; 2) = 192 to the
		/// payload hash before the fixed offset; the slider tag 0 adds nothing.
		/// </summary>
		public int GetHashCode(global::System.Collections.IEqualityComparer comp)
		{
			if (this == null)
			{
				return 0;
			}
			switch (this.Tag)
			{
			case 1:
			{
				int hash = 1;
				global::GraphTypes.GraphControl.ѪEntry entry = (global::GraphTypes.GraphControl.ѪEntry)this;
				hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<EntryData>(comp, entry.item) + ((hash << 6) + (hash >> 2)));
				return hash;
			}
			case 2:
			{
				int hash = 2;
				global::GraphTypes.GraphControl.ѪSampledData sampledData = (global::GraphTypes.GraphControl.ѪSampledData)this;
				hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<GCSampledData>(comp, sampledData.item) + ((hash << 6) + (hash >> 2)));
				return hash;
			}
			case 3:
			{
				global::GraphTypes.GraphControl.ѪFormula formula = (global::GraphTypes.GraphControl.ѪFormula)this;
				int hash = 3;
				return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<GCFormulaInput>(comp, formula.item) + ((hash << 6) + (hash >> 2)));
			}
			default:
			{
				int hash = 0;
				global::GraphTypes.GraphControl.ѪSlider slider = (global::GraphTypes.GraphControl.ѪSlider)this;
				hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<SliderData>(comp, slider.item) + ((hash << 6) + (hash >> 2)));
				return hash;
			}
			}
		}

		/// <summary>
		/// Uses the generic equality comparer so the hash agrees with Equals(GraphControl).
		/// </summary>
		public sealed override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// Tags are compared before any cast, so both casts inside a branch are to the same
		/// subclass and cannot fail.
		/// </summary>
		public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
		{
			if (this == null)
			{
				return obj == null;
			}
			global::GraphTypes.GraphControl other = obj as global::GraphTypes.GraphControl;
			if (other != null)
			{
				if (this._tag == other._tag)
				{
					switch (this.Tag)
					{
					case 1:
					{
						global::GraphTypes.GraphControl.ѪEntry entry = (global::GraphTypes.GraphControl.ѪEntry)this;
						global::GraphTypes.GraphControl.ѪEntry otherEntry = (global::GraphTypes.GraphControl.ѪEntry)other;
						return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<EntryData>(comp, entry.item, otherEntry.item);
					}
					case 2:
					{
						global::GraphTypes.GraphControl.ѪSampledData sampledData = (global::GraphTypes.GraphControl.ѪSampledData)this;
						global::GraphTypes.GraphControl.ѪSampledData otherSampledData = (global::GraphTypes.GraphControl.ѪSampledData)other;
						return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<GCSampledData>(comp, sampledData.item, otherSampledData.item);
					}
					case 3:
					{
						global::GraphTypes.GraphControl.ѪFormula formula = (global::GraphTypes.GraphControl.ѪFormula)this;
						global::GraphTypes.GraphControl.ѪFormula otherFormula = (global::GraphTypes.GraphControl.ѪFormula)other;
						return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<GCFormulaInput>(comp, formula.item, otherFormula.item);
					}
					default:
					{
						global::GraphTypes.GraphControl.ѪSlider slider = (global::GraphTypes.GraphControl.ѪSlider)this;
						global::GraphTypes.GraphControl.ѪSlider otherSlider = (global::GraphTypes.GraphControl.ѪSlider)other;
						return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SliderData>(comp, slider.item, otherSlider.item);
					}
					}
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Every case's record has a variable field, so this never fails for a correctly tagged
		/// value.
		/// </summary>
		public char Variable
		{
			get
			{
				switch (this.Tag)
				{
				case 1:
				{
					EntryData data = ((global::GraphTypes.GraphControl.ѪEntry)this).item;
					return data.variable;
				}
				case 2:
				{
					GCSampledData data = ((global::GraphTypes.GraphControl.ѪSampledData)this).item;
					return data.variable;
				}
				case 3:
				{
					GCFormulaInput data = ((global::GraphTypes.GraphControl.ѪFormula)this).item;
					return data.variable;
				}
				default:
				{
					SliderData data = ((global::GraphTypes.GraphControl.ѪSlider)this).item;
					return data.variable;
				}
				}
			}
		}

		/// <summary>
		/// Only entry and slider records carry a single initial number; sampled data and formula
		/// return ValueNone.
		/// </summary>
		public FSharpValueOption<double> InitialFloat
		{
			get
			{
				switch (this.Tag)
				{
				case 1:
				{
					EntryData data = ((global::GraphTypes.GraphControl.ѪEntry)this).item;
					return FSharpValueOption<double>.NewValueSome(data.initial);
				}
				case 2:
				case 3:
					return FSharpValueOption<double>.ValueNone;
				default:
				{
					SliderData data = ((global::GraphTypes.GraphControl.ѪSlider)this).item;
					return FSharpValueOption<double>.NewValueSome(data.initial);
				}
				}
			}
		}

		/// <summary>
		/// Calls data.dist.SampleN(data.initN) on every read instead of storing a result, and
		/// returns its value option as is; all other cases return ValueNone.
		/// </summary>
		public FSharpValueOption<global::System.Collections.Immutable.ImmutableArray<double>> InitialDataset
		{
			get
			{
				switch (this.Tag)
				{
				case 2:
				{
					GCSampledData data = ((global::GraphTypes.GraphControl.ѪSampledData)this).item;
					return data.dist.SampleN(data.initN);
				}
				default:
					return FSharpValueOption<global::System.Collections.Immutable.ImmutableArray<double>>.ValueNone;
				}
			}
		}

		/// <summary>
		/// Only the formula case has a starting formula, taken from its record's initF.
		/// </summary>
		public FSharpValueOption<Formulas.Formula> InitialFormula
		{
			get
			{
				switch (this.Tag)
				{
				case 3:
				{
					GCFormulaInput data = ((global::GraphTypes.GraphControl.ѪFormula)this).item;
					return FSharpValueOption<Formulas.Formula>.NewValueSome(data.initF);
				}
				default:
					return FSharpValueOption<Formulas.Formula>.ValueNone;
				}
			}
		}

		/// <summary>
		/// Requires a non-null argument with the same tag, then compares the two payload records
		/// with F# generic equality.
		/// </summary>
		public bool Equals(GraphControl obj)
		{
			if (this == null)
			{
				return obj == null;
			}
			if (obj != null && this._tag == obj._tag)
			{
				switch (this.Tag)
				{
				case 1:
				{
					global::GraphTypes.GraphControl.ѪEntry entry = (global::GraphTypes.GraphControl.ѪEntry)this;
					global::GraphTypes.GraphControl.ѪEntry otherEntry = (global::GraphTypes.GraphControl.ѪEntry)obj;
					return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<EntryData>(entry.item, otherEntry.item);
				}
				case 2:
				{
					global::GraphTypes.GraphControl.ѪSampledData sampledData = (global::GraphTypes.GraphControl.ѪSampledData)this;
					global::GraphTypes.GraphControl.ѪSampledData otherSampledData = (global::GraphTypes.GraphControl.ѪSampledData)obj;
					return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<GCSampledData>(sampledData.item, otherSampledData.item);
				}
				case 3:
				{
					global::GraphTypes.GraphControl.ѪFormula formula = (global::GraphTypes.GraphControl.ѪFormula)this;
					global::GraphTypes.GraphControl.ѪFormula otherFormula = (global::GraphTypes.GraphControl.ѪFormula)obj;
					return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<GCFormulaInput>(formula.item, otherFormula.item);
				}
				default:
				{
					global::GraphTypes.GraphControl.ѪSlider slider = (global::GraphTypes.GraphControl.ѪSlider)this;
					global::GraphTypes.GraphControl.ѪSlider otherSlider = (global::GraphTypes.GraphControl.ѪSlider)obj;
					return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<SliderData>(slider.item, otherSlider.item);
				}
				}
			}
			return false;
		}

		/// <summary>
		/// Non-GraphControl arguments, including null, give false without calling
		/// Equals(GraphControl).
		/// </summary>
		public sealed override bool Equals(object obj)
		{
			global::GraphTypes.GraphControl control = obj as global::GraphTypes.GraphControl;
			return control != null && this.Equals(control);
		}
	}
}
