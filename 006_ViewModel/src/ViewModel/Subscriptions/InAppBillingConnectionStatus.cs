/*
 * Represents the in-app billing connection as one of three states: Syncing, an Error carrying a
 * message, or Synced, with structural equality, hashing and ordering. The two states without a
 * message are single shared instances, while each NewError call builds a new Error object, so
 * callers compare states with Equals rather than by reference. Every comparison and hash goes
 * through the private Tag, which ranks Syncing as 0, Error as 1 and Synced as 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;

namespace ViewModel.Subscriptions {
  [Serializable]
  [Microsoft.FSharp.Core.RequireQualifiedAccess]
  [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  [System.Diagnostics.DebuggerDisplay ("{__DebugDisplay(),nq}")]
  public abstract class InAppBillingConnectionStatus : IEquatable<InAppBillingConnectionStatus>, IStructuralEquatable, System.IComparable<InAppBillingConnectionStatus>, System.IComparable, IStructuralComparable {
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly InAppBillingConnectionStatus _unique_Syncing = new _Syncing ();
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly InAppBillingConnectionStatus _unique_Synced = new _Synced ();
    [System.Diagnostics.DebuggerNonUserCode]
    internal InAppBillingConnectionStatus () {
    }
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public static InAppBillingConnectionStatus Syncing {
      [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      get { return InAppBillingConnectionStatus._unique_Syncing; }
    }
    [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    public static InAppBillingConnectionStatus NewError (string item) {
      return new Error (item);
    }
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public static InAppBillingConnectionStatus Synced {
      [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
      get { return InAppBillingConnectionStatus._unique_Synced; }
    }
    /// <summary>
    /// Derived from the runtime subclass rather than stored: Synced is tested first, then Error,
    /// and anything else (here only the Syncing subclass) falls to 0.
    /// </summary>
    int Tag {
      get { return this is _Synced ? 2 : this is Error ? 1 : 0; }
    }
    public override string ToString () {
      return FSUtils.ToStr.anyToString(this);
    }
    /// <summary>
    /// Orders by Tag first, so Syncing sorts before any Error, which sorts before Synced; two
    /// errors are ordered by an ordinal comparison of their messages, and other same-state pairs
    /// compare equal.
    /// </summary>
    public int CompareTo (InAppBillingConnectionStatus obj) {
      return this == null ? (obj == null ? 0 : -1) :
             obj == null ? 1 :
             this.Tag != obj.Tag ? this.Tag - obj.Tag :
             this.Tag == 1 ? System.String.CompareOrdinal (((Error)this).item, ((Error)obj).item) :
             0
      ;
    }

    /// <summary>
    /// The cast means an argument of another type throws instead of returning an ordering.
    /// </summary>
    public int CompareTo (object obj) {
      return this.CompareTo ((InAppBillingConnectionStatus)obj);
    }
    /// <summary>
    /// The comparer argument is not used, so the result matches the typed CompareTo.
    /// </summary>
    public int CompareTo (object obj, IComparer comp) {
      var oth = (InAppBillingConnectionStatus)obj;
      return this == null ? ((InAppBillingConnectionStatus)obj == null ? 0 : -1) :
             (InAppBillingConnectionStatus)obj == null ? 1 :
             this.Tag != oth.Tag ? this.Tag - oth.Tag :
             this.Tag == 1 ? System.String.CompareOrdinal (((Error)this).item, ((Error)oth).item) :
             0
      ;
    }

    public int GetHashCode (IEqualityComparer comp) {
      if (this == null)
        return 0;
      else {
        var tn = this.Tag;
        if (tn == 1) {
          var x = (Error)this;
          int num1 = 1;
          // Starting from 1, the shift term adds (1 << 6) + (1 >> 2) = 64. An Error whose message
          // hashes to h therefore gets h - 1640531527 + 64, and a null message counts as 0.
          num1 = -1640531527 + (x.item == null ? 0 : x.item.GetHashCode ()) + ((num1 << 6) + (num1 >> 2));
          return num1;
        } else
          return tn;
      }
    }
    public sealed override int GetHashCode () {
      return GetHashCode (LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// The comparer is ignored. Matching tags are enough for equality, except for Error, where the
    /// messages must also match under String.Equals, which is ordinal and case-sensitive.
    /// </summary>
    public bool Equals (object obj, IEqualityComparer comp) {
      if (this == null)
        return obj == null;
      else {
        var y = obj as InAppBillingConnectionStatus;
        return (y != null) && (this.Tag == y.Tag) && (this.Tag != 1 || System.String.Equals (((Error)this).item, ((Error)y).item));
      }
    }
    public bool Equals (InAppBillingConnectionStatus obj) {
      return this == null ? obj == null : (obj != null) && (this.Tag == obj.Tag) && (this.Tag != 1 || System.String.Equals (((Error)this).item, ((Error)obj).item));
    }
    /// <summary>
    /// A null argument or one that is not a status gives false.
    /// </summary>
    public sealed override bool Equals (object obj) {
      var tmp = obj as InAppBillingConnectionStatus;
      return tmp != null && Equals (tmp);
    }

    [Serializable]
    [System.Diagnostics.DebuggerDisplay ("{__DebugDisplay(),nq}")]
    internal class _Syncing : InAppBillingConnectionStatus {
      [System.Diagnostics.DebuggerNonUserCode]
      internal _Syncing () {
      }
    }

    [Serializable]
    [System.Diagnostics.DebuggerDisplay ("{__DebugDisplay(),nq}")]
    public class Error : InAppBillingConnectionStatus {
      [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly string item;
      [System.Diagnostics.DebuggerNonUserCode]
      internal Error (string item) {
        this.item = item;
      }
    }

    [Serializable]
    [System.Diagnostics.DebuggerDisplay ("{__DebugDisplay(),nq}")]
    internal class _Synced : InAppBillingConnectionStatus {
      [System.Diagnostics.DebuggerNonUserCode]
      internal _Synced () {
      }
    }
  }
}
