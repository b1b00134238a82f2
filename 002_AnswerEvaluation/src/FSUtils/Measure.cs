using Microsoft.FSharp.Core;

namespace FSUtils {
    /// <summary>
    /// Conversions between plain numbers and numbers with a unit of measure. Units exist only at
    /// compile time in F#, so at run time these only change the number's width.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Measure {
        public static double removeFloatUnit(double x) => x;
        public static float removeFloat32Unit(float x) => x;
        public static double float32ToFloat(float x) => (double)x;
        public static float toFloat32(double x) => (float)x;
    }
}
