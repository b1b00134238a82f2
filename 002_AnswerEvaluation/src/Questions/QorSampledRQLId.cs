/*
 * Identifies an attempted item as one of two cases: a fixed question carrying an int code, or a
 * random-question-list variant carrying an RQLId. Each case holds exactly one field. Equality and
 * hashing compare the tag first and then that field. Code reads the number out of either case,
 * which lets callers use one key for both kinds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Questions
{
    /// <summary>
    /// Either a fixed question, by code, or a sampled variant of a random question list.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class QorSampledRQLId : IEquatable<QorSampledRQLId>, IStructuralEquatable
    {
        /// <summary>
        /// These values must match the base constructor arguments and the UnionCase indexes of Q
        /// and RQL. Every branch below switches on them.
        /// </summary>
        public static class Tags
        {
            public const int Q = 0;
            public const int RQL = 1;
        }

        internal readonly int _tag;
        internal QorSampledRQLId(int tag) { _tag = tag; }
        public int Tag => _tag;
        /// <summary>
        /// The case constructors are internal, so outside the assembly NewQ and NewRQL are the only
        /// way to build an id.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static QorSampledRQLId NewQ(int _qCode) => new Q(_qCode);
        public bool IsQ => _tag == 0;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static QorSampledRQLId NewRQL(global::Questions.RQLId item) => new RQL(item);
        public bool IsRQL => _tag == 1;

        [Serializable]
        public class Q : QorSampledRQLId
        {
            internal readonly int _qCode;
            internal Q(int _qCode) : base(0)
            {
                this._qCode = _qCode;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public int qCode => _qCode;
        }
        [Serializable]
        public class RQL : QorSampledRQLId
        {
            internal readonly global::Questions.RQLId item;
            internal RQL(global::Questions.RQLId item) : base(1)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public global::Questions.RQLId Item => item;
        }

        /// <summary>
        /// The hash starts from the tag, so the two cases mix different seeds. For example, Q with
        /// code 7 starts from 0 and yields the fixed constant plus the hash of 7. An RQL starts
        /// from 1, whose shifted value adds 64.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = _tag;
            switch (_tag)
            {
                case 0:
                {
                    var c = (Q)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int>(comp, c._qCode) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 1:
                {
                    var c = (RQL)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Questions.RQLId>(comp, c.item) + ((num << 6) + (num >> 2)));
                    return num;
                }
                default:
                    return num;
            }
        }
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // A Q and an RQL are never equal, even when the RQL's code equals the Q's code.
            if (!(obj is QorSampledRQLId that) || that._tag != _tag) return false;
            switch (_tag)
            {
                case 0:
                {
                    var a = (Q)this;
                    var b = (Q)that;
                    // Q values are equal exactly when their int codes are.
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int>(comp, a._qCode, b._qCode);
                }
                case 1:
                {
                    var a = (RQL)this;
                    var b = (RQL)that;
                    // RQL equality is whatever RQLId's equality gives under the same comparer.
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Questions.RQLId>(comp, a.item, b.item);
                }
                default:
                    return true;
            }
        }
        public bool Equals(QorSampledRQLId obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public sealed override bool Equals(object obj) => obj is QorSampledRQLId that && Equals(that);

        /// <summary>
        /// Q prints as, for example, "Q (42)". RQL prints its RQLId's own text in parentheses.
        /// </summary>
        public override string ToString()
        {
            switch (_tag)
            {
                case 0: { var c = (Q)this; return "Q (" + string.Join(", ", new object[] { c._qCode }) + ")"; }
                case 1: { var c = (RQL)this; return "RQL (" + string.Join(", ", new object[] { c.item }) + ")"; }
                default: return base.ToString();
            }
        }

        /// <summary>
        /// The question code, or the code of the random question list.
        /// </summary>
        public int Code => this is Q q ? q._qCode : ((RQL)this).item.code;
    }
}
