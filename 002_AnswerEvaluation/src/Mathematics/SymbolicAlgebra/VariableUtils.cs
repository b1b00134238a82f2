using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mathematics.SymbolicAlgebra {
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class VariableUtils {
        /// <summary>
        /// A variable letter not in used: the first of Numeric.niceVars (x, y, z, a, ...) that is
        /// free, and failing those the first free letter by Misc.getNewChar.
        /// </summary>
        public static char charNotInSet(FSharpSet<char> used) {
            foreach (var c in Numeric.niceVars)
                if (!used.Contains(c)) return c;
            return FSUtils.Misc.getNewChar(used);
        }
    }
}
