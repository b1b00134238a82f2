using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.FSharp.Core;

namespace FSUtils {
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ToStr {
        /// <summary>
        /// Writes a case or type name with its fields the way a union case is written:
        /// typeProps("Scientific", [1.5; 2; 3]) gives "Scientific(1.5, 2, 3)". Numbers use the
        /// invariant culture; a null field shows as "null".
        /// </summary>
        public static string typeProps(string name, IEnumerable<object> props) =>
            name + "(" + string.Join(", ", props.Select(show)) + ")";

        static string show(object o) {
            if (o == null) return "null";
            if (o is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return o.ToString();
        }

        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Writes a union value or record the way F#'s "%A" does, from its own members, so it
        /// needs no F# metadata: "DP 2", "Fixed (1, 2)", "Adaptive", "{ a = 1; b = "x" }". A case
        /// class is a class nested in, and derived from, its union type; its case name is the
        /// union's factory marked with that Tag, else the class name. A case with no data is the
        /// union's static property holding this very instance.
        /// </summary>
        public static string anyToString(object o) {
            Type t = o.GetType();
            bool isCase = t.DeclaringType != null && t.BaseType != null && t.BaseType.Name == t.DeclaringType.Name;
            Type u = isCase ? t.BaseType : t;
            PropertyInfo shared = u.GetProperties(BindingFlags.Static | Any).FirstOrDefault(p => p.GetIndexParameters().Length == 0 && u.IsAssignableFrom(p.PropertyType) && ReferenceEquals(p.GetValue(null), o));
            if (shared != null) return shared.Name;
            FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.DeclaredOnly | Any).Where(f => !f.Name.Contains('<')).ToArray();
            if (!isCase && t.GetField("_tag", BindingFlags.Instance | Any) == null)
                return "{ " + string.Join("; ", fields.Select(f => f.Name.TrimStart('_').TrimEnd('@') + " = " + value(f, o))) + " }";
            object tag = t.GetProperty("Tag", BindingFlags.Instance | Any)?.GetValue(o);
            MethodInfo factory = u.GetMethods(BindingFlags.Static | Any).FirstOrDefault(m => m.GetCustomAttribute<CompilationMappingAttribute>() is CompilationMappingAttribute a && a.SourceConstructFlags == SourceConstructFlags.UnionCase && Equals(a.SequenceNumber, tag));
            string name = factory != null ? factory.Name.Substring(factory.Name.StartsWith("get_") ? 4 : 3) : t.Name.TrimStart('_');
            string[] vals = isCase ? fields.Select(f => value(f, o)).ToArray() : new string[0];
            return vals.Length == 0 ? name : vals.Length == 1 ? name + " " + (vals[0].Contains(' ') && !"[{(\"".Contains(vals[0][0]) ? "(" + vals[0] + ")" : vals[0]) : name + " (" + string.Join(", ", vals) + ")";
        }

        static string value(FieldInfo f, object o) {
            object v = f.GetValue(o);
            if (v == null) return f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(FSharpOption<>) ? "None" : "null";
            return showAny(v);
        }

        static string showAny(object v) {
            if (v is string s) return "\"" + s + "\"";
            if (v is char c) return "'" + c + "'";
            if (v is IEnumerable e && !(v is IFormattable)) {
                // A default ImmutableArray throws when enumerated: it holds no array at all.
                try { return "[" + string.Join("; ", e.Cast<object>().Select(x => x == null ? "null" : showAny(x))) + "]"; }
                catch (Exception ex) when (ex is InvalidOperationException || ex is NullReferenceException) { return "null"; }
            }
            return show(v);
        }
    }
}
