/*
 * Builds the button models for a formula-entry keypad and arranges them into a grid of keys. Small
 * factory methods each combine a label, a colour scheme, a font style, an optional size and the
 * list of keyboard inputs the button sends into one key model. Most of them wrap the model in an
 * F# option, so that None (a null reference) can mark an empty cell. The shared operator and
 * function keys are static fields, while the variable keys and EQUALS belong to each instance.
 * standardRowsTemplate merges the instance's variable keys, fixed digit and operator keys and
 * three rows from the caller into one rectangular array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpMath.Editor;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Drawing;
using ViewModel;
using Formulas;
using KeyButtonModel = ViewModel.FormulaInput.KD;

namespace ViewModel.FormulaInput
{
    [Serializable]
    public partial class FormulaInputKeypadVM
    {
        internal static FSharpList<FSharpList<MathKeyboardInput>> univariateInputs;
        internal static FSharpList<FSharpList<MathKeyboardInput>> bivariateInputs;
        /// <summary>
        /// Keys are held as options, where a null reference is F#'s None; standardRowsTemplate
        /// drops these shared keys into fixed columns.
        /// </summary>
        internal static FSharpOption<KeyButtonModel> DIV;
        internal static FSharpOption<KeyButtonModel> TIMES;
        internal static FSharpOption<KeyButtonModel> PLUS;
        internal static FSharpOption<KeyButtonModel> MINUS;
        internal static FSharpOption<KeyButtonModel> DOT;
        /// <summary>
        /// Unlike the neighbouring operator keys, EQUALS is an instance field, so each keypad
        /// instance holds its own equals key.
        /// </summary>
        internal FSharpOption<KeyButtonModel> EQUALS;
        internal static FSharpOption<KeyButtonModel> EulerKey;
        internal static FSharpOption<KeyButtonModel> PiKey;
        internal static FSharpOption<KeyButtonModel> RIGHT;
        internal static FSharpOption<KeyButtonModel> LEFT;
        internal static FSharpOption<KeyButtonModel> RightBracketKey;
        internal static FSharpOption<KeyButtonModel> LeftBracketKey;
        internal static FSharpOption<KeyButtonModel> BSPACE;
        internal static FSharpOption<KeyButtonModel> CLEAR;
        internal static FSharpOption<KeyButtonModel> SqrtKey;
        internal static FSharpOption<KeyButtonModel> SQUARED;
        internal static FSharpOption<KeyButtonModel> POW;
        internal static FSharpOption<KeyButtonModel> LnKey;
        internal static FSharpOption<KeyButtonModel> FACT;
        internal static FSharpOption<KeyButtonModel> LOGBASE;
        internal static FSharpOption<KeyButtonModel> MOD;
        internal static FSharpOption<KeyButtonModel> SIN;
        internal static FSharpOption<KeyButtonModel> COS;
        internal static FSharpOption<KeyButtonModel> TAN;
        internal static FSharpOption<KeyButtonModel> ASIN;
        internal static FSharpOption<KeyButtonModel> ACOS;
        internal static FSharpOption<KeyButtonModel> ATAN;
        internal static FSharpOption<KeyButtonModel> HSIN;
        internal static FSharpOption<KeyButtonModel> HCOS;
        internal static FSharpOption<KeyButtonModel> HTAN;
        /// <summary>
        /// Variable keys for the top row; standardRowsTemplate puts them first, followed by LEFT
        /// and RIGHT, so the length of this list sets that row's width.
        /// </summary>
        internal FSharpList<FSharpOption<KeyButtonModel>> vars;
        /// <summary>
        /// Two-dimensional key grids indexed by row, then column; a None (null) cell holds no key.
        /// </summary>
        internal FSharpOption<KeyButtonModel>[,] normalInputData;
        internal FSharpOption<KeyButtonModel>[,] fnInputData;

        public FSharpOption<KeyButtonModel>[,] NormalInputData { get { return normalInputData; } }
        public FSharpOption<KeyButtonModel>[,] FnInputData { get { return fnInputData; } }

        /// <summary>
        /// Casting the char to MathKeyboardInput selects the enum value equal to its character
        /// code, so '7' sends input 55.
        /// </summary>
        internal static FSharpOption<KeyButtonModel> DigitKey(char n)
        {
            // The trailing null is an absent font-size option, so no size is requested.
            return FSharpOption<KeyButtonModel>.Some(new KeyButtonModel(n.ToString(), new ButtonColoring(Color.Black, Color.White, Color.Gray), KDFontStyle.Normal,
                                                FSharpList<MathKeyboardInput>.Cons((MathKeyboardInput)n, FSharpList<MathKeyboardInput>.Empty), null));
        }
        
        /// <summary>
        /// Same single-input key as DigitKey, but with LightGray as the second colour and a label
        /// and input chosen by the caller.
        /// </summary>
        internal static FSharpOption<KeyButtonModel> GreyKey(string s, MathKeyboardInput i)
        {
            return FSharpOption<KeyButtonModel>.Some(new KeyButtonModel(s, new ButtonColoring(Color.Black, Color.LightGray, Color.Gray), KDFontStyle.Normal,
                                                FSharpList<MathKeyboardInput>.Cons(i, FSharpList<MathKeyboardInput>.Empty), null));
        }
        /// <summary>
        /// Differs from GreyKey only in using the Symbol font style.
        /// </summary>
        internal static FSharpOption<KeyButtonModel> greySymbol(string s, MathKeyboardInput i)
        {
            return FSharpOption<KeyButtonModel>.Some(new KeyButtonModel(s, new ButtonColoring(Color.Black, Color.LightGray, Color.Gray), KDFontStyle.Symbol,
                                                FSharpList<MathKeyboardInput>.Cons(i, FSharpList<MathKeyboardInput>.Empty), null));
        }
        /// <summary>
        /// Differs from GreyKey only in requesting the Small font size.
        /// </summary>
        internal static FSharpOption<KeyButtonModel> greySmall(string s, MathKeyboardInput i)
        {
            return FSharpOption<KeyButtonModel>.Some(new KeyButtonModel(s, new ButtonColoring(Color.Black, Color.LightGray, Color.Gray), KDFontStyle.Normal,
                                                FSharpList<MathKeyboardInput>.Cons(i, FSharpList<MathKeyboardInput>.Empty), 
                                                FSharpOption<KDFontSize>.Some(KDFontSize.Small)));
        }
        /// <summary>
        /// Returns the bare model rather than an option and requests the Large size.
        /// </summary>
        internal static KeyButtonModel arithGrey(string s, MathKeyboardInput i)
        {
            return new KeyButtonModel(s, new ButtonColoring(Color.Black, Color.LightGray, Color.Gray), KDFontStyle.Normal,
                            FSharpList<MathKeyboardInput>.Cons(i, FSharpList<MathKeyboardInput>.Empty),
                            FSharpOption<KDFontSize>.Some(KDFontSize.Large));
        }
        /// <summary>
        /// Same as arithGrey except that the second colour is White.
        /// </summary>
        internal static KeyButtonModel arithWhite(string s, MathKeyboardInput i)
        {
            return new KeyButtonModel(s, new ButtonColoring(Color.Black, Color.White, Color.Gray), KDFontStyle.Normal,
                            FSharpList<MathKeyboardInput>.Cons(i, FSharpList<MathKeyboardInput>.Empty),
                            FSharpOption<KDFontSize>.Some(KDFontSize.Large));
        }
        /// <summary>
        /// Takes a whole input list, so one key carries several inputs in list order; it uses the
        /// Symbol style, a light blue colour pair and the given size.
        /// </summary>
        internal static FSharpOption<KeyButtonModel> MathKey(string s, FSharpList<MathKeyboardInput> l, KDFontSize size)
        {
            return FSharpOption<KeyButtonModel>.Some(new KeyButtonModel(s, new ButtonColoring(Color.Black, Color.FromArgb(205,225,255), Color.FromArgb(105,125,155)), KDFontStyle.Symbol,
                                                l, FSharpOption<KDFontSize>.Some(size)));
        }
        /// <summary>
        /// Returns a bare model whose single input is the letter shown on the key.
        /// </summary>
        internal static KeyButtonModel VariableKey(char c)
        {
            // A vector character is shown as its ordinary letter in bold; any other character is
            // shown unchanged in italics.
            var tup = Formulas.SpecialVariableChars.isVecChar(c) ? 
                    (Formulas.SpecialVariableChars.ordinaryFromVecChar(c),KDFontStyle.Bold) :
                    (c, KDFontStyle.Italic);
            char l = tup.Item1;
            var s = tup.Item2;
            // The key sends the displayed letter, so a vector character's key sends its ordinary
            // letter's input; the parsing context's vecIJK flag has the answer reader take it as the vector.
            return new KeyButtonModel(l.ToString(), new ButtonColoring(Color.White,Color.Gray,Color.Gray), s,
                            FSharpList<MathKeyboardInput>.Cons((MathKeyboardInput)l, FSharpList<MathKeyboardInput>.Empty), null);
        }

        /// <summary>
        /// CreateArray2D, the F# array2D operator, throws unless all rows have equal length, so
        /// row0, row1 and row2 must be the same length and vars must hold five more keys than each;
        /// for example, three keys per row give rows of ten and need eight variables.
        /// </summary>
        internal FSharpOption<KeyButtonModel>[,] standardRowsTemplate(FSharpList<FSharpOption<KeyButtonModel>> row0, FSharpList<FSharpOption<KeyButtonModel>> row1, FSharpList<FSharpOption<KeyButtonModel>> row2)
        {
            // Top row: the variable keys, then LEFT and RIGHT.
            var topRow = ListModule.Append(vars, ListModule.OfArray(new[] { LEFT, RIGHT }));
            // Each lower row starts with six fixed digit and operator keys, then the caller's row,
            // then one closing key: CLEAR here and BSPACE in the next row.
            var row3 = ListModule.Append(
                ListModule.OfArray(new[] { DigitKey('7'), DigitKey('8'), DigitKey('9'), DigitKey('0'), PLUS, MINUS }),
                ListModule.Append(row0, ListModule.OfArray(new[] { CLEAR })));
            var row4 = ListModule.Append(
                ListModule.OfArray(new[] { DigitKey('4'), DigitKey('5'), DigitKey('6'), DOT, TIMES, DIV }),
                ListModule.Append(row1, ListModule.OfArray(new[] { BSPACE })));
            // The bottom row ends in a null option, meaning None, so its last column is an empty
            // cell.
            var row5 = ListModule.Append(
                ListModule.OfArray(new[] { DigitKey('1'), DigitKey('2'), DigitKey('3'), EQUALS, LeftBracketKey, RightBracketKey }),
                ListModule.Append(row2, ListModule.OfArray(new FSharpOption<KeyButtonModel>[] { null })));
            // List order fixes the row index: index 0 holds the variable row and indexes 1 to 3
            // hold row3, row4 and row5.
            var std3x44template = new List<FSharpList<FSharpOption<KeyButtonModel>>> { topRow, row3, row4, row5 };
            // The rows become the first dimension and the keys within a row the second, giving a
            // grid of four rows by the common row length.
            return ExtraTopLevelOperators.CreateArray2D<FSharpList<FSharpOption<KeyButtonModel>>, FSharpOption<KeyButtonModel>>(std3x44template);
        }

    }
}
