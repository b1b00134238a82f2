/*
 * Defines three immutable value records that supply their own field-by-field equality, ordering
 * and hashing so they can serve as keys in sorted or hashed collections: an item keyed by a type
 * and an integer code, a search result holding a GUID, a title and a display difficulty, and a
 * document keyed by a code and a title. Each type compares its fields in declaration order and
 * returns at the first difference. Each hash folds the same fields in reverse order through a
 * shift-and-add mix. The constructors set every field once, and the properties only read them.
 */
namespace EduTypes
{
    using Microsoft.FSharp.Core;
using FSUtils;
using Microsoft.FSharp.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

    /// <summary>
    /// Sorts first by testItemType and then by code, so (typeA, 5) sorts before (typeB, 1) whenever
    /// typeA is less than typeB, whatever the codes.
    /// </summary>
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct TestItemByCode : IEquatable<TestItemByCode>, IStructuralEquatable, IComparable<TestItemByCode>, IComparable, IStructuralComparable
    {

        internal TestItemType testItemType;

        internal int code;

        /// <summary>
        /// Returns only -1, 0 or 1, and the enum comparison uses the underlying numeric values of
        /// TestItemType.
        /// </summary>
        public int CompareTo(TestItemByCode obj)
        {
            {

                var c = 0;
                if (this.testItemType < obj.testItemType)
                {
                    c = -1;
                }
                else
                {
                    if (this.testItemType > obj.testItemType)
                    {
                        c = 1;
                    }
                    else
                    {
                        c = 0;
                    }
                }
                // Any nonzero type comparison returns at once, so code is consulted only when the
                // types tie.
                if (c < 0)
                {
                    return c;
                }
                if (c > 0)
                {
                    return c;
                }
            }

            {

                if (this.code < obj.code)
                {
                    return -1;
                }
                else if (this.code > obj.code)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Unboxing throws InvalidCastException for an argument of another type and
        /// NullReferenceException for null, rather than returning a sign.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((TestItemByCode)obj);

        /// <summary>
        /// The comparer argument is never consulted here, so this overload gives the same result as
        /// the typed CompareTo.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var objTyped = (TestItemByCode)(obj);
            {

                var c = 0;
                if (this.testItemType < objTyped.testItemType)
                {
                    c = -1;
                }
                else
                {
                    if (this.testItemType > objTyped.testItemType)
                    {
                        c = 1;
                    }
                    else
                    {
                        c = 0;
                    }
                }
                if (c < 0)
                {
                    return c;
                }
                if (c > 0)
                {
                    return c;
                }
            }

            if (this.code < objTyped.code)
            {
                return -1;
            }
            else if (this.code > objTyped.code)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public int GetHashCode(IEqualityComparer comp)
        {

            int hash = 0;
            // With hash starting at 0, the shift terms vanish on this first step, so for code 3
            // hash becomes -1640531527 + 3 = -1640531524 before the type is mixed in.
            hash = -1640531527 + (this.code + ((hash << 6) + (hash >> 2)));
            // The enum is cast to int so its underlying value is added, and the previous hash is
            // spread by the shift-and-add term so that swapping type and code values changes the
            // result.
            hash = -1640531527 + ((int)this.testItemType + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Null or a boxed value of another type gives false instead of throwing, unlike the
            // object CompareTo overload.
            if (!(obj is TestItemByCode))
            {
                return false;
            }
            else
            {

                var objTyped = (TestItemByCode)(obj);
                if (this.testItemType == objTyped.testItemType)
                {
                    return this.code == objTyped.code;
                }
                else
                {
                    return false;
                }
            }
        }

        public TestItemByCode(TestItemType testItemType, int code)
        {
            this.testItemType = testItemType;
            this.code = code;
        }

        public TestItemType Type => this.testItemType;

        public int Code => this.code;

        /// <summary>
        /// Formatting is handed to FSUtils.ToStr.typeProps with the type name and an F# list of the
        /// field values, in the order type and then code.
        /// </summary>
        public override string ToString() => FSUtils.ToStr.typeProps("TestItemByCode", Microsoft.FSharp.Collections.ListModule.OfArray(new object[] { this.testItemType, this.code }));

        public bool Equals(TestItemByCode obj)
        {
            if (this.testItemType == obj.testItemType)
            {
                return this.code == obj.code;
            }
            else
            {
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is TestItemByCode)
            {
                return this.Equals((TestItemByCode)(obj));
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Sorts by GUID, then by ordinal title, then by display difficulty, and is equal only when all
    /// three match.
    /// </summary>
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct TestSearchRecord : IEquatable<TestSearchRecord>, IStructuralEquatable, IComparable<TestSearchRecord>, IComparable, IStructuralComparable
    {

        internal Guid testGuid;

        internal string title;

        internal DifficultyModule.DisplayDifficulty dispDiff;

        public int CompareTo(TestSearchRecord obj) {
            {

                // Comparing the GUIDs through the generic comparer decides most orderings, since
                // the title is reached only when the two GUIDs are identical.
                var c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(LanguagePrimitives.GenericComparer, this.testGuid, obj.testGuid);
                if (c < 0)
                {
                    return c;
                }
                if (c > 0)
                {
                    return c;
                }
            }

            {

                var x = 0;
                // CompareOrdinal compares character codes without culture rules, treats a null
                // title as smaller than any non-null one, and may return values other than -1 and
                // 1, so callers should test only the sign.
                x = string.CompareOrdinal(this.title, obj.title);
                if (x < 0)
                {
                    return x;
                }
                if (x > 0)
                {
                    return x;
                }
            }

            {

                var comp = LanguagePrimitives.GenericComparer;
                // The last tiebreak hands off to DisplayDifficulty's own structural CompareTo, and
                // its result is returned as is.
                return this.dispDiff.CompareTo(obj.dispDiff, comp);
            }
        }

        public int CompareTo(object obj) => this.CompareTo((TestSearchRecord)(obj));

        /// <summary>
        /// Unlike the typed overload, this one passes the caller's comparer to the GUID and
        /// difficulty comparisons, while the title is still compared ordinally.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            var objTyped = (TestSearchRecord)(obj);
            {

                var c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(comp, this.testGuid, objTyped.testGuid);
                if (c < 0)
                {
                    return c;
                }
                if (c > 0)
                {
                    return c;
                }
            }

            {

                var x = string.CompareOrdinal(this.title, objTyped.title);
                if (x < 0)
                {
                    return x;
                }
                if (x > 0)
                {
                    return x;
                }
            }

            return this.dispDiff.CompareTo(objTyped.dispDiff, comp);
        }

        public int GetHashCode(IEqualityComparer comp) {

            int hash = 0; ;
            // Folding starts with the difficulty, the reverse of the comparison order, and uses
            // comp only for the difficulty and GUID hashes.
            hash = -1640531527 + (this.dispDiff.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            // A null title contributes 0 instead of throwing, which keeps records with a null
            // title hashable.
            hash = -1640531527 + ((this.title == null ? 0 : this.title.GetHashCode()) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, this.testGuid) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Checks the fields in the same order as CompareTo and stops at the first mismatch, so a
        /// GUID difference never reaches the title or difficulty checks.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            if (!(obj is TestSearchRecord))
            {
                return false;
            }
            else
            {

                var objTyped = (TestSearchRecord)(obj);
                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, this.testGuid, objTyped.testGuid))
                {
                    // The static string.Equals is ordinal and case-sensitive, and it treats two
                    // null titles as equal.
                    if (string.Equals(this.title, objTyped.title))
                    {
                        return this.dispDiff.Equals(objTyped.dispDiff, comp);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        public TestSearchRecord(Guid testGuid, string title, DifficultyModule.DisplayDifficulty dispDiff)
        {
            this.testGuid = testGuid;
            this.title = title;
            this.dispDiff = dispDiff;
        }

        public Guid Guid => this.testGuid;

        public string Title => this.title;

        public DifficultyModule.DisplayDifficulty DisplayDifficulty => this.dispDiff;

        public bool Equals(TestSearchRecord obj) {
            // The typed path compares GUIDs with ER equality and the difficulty with its own
            // Equals, without the comparer that the structural overload passes along.
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(this.testGuid, obj.testGuid))
            {
                if (string.Equals(this.title, obj.title))
                {
                    return this.dispDiff.Equals(obj.dispDiff);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public override bool Equals(object obj) {
            if (obj is TestSearchRecord)
            {
                return this.Equals((TestSearchRecord)(obj));
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Sorts by code and then by ordinal title, and is equal only when both the code and the title
    /// match.
    /// </summary>
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct DocumentRecord : IEquatable<DocumentRecord>, IStructuralEquatable, IComparable<DocumentRecord>, IComparable, IStructuralComparable
    {

        internal int code;

        internal string title;

        public int CompareTo(DocumentRecord obj) {
            {

                var c = 0;
                // The code comparison yields only -1, 0 or 1, and it returns early unless the two
                // codes are equal.
                if (this.code < obj.code)
                {
                    c = -1;
                }
                else
                {
                    if (this.code > obj.code)
                    {
                        c = 1;
                    }
                    else
                    {
                        c = 0;
                    }
                }
                if (c < 0)
                {
                    return c;
                }
                if (c > 0)
                {
                    return c;
                }
            }

            {

                // On equal codes the ordinal title decides, so (4, "a") against (4, "b") gives a
                // negative value.
                return string.CompareOrdinal(this.title, obj.title);
            }
        }

        public int CompareTo(object obj) => this.CompareTo((DocumentRecord)(obj));

        /// <summary>
        /// The comparer argument is never used, and both fields are compared exactly as in the
        /// typed overload.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            var objTyped = (DocumentRecord)(obj);
            {

                var c = 0;
                if (this.code < objTyped.code)
                {
                    c = -1;
                }
                else
                {
                    if (this.code > objTyped.code)
                    {
                        c = 1;
                    }
                    else
                    {
                        c = 0;
                    }
                }
                if (c < 0)
                {
                    return c;
                }
                if (c > 0)
                {
                    return c;
                }
            }

            return string.CompareOrdinal(this.title, objTyped.title);
        }

        public int GetHashCode(IEqualityComparer comp) {

            int hash = 0;
            // The title is hashed before the code, the reverse of the comparison order; a null
            // title adds 0, so (7, null) holds -1640531527 after this step and then mixes in 7.
            hash = -1640531527 + ((this.title == null ? 0 : this.title.GetHashCode()) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (this.code + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) {
            if (!(obj is DocumentRecord))
            {
                return false;
            }
            else
            {

                var objTyped = (DocumentRecord)(obj);
                // Equality needs the same code and an ordinally equal title, which matches
                // CompareTo returning 0 and keeps hashing consistent with equality.
                if (this.code == objTyped.code)
                {
                    return string.Equals(this.title, objTyped.title);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// No argument is checked, so a null title is accepted and later handled by the
        /// null-tolerant comparison, hash and equality paths.
        /// </summary>
        public DocumentRecord(int code, string title)
        {
            this.code = code;
            this.title = title;
        }

        public int Code => this.code;

        public string Title => this.title;

        public bool Equals(DocumentRecord obj) {
            if (this.code == obj.code)
            {
                return string.Equals(this.title, obj.title);
            }
            else
            {
                return false;
            }
        }

        public override bool Equals(object obj) {
            if (obj is DocumentRecord)
            {
                return this.Equals((DocumentRecord)(obj));
            }
            else
            {
                return false;
            }
        }
    }
}
