/*
 * Implements ordering and equality for the three data-carrying cases of FPNotSatisfiedReason, plus
 * two function objects that turn chars and reasons into strings. Both compare methods switch on
 * the case of the left operand, cast the right operand to that same case, then compare fields in a
 * fixed order. That order is the char or char list first and the multiplicative flag second, while
 * a Concat compares only its nested reason list. CompareReasons uses the F# generic comparer for
 * lists, while CompareReasonsWith passes the caller's comparer through. ReasonsEqual checks the
 * case tag before any cast, so it accepts any object.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;

namespace AnswerEvaluation
{
    internal static class FPReasonComparers
    {
        /// <summary>
        /// Returns a negative, zero or positive number. The right operand must be the same case as
        /// the left, because each branch casts it without a check and a different case would throw
        /// InvalidCastException. Example: ParamDoesntDescFamily('a', true) against ('a', false)
        /// ties on the char and then returns 1, because true ranks above false.
        /// </summary>
        internal static int CompareReasons(Mathematics.FPNotSatisfiedReason @this, Mathematics.FPNotSatisfiedReason obj, Unit unitVar)
        {
            switch (@this)
            {
                case Mathematics.FPNotSatisfiedReason.ParamDoesntDescFamily thisFamily:
                {
                    Mathematics.FPNotSatisfiedReason.ParamDoesntDescFamily otherFamily = (Mathematics.FPNotSatisfiedReason.ParamDoesntDescFamily)obj;
                    int comparison;
                    char thisChar = thisFamily._c;
                    char otherChar = otherFamily._c;
                    // Three-way comparison of the two chars by their UTF-16 values: 'a' against
                    // 'b' gives -1, and equal chars give 0 and fall through to the flag.
                    var charComparison = thisChar < 
                                    otherChar ? 
                                        -1 : 
                                        thisChar > 
                                        otherChar ? 
                                            1 : 0;
                    comparison = charComparison;
                    if (comparison < 0)
                    {
                        return comparison;
                    }
                    if (comparison > 0)
                    {
                        return comparison;
                    }
                    bool thisMultiplicative = thisFamily._isMultiplicative;
                    bool otherMultiplicative = otherFamily._isMultiplicative;
                    // The booleans are mapped to 0 and 1 so that false sorts before true; the flag
                    // only decides the order when the chars are equal.
                    if ((thisMultiplicative ? 1 : 0) < (otherMultiplicative ? 1 : 0))
                    {
                        return -1;
                    }
                    return (thisMultiplicative ? 1 : 0) > (otherMultiplicative ? 1 : 0) ? 1 : 0;
                }
                case Mathematics.FPNotSatisfiedReason.TooManyParams thisParams:
                {
                    Mathematics.FPNotSatisfiedReason.TooManyParams otherParams = (Mathematics.FPNotSatisfiedReason.TooManyParams)obj;
                    // F# list comparison is lexicographic: the first unequal element decides, and
                    // a list that is a prefix of the other sorts first, so ['a'] is less than
                    // ['a'; 'b'].
                    IComparer comparer = LanguagePrimitives.GenericComparer;
                    FSharpList<char> thisChars = thisParams._chars;
                    FSharpList<char> otherChars = otherParams._chars;
                    int comparison = thisChars.CompareTo(otherChars, comparer);
                    if (comparison < 0)
                    {
                        return comparison;
                    }
                    if (comparison > 0)
                    {
                        return comparison;
                    }
                    bool thisMultiplicative = thisParams._isMultiplicative;
                    bool otherMultiplicative = otherParams._isMultiplicative;
                    if ((thisMultiplicative ? 1 : 0) < (otherMultiplicative ? 1 : 0))
                    {
                        return -1;
                    }
                    return (thisMultiplicative ? 1 : 0) > (otherMultiplicative ? 1 : 0) ? 1 : 0;
                }
                case Mathematics.FPNotSatisfiedReason.Concat thisConcat:
                {
                    Mathematics.FPNotSatisfiedReason.Concat otherConcat = (Mathematics.FPNotSatisfiedReason.Concat)obj;
                    IComparer comparer = LanguagePrimitives.GenericComparer;
                    FSharpList<Mathematics.FPNotSatisfiedReason> thisReasons = thisConcat._reasons;
                    FSharpList<Mathematics.FPNotSatisfiedReason> otherReasons = otherConcat._reasons;
                    // The nested reasons are compared element by element through the generic
                    // comparer; a Concat has no flag, so its whole order comes from this list.
                    return thisReasons.CompareTo(otherReasons, comparer);
                }
            }
            // Reached when the left operand matches none of the three cases, including null, which
            // type patterns never match; such values compare as equal.
            return 0;
        }

        /// <summary>
        /// Same field order and the same cast precondition as CompareReasons, except that both list
        /// comparisons use the supplied comparer. That comparer therefore also governs the chars
        /// inside TooManyParams and every reason nested in a Concat.
        /// </summary>
        internal static int CompareReasonsWith(IComparer comp, Mathematics.FPNotSatisfiedReason @this, Mathematics.FPNotSatisfiedReason objTemp, Unit unitVar)
        {
            switch (@this)
            {
                case Mathematics.FPNotSatisfiedReason.ParamDoesntDescFamily thisFamily:
                {
                    Mathematics.FPNotSatisfiedReason.ParamDoesntDescFamily otherFamily = (Mathematics.FPNotSatisfiedReason.ParamDoesntDescFamily)objTemp;
                    int comparison;
                    char thisChar = thisFamily._c;
                    char otherChar = otherFamily._c;
                    var charComparison = thisChar < 
                                    otherChar ? 
                                        -1 : 
                                        thisChar > 
                                        otherChar ? 
                                            1 : 0;
                    comparison = charComparison;
                    if (comparison < 0)
                    {
                        return comparison;
                    }
                    if (comparison > 0)
                    {
                        return comparison;
                    }
                    bool thisMultiplicative = thisFamily._isMultiplicative;
                    bool otherMultiplicative = otherFamily._isMultiplicative;
                    if ((thisMultiplicative ? 1 : 0) < (otherMultiplicative ? 1 : 0))
                    {
                        return -1;
                    }
                    return (thisMultiplicative ? 1 : 0) > (otherMultiplicative ? 1 : 0) ? 1 : 0;
                }
                case Mathematics.FPNotSatisfiedReason.TooManyParams thisParams:
                {
                    Mathematics.FPNotSatisfiedReason.TooManyParams otherParams = (Mathematics.FPNotSatisfiedReason.TooManyParams)objTemp;
                    FSharpList<char> thisChars = thisParams._chars;
                    FSharpList<char> otherChars = otherParams._chars;
                    int comparison = thisChars.CompareTo(otherChars, comp);
                    if (comparison < 0)
                    {
                        return comparison;
                    }
                    if (comparison > 0)
                    {
                        return comparison;
                    }
                    bool thisMultiplicative = thisParams._isMultiplicative;
                    bool otherMultiplicative = otherParams._isMultiplicative;
                    if ((thisMultiplicative ? 1 : 0) < (otherMultiplicative ? 1 : 0))
                    {
                        return -1;
                    }
                    return (thisMultiplicative ? 1 : 0) > (otherMultiplicative ? 1 : 0) ? 1 : 0;
                }
                case Mathematics.FPNotSatisfiedReason.Concat thisConcat:
                {
                    Mathematics.FPNotSatisfiedReason.Concat otherConcat = (Mathematics.FPNotSatisfiedReason.Concat)objTemp;
                    FSharpList<Mathematics.FPNotSatisfiedReason> thisReasons = thisConcat._reasons;
                    FSharpList<Mathematics.FPNotSatisfiedReason> otherReasons = otherConcat._reasons;
                    return thisReasons.CompareTo(otherReasons, comp);
                }
            }
            return 0;
        }


        /// <summary>
        /// Structural equality that accepts any object. A null or a value of another type gives
        /// false, and a different case tag gives false before any cast, so the casts below can't
        /// fail. Within a case, every field must match.
        /// </summary>
        internal static bool ReasonsEqual(Mathematics.FPNotSatisfiedReason @this, object obj, IEqualityComparer comp, Unit unitVar)
        {
            Mathematics.FPNotSatisfiedReason other = obj as Mathematics.FPNotSatisfiedReason;
            if (other != null)
            {
                int thisTag = @this._tag;
                int otherTag = other._tag;
                if (thisTag == otherTag)
                {
                    switch (@this)
                    {
                        case Mathematics.FPNotSatisfiedReason.ParamDoesntDescFamily thisFamily:
                        {
                            Mathematics.FPNotSatisfiedReason.ParamDoesntDescFamily otherFamily = (Mathematics.FPNotSatisfiedReason.ParamDoesntDescFamily)other;
                            // The char must match before the flag is looked at; ('x', true) and
                            // ('x', false) are unequal.
                            if (thisFamily._c == otherFamily._c)
                            {
                                return thisFamily._isMultiplicative == otherFamily._isMultiplicative;
                            }
                            return false;
                        }
                        case Mathematics.FPNotSatisfiedReason.TooManyParams thisParams:
                        {
                            Mathematics.FPNotSatisfiedReason.TooManyParams otherParams = (Mathematics.FPNotSatisfiedReason.TooManyParams)other;
                            FSharpList<char> thisChars = thisParams._chars;
                            FSharpList<char> otherChars = otherParams._chars;
                            // The char lists are compared with the supplied equality comparer, so
                            // they must agree in length and element by element.
                            if (thisChars.Equals(otherChars, comp))
                            {
                                return thisParams._isMultiplicative == otherParams._isMultiplicative;
                            }
                            return false;
                        }
                        case Mathematics.FPNotSatisfiedReason.Concat thisConcat:
                        {
                            Mathematics.FPNotSatisfiedReason.Concat otherConcat = (Mathematics.FPNotSatisfiedReason.Concat)other;
                            FSharpList<Mathematics.FPNotSatisfiedReason> thisReasons = thisConcat._reasons;
                            FSharpList<Mathematics.FPNotSatisfiedReason> otherReasons = otherConcat._reasons;
                            // Recurses into the nested reasons through the comparer; two empty
                            // lists are equal.
                            return thisReasons.Equals(otherReasons, comp);
                        }
                    }
                    // The tags match but the case is none of the three above, so there are no
                    // fields to compare and the values count as equal.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Function object that turns a char into a one-character string. It holds no state, so one
        /// shared Instance is enough.
        /// </summary>
        [Serializable]
        internal sealed class CharToStringConverter : FSharpFunc<char, string>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CharToStringConverter()
            {
            }


            public override string Invoke(char c)
            {
                return c.ToString();
            }

            internal static readonly FPReasonComparers.CharToStringConverter Instance = new FPReasonComparers.CharToStringConverter();
        }

        /// <summary>
        /// Function object that maps a reason to its UserMessage property; like
        /// CharToStringConverter, it is stateless and exposes a single shared Instance.
        /// </summary>
        [Serializable]
        internal sealed class ReasonMessageSelector : FSharpFunc<Mathematics.FPNotSatisfiedReason, string>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReasonMessageSelector()
            {
            }


            public override string Invoke(Mathematics.FPNotSatisfiedReason r)
            {
                return r.UserMessage;
            }

            internal static readonly FPReasonComparers.ReasonMessageSelector Instance = new FPReasonComparers.ReasonMessageSelector();
        }
    }

}
