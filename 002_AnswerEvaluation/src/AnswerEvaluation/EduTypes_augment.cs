/*
 * Gives two tagged unions their ordering, equality and hashing by reading each value's case first
 * and then comparing or hashing only that case's payload. The first union holds either a Guid or
 * an integer code; the second holds strings, or a double margin plus an SVG string. A second
 * module turns a Difficulty's relative level into a score from 0.1 to 0.9. The DisplayDifficulty
 * struct wraps such a score, averaging a list of difficulties and using the default difficulty
 * when the list is empty. Small function objects wrap single calls so they can be passed to F#
 * list functions, each through one static Instance that is reused on every use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Microsoft.FSharp.Core; // provides Unit, Operators
using Microsoft.FSharp.Collections; // provides List, ListModule
using Microsoft.FSharp.Reflection; // provides FSharpType, UnionCaseInfo, FSharpValue

#pragma warning disable IDE1006 // Naming Styles

namespace AnswerEvaluation
{
    internal static class ContentAndIconComparers
    {
        internal static int CompareContentByCode(EduTypes.ContentByCode @this, EduTypes.ContentByCode obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            EduTypes.ContentByCode objTemp = obj;
            switch (@this.Tag)
            {
                // Tag 0 and any tag outside 1–5 both land here and compare _testGuid.
                case 0:
                default:
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.Guid>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, ((EduTypes.ContentByCode.T)@this)._testGuid, ((EduTypes.ContentByCode.T)objTemp)._testGuid);
                case 1:
                    {
                        // Testing < and > separately, rather than subtracting, keeps codes near
                        // int.MinValue or int.MaxValue from overflowing; for example, 3 against 7
                        // gives -1 and 7 against 7 gives 0.
                        int y_init = ((EduTypes.ContentByCode.D)@this)._docCode;
                        int y_init_2 = ((EduTypes.ContentByCode.D)objTemp)._docCode;
                        if (y_init < y_init_2)
                        {
                            return -1;
                        }

                        if (y_init > y_init_2)
                        {
                            return 1;
                        }

                        return 0;
                    }

                // The G, Q and RQL cases below repeat the D rule on their _code field.
                case 2:
                    {
                        int y_init = ((EduTypes.ContentByCode.G)@this)._code;
                        int y_init_2 = ((EduTypes.ContentByCode.G)objTemp)._code;
                        if (y_init < y_init_2)
                        {
                            return -1;
                        }

                        if (y_init > y_init_2)
                        {
                            return 1;
                        }

                        return 0;
                    }

                case 3:
                    {
                        int y_init = ((EduTypes.ContentByCode.Q)@this)._code;
                        int y_init_2 = ((EduTypes.ContentByCode.Q)objTemp)._code;
                        if (y_init < y_init_2)
                        {
                            return -1;
                        }

                        if (y_init > y_init_2)
                        {
                            return 1;
                        }

                        return 0;
                    }

                case 4:
                    {
                        int y_init = ((EduTypes.ContentByCode.RQL)@this)._code;
                        int y_init_2 = ((EduTypes.ContentByCode.RQL)objTemp)._code;
                        if (y_init < y_init_2)
                        {
                            return -1;
                        }

                        if (y_init > y_init_2)
                        {
                            return 1;
                        }

                        return 0;
                    }

                case 5:
                    // Folder Guids use the same generic comparer as the tag-0 case.
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.Guid>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, ((EduTypes.ContentByCode.F)@this)._folderGuid, ((EduTypes.ContentByCode.F)objTemp)._folderGuid);
            }
        }

        /// <summary>
        /// Same case-by-case ordering as CompareContentByCode. The caller's comparer is used only
        /// for the two Guid payloads, and integer codes still use the plain three-way test.
        /// </summary>
        internal static int CompareContentByCodeWithComparer(System.Collections.IComparer comp, EduTypes.ContentByCode @this, EduTypes.ContentByCode objTemp, Microsoft.FSharp.Core.Unit unitVar)
        {
            switch (@this.Tag)
            {
                case 0:
                default:
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.Guid>(comp, ((EduTypes.ContentByCode.T)@this)._testGuid, ((EduTypes.ContentByCode.T)objTemp)._testGuid);
                case 1:
                    {
                        int y_init = ((EduTypes.ContentByCode.D)@this)._docCode;
                        int y_init_2 = ((EduTypes.ContentByCode.D)objTemp)._docCode;
                        if (y_init < y_init_2)
                        {
                            return -1;
                        }

                        if (y_init > y_init_2)
                        {
                            return 1;
                        }

                        return 0;
                    }

                case 2:
                    {
                        int y_init = ((EduTypes.ContentByCode.G)@this)._code;
                        int y_init_2 = ((EduTypes.ContentByCode.G)objTemp)._code;
                        if (y_init < y_init_2)
                        {
                            return -1;
                        }

                        if (y_init > y_init_2)
                        {
                            return 1;
                        }

                        return 0;
                    }

                case 3:
                    {
                        int y_init = ((EduTypes.ContentByCode.Q)@this)._code;
                        int y_init_2 = ((EduTypes.ContentByCode.Q)objTemp)._code;
                        if (y_init < y_init_2)
                        {
                            return -1;
                        }

                        if (y_init > y_init_2)
                        {
                            return 1;
                        }

                        return 0;
                    }

                case 4:
                    {
                        int y_init = ((EduTypes.ContentByCode.RQL)@this)._code;
                        int y_init_2 = ((EduTypes.ContentByCode.RQL)objTemp)._code;
                        if (y_init < y_init_2)
                        {
                            return -1;
                        }

                        if (y_init > y_init_2)
                        {
                            return 1;
                        }

                        return 0;
                    }

                case 5:
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.Guid>(comp, ((EduTypes.ContentByCode.F)@this)._folderGuid, ((EduTypes.ContentByCode.F)objTemp)._folderGuid);
            }
        }

        /// <summary>
        /// Adds the case number into the payload hash as (tag &lt;&lt; 6) + (tag &gt;&gt; 2), plus
        /// a fixed offset. For example, D with _docCode 10 gives -1640531527 + 10 + 64 =
        /// -1640531453, while G with code 10 adds 128 instead, so the two hash differently.
        /// </summary>
        internal static int HashContentByCode(System.Collections.IEqualityComparer comp, EduTypes.ContentByCode @this, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = 0;
            switch (@this.Tag)
            {
                case 0:
                default:
                    {
                        num = 0;
                        // For tag 0 the mixing term is 0, so the result is the offset plus the
                        // Guid's hash from comp.
                        return -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.Guid>(comp, ((EduTypes.ContentByCode.T)@this)._testGuid) + ((num << 6) + (num >> 2)));
                    }

                case 1:
                    {
                        num = 1;
                        return -1640531527 + (((EduTypes.ContentByCode.D)@this)._docCode + ((num << 6) + (num >> 2)));
                    }

                case 2:
                    {
                        num = 2;
                        return -1640531527 + (((EduTypes.ContentByCode.G)@this)._code + ((num << 6) + (num >> 2)));
                    }

                case 3:
                    {
                        num = 3;
                        return -1640531527 + (((EduTypes.ContentByCode.Q)@this)._code + ((num << 6) + (num >> 2)));
                    }

                case 4:
                    {
                        num = 4;
                        // For tag 4 the mixing term is 256 + 1 = 257, because 4 >> 2 is 1; for
                        // tags below 4 the right shift adds nothing.
                        return -1640531527 + (((EduTypes.ContentByCode.RQL)@this)._code + ((num << 6) + (num >> 2)));
                    }

                case 5:
                    {
                        num = 5;
                        return -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.Guid>(comp, ((EduTypes.ContentByCode.F)@this)._folderGuid) + ((num << 6) + (num >> 2)));
                    }
            }
        }

        /// <summary>
        /// Two values are equal only when their _tag fields match and that case's payload matches.
        /// Guids are compared through comp, and integer codes use ==.
        /// </summary>
        internal static bool EqualsContentByCode(EduTypes.ContentByCode @this, EduTypes.ContentByCode that, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar)
        {
            int tag1 = @this._tag; int tag2 = that._tag;
            if (tag1 == tag2)
            {
                switch (@this.Tag)
                {
                    case 0:
                    default:
                        {
                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.Guid>(comp, ((EduTypes.ContentByCode.T)@this)._testGuid, ((EduTypes.ContentByCode.T)that)._testGuid);
                        }

                    case 1:
                        {
                            return ((EduTypes.ContentByCode.D)@this)._docCode == ((EduTypes.ContentByCode.D)that)._docCode;
                        }

                    case 2:
                        {
                            return ((EduTypes.ContentByCode.G)@this)._code == ((EduTypes.ContentByCode.G)that)._code;
                        }

                    case 3:
                        {
                            return ((EduTypes.ContentByCode.Q)@this)._code == ((EduTypes.ContentByCode.Q)that)._code;
                        }

                    case 4:
                        {
                            return ((EduTypes.ContentByCode.RQL)@this)._code == ((EduTypes.ContentByCode.RQL)that)._code;
                        }

                    case 5:
                        {
                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.Guid>(comp, ((EduTypes.ContentByCode.F)@this)._folderGuid, ((EduTypes.ContentByCode.F)that)._folderGuid);
                        }
                }
            }

            // Reached whenever the cases differ, whatever the payloads hold.
            return false;
        }

        /// <summary>
        /// Ranks cases as MathTeX 0, TextSymbol 1 and SVG 2; anything that is neither SVG nor
        /// TextSymbol gets rank 0 and is read as MathTeX. When the ranks differ, the result is
        /// their difference, so SVG against MathTeX gives 2 and MathTeX against TextSymbol gives
        /// -1.
        /// </summary>
        internal static int CompareIcon(EduTypes.Icon @this, EduTypes.Icon obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            EduTypes.Icon objTemp = obj;
            int tag1 = @this is EduTypes.Icon.SVG ? 2 : (@this is EduTypes.Icon.TextSymbol ? 1 : 0);
            int tag2 = objTemp is EduTypes.Icon.SVG ? 2 : (objTemp is EduTypes.Icon.TextSymbol ? 1 : 0);
            if (tag1 == tag2)
            {
                if (!(@this is EduTypes.Icon.TextSymbol || @this is EduTypes.Icon.SVG))
                {
                    EduTypes.Icon.MathTeX tupledArg = ((EduTypes.Icon.MathTeX)@this);
                    EduTypes.Icon.MathTeX tupledArg_2 = ((EduTypes.Icon.MathTeX)objTemp);
                    // Ordinal comparison orders by character codes, so culture settings never
                    // change the result.
                    return string.CompareOrdinal(tupledArg.item, tupledArg_2.item);
                }

                if (@this is EduTypes.Icon.TextSymbol)
                {
                    EduTypes.Icon.TextSymbol tupledArg_3 = ((EduTypes.Icon.TextSymbol)@this);
                    EduTypes.Icon.TextSymbol tupledArg_5 = ((EduTypes.Icon.TextSymbol)objTemp);
                    return string.CompareOrdinal(tupledArg_3.item, tupledArg_5.item);
                }

                EduTypes.Icon.SVG tupledArg_6 = ((EduTypes.Icon.SVG)@this);
                EduTypes.Icon.SVG tupledArg_8 = ((EduTypes.Icon.SVG)objTemp);
                // The margin decides first. The generic-comparer fallback runs only when none of
                // <, > or == holds, which for doubles means at least one margin is NaN.
                int y_init = (tupledArg_6._margin < tupledArg_8._margin) ? -1 : ((tupledArg_6._margin > tupledArg_8._margin) ? 1 : ((tupledArg_6._margin == tupledArg_8._margin) ? 0 : Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, tupledArg_6._margin, tupledArg_8._margin)));
                if (y_init < 0)
                {
                    return y_init;
                }

                if (y_init > 0)
                {
                    return y_init;
                }

                // Equal margins fall through to the SVG text; for example, margins 2.0 and 2.0
                // with SVG strings "a" and "b" give a negative result.
                return string.CompareOrdinal(tupledArg_6._svg, tupledArg_8._svg);
            }

            return tag1 - tag2;
        }

        /// <summary>
        /// Same ranking and field order as CompareIcon. The supplied comparer is consulted only in
        /// the NaN margin fallback, and the strings are always compared ordinally.
        /// </summary>
        internal static int CompareIconWithComparer(System.Collections.IComparer comp, EduTypes.Icon @this, EduTypes.Icon objTemp, Microsoft.FSharp.Core.Unit unitVar)
        {
            int tag1 = @this is EduTypes.Icon.SVG ? 2 : (@this is EduTypes.Icon.TextSymbol ? 1 : 0);
            int tag2 = objTemp is EduTypes.Icon.SVG ? 2 : (objTemp is EduTypes.Icon.TextSymbol ? 1 : 0);
            if (tag1 == tag2)
            {
                if (!(@this is EduTypes.Icon.TextSymbol || @this is EduTypes.Icon.SVG))
                {
                    EduTypes.Icon.MathTeX tupledArg = ((EduTypes.Icon.MathTeX)@this);
                    EduTypes.Icon.MathTeX tupledArg_2 = ((EduTypes.Icon.MathTeX)objTemp);
                    return string.CompareOrdinal(tupledArg.item, tupledArg_2.item);
                }

                if (@this is EduTypes.Icon.TextSymbol)
                {
                    EduTypes.Icon.TextSymbol tupledArg_3 = ((EduTypes.Icon.TextSymbol)@this);
                    EduTypes.Icon.TextSymbol tupledArg_5 = ((EduTypes.Icon.TextSymbol)objTemp);
                    return string.CompareOrdinal(tupledArg_3.item, tupledArg_5.item);
                }

                EduTypes.Icon.SVG tupledArg_6 = ((EduTypes.Icon.SVG)@this);
                EduTypes.Icon.SVG tupledArg_8 = ((EduTypes.Icon.SVG)objTemp);
                int y_init = (tupledArg_6._margin < tupledArg_8._margin) ? -1 : ((tupledArg_6._margin > tupledArg_8._margin) ? 1 : ((tupledArg_6._margin == tupledArg_8._margin) ? 0 : Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, tupledArg_6._margin, tupledArg_8._margin)));
                if (y_init < 0)
                {
                    return y_init;
                }

                if (y_init > 0)
                {
                    return y_init;
                }

                return string.CompareOrdinal(tupledArg_6._svg, tupledArg_8._svg);
            }

            return tag1 - tag2;
        }

        /// <summary>
        /// Function object that maps a Tag to its name through TagModule.Name; the single Instance
        /// is shared by every caller.
        /// </summary>
        [Serializable]
        internal sealed class TagToName : Microsoft.FSharp.Core.FSharpFunc<EduTypes.Tag, string>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TagToName()
            {
            }
            public override string Invoke(EduTypes.Tag _arg1)
            {
                return EduTypes.TagModule.Name(_arg1);
            }

            internal readonly static TagToName Instance = new TagToName();
        }

        /// <summary>
        /// Behaves exactly like TagToName, calling TagModule.Name, but keeps its own shared
        /// Instance.
        /// </summary>
        [Serializable]
        internal sealed class TagToNameAlt : Microsoft.FSharp.Core.FSharpFunc<EduTypes.Tag, string>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TagToNameAlt()
            {
            }
            public override string Invoke(EduTypes.Tag _arg1)
            {
                return EduTypes.TagModule.Name(_arg1);
            }

            internal readonly static TagToNameAlt Instance = new TagToNameAlt();
        }
    }
}

namespace EduTypes
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class DifficultyModule
    {
        /// <summary>
        /// Reads DifficultyPresets.AsMediumDefault on every access. DisplayDifficultyFromItems
        /// scores this value when it is given an empty list.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static EduTypes.Difficulty Default
        {
            get
            {
                return AnswerEvaluation.DifficultyPresets.AsMediumDefault;
            }
        }

        /// <summary>
        /// Reads relDiff as its underlying integer and maps it to a fixed score: 2→0.1, 3→0.3,
        /// 5→0.5, 7→0.7 and 8→0.9. Any other integer, including one cast into the enum, throws
        /// MatchFailureException.
        /// </summary>
        public static double DifficultyValue(EduTypes.Difficulty difficulty)
        {
            EduTypes.RelativeDifficulty tupledArg = difficulty.relDiff;
            switch ((int)tupledArg)
            {
                case 2:
                    {
                        return 0.1;
                    }

                case 3:
                    {
                        return 0.3;
                    }

                case 5:
                    {
                        return 0.5;
                    }

                case 7:
                    {
                        return 0.7;
                    }

                case 8:
                    {
                        return 0.9;
                    }

                default:
                    {
                        throw new MatchFailureException("D:\\a\\1\\s\\Mathematics\\AccessAndDifficulty.fs", 74, 14
                      );
                    }
            }
        }

        [System.Serializable]
        [StructAttribute]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public struct DisplayDifficulty : IEquatable<EduTypes.DifficultyModule.DisplayDifficulty>, System.Collections.IStructuralEquatable, System.IComparable<EduTypes.DifficultyModule.DisplayDifficulty>, System.IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Raw score stored as given, so it may lie outside 0..1. Comparison, hashing and
            /// equality use this raw value; only the DifficultyValue property clamps it.
            /// </summary>
            internal double difficultyValue;
            public int CompareTo(EduTypes.DifficultyModule.DisplayDifficulty obj)
            {
                System.Collections.IComparer comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                // Three-way test on the raw scores; for example, 0.3 against 0.5 gives -1, and 1.2
                // against 1.0 gives 1 even though both display as 1.
                int y_init = (difficultyValue < obj.difficultyValue) ? -1 : ((difficultyValue > obj.difficultyValue) ? 1 : ((difficultyValue == obj.difficultyValue) ? 0 : Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, difficultyValue, obj.difficultyValue)));
                return y_init;
            }

            public int CompareTo(object obj)
            {
                // obj must be a boxed DisplayDifficulty; unboxing null or another type throws
                // instead of returning a result.
                return this.CompareTo((EduTypes.DifficultyModule.DisplayDifficulty)obj);
            }

            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                EduTypes.DifficultyModule.DisplayDifficulty tupledArg_2 = (EduTypes.DifficultyModule.DisplayDifficulty)obj;
                // The cast throws for a foreign type, and comp is reached only when a NaN blocks
                // all three direct tests.
                int y_init = (difficultyValue < tupledArg_2.difficultyValue) ? -1 : ((difficultyValue > tupledArg_2.difficultyValue) ? 1 : ((difficultyValue == tupledArg_2.difficultyValue) ? 0 : Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, difficultyValue, tupledArg_2.difficultyValue)));
                return y_init;
            }

            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                int tupledArg = 0;
                // The mixing term is 0 because tupledArg is 0, so the hash is the fixed offset
                // plus the double's hash from comp.
                return -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.difficultyValue) + ((tupledArg << 6) + (tupledArg >> 2)));
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                // Objects that fail the type test give false. Otherwise the raw values are
                // compared with ==, so a NaN score never matches here and comp is not used.
                if (!(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<EduTypes.DifficultyModule.DisplayDifficulty>(obj)))
                {
                    return false;
                }

                EduTypes.DifficultyModule.DisplayDifficulty tupledArg_2 = ((EduTypes.DifficultyModule.DisplayDifficulty)obj);
                return difficultyValue == tupledArg_2.difficultyValue;
            }

            public DisplayDifficulty(double difficultyValue)
            {
                this.difficultyValue = difficultyValue;
            }

            /// <summary>
            /// Clamps to 0..1 on read; for example, raw 1.4 reads as 1, -0.2 reads as 0, and 0.5 is
            /// returned unchanged.
            /// </summary>
            public double DifficultyValue
            {
                get
                {
                    return Microsoft.FSharp.Core.Operators.Min(1, Microsoft.FSharp.Core.Operators.Max(0, difficultyValue));
                }
            }

            /// <summary>
            /// Stores the mapped score, so an unmapped level throws exactly as
            /// DifficultyModule.DifficultyValue does.
            /// </summary>
            public DisplayDifficulty(Difficulty difficulty) : this(DifficultyModule.DifficultyValue(difficulty))
            { }

            /// <summary>
            /// Returns the mean of the mapped scores. For example, two difficulties at levels 2 and
            /// 8 give (0.1 + 0.9) / 2 = 0.5. An empty list takes the score of
            /// DifficultyModule.Default instead.
            /// </summary>
            public static DifficultyModule.DisplayDifficulty DisplayDifficultyFromItems(Microsoft.FSharp.Collections.FSharpList<Difficulty>
               difficulties)
            {
                double y_init;
                // TailOrNull is null only for the empty list, so this branch handles exactly the
                // no-items case.
                if (difficulties.TailOrNull == null)
                {
                    y_init = DifficultyModule.DifficultyValue(DifficultyModule.Default);
                }
                else
                {
                    var source_init = Microsoft.FSharp.Collections.ListModule.Map<Difficulty, double>(DifficultyModule.DifficultyToValue.Instance, difficulties);

                    if (source_init.TailOrNull == null)
                    {
                        throw new System.ArgumentException(Microsoft.FSharp.Core.LanguagePrimitives.ErrorStrings.InputSequenceEmptyString, "source");
                    }
                    else
                    {
                        double total = 0;
                        int count = 0;
                        // Walks the list by holding the current cell and its tail. A cell's head
                        // is added while its tail is non-null, which is true for every element
                        // cell and false only at the terminating empty cell. For [0.1; 0.9], two
                        // passes leave total 1.0 and count 2.
                        Microsoft.FSharp.Collections.FSharpList<double> to_process_next = source_init;
                        Microsoft.FSharp.Collections.FSharpList<double> to_process = to_process_next.TailOrNull;
                        while (to_process != null)
                        {
                            double item = to_process_next.HeadOrDefault;
                            total = total + item;
                            count = count + 1;
                            to_process_next = to_process;
                            to_process = to_process_next.TailOrNull;
                        }
                        double t = total;
                        int c = count;
                        // count is at least 1 here because the list was non-empty, so the division
                        // cannot be by zero.
                        y_init = t / c;
                    }
                }
                return new EduTypes.DifficultyModule.DisplayDifficulty(y_init);
            }

            /// <summary>
            /// Returns true when the raw values are ==, or when both are NaN, since x != x holds
            /// only for NaN. This keeps the typed Equals reflexive for NaN, which the comparer
            /// overload is not.
            /// </summary>
            public bool Equals(EduTypes.DifficultyModule.DisplayDifficulty obj)
            {
                double y = obj.difficultyValue;
                if (difficultyValue == y) { return true; }
                else if (difficultyValue != difficultyValue) { return !(y == y); }
                else { return false; }
            }
            /// <summary>
            /// Objects that fail the type test give false; everything else is unboxed and passed to
            /// the typed Equals.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<EduTypes.DifficultyModule.DisplayDifficulty>(obj)))
                {
                    return false;
                }
                else
                {
                    return this.Equals
                            ((EduTypes.DifficultyModule.DisplayDifficulty)obj);
                }
            }
        }
        /// <summary>
        /// Function-object form of DifficultyValue that DisplayDifficultyFromItems hands to
        /// ListModule.Map through its shared Instance.
        /// </summary>
        [System.Serializable]
        internal sealed class DifficultyToValue : Microsoft.FSharp.Core.FSharpFunc<EduTypes.Difficulty, double>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DifficultyToValue()
            {
            }
            public override double Invoke(Difficulty d)
            {
                return EduTypes.DifficultyModule.
                        DifficultyValue(d);
            }
            internal readonly static EduTypes.DifficultyModule.DifficultyToValue Instance = new EduTypes.DifficultyModule.DifficultyToValue();
        }
    }
}

#pragma warning restore IDE1006 // Naming Styles
