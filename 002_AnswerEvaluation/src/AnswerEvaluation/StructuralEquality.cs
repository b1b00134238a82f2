using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.FSharp.Core;

namespace AnswerEvaluation
{
    /// <summary>
    /// Structural equality and ordering of union cases by their fields, for the union types whose
    /// hash is written out case by case. Two values are equal when they are the same case and every
    /// field is equal under the comparer, which agrees with those hashes. Fields are taken base
    /// class first, in declaration order.
    /// </summary>
    internal static class StructuralEquality
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldsByType = new ConcurrentDictionary<Type, FieldInfo[]>();

        private static FieldInfo[] Fields(Type t) =>
            fieldsByType.GetOrAdd(t, type =>
            {
                var chain = new List<Type>();
                for (var c = type; c != null && c != typeof(object); c = c.BaseType)
                    chain.Insert(0, c);
                var fields = new List<FieldInfo>();
                foreach (var c in chain)
                    fields.AddRange(c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                return fields.ToArray();
            });

        internal static bool CaseEquals(object a, object b, IEqualityComparer comp)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null) return false;
            var t = a.GetType();
            if (t != b.GetType()) return false;
            foreach (var f in Fields(t))
            {
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<object>(comp, f.GetValue(a), f.GetValue(b)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Orders by tag first, then field by field; null sorts first.
        /// </summary>
        internal static int CaseCompare(object a, int tagA, object b, int tagB, IComparer comp)
        {
            if (ReferenceEquals(a, b)) return 0;
            if (a == null) return -1;
            if (b == null) return 1;
            if (tagA != tagB) return tagA < tagB ? -1 : 1;
            var t = a.GetType();
            if (t != b.GetType()) return string.CompareOrdinal(t.FullName, b.GetType().FullName);
            foreach (var f in Fields(t))
            {
                int r = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<object>(comp, f.GetValue(a), f.GetValue(b));
                if (r != 0) return r;
            }
            return 0;
        }
    }
}
