using System;
using System.Collections.Generic;
using System.Linq;

namespace Helpers
{
    /// <summary>
    /// Compares byte arrays by contents; two nulls are equal, a null and an array are not.
    /// </summary>
    public sealed class NullableArrayComparer : IEqualityComparer<byte[]>
    {
        public bool Equals(byte[] x, byte[] y)
        {
            if (x == null || y == null) return x == null && y == null;
            return x.AsSpan().SequenceEqual(y);
        }

        public int GetHashCode(byte[] obj)
        {
            if (obj == null) return 0;
            var hash = new System.HashCode();
            hash.AddBytes(obj);
            return hash.ToHashCode();
        }
    }
}
