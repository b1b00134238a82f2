/*
 * Holds answers that are not yet submitted in an in-memory dictionary, keyed by question part. The
 * key, QOrSampledRQlPart, is a record of a code, optional replacements and a part number. Create
 * builds a key from a QorSampledRQLId: the RQL case gives its code and ValueSome of its
 * replacements, and the Q case gives its code and ValueNone. Equality and hashing use all three
 * fields, so the same RQL part with different replacements is stored as a separate entry.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using QPAns = Questions.QPAns;
using Replacements = Questions.Replacements;

[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class UnsubmittedAnswers {
    /// <summary>
    /// The dictionary is static and starts empty, so it is shared by all code that uses this class
    /// for the life of the process.
    /// </summary>
    static readonly Dictionary<UnsubmittedAnswers.QOrSampledRQlPart, QPAns>
        cachedAnswers = new Dictionary<UnsubmittedAnswers.QOrSampledRQlPart, QPAns>();
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static Dictionary<UnsubmittedAnswers.QOrSampledRQlPart, QPAns> dct {
        get { return cachedAnswers; }
    }
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class QOrSampledRQlPart : global::System.IEquatable<UnsubmittedAnswers.QOrSampledRQlPart>, global::System.Collections.IStructuralEquatable {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal int Code;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Microsoft.FSharp.Core.FSharpValueOption<Replacements> Replacements;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal short PartNumber;
        public QOrSampledRQlPart(int code, global::Microsoft.FSharp.Core.FSharpValueOption<Replacements> replacements, short partNumber) {
            this.Code = code;
            this.Replacements = replacements;
            this.PartNumber = partNumber;
        }
        public override string ToString() {
            return FSUtils.ToStr.anyToString(this);
        }
        /// <summary>
        /// Folds PartNumber, then Replacements hashed through comp, then Code into a running value.
        /// Each step adds a fixed constant and a shifted mix of the previous value.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
            if (this == null) {
                return 0;
            } else {
                int num = 0;
                // The part number fills both 16-bit halves of the int. For example, PartNumber 1
                // gives 1 | 65536 = 65537, and because num is still 0 the mix term adds 0.
                num = -1640531527 + (((ushort)this.PartNumber | PartNumber << 16) + (((num << 6) + (num >> 2))));
                FSharpValueOption<Replacements> option = this.Replacements;
                num = -1640531527 + (option.GetHashCode(comp) + (((num << 6) + (num >> 2))));
                num = -1640531527 + (this.Code + (((num << 6) + (num >> 2))));
                return num;
            }
        }
        public sealed override int GetHashCode() {
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Returns true only when obj is a QOrSampledRQlPart whose Code, Replacements (compared
        /// through comp) and PartNumber all match. Any other type, or null, gives false.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
            if (this == null) {
                return obj == null;
            } else {
                var second = obj as UnsubmittedAnswers.QOrSampledRQlPart;
                if (second != null) {
                    if (this.Code == second.Code) {
                        FSharpValueOption<Replacements> option = this.Replacements;
                        FSharpValueOption<Replacements> option2 = second.Replacements;
                        if (option.Equals((global::System.Object)option2, comp)) {
                            return this.PartNumber == second.PartNumber;
                        }
                    }
                    return false;
                }
                return false;
            }
        }
        /// <summary>
        /// The casts match the IsRQL test: every value that is not RQL is treated as the Q case.
        /// </summary>
        public static QOrSampledRQlPart Create(Questions.QorSampledRQLId qOrSampledRQLId, short partNumber) {
            if (qOrSampledRQLId.IsRQL) {
                var rql = (Questions.QorSampledRQLId.RQL) qOrSampledRQLId;
                var rqlId = rql.Item;
                return new QOrSampledRQlPart(rqlId.Code, FSharpValueOption<Replacements>.NewValueSome(rqlId.Replacements), partNumber);
            } else {
                var q = (Questions.QorSampledRQLId.Q)qOrSampledRQLId;
                return new QOrSampledRQlPart(q.qCode, FSharpValueOption<Replacements>.ValueNone, partNumber);
            }
        }
        public bool Equals(UnsubmittedAnswers.QOrSampledRQlPart obj) {
            if (this == null) {
                return obj == null;
            } else if (obj != null) {
                if (this.Code == obj.Code) {
                    // Replacements are compared with F# generic structural equality, the same
                    // notion the hash uses by way of GenericEqualityComparer.
                    if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpValueOption<Replacements>>(this.Replacements, obj.Replacements)) {
                        return this.PartNumber == obj.PartNumber;
                    }
                }
                return false;
            } else {
                return false;
            }
        }
        /// <summary>
        /// Delegates to the typed Equals, so both overloads agree and dictionary lookups match on
        /// all three fields.
        /// </summary>
        public sealed override bool Equals(object obj) {
            var o = obj as UnsubmittedAnswers.QOrSampledRQlPart;
            return o != null && this.Equals(o);
        }
    }
}
