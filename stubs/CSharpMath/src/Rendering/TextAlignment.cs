// Stand-in for CSharpMath.Rendering.FrontEnd.TextAlignment: where a drawing sits in its area (flags; Center is none).
using System;

namespace CSharpMath.Rendering.FrontEnd
{
    [Flags]
    public enum TextAlignment
    {
        Center = 0,
        Top = 1,
        Left = 2,
        Right = 4,
        Bottom = 8,
    }
}
