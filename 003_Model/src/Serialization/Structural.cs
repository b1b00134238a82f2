/*
 * Converts values to and from CBOR by walking their types with reflection. σ tests the declared
 * type against a fixed ladder of cases (options, primitives, collections, tuples) and otherwise
 * writes a union case or record as its case name followed by all its instance fields. δ mirrors
 * the same ladder to rebuild the value. Both directions recurse with each element's or field's
 * declared type, so Fields must give the same field order when writing and reading. CaseType turns
 * a written case name back into a class, and SharedInstance lets a case without fields come back
 * as the object already held in a static field.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;

namespace Serialization
{
    /// <summary>
    /// The codec behind the σ/δ functions of the deep F#-style types (formulas, statements,
    /// properties, question data, random question lists): a union case or record is written as
    /// [case, field0, field1, ...] with its fields in declaration order, and read back into an
    /// object of the same case with the same field values. "case" is "" when the value's class is
    /// the declared one (a case without fields of a union is then told apart by its tag field),
    /// otherwise the name of the case class nested in the declared type, or its full name.
    /// Options, lists, arrays, tuples, maps and sets are written as in Core.
    /// </summary>
    internal static class Structural
    {
        /// <summary>
        /// The compile-time type is what gets passed, so a value typed as its base union is written
        /// with a case name, while one typed as its exact case class gets "".
        /// </summary>
        internal static CBORObject σ<T>(T value) => σ(typeof(T), value);

        internal static T δ<T>(CBORObject cb) => (T)δ(typeof(T), cb);

        /// <summary>
        /// This cache is shared by all callers across threads; under contention GetOrAdd may run
        /// the factory twice for one type, but both runs list the same fields.
        /// </summary>
        static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

        /// <summary>The instance fields of a class and its bases, base fields first.</summary>
        static FieldInfo[] Fields(Type t) => fieldCache.GetOrAdd(t, ty =>
        {
            var chain = new List<Type>();
            // Insert(0) puts each base ahead of its subclass, so the fields of a union base come
            // before a case's own fields; object and ValueType add nothing.
            for (var x = ty; x != null && x != typeof(object) && x != typeof(ValueType); x = x.BaseType) chain.Insert(0, x);
            // DeclaredOnly stops a base field from being listed again for each subclass. NonPublic
            // brings in compiler-generated backing fields. Const fields are dropped because they
            // hold no per-object state.
            return chain.SelectMany(x => x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        .Where(f => !f.IsLiteral)
                        .ToArray();
        });

        static bool IsGeneric(Type t, Type def) => t.IsGenericType && t.GetGenericTypeDefinition() == def;

        static CBORObject Arr(IEnumerable<CBORObject> items)
        {
            var a = CBORObject.NewArray();
            foreach (var i in items) a.Add(i);
            return a;
        }

        /// <summary>
        /// The order of the tests matters. Options, value options and ImmutableArray come before
        /// the general null check because None is the null reference and the other two are structs.
        /// </summary>
        internal static CBORObject σ(Type t, object v)
        {
            // None becomes [] and Some x becomes [x], so Some None of a nested option stays
            // distinct as [[]].
            if (IsGeneric(t, typeof(FSharpOption<>)))
                return v == null ? CBORObject.NewArray() : Arr(new[] { σ(t.GetGenericArguments()[0], t.GetProperty("Value").GetValue(v)) });
            // A value option is a struct, so its emptiness is read from IsSome instead of a null
            // test.
            if (IsGeneric(t, typeof(FSharpValueOption<>)))
            {
                bool some = (bool)t.GetProperty("IsSome").GetValue(v);
                return some ? Arr(new[] { σ(t.GetGenericArguments()[0], t.GetProperty("Value").GetValue(v)) }) : CBORObject.NewArray();
            }
            if (t == typeof(string)) return v == null ? CBORObject.Null : CBORObject.FromObject((string)v);
            if (t.IsEnum) return CBORObject.FromObject(Convert.ToInt64(v));
            // Each of these fits in a signed 64-bit CBOR integer; ulong is written below as
            // decimal text because its upper range does not fit.
            if (t == typeof(int) || t == typeof(short) || t == typeof(long) || t == typeof(byte) || t == typeof(sbyte) ||
                t == typeof(ushort) || t == typeof(uint)) return CBORObject.FromObject(Convert.ToInt64(v));
            if (t == typeof(ulong)) return CBORObject.FromObject(((ulong)v).ToString());
            if (t == typeof(double)) return CBORObject.FromObject((double)v);
            // Widening float to double is exact, and δ narrows it back, so the value round-trips.
            if (t == typeof(float)) return CBORObject.FromObject((double)(float)v);
            if (t == typeof(bool)) return CBORObject.FromObject((bool)v);
            if (t == typeof(char)) return CBORObject.FromObject((int)(char)v);
            // Invariant culture keeps the decimal separator independent of the machine's locale,
            // matching the parse in δ.
            if (t == typeof(decimal)) return CBORObject.FromObject(((decimal)v).ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (t == typeof(Guid)) return CBORObject.FromObject((Guid)v);
            if (t == typeof(BigInteger)) return CBORObject.FromObject(((BigInteger)v).ToString());
            if (t == typeof(Complex)) return Core.σComplex((Complex)v);
            // ToBinary keeps the DateTime's Kind together with its ticks, and FromBinary in δ
            // restores both.
            if (t == typeof(DateTime)) return CBORObject.FromObject(((DateTime)v).ToBinary());
            if (t == typeof(TimeSpan)) return CBORObject.FromObject(((TimeSpan)v).Ticks);
            if (t == typeof(Version)) return v == null ? CBORObject.Null : CBORObject.FromObject(v.ToString());
            if (t == typeof(byte[])) return v == null ? CBORObject.Null : CBORObject.FromObject((byte[])v);
            // Functions are refused here; otherwise they would reach the record branch at the end.
            if (typeof(Delegate).IsAssignableFrom(t) || (t.IsGenericType && t.Name.StartsWith("FSharpFunc")))
                throw new NotSupportedException("A function cannot be serialized: " + t);
            // Reading Value forces the lazy computation, and only its result is written.
            if (IsGeneric(t, typeof(Lazy<>))) return v == null ? CBORObject.Null : σ(t.GetGenericArguments()[0], t.GetProperty("Value").GetValue(v));
            // The default ImmutableArray has no backing array and is written as CBOR null, which
            // stays distinct from an empty [].
            if (IsGeneric(t, typeof(ImmutableArray<>)))
            {
                var et = t.GetGenericArguments()[0];
                if ((bool)t.GetProperty("IsDefault").GetValue(v)) return CBORObject.Null;
                return Arr(((IEnumerable)v).Cast<object>().Select(x => σ(et, x)));
            }
            // From here on, a null reference of any remaining type is written as CBOR null.
            if (v == null) return CBORObject.Null;
            if (t.IsArray)
            {
                var et = t.GetElementType();
                var arr = (Array)v;
                // A 2×3 matrix becomes [[a,b,c],[d,e,f]], one CBOR array per row; arrays of any
                // other rank are written element by element in enumeration order.
                if (t.GetArrayRank() == 2)
                {
                    var rows = CBORObject.NewArray();
                    for (int i = 0; i < arr.GetLength(0); i++)
                    {
                        var row = CBORObject.NewArray();
                        for (int j = 0; j < arr.GetLength(1); j++) row.Add(σ(et, arr.GetValue(i, j)));
                        rows.Add(row);
                    }
                    return rows;
                }
                return Arr(arr.Cast<object>().Select(x => σ(et, x)));
            }
            if (IsGeneric(t, typeof(FSharpList<>)) || IsGeneric(t, typeof(FSharpSet<>)))
            {
                var et = t.GetGenericArguments()[0];
                return Arr(((IEnumerable)v).Cast<object>().Select(x => σ(et, x)));
            }
            // Each entry becomes a two-element pair, so a map {"a"→1, "b"→2} is written as
            // [["a",1],["b",2]].
            if (IsGeneric(t, typeof(FSharpMap<,>)))
            {
                var ga = t.GetGenericArguments();
                var kvt = typeof(KeyValuePair<,>).MakeGenericType(ga);
                return Arr(((IEnumerable)v).Cast<object>().Select(kv =>
                    Arr(new[] { σ(ga[0], kvt.GetProperty("Key").GetValue(kv)), σ(ga[1], kvt.GetProperty("Value").GetValue(kv)) })));
            }
            // Reference tuples expose Item1, Item2… as properties and value tuples expose them as
            // fields, hence the IsValueType switch. Each element is written with its own generic
            // argument type.
            if (t.IsGenericType && (t.FullName.StartsWith("System.Tuple`") || t.FullName.StartsWith("System.ValueTuple`")))
            {
                var ga = t.GetGenericArguments();
                return Arr(ga.Select((gt, i) => σ(gt, t.IsValueType ? t.GetField("Item" + (i + 1)).GetValue(v) : t.GetProperty("Item" + (i + 1)).GetValue(v))));
            }
            // Only an interface type such as IEnumerable<T> or IReadOnlyList<T> reaches this
            // branch, and its first generic argument is taken as the element type.
            if (t.IsInterface && t.IsGenericType && typeof(IEnumerable).IsAssignableFrom(t))
            {
                var et = t.GetGenericArguments()[0];
                return Arr(((IEnumerable)v).Cast<object>().Select(x => σ(et, x)));
            }
            // A union case or record: the case, then every field.
            var rt = v.GetType();
            // Example: if t is a union type and v is an instance of a case class nested in it, the
            // tag is that class's short name. A class that is not nested under t, or under t's
            // declaring type, is named by its assembly-qualified name, so CaseType can load it
            // with Type.GetType.
            string caseName = rt == t ? "" : rt.DeclaringType != null && (t.IsAssignableFrom(rt)) && IsNestedIn(rt, t) ? rt.Name : rt.AssemblyQualifiedName;
            var a = CBORObject.NewArray();
            a.Add(caseName);
            // Fields are taken from the runtime class, not from t, so the case's own fields follow
            // the inherited ones.
            foreach (var f in Fields(rt)) a.Add(σ(f.FieldType, f.GetValue(v)));
            return a;
        }

        static bool IsNestedIn(Type nested, Type outer)
        {
            // Walks outward through every enclosing type; a class nested beside outer, under
            // outer's own declaring type, also counts.
            for (var d = nested.DeclaringType; d != null; d = d.DeclaringType)
                if (d == outer || (outer.DeclaringType != null && d == outer.DeclaringType)) return true;
            return false;
        }

        static Type CaseType(Type declared, string caseName)
        {
            // "" means σ found the value's class equal to the declared type.
            if (caseName == "") return declared;
            for (var scope = declared; scope != null; scope = scope.DeclaringType)
            {
                var n = scope.GetNestedType(caseName, BindingFlags.Public | BindingFlags.NonPublic);
                // A case nested in a generic union is an open generic definition, so it is closed
                // over the enclosing scope's type arguments before the assignability check.
                if (n != null && n.IsGenericTypeDefinition && scope.IsGenericType) n = n.MakeGenericType(scope.GetGenericArguments());
                // Requiring assignability to declared means an unrelated nested class with the
                // same name is not picked, and the search moves on to the next enclosing scope.
                if (n != null && declared.IsAssignableFrom(n)) return n;
            }
            var ty = Type.GetType(caseName);
            // Reached when the name is neither a nested case nor a type that Type.GetType can
            // load.
            if (ty == null) throw new MatchFailureException("Structural: unknown case " + caseName, 0, 0);
            return ty;
        }

        /// <summary>
        /// δ is the inverse of σ and tests types in the same order, because CBOR null or [] means
        /// different things depending on which branch reads it.
        /// </summary>
        internal static object δ(Type t, CBORObject cb)
        {
            if (IsGeneric(t, typeof(FSharpOption<>)))
            {
                // null, CBOR null and [] all read as None; otherwise the payload is the single
                // element.
                if (cb == null || cb.IsNull || cb.Count == 0) return null;
                return t.GetMethod("Some").Invoke(null, new[] { δ(t.GetGenericArguments()[0], cb[0]) });
            }
            if (IsGeneric(t, typeof(FSharpValueOption<>)))
            {
                // Activator gives the struct's default value, which is ValueNone.
                if (cb == null || cb.IsNull || cb.Count == 0) return Activator.CreateInstance(t);
                return t.GetMethod("NewValueSome").Invoke(null, new[] { δ(t.GetGenericArguments()[0], cb[0]) });
            }
            if (t == typeof(string)) return cb.IsNull ? null : cb.AsString();
            if (t.IsEnum) return Enum.ToObject(t, cb.AsNumber().ToInt64Checked());
            if (t == typeof(int)) return cb.AsInt32();
            if (t == typeof(short)) return cb.AsNumber().ToInt16Checked();
            if (t == typeof(long)) return cb.AsNumber().ToInt64Checked();
            if (t == typeof(byte)) return cb.AsNumber().ToByteChecked();
            if (t == typeof(sbyte)) return cb.AsNumber().ToSByteChecked();
            if (t == typeof(ushort)) return cb.AsNumber().ToUInt16Checked();
            if (t == typeof(uint)) return cb.AsNumber().ToUInt32Checked();
            // Reads the decimal text that σ writes for ulong.
            if (t == typeof(ulong)) return ulong.Parse(cb.AsString());
            if (t == typeof(double)) return cb.AsDouble();
            if (t == typeof(float)) return (float)cb.AsDouble();
            if (t == typeof(bool)) return cb.AsBoolean();
            if (t == typeof(char)) return (char)cb.AsInt32();
            if (t == typeof(decimal)) return decimal.Parse(cb.AsString(), System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(Guid)) return cb.ToObject<Guid>();
            if (t == typeof(BigInteger)) return BigInteger.Parse(cb.AsString());
            if (t == typeof(Complex)) return new Complex(cb[0].AsDouble(), cb[1].AsDouble());
            if (t == typeof(DateTime)) return DateTime.FromBinary(cb.AsNumber().ToInt64Checked());
            if (t == typeof(TimeSpan)) return TimeSpan.FromTicks(cb.AsNumber().ToInt64Checked());
            if (t == typeof(Version)) return cb.IsNull ? null : Version.Parse(cb.AsString());
            if (t == typeof(byte[])) return cb.IsNull ? null : cb.GetByteString();
            if (IsGeneric(t, typeof(ImmutableArray<>)))
            {
                var et = t.GetGenericArguments()[0];
                // CBOR null restores the default ImmutableArray, as σ wrote it; [] gives an empty
                // but initialized one.
                if (cb.IsNull) return Activator.CreateInstance(t);
                var items = Array.CreateInstance(et, cb.Count);
                for (int i = 0; i < cb.Count; i++) items.SetValue(δ(et, cb[i]), i);
                // Picks the Create overload that takes a single array and closes it over the
                // element type.
                return typeof(ImmutableArray).GetMethods().First(m => m.Name == "Create" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsArray)
                    .MakeGenericMethod(et).Invoke(null, new object[] { items });
            }
            // Below this point CBOR null yields the default value for structs and null for
            // reference types, mirroring σ's general null check.
            if (cb == null || cb.IsNull) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (IsGeneric(t, typeof(Lazy<>))) return Activator.CreateInstance(t, δ(t.GetGenericArguments()[0], cb));
            if (t.IsArray)
            {
                var et = t.GetElementType();
                if (t.GetArrayRank() == 2)
                {
                    // The column count comes from the first row; an empty outer array gives a 0×0
                    // array.
                    int rows = cb.Count, cols = rows == 0 ? 0 : cb[0].Count;
                    var m = Array.CreateInstance(et, rows, cols);
                    for (int i = 0; i < rows; i++)
                        for (int j = 0; j < cols; j++) m.SetValue(δ(et, cb[i][j]), i, j);
                    return m;
                }
                var arr = Array.CreateInstance(et, cb.Count);
                for (int i = 0; i < cb.Count; i++) arr.SetValue(δ(et, cb[i]), i);
                return arr;
            }
            if (IsGeneric(t, typeof(FSharpList<>)))
            {
                var et = t.GetGenericArguments()[0];
                object list = t.GetProperty("Empty").GetValue(null);
                var cons = t.GetMethod("Cons");
                // The list is built back to front with Cons: for [1,2,3] it goes [] → [3] → [2;3]
                // → [1;2;3], keeping the written order.
                for (int i = cb.Count - 1; i >= 0; i--) list = cons.Invoke(null, new[] { δ(et, cb[i]), list });
                return list;
            }
            if (IsGeneric(t, typeof(FSharpSet<>)))
            {
                var et = t.GetGenericArguments()[0];
                var arr = Array.CreateInstance(et, cb.Count);
                for (int i = 0; i < cb.Count; i++) arr.SetValue(δ(et, cb[i]), i);
                // The set is built through a constructor that takes a sequence, so duplicate
                // entries collapse into one.
                return Activator.CreateInstance(t, arr);
            }
            if (IsGeneric(t, typeof(FSharpMap<,>)))
            {
                var ga = t.GetGenericArguments();
                var tt = typeof(Tuple<,>).MakeGenericType(ga);
                var arr = Array.CreateInstance(tt, cb.Count);
                // Each written pair [k,v] becomes a Tuple<K,V>, the element shape the map's
                // constructor takes.
                for (int i = 0; i < cb.Count; i++) arr.SetValue(Activator.CreateInstance(tt, δ(ga[0], cb[i][0]), δ(ga[1], cb[i][1])), i);
                return Activator.CreateInstance(t, arr);
            }
            if (t.IsGenericType && (t.FullName.StartsWith("System.Tuple`") || t.FullName.StartsWith("System.ValueTuple`")))
            {
                var ga = t.GetGenericArguments();
                // The elements are passed by position to the tuple's constructor, one per generic
                // argument.
                return Activator.CreateInstance(t, ga.Select((gt, i) => δ(gt, cb[i])).ToArray());
            }
            if (t.IsInterface && t.IsGenericType && typeof(IEnumerable).IsAssignableFrom(t))
            {
                var et = t.GetGenericArguments()[0];
                // ImmutableArray<T> is tried first because it implements interfaces such as
                // IReadOnlyList<T>; if t is not one of them, a plain T[] is returned instead.
                var ia = δ(typeof(ImmutableArray<>).MakeGenericType(et), cb);
                if (t.IsInstanceOfType(ia)) return ia;
                var arr = Array.CreateInstance(et, cb.Count);
                for (int i = 0; i < cb.Count; i++) arr.SetValue(δ(et, cb[i]), i);
                return arr;
            }
            // cb[0] is the case tag that σ wrote, and the remaining entries are the fields in
            // Fields order, so cb[i+1] pairs with fields[i].
            var rt = CaseType(t, cb[0].AsString());
            var fields = Fields(rt);
            var values = new object[fields.Length];
            for (int i = 0; i < fields.Length; i++) values[i] = δ(fields[i].FieldType, cb[i + 1]);
            // A case without fields of its own is the union's shared instance when it keeps one.
            if (rt.IsAbstract == false && !rt.IsValueType && Fields(rt).All(f => f.DeclaringType != rt || f.Name == "_tag"))
            {
                var shared = SharedInstance(rt, fields, values);
                if (shared != null) return shared;
            }
            // GetUninitializedObject skips every constructor, so no check or side effect in one
            // runs; each field, including readonly ones, is then set by reflection.
            object o = RuntimeHelpers.GetUninitializedObject(rt);
            for (int i = 0; i < fields.Length; i++) fields[i].SetValue(o, values[i]);
            return o;
        }

        /// <summary>The static instance of the class whose fields equal the given ones, if any.</summary>
        static object SharedInstance(Type rt, FieldInfo[] fields, object[] values)
        {
            for (var scope = rt; scope != null; scope = scope.DeclaringType)
                foreach (var sf in scope.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only static fields whose type is related to rt can hold an instance of it;
                    // the others are skipped without being read.
                    if (sf.FieldType.IsAssignableFrom(rt) == false && rt.IsAssignableFrom(sf.FieldType) == false) continue;
                    object inst;
                    // A static field whose read throws is passed over instead of failing the whole
                    // read.
                    try { inst = sf.GetValue(null); } catch { continue; }
                    // An exact class match is required, so a subclass instance stored in the same
                    // field is not reused.
                    if (inst == null || inst.GetType() != rt) continue;
                    bool same = true;
                    // The stored values are compared with Equals, so for a case whose only state
                    // is a tag, the instance with the matching tag is returned.
                    for (int i = 0; i < fields.Length && same; i++) same = Equals(fields[i].GetValue(inst), values[i]);
                    if (same) return inst;
                }
            return null;
        }
    }
}
