// Stand-in for CSharpMath.Structures.Thickness: padding on the four sides of a drawing area.
namespace CSharpMath.Structures
{
    public readonly struct Thickness
    {
        public Thickness(float uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(float left, float top, float right, float bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
    }
}
