/*
 * Orders two MathTextLayoutY values, first by case and then by the single number that some cases
 * carry. Line ranks above _Center, and _Center ranks above every other case, so a case mismatch is
 * settled by subtracting ranks before any field is read. Line pairs compare by depth proportion,
 * Resize pairs compare by minimum, and any other pair of the same rank compares equal.
 */
#pragma warning disable 0109
namespace QuestionViews {
  internal static class LayoutComparer {
    internal static int Compare(Views.MathView.MathTextLayoutY @this, Views.MathView.MathTextLayoutY obj, Microsoft.FSharp.Core.Unit unitVar) {
      if (obj != null) {
        // Example: @this a Line (rank 2) against obj a _Center (rank 1) gives a=2 and c=1, so the
        // method returns 1 without reading any field.
        int a = (@this is Views.MathView.MathTextLayoutY.Line) ? 2 : ((@this is Views.MathView.MathTextLayoutY._Center) ? 1 : 0), c = (obj is Views.MathView.MathTextLayoutY.Line) ? 2 : ((obj is Views.MathView.MathTextLayoutY._Center) ? 1 : 0);
        if (a == c) {
          // Resize has rank 0, so this branch is reached only when obj also has rank 0.
          if (!(@this is Views.MathView.MathTextLayoutY.Resize)) {
            if (@this is Views.MathView.MathTextLayoutY.Line) {
              Views.MathView.MathTextLayoutY.Line @l = (Views.MathView.MathTextLayoutY.Line)@this, @r = (Views.MathView.MathTextLayoutY.Line)obj;
              System.Collections.IComparer @comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              double num = @l._depthAsProportionOfViewHeight, num2 = @r._depthAsProportionOfViewHeight;
              // The three plain tests settle every ordered pair, and only a NaN on either side
              // makes all three fail and reach the comparer call.
              if (num < num2)
                return -1;
              else
                if (num > num2)
                  return 1;
                else
                  if (num == num2)
                    return 0;
                  else
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(@comp, num, num2);
            }
            // Reached for _Center pairs and any other rank-0 case that is not Resize, none of
            // which has a field compared here.
            return 0;
          } else {
            Views.MathView.MathTextLayoutY.Resize @l = (Views.MathView.MathTextLayoutY.Resize)@this, @r = (Views.MathView.MathTextLayoutY.Resize)obj;
            System.Collections.IComparer @comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            double num = @l._minimum, num2 = @r._minimum;
            if (num < num2)
              return -1;
            else
              if (num > num2)
                return 1;
              else
                if (num == num2)
                  return 0;
                else
                  return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(@comp, num, num2);
          }
        } else
          return a - c;
      } else
        return 1;
    }
    /// <summary>
    /// Orders values the same way as Compare, but a NaN depth or minimum goes to the caller's
    /// comparer instead of F#'s generic one.
    /// </summary>
    internal static int CompareWithComparer(System.Collections.IComparer @comp, Views.MathView.MathTextLayoutY @this, object obj, Views.MathView.MathTextLayoutY objTemp, Microsoft.FSharp.Core.Unit unitVar) {
      // Only obj is null-checked here, while objTemp supplies the rank and the fields below.
      if ((Views.MathView.MathTextLayoutY)obj != null) {
        // Example: @this a Resize (rank 0) against objTemp a _Center (rank 1) returns 0 - 1 = -1.
        int a = (@this is Views.MathView.MathTextLayoutY.Line) ? 2 : ((@this is Views.MathView.MathTextLayoutY._Center) ? 1 : 0), c = (objTemp is Views.MathView.MathTextLayoutY.Line) ? 2 : ((objTemp is Views.MathView.MathTextLayoutY._Center) ? 1 : 0);
        if (a == c) {
          if (!(@this is Views.MathView.MathTextLayoutY.Resize)) {
            if (@this is Views.MathView.MathTextLayoutY.Line) {
              Views.MathView.MathTextLayoutY.Line @l = (Views.MathView.MathTextLayoutY.Line)@this, @r = (Views.MathView.MathTextLayoutY.Line)objTemp;
              double num = @l._depthAsProportionOfViewHeight, num2 = @r._depthAsProportionOfViewHeight;
              if (num < num2)
                return -1;
              else
                if (num > num2)
                  return 1;
                else
                  if (num == num2)
                    return 0;
                  else
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(@comp, num, num2);
            }
            return 0;
          } else {
            Views.MathView.MathTextLayoutY.Resize @l = (Views.MathView.MathTextLayoutY.Resize)@this, @r = (Views.MathView.MathTextLayoutY.Resize)objTemp;
            double num = @l._minimum, num2 = @r._minimum;
            // Example: minimums of 0.5 and 0.75 return -1 from the first test.
            if (num < num2)
              return -1;
            else
              if (num > num2)
                return 1;
              else
                if (num == num2)
                  return 0;
                else
                  return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(@comp, num, num2);
          }
        } else
          return a - c;
      } else
        return 1;
    }
  }
}
#pragma warning restore 0109
