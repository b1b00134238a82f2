/*
 * Describes table styling as closed sets of cases. MainTableStyling gives each body row a cell
 * style, either one style for every row or a style chosen by row parity. HeaderSetting says
 * whether a header is off, on with a built-in style, or on with a style the caller supplies.
 * TableStyle bundles the top and left header settings, the body styling and the row indices after
 * which lines are shown. Values are built through static factories and properties, and equality
 * and hashing check the case type first and then compare the contained styles.
 */
using System;
using System.Collections;
using System.Drawing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Table
{
    /// Style used by all tables without override
    [Serializable]
    public abstract class MainTableStyling : IEquatable<MainTableStyling>, IStructuralEquatable
    {
        private const int HashSeed = -1640531527;

        /// <summary>
        /// The internal constructor limits subclasses to this assembly, and GetStyle, hashing and
        /// equality handle only the nested EvenOdd and All cases.
        /// </summary>
        internal MainTableStyling()
        {
        }

        // applies to all main lines. #row%2 → evenRow vs oddRow
        public static MainTableStyling NewEvenOdd(TableCellStyle _evenRows, TableCellStyle _oddRows)
        {
            return new EvenOdd(_evenRows, _oddRows);
        }

        public static MainTableStyling NewAll(TableCellStyle item)
        {
            // The single item style is returned for every row by GetStyle.
            return new All(item);
        }

        public static MainTableStyling Default
        {
            // A new EvenOdd instance is built on every access; successive results are equal by
            // value, not by reference.
            get
            {
                return NewEvenOdd(
                    new TableCellStyle(Color.FromArgb(211, 223, 238), Color.Black),
                    new TableCellStyle(Color.FromArgb(234, 240, 247), Color.Black));
            }
        }

        /// <summary>
        /// Any value that is not All is cast to EvenOdd. Row 0 or 4 gets the even style and row 3
        /// the odd one; a negative odd row such as -3 gives -1 from the remainder, so it also gets
        /// the odd style.
        /// </summary>
        public TableCellStyle GetStyle(int row)
        {
            if (this is All all)
            {
                return all.item;
            }
            EvenOdd evenOdd = (EvenOdd)this;
            if (row % 2 == 0)
            {
                return evenOdd._evenRows;
            }
            return evenOdd._oddRows;
        }

        /// <summary>
        /// FSUtils.ToStr.anyToString prints the case name together with its fields.
        /// </summary>
        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// The odd style is folded in before the even one: starting from 0 the first step gives
        /// HashSeed plus the odd hash, and the second step mixes that result with the even hash.
        /// All starts from 1 instead of 0. Overflow wraps silently inside unchecked.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                if (this is EvenOdd evenOdd)
                {
                    int hash = 0;
                    hash = HashSeed + (evenOdd._oddRows.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    hash = HashSeed + (evenOdd._evenRows.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                int allHash = 1;
                return HashSeed + (((All)this).item.GetHashCode(comp) + ((allHash << 6) + (allHash >> 2)));
            }
        }

        /// <summary>
        /// Sealed so that the plain hash always agrees with the comparer-based hash.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            MainTableStyling other = obj as MainTableStyling;
            // An exact runtime type match is required, so an EvenOdd never equals an All, and the
            // casts below cannot fail.
            if (other == null || GetType() != other.GetType())
            {
                return false;
            }
            if (this is EvenOdd evenOdd)
            {
                EvenOdd otherEvenOdd = (EvenOdd)other;
                return evenOdd._evenRows.Equals(otherEvenOdd._evenRows, comp)
                    && evenOdd._oddRows.Equals(otherEvenOdd._oddRows, comp);
            }
            return ((All)this).item.Equals(((All)other).item, comp);
        }

        /// <summary>
        /// Same case logic as the comparer overload, but the styles are compared with their own
        /// Equals.
        /// </summary>
        public bool Equals(MainTableStyling obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            if (this is EvenOdd evenOdd)
            {
                EvenOdd otherEvenOdd = (EvenOdd)obj;
                return evenOdd._evenRows.Equals(otherEvenOdd._evenRows)
                    && evenOdd._oddRows.Equals(otherEvenOdd._oddRows);
            }
            return ((All)this).item.Equals(((All)obj).item);
        }

        public sealed override bool Equals(object obj)
        {
            // A null or a non-MainTableStyling argument gives false; anything else goes to the
            // typed Equals.
            MainTableStyling other = obj as MainTableStyling;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }

        [Serializable]
        public class EvenOdd : MainTableStyling
        {
            /// <summary>
            /// Read directly by GetStyle, hashing and equality instead of going through the public
            /// properties.
            /// </summary>
            internal readonly TableCellStyle _evenRows;
            internal readonly TableCellStyle _oddRows;

            internal EvenOdd(TableCellStyle _evenRows, TableCellStyle _oddRows)
            {
                this._evenRows = _evenRows;
                this._oddRows = _oddRows;
            }

            public TableCellStyle evenRows
            {
                get { return _evenRows; }
            }

            public TableCellStyle oddRows
            {
                get { return _oddRows; }
            }
        }

        [Serializable]
        public class All : MainTableStyling
        {
            internal readonly TableCellStyle item;

            internal All(TableCellStyle item)
            {
                this.item = item;
            }

            public TableCellStyle Item
            {
                get { return item; }
            }
        }
    }

    /// Style used by the headers in the table.
    [Serializable]
    public abstract class HeaderSetting : IEquatable<HeaderSetting>, IStructuralEquatable
    {
        private const int HashSeed = -1640531527;

        /// <summary>
        /// Shared instances that Off and On return each time, so all Off values are the same
        /// object, and likewise all On values.
        /// </summary>
        internal static readonly HeaderSetting uniqueOff = new OffCase();
        internal static readonly HeaderSetting uniqueOn = new OnCase();

        internal HeaderSetting()
        {
        }

        public static HeaderSetting Off
        {
            get { return uniqueOff; }
        }

        public static HeaderSetting On
        {
            get { return uniqueOn; }
        }

        /// <summary>
        /// Only the OnCase case gives true; an OnStyled value gives false here even though it has a
        /// style.
        /// </summary>
        public bool IsOn
        {
            get { return this is OnCase; }
        }

        public static HeaderSetting NewOnStyled(TableCellStyle item)
        {
            return new OnStyled(item);
        }

        /// <summary>
        /// OnCase yields a fixed built-in style that is created anew on each call, OnStyled yields
        /// its stored style, and Off yields None.
        /// </summary>
        public FSharpOption<TableCellStyle> Style
        {
            get
            {
                if (this is OnCase)
                {
                    return FSharpOption<TableCellStyle>.Some(new TableCellStyle(Color.FromArgb(150, 45, 62), Color.White));
                }
                if (this is OnStyled onStyled)
                {
                    return FSharpOption<TableCellStyle>.Some(onStyled.item);
                }
                return FSharpOption<TableCellStyle>.None;
            }
        }

        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Off hashes to 0 and On to 1, while OnStyled mixes its style hash with the starting value
        /// 2 and HashSeed.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                if (this is OnStyled onStyled)
                {
                    int hash = 2;
                    return HashSeed + (onStyled.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                }
                return this is OnCase ? 1 : 0;
            }
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// For Off and On, a matching type is enough to be equal, because those cases carry no
        /// data.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            HeaderSetting other = obj as HeaderSetting;
            if (other == null || GetType() != other.GetType())
            {
                return false;
            }
            if (this is OnStyled onStyled)
            {
                return onStyled.item.Equals(((OnStyled)other).item, comp);
            }
            return true;
        }

        /// <summary>
        /// Same as the comparer overload, but the OnStyled styles are compared with their own
        /// Equals.
        /// </summary>
        public bool Equals(HeaderSetting obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            if (this is OnStyled onStyled)
            {
                return onStyled.item.Equals(((OnStyled)obj).item);
            }
            return true;
        }

        /// <summary>
        /// A null or a non-HeaderSetting argument gives false; anything else goes to the typed
        /// Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            HeaderSetting other = obj as HeaderSetting;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }

        [Serializable]
        internal class OffCase : HeaderSetting
        {
            internal OffCase()
            {
            }
        }

        [Serializable]
        internal class OnCase : HeaderSetting
        {
            internal OnCase()
            {
            }
        }

        [Serializable]
        public class OnStyled : HeaderSetting
        {
            internal readonly TableCellStyle item;

            internal OnStyled(TableCellStyle item)
            {
                this.item = item;
            }

            public TableCellStyle Item
            {
                get { return item; }
            }
        }
    }

    [Serializable]
    public partial class TableStyle
    {
        internal HeaderSetting topHeader;
        /// <summary>
        /// Row indices after which a line is shown.
        /// </summary>
        internal FSharpList<int> showLinesAfterRows;
        internal MainTableStyling mainStyling;
        internal HeaderSetting leftHeader;

        /// <summary>
        /// Each flag maps to the shared On or Off instance, never to OnStyled, and the body uses
        /// MainTableStyling.Default. When showLinesAfterRows is omitted, the empty list is used.
        /// </summary>
        public static TableStyle Default(bool topHeader, bool leftHeader, [OptionalArgument] FSharpOption<FSharpList<int>> showLinesAfterRows)
        {
            HeaderSetting tH = topHeader ? HeaderSetting.On : HeaderSetting.Off;

            HeaderSetting lH = leftHeader ? HeaderSetting.On : HeaderSetting.Off;
            // The arguments are passed in the order top header, left header, body styling, line
            // rows.
            return new TableStyle(tH, lH, MainTableStyling.Default, Operators.DefaultArg(showLinesAfterRows, FSharpList<int>.Empty));
        }
    }
}
