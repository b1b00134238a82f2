using System;
using System.Collections;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace FSUtils {
    /// <summary>
    /// A point in time, held as a UTC DateTime. Instants compare and subtract in time order
    /// whatever DateTime kind they were made from.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct Instant : IEquatable<Instant>, IStructuralEquatable, IComparable<Instant>, IComparable, IStructuralComparable {
        internal readonly DateTime dt;

        Instant(DateTime utc) {
            this.dt = utc;
        }

        /// <summary>The instant as a DateTime of kind Utc.</summary>
        public DateTime DT => dt;

        /// <summary>The instant as a DateTimeOffset with offset zero.</summary>
        public DateTimeOffset DTO => new DateTimeOffset(dt, TimeSpan.Zero);

        /// <summary>
        /// The instant in the device's time zone and culture, as short date and time ("g"); with
        /// withSeconds set, as short date and long time ("G").
        /// </summary>
        public string LocalTimeString([OptionalArgument] FSharpOption<bool> withSeconds) {
            var local = dt.ToLocalTime();
            var seconds = withSeconds != null && withSeconds.Value;
            return local.ToString(seconds ? "G" : "g", CultureInfo.CurrentCulture);
        }

        public static Instant Now => new Instant(DateTime.UtcNow);

        public static Instant MinValue => new Instant(DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc));

        public static Instant MaxValue => new Instant(DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc));

        /// <summary>
        /// dt is taken as UTC. A Local value is converted; an Unspecified value keeps its clock
        /// reading and is marked as UTC.
        /// </summary>
        public static Instant FromUTCDateTime(DateTime dt) =>
            new Instant(dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc));

        public static Instant FromDateTimeOffset(DateTimeOffset dto) => new Instant(dto.UtcDateTime);

        public static TimeSpan operator -(Instant a, Instant b) => a.dt - b.dt;

        public static Instant operator +(Instant a, TimeSpan t) => new Instant(a.dt + t);

        public static bool operator <(Instant a, Instant b) => a.dt < b.dt;
        public static bool operator >(Instant a, Instant b) => a.dt > b.dt;
        public static bool operator <=(Instant a, Instant b) => a.dt <= b.dt;
        public static bool operator >=(Instant a, Instant b) => a.dt >= b.dt;

        public bool Equals(Instant other) => dt.Ticks == other.dt.Ticks;
        public override bool Equals(object obj) => obj is Instant i && Equals(i);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
        public override int GetHashCode() => dt.Ticks.GetHashCode();
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();

        public int CompareTo(Instant other) => dt.Ticks.CompareTo(other.dt.Ticks);
        public int CompareTo(object obj) => CompareTo((Instant)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((Instant)obj);

        /// <summary>ISO 8601 round-trip form, e.g. 2024-05-01T09:30:00.0000000Z.</summary>
        public override string ToString() => dt.ToString("O", CultureInfo.InvariantCulture);
    }
}
