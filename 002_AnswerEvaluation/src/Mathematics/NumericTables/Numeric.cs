/*
 * Supplies fixed numeric tables as static fields of one internal class: the first 40 primes, 13
 * variable letters, fourteen numbered pairs of numerator and denominator coefficient arrays, one
 * 11-entry polynomial coefficient array, and a writable term count. Nothing here computes; callers
 * read the values directly. Every field is hidden from debugger windows by DebuggerBrowsable
 * Never. Primes and VariableLetters are ImmutableArray values that cannot change after
 * initialization. For the double arrays, readonly fixes only the array reference, not the
 * elements.
 */
using System.Collections.Immutable;
using System.Diagnostics;

namespace Mathematics.NumericTables {

/// <summary>
/// Every field is static and set by the static initializer in textual order. None reads another, so
/// that order carries no dependency.
/// </summary>
internal static class Numeric
{
    /// <summary>
    /// The 40 consecutive primes from 2 to 173, so Primes[0] is 2 and Primes[39] is 173. Index 40
    /// or beyond throws IndexOutOfRangeException.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly ImmutableArray<int> Primes = new int []
    {2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53, 59, 61, 67, 71, 73, 79, 83, 89, 97, 101, 103, 107, 109, 113, 127, 131, 137, 139, 149, 151 ,157 ,163 ,167 ,173 }.ToImmutableArray ();

    /// <summary>
    /// Thirteen lowercase letters: x, y, z, then a to n without e, i, j or k. VariableLetters[3] is
    /// 'a'.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly ImmutableArray<char> VariableLetters = new char []
    {'x', 'y', 'z', 'a', 'b', 'c', 'd', 'f', 'g', 'h', 'l', 'm', 'n'}.ToImmutableArray ();

    /// <summary>
    /// First of fourteen numbered numerator and denominator pairs. Both arrays here hold 8 entries,
    /// and in every pair the denominator array begins with 1.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator01 = new double []
    {
        0.0033791670955125737,         -0.0007369565304816795,
        -0.3747323373929196,           0.08174424487335873,
        -0.04210893199365486,          0.007016570951209575,
        -0.004950912559824351,         0.0008716465990379225 };

    /// <summary>
    /// Eight entries, matching RationalNumerator01 in length; signs alternate from the leading 1
    /// onward.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator01 = new double []
    {
        1,                             -0.21808821808792464,
        0.4125429727254421,            -0.08418911478731067,
        0.06553388564002416,           -0.012001960445494177,
        0.00408165558926174,           -0.0006159007215577697 };

    /// <summary>
    /// Six entries, all positive except the first.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator02 = new double []
    {
        -0.03617903907182625,          0.2922518834448827,
        0.2814470417976045,            0.12561020886276694,
        0.027413502826893053,          0.0025083967216806575 };

    /// <summary>
    /// Six entries, all positive, the same length as RationalNumerator02.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator02 = new double []
    { 1, 1.8545005897903486,
        1.4357580303783142,            0.5828276587530365,
        0.12481047693294975,           0.011372417654635328 };

    /// <summary>
    /// Seven entries; as in every numerator from 02 to 14, only the first entry is negative.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator03 = new double []
    {
        -0.03978768926111369,          0.1531652124678783,
        0.19126029560093624,           0.10276327061989304,
        0.029637090615738836,          0.004609348678027549,
        0.0003076078203486802 };

    /// <summary>
    /// Seven entries, all positive after the leading 1.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator03 = new double []
    {
       1,                             1.955200729876277,
       1.6476231719938486,            0.7682386070221262,
       0.20979318593650978,           0.031956931689991336,
       0.0021336316089578537 };

    /// <summary>
    /// Seven entries, one fewer than RationalDenominator04, so code reading a pair must not assume
    /// equal lengths.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator04 = new double []
    {
        -0.030083856055794972,         0.05385788298444545,
        0.07262115416519142,           0.036762846988804936,
        0.009646290155725275,          0.0013345348007529107,
        0.00007780875997825043 };

    /// <summary>
    /// Eight entries; the last, about -1.1e-8, is far smaller in magnitude than the others.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator04 = new double []
    {
        1,                             1.7596709814716753,
        1.3288357143796112,            0.5525285965087576,
        0.13379305694133287,           0.017950964517628076,
        0.0010471244001993736,         -0.000000010664038182035734 };

    /// <summary>
    /// Seven entries, matching RationalDenominator05 in length.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator05 = new double []
    {
        -0.011790757013722784,         0.01426213209053881,
        0.020223443590296084,          0.009306682999904321,
        0.00213357802422066,           0.00025022987386460105,
        0.000012053491221958819 };

    /// <summary>
    /// Seven entries, all positive.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator05 = new double []
    {
        1,                             1.5037622520362048,
        0.9653977862044629,            0.3392652304767967,
        0.06897406495415698,           0.007710602624917683,
        0.0003714211015310693 };

    /// <summary>
    /// Seven entries, against eight in RationalDenominator06.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator06 = new double []
    {
        -0.005469547955387293,         0.004041902787317071,
        0.005496336955316117,          0.002126164726039454,
        0.0003949840144950839,         0.00003655654770644424,
        0.0000013548589710993232 };

    /// <summary>
    /// Eight entries; only the last, about -4.7e-12, is negative.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator06 = new double []
    {
        1,                             1.2101969777363077,
        0.6209146682211439,            0.17303843066114277,
        0.027655081377343203,          0.0024062597442430973,
        0.00008918118172513365,        -0.0000000000046552883628338266 };

    /// <summary>
    /// Six entries, against seven in RationalDenominator07.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator07 = new double[]
    {
        -0.0027072253590577837,        0.00131875634250294,
        0.0011992593326100233,         0.00027849619811344664,
        0.000026782298821833186,       0.0000009230436723150282 };

    /// <summary>
    /// Seven entries, ending in a tiny positive term of about 4.0e-12.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator07 = new double []
    {
        1,                             0.8146328085431416,
        0.26890166585629954,           0.044987721610304114,
        0.0038175966332024847,         0.00013157189788859692,
        4.048153596757641e-12 };

    /// <summary>
    /// Six entries, the same count as RationalDenominator08.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator08 = new double []
    {
        -0.001099467206917422,         0.00040642544275042267,
        0.0002744994894169007,         0.00004652937706466594,
        0.0000032095542539576746,      0.00000007782860181450209 };

    /// <summary>
    /// Six entries, all positive.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator08 = new double []
    {
        1,                             0.5881737106118461,
        0.13936333128940975,           0.016632934041708368,
        0.0010002392131023491,         0.000024254837521587224 };

    /// <summary>
    /// Five entries, against six in RationalDenominator09.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator09 = new double []
    {
        -0.0005690799360109496,     0.00016949854037376225,
        0.00005184723545811009,     0.0000038281931223192885,
        0.00000008249899312818944 };

    /// <summary>
    /// Six entries; only the last, about -1.2e-13, is negative.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator09 = new double []
    {
        1,                             0.33963725005113937,
        0.04347264787031066,           0.002485493352246371,
        0.00005356333053371529,        -0.00000000000011749094440545958 };

    /// <summary>
    /// Five entries, as in RationalDenominator10.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator10 = new double []
    {
        -0.00024131359948399134,       0.00005742249752025015,
        0.000011599896292738377,       5.817621344025938e-7,
        8.539715550856736e-9 };

    /// <summary>
    /// Five entries, all positive.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator10 = new double []
    {
        1,                             0.23304413829968784,
        0.02041869405464403,           0.0007971856475643983,
        0.000011701928167017232 };

    /// <summary>
    /// Five entries, as in RationalDenominator11.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator11 = new double []
    {
        -0.00014667469927776036,       0.000016266655211228053,
        2.6911624850916523e-6,         9.79584479468092e-8,
        1.0199464762572346e-9 };

    /// <summary>
    /// Five entries, all positive.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator11 = new double []
    {
        1,                            0.16590781294484722,
        0.010336171619150588,          0.0002865930263738684,
        0.0000029840157084090034 };

    /// <summary>
    /// Five entries, as in RationalDenominator12.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator12 = new double []
    {
        -5.839057976297718e-5,         0.000004125103251054962,
        4.3179092242025094e-7,         9.933651555900132e-9,
        6.534805100201047e-11 };

    /// <summary>
    /// Five entries, all positive.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator12 = new double []
    {
        1,                             0.10507708607203992,
        0.004142784286754756,          0.00007263387546445238,
        0.0000004778184710473988 };

    /// <summary>
    /// Four entries, against five in RationalDenominator13.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator13 = new double []
    {
        -0.000019645779760922958,      0.000001572438876668007,
        5.439025111927009e-8,          3.174724923691177e-10 };

    /// <summary>
    /// Five entries; the last, about 5.4e-16, is many orders of magnitude below the rest.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator13 = new double []
    {
        1,                             0.05280398924095763,
        0.0009268760691517533,         0.000005410117232266303,
        0.0000000000000005350938458036424 };

    /// <summary>
    /// Four entries, matching RationalDenominator14.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalNumerator14 = new double []
    {
        -7.892247039787227e-6,         6.22088451660987e-7,
        1.457284456768824e-8,          6.037155055427153e-11 };

    /// <summary>
    /// Four entries, all positive; this closes the fourteen numbered pairs.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] RationalDenominator14 = new double []
    {
        1,                             0.03753288463562937,
        0.0004679195359746253,         0.0000019384703927584565 };

    /// <summary>
    /// Eleven entries with no paired denominator, stored index 0 first. From the second entry on,
    /// the signs alternate, starting positive.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly double[] PolynomialCoefficients = new double []
    {
        2.4857408913875355e-5,         1.0514237858172197,
        -3.4568709722201625,           4.512277094668948,
        -2.9828522532357664,           1.056397115771267,
        -0.19542877319164587,          0.01709705434044412,
        -0.0005719261174043057,        4.633994733599057e-6,
        -2.7199490848860772e-9 };

    /// <summary>
    /// Unlike every other field here, this one is neither readonly nor constant. It starts at 0,
    /// any code in the assembly can reassign it, and every later reader sees the change.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static int DefaultTermCount = 0;
}

} // end namespace
