/*
 * Declares the internal contract for calculator objects that bind char-named variables to doubles
 * and return double results, plus an enum of calculation kinds.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;



namespace MachineCalc {
// """"""""""""""""""""""""""""""""""""
// IMachineCalc interface
// """"""""""""""""""""""""""""""""""""

/// <summary>
/// IMachineCalc the basic interface for machine calculator objects
/// </summary>
[CompilationMapping(SourceConstructFlags.ObjectType)]
internal interface IMachineCalc
{
    void SetVar (char var, double val);
    double Calculate ();
    double CalculateWith (double val);
    double CalculateWith2 (double val0, double val1);

    FSharpSet<char> Variables { get; }
}


[Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
internal enum CalcType
{
    /// <summary>
    /// NewtonRaphson is set to 3, leaving 2 unused. Later members count on from there, so SumF is 4
    /// and StatisticalItemN is 15.
    /// </summary>
    Univariate, Bivariate, NewtonRaphson = 3, SumF, Root, Sum,
    Prouct, StatisticalMean, StatisticalPercentile, StatisticalCF,
    StatisticalN, StatisticalCountWhere, NullCalc, Integral,
    StatisticalItemN
}

}
