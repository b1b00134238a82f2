using M = Mathematics.SymbolicAlgebra;
using Formula = Formulas.Formula;
using Univariate = Mathematics.Results.Univariate;
using Bivariate = Mathematics.Results.Bivariate;
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace GraphTypes
{


  /// <summary>
  /// The x coordinate is a symbolic expression; accessible as the X property.
  /// The y coordinate is a symbolic expression; accessible as the Y property.
  /// </summary>
  [Serializable]
  public struct Point : 
    IEquatable<Point>,
    IStructuralEquatable, IComparable<Point>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Orders lexicographically: x first, with y only breaking ties.
    /// </summary>
    public int CompareTo(Point obj)
    {
      int num;
      num = x.CompareTo(obj.x, GenericComparer);
      if (num < 0)
      {
        return num;
      }
      if (num > 0)
      {
        return num;
      }
      return y.CompareTo(obj.y, GenericComparer);
    }
    public int CompareTo(object obj)
    {
      // Unboxing throws for a null or non-Point argument.
      return CompareTo((Point)obj);
    }
    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
      Point p2 = (Point)obj;
      int num = x.CompareTo(p2.x, comp);
      if (num < 0)
      {
        return num;
      }
      if (num > 0)
      {
        return num;
      }
      return y.CompareTo(p2.y, comp);
    }

    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      int num = 0;
      // y is mixed in before x. Both coordinates feed the hash, so points that are equal under the
      // same comparer hash equally.
      num = -1640531527 + ((y.GetHashCode(comp) + ((num << 6) + (num >> 2))));
      return -1640531527 + ((x.GetHashCode(comp) + ((num << 6) + (num >> 2))));
    }

    public override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
      if (!(obj is Point))
      {
        return false;
      }
      Point p2 = (Point)obj;
      if (x.Equals(p2.x, comp))
      {
        return y.Equals(p2.y, comp);
      }
      return false;
    }

    internal Formula x;
    internal Formula y;
    /// <summary>constructs a point at coordinates (x,y)</summary>
    /// <param name="x">x</param>
    /// <param name="y">y</param>
    public Point(Formula x, Formula y) { this.x = x; this.y = y; }

    /// <summary>Returns the x coordinate of the point.</summary>
    public Formula X => this.x;

    /// <summary>Returns the y coordinate of the point.</summary>
    public Formula Y => this.y;

    /// <summary>Translates the first point by the second.</summary>
    /// <param name="p1">point</param>
    /// <param name="p2">point</param>
    /// <returns>point p1 translated by p2</returns>
    public static Point operator +(Point p1, Point p2)
    {
      return new Point(p1.x + p2.x, p1.y + p2.y);
    }

    /// <summary>Translates the first point by the inverse of the second.</summary>
    /// <param name="p1">point</param>
    /// <param name="p2">point</param>
    /// <returns>p1 - p2</returns>
    public static Point operator -(Point p1, Point p2)
    {
      return new Point(p1.x - p2.x, p1.y - p2.y);
    }

    /// <summary>Returns negation (i.e., reflects about 0)</summary>
    /// <param name="p">point</param>
    /// <returns>The point mirrored through 0</returns>
    public static Point operator -(Point p)
    {
      return new Point(Formula.NewF1(Univariate.Neg, p.x), Formula.NewF1(Univariate.Neg, p.y));
    }
    
    /// <summary>Returns polar coordinates as a Cartesian Point.</summary>
    /// <param name="r">radis</param>
    /// <param name="θ">angle</param>
    /// <returns>r∠θ</returns>
    public static Point Polar(Formula r, Formula θ)
    {
      // Cartesian form (r cos θ, r sin θ), kept symbolic: r = 2, θ = π/2 evaluates to (0, 2).
      return new Point(r * Formula.NewF1(Univariate.Cos, θ), r * Formula.NewF1(Univariate.Sin, θ));
    }

    /// <summary>Multiplies a vector <paramref name="p"/> by a scalar <paramref name="λ"/>.</summary>
    /// <param name="λ">Scalar</param>
    /// <param name="p">Vector</param>
    public static Point operator *(Formula λ, Point p)
    {
      return new Point(λ * p.x, λ * p.y);
    }

    /// <summary>Returns a vector of unit length in the direction of the given point from the origin</summary>
    public Point UnitV
    {
      get
      {
        // Scales by 1/√(x²+y²) symbolically: (3, 4) has length 5 and gives (3/5, 4/5) once
        // evaluated. At the origin the expression holds 1/√0.
        Formula lengthSquared = (x * x) + (y * y);
        Formula length = Formula.NewF1(Univariate.Sqrt, lengthSquared);
        return (1 / length) * this;
      }
    }

    /// <summary>The angle in [-π, π] from the origin to the point</summary>
    public Formula AngleInMinusπToπ
    {
      // Atan2 takes y before x; swapping them reflects the angle about the line y = x.
      get { return Formula.NewF2(Bivariate.Atan2, this.y, this.x); }
    }
   
    /// <summary>Rotates the given point through an angle θ about the origin</summary>
    /// <param name="θ">Angle of rotation</param>
    /// <returns>Point rotated about the origin</returns>
    public Point Rotate(Formula θ)
    {
      // Rotation matrix [cos θ, −sin θ; sin θ, cos θ], counterclockwise for positive θ: (1, 0) by
      // π/2 evaluates to (0, 1).
      return new Point((Formula.NewF1(Univariate.Cos, θ) * this.x) - (Formula.NewF1(Univariate.Sin, θ) * this.y), (Formula.NewF1(Univariate.Sin, θ) * this.x) + (Formula.NewF1(Univariate.Cos, θ) * this.y));
    }

    public Point Replace(M.Substitution.Substitutions subs)
    {
      return new Point(M.Substitution.Formula.replace(subs, x), M.Substitution.Formula.replace(subs, y));
    }


    public bool Equals(Point obj)
    {
      // Uses the formulas' own Equals, whereas Equals(object, comp) passes the comparer through.
      return x.Equals(obj.x) && y.Equals(obj.y);
    }

    /// <summary>equality</summary>
    public override bool Equals(object obj)
    {
      if (!(obj is Point))
      {
        return false;
      }
      return Equals((Point)obj);
    }
  }


  #region P2D
  /// <summary>
  /// A double float version of a point, used for drawing graphs
  /// 
  /// The <c>x</c> coordinate is a double float, accessible as the X property.
  /// The <c>y</c> coordinate is a double float, accessible as the Y property.
  /// Equality is structural equality.
  /// </summary>
  [Serializable]
  public struct Vector2D : IEquatable<Vector2D>,
    IStructuralEquatable, IComparable<Vector2D>, IComparable, IStructuralComparable
  {

    /// <summary>
    /// The three comparisons settle every pair without NaN. Only when a NaN is involved does the
    /// comparer decide the order.
    /// </summary>
    private static int CompareCoordinate(double a, double b, System.Collections.IComparer comp)
    {
      if (a < b)
      {
        return -1;
      }
      if (a > b)
      {
        return 1;
      }
      if (a == b)
      {
        return 0;
      }
      return HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, a, b);
    }

    public int CompareTo(Vector2D obj)
    {
      int num = CompareCoordinate(x, obj.x, GenericComparer);
      if (num < 0)
      {
        return num;
      }
      if (num > 0)
      {
        return num;
      }
      return CompareCoordinate(y, obj.y, GenericComparer);
    }
    public int CompareTo(object obj)
    {
      return CompareTo((Vector2D)obj);
    }
    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
      Vector2D v2D = (Vector2D)obj;
      int num = CompareCoordinate(x, v2D.x, comp);
      if (num < 0)
      {
        return num;
      }
      if (num > 0)
      {
        return num;
      }
      return CompareCoordinate(y, v2D.y, comp);
    }

    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      int num = 0;
      num = -1640531527 + ((HashCompare.GenericHashWithComparerIntrinsic<double>(comp, y) + ((num << 6) + (num >> 2))));
      return -1640531527 + ((HashCompare.GenericHashWithComparerIntrinsic<double>(comp, x) + ((num << 6) + (num >> 2))));
    }

    public override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
      if (!(obj is Vector2D))
      {
        return false;
      }
      Vector2D v2D = (Vector2D)obj;
      // Plain == is used here, so a NaN coordinate never matches, unlike Equals(Vector2D), which
      // treats NaN as equal to NaN.
      if (x == v2D.x)
      {
        return y == v2D.y;
      }
      return false;
    }

    internal double x;
    internal double y;

    /// <summary>constructs a point out of the coordinates <paramref name="x"/> 
    /// and <paramref name="y"/></summary>
    /// <param name="x">x</param>
    /// <param name="y">y</param>
    public Vector2D(double x, double y) { this.x = x; this.y = y; }
    /// <summary>The x coordinate</summary>
    public double X => this.x;

    /// <summary>The y coordinate</summary>
    public double Y => this.y;

    public override string ToString()
    {
      // Numbers use the current culture's format.
      return $"{x.ToString()}, {y.ToString()}";
    }

    ///<summary>Returns the euclidean norm</summary>
    public double Length => Math.Sqrt(x * x + y * y);

    ///<summary>Returns the angle of the vector, i.e., its polar theta coordinate.</summary>
    public double Angle
    {
      // Returns an angle in [0, 2π), unlike Point's [−π, π]. (1, −1) gives atan(−1) + 2π = 7π/4,
      // and (−1, 1) gives atan(−1) + π = 3π/4. The x == 0 branches avoid dividing by zero and give
      // 3π/2 rather than −π/2 for negative y. At the origin no branch matches, and atan(0/0)
      // returns NaN.
      get
      {
        if (x == 0.0 && y > 0.0)
        {
          return Math.PI / 2.0;
        }
        if (x == 0.0 && y < 0.0)
        {
          return 3.0 * Math.PI / 2.0;
        }
        if (y == 0.0 && x < 0.0)
        {
          return Math.PI;
        }
        if (x < 0.0)
        {
          return Math.Atan(y / x) + Math.PI;
        }
        if (x > 0.0 && y < 0.0)
        {
          return Math.Atan(y / x) + 2.0 * Math.PI;
        }
        return Math.Atan(y / x);
      }
    }

    ///<summary>Rotates the vector through the angle θ about the origin</summary>
    ///<param name="θ">angle of rotation</param>
    ///<returns>Rotated vector</returns>
    public Vector2D Rotate(double θ)
    {
      double d = Math.Cos(θ);
      double d2 = Math.Sin(θ);
      return new Vector2D(d * x - d2 * y, d2 * x + d * y);
    }

    ///<summary>Translates one vector by another.</summary>
    ///<param name="a">mutable vector</param>
    ///<param name="b">translation vector</param>
    ///<returns><c>a ↦ a + b</c></returns>
    public static Vector2D operator +(Vector2D a, Vector2D b)
    {
      return new Vector2D(a.x + b.x, a.y + b.y);
    }

    ///<summary>Translates one vector by the inverse of the other.</summary>
    ///<param name="a">mutable vector</param>
    ///<param name="b">translation vector</param>
    ///<returns><c>a ↦ a - b</c></returns>
    public static Vector2D operator -(Vector2D a, Vector2D b)
    {
      return new Vector2D(a.x - b.x, a.y - b.y);
    }

    ///<summary>Multiplies vector b by scalar a</summary>
    ///<param name="a">scalar</param>
    ///<param name="b">vector</param>
    ///<returns>Mult a b</returns>
    public static Vector2D operator *(double a, Vector2D b)
    {
      return new Vector2D(a * b.x, a * b.y);
    }

    #region Utilities
    ///<summary>Calculates the cross product of two vectors</summary>
    ///<param name="u">first vector</param>
    ///<param name="v">second vector</param>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static double cross3(Vector2D u, Vector2D v)
    { return u.x * v.y - u.y * v.x; }
    #endregion

    public bool Equals(Vector2D obj)
    {
      // NaN is treated as equal to NaN so that a vector with NaN coordinates still equals itself.
      if (x == obj.x || (x != x && obj.x != obj.x))
      {
        return y == obj.y || (y != y && obj.y != obj.y);
      }
      return false;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is Vector2D))
      {
        return false;
      }
      return Equals((Vector2D)obj);
    }

  }
  #endregion P2D
}
