/*
 * Models an app intent as a union with a single case, NavToPage, which wraps one NavPageRecord. A
 * value is built through NewNavToPage and read back through Item. Its hashing and both kinds of
 * equality pass straight to that record, so two actions are equal exactly when their records are
 * equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Model.Navigation;

namespace Model.AppIntentAction {
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public sealed class AppIntentAction : IEquatable<AppIntentAction>, IStructuralEquatable {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static AppIntentAction NewNavToPage(NavPageRecord item) {
            return new AppIntentAction(item);
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly NavPageRecord item;
        [DebuggerNonUserCode]
        internal AppIntentAction(NavPageRecord item) {
            this.item = item;
        }
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public NavPageRecord Item {
            [DebuggerNonUserCode]
            get {
                return item;
            }
        }
        public override string ToString() {
            // Formats in F# structured style (FSUtils.ToStr.anyToString), so the text follows the shape of the
            // whole item.
            return FSUtils.ToStr.anyToString(this);
        }
        public int GetHashCode(IEqualityComparer comp) {
            if (this != null) {
                int num = 0;
                AppIntentAction appIntentAction = this;
                num = 0;
                // Because num is always zero, the shift terms add nothing, so the result is
                // -1640531527 plus the record's hash. For example, a record hash of 5 gives
                // -1640531522.
                return -1640531527 + (appIntentAction.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            }
            return 0;
        }
        public sealed override int GetHashCode() {
            // Uses the F# generic comparer, so GetHashCode matches Equals(object,
            // IEqualityComparer) when that is called with the same comparer.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(object obj, IEqualityComparer comp) {
            if (this != null) {
                // Any object that is not an AppIntentAction, including null, falls through to
                // false.
                AppIntentAction appIntentAction = obj as AppIntentAction;
                if (appIntentAction != null) {
                    AppIntentAction appIntentAction2 = this;
                    AppIntentAction obj2 = appIntentAction;
                    NavPageRecord left = appIntentAction2.item;
                    NavPageRecord right = obj2.item;
                    return left.Equals(right, comp);
                }
                return false;
            }
            return obj == null;
        }
        public bool Equals(AppIntentAction obj) {
            if (this != null) {
                if (obj != null) {
                    // Relies on NavPageRecord's own Equals rather than a passed comparer; the
                    // result is the same as Equals(object, comp) only when the record's two
                    // equality paths agree.
                    return this.item.Equals(obj.item);
                }
                return false;
            }
            return obj == null;
        }
        public sealed override bool Equals(object obj) {
            // Narrows to the typed overload; null or another type yields false.
            AppIntentAction appIntentAction = obj as AppIntentAction;
            if (appIntentAction != null) {
                return Equals(appIntentAction);
            }
            return false;
        }
    }
}
