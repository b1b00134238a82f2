using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
    }
}
