using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Mathematics.SymbolicAlgebra;
using Mathematics.SymbolicAlgebra.Simplification;
using Mathematics.SymbolicAlgebra.Substitution;
using Questions;

/// <summary>
/// Checks that the worked solution of a random question part still holds for a draw of
/// substitutions, so that a draw whose solution breaks down is rejected.
/// </summary>
public static class Utils
{
    private static IEnumerable<SS> Steps(FSharpList<SS> sol)
    {
        foreach (var ss in sol)
        {
            if (ss is SS.Seq seq)
            {
                foreach (var inner in Steps(seq.item))
                    yield return inner;
            }
            else
            {
                yield return ss;
            }
        }
    }

    /// <summary>
    /// Every equation the solution solves still has a real solution once the substitutions are
    /// made.
    /// </summary>
    public static bool ValidateOnlyWithConstraint(FSharpList<SS> sol, Substitutions subs)
    {
        foreach (var ss in Steps(sol))
        {
            if (ss is SS.Solve solve)
            {
                var eq = Mathematics.SymbolicAlgebra.Substitution.Equation.replace(subs, solve.item2);
                var sols = Solver.solveEqForVar(Solver.RealOrComplex.Real, solve._solveFor, eq);
                if (!sols.IsSome || sols.Item.IsEmpty)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Every formula the solution simplifies can still be simplified, at the part's level, once
    /// the substitutions are made.
    /// </summary>
    public static bool ValidateIneqASS(FSharpList<SS> sol, SimplificationLevel simplification, Substitutions subs)
    {
        foreach (var ss in Steps(sol))
        {
            if (ss is SS.Simplify simp)
            {
                var f = Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, simp.item1);
                if (!Simplify.simplify(simplification, f).IsSome)
                    return false;
            }
        }
        return true;
    }
}
