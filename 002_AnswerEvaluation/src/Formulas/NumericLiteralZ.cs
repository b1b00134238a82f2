using Microsoft.FSharp.Core;

namespace Formulas {
    /// <summary>Integer literals with the Z suffix (0Z, 1Z, 500Z) denote exact integer formulas.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class NumericLiteralZ {
        public static Formula FromZero() => Formula.Int(0);
        public static Formula FromOne() => Formula.Int(1);
        public static Formula FromInt32(int n) => Formula.Int(n);
    }
}
