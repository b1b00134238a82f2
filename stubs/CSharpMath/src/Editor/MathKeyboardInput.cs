// Stand-in for CSharpMath.Editor.MathKeyboardInput: the keys the editor takes. A key that types a character has that character's code as its value.
namespace CSharpMath.Editor
{
    /// <summary>
    /// Any character can be sent by casting it, e.g. (MathKeyboardInput)'x'; the named keys
    /// below that are not characters lie above the character range.
    /// </summary>
    public enum MathKeyboardInput
    {
        // Characters.
        D0 = '0', D1 = '1', D2 = '2', D3 = '3', D4 = '4', D5 = '5', D6 = '6', D7 = '7', D8 = '8', D9 = '9',
        Decimal = '.',
        Plus = '+',
        Minus = '-',
        Multiply = '*',
        Slash = '/',
        Equals = '=',
        Factorial = '!',
        LeftRoundBracket = '(',
        RightRoundBracket = ')',
        SmallE = 'e',
        SmallPi = 'π',

        // Editing.
        Left = 0x10000,
        Right,
        Backspace,
        Clear,

        // Structures.
        Power,
        SquareRoot,
        BothRoundBrackets,
        Absolute,

        // Functions.
        Sine,
        Cosine,
        Tangent,
        Secant,
        Cosecant,
        Cotangent,
        ArcSine,
        ArcCosine,
        ArcTangent,
        HyperbolicSine,
        HyperbolicCosine,
        HyperbolicTangent,
        NaturalLogarithm,
        Logarithm,
        LogarithmWithBase,
    }
}
