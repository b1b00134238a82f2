/*
 * Models the feedback categories, and the message and reply that pass between app and server
 * before the client is authenticated, as union-style classes whose case is told apart by runtime
 * type. Equality and hashing, and ordering for the message and response, first separate values by
 * case and only then compare the case's fields. NonAuthenticatedMessage has one case, carrying the
 * app version and platform. NonAuthenticatedResponse is either an error text or the latest version
 * with an upgrade flag. Hashes are built by mixing each field into a running total in a fixed
 * order, so field order affects the hash value but not equality.
 */
namespace Model
{
    using System;
    using System.Collections;
    using Microsoft.FSharp.Core;

    /// <summary>
    /// ApiMessages are messages that the client sends to the server, using the Call API funcitons.
    /// </summary>
    public static partial class ApiMessage
    {
        /* ********************************** FeedbackType ********************************** */

        public abstract partial class FeedbackType : IEquatable<FeedbackType>, IStructuralEquatable
        {
            /// <summary>
            /// General is handed out as one shared instance. Equality goes by case, not by
            /// reference, so any _General value compares equal to it.
            /// </summary>
            public static FeedbackType General
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get { return _unique_General; }
            }

            /// <summary>
            /// Case tests rely on the runtime type, so IsGeneral and IsDontLikeApp never both hold,
            /// and both are false for a FromNavPageRecord value.
            /// </summary>
            public bool IsGeneral
            {
                get { return this is _General; }
            }

            public static FeedbackType DontLikeApp
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get { return _unique_DontLikeApp; }
            }

            public bool IsDontLikeApp
            {
                get { return this is _DontLikeApp; }
            }

            /// <summary>
            /// Unlike the two field-less cases, each call builds a new instance wrapping the given
            /// page record.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static FeedbackType NewFromNavPageRecord(Navigation.NavPageRecord _npr)
            {
                return new FromNavPageRecord(_npr);
            }

            public override string ToString()
            {
                // FSUtils.ToStr.anyToString prints the case name together with its fields, which is what
                // the readable text output relies on.
                return FSUtils.ToStr.anyToString(this);
            }

            /// <summary>
            /// Maps a value to its case number by type. FromNavPageRecord is 2 and _DontLikeApp is
            /// 1; anything else, General included, falls through to 0. Equality uses this to reject
            /// values of different cases before looking at fields.
            /// </summary>
            private static int GetCaseIndex(FeedbackType value)
            {
                if (value is FromNavPageRecord)
                {
                    return 2;
                }

                return value is _DontLikeApp ? 1 : 0;
            }

            /// <summary>
            /// The field-less cases hash to their bare case index, so General hashes to 0 and
            /// DontLikeApp to 1. For FromNavPageRecord the record hash is mixed with case index 2.
            /// Since (2 &lt;&lt; 6) + (2 &gt;&gt; 2) is 128 + 0, a record hash of 0 gives
            /// -1640531527 + 128 = -1640531399. Large sums overflow int and wrap in the default
            /// unchecked context.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this is FromNavPageRecord fromNavPageRecord)
                {
                    const int caseIndex = 2;
                    return -1640531527 + (fromNavPageRecord._npr.GetHashCode(comp) + ((caseIndex << 6) + (caseIndex >> 2)));
                }

                return GetCaseIndex(this);
            }

            /// <summary>
            /// Uses the F# generic equality comparer so this hash agrees with the comparer-based
            /// overload used by structural collections.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Values of different cases are never equal. Two FromNavPageRecord values are equal
            /// when their records are equal under the supplied comparer. A field-less case equals
            /// any value of the same case.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                FeedbackType other = obj as FeedbackType;
                if (other == null || GetCaseIndex(this) != GetCaseIndex(other))
                {
                    return false;
                }

                if (this is FromNavPageRecord self)
                {
                    return self._npr.Equals(((FromNavPageRecord)other)._npr, comp);
                }

                return true;
            }

            /// <summary>
            /// Same case-then-field check as the comparer overload, but the records are compared
            /// with their own Equals and no outside comparer.
            /// </summary>
            public bool Equals(FeedbackType obj)
            {
                if (obj == null || GetCaseIndex(this) != GetCaseIndex(obj))
                {
                    return false;
                }

                if (this is FromNavPageRecord self)
                {
                    return self._npr.Equals(((FromNavPageRecord)obj)._npr);
                }

                return true;
            }

            /// <summary>
            /// Anything that is not a FeedbackType, null included, is unequal; otherwise the typed
            /// overload decides.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                FeedbackType other = obj as FeedbackType;
                if (other != null)
                {
                    return Equals(other);
                }

                return false;
            }

            [Serializable]
            internal class _General : FeedbackType
            {
                internal _General()
                {
                }
            }

            [Serializable]
            internal class _DontLikeApp : FeedbackType
            {
                internal _DontLikeApp()
                {
                }
            }

            /// <summary>
            /// Public so callers can read the wrapped record through npr after a type test, while
            /// construction stays internal and goes through NewFromNavPageRecord.
            /// </summary>
            [Serializable]
            public class FromNavPageRecord : FeedbackType
            {
                internal readonly Navigation.NavPageRecord _npr;

                internal FromNavPageRecord(Navigation.NavPageRecord _npr)
                {
                    this._npr = _npr;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public Navigation.NavPageRecord npr
                {
                    get { return _npr; }
                }
            }
        }


        /* ********************************** NonAuthenticatedMessage ********************************** */

        /// <summary>
        /// These messages are sent from the app/client to the server without the client being authenticated
        /// (no valid token expected in the call header for this type of messages).
        /// </summary>
        [Serializable]
        [RequireQualifiedAccess]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed partial class NonAuthenticatedMessage : IEquatable<NonAuthenticatedMessage>, IStructuralEquatable, IComparable<NonAuthenticatedMessage>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The two readonly fields are the whole state of the single GetLatestVersionInfo case,
            /// so a message never changes after construction.
            /// </summary>
            internal readonly Version _appVersion;

            internal readonly PlatformType.OS _platform;

            /// <summary>
            /// With only one case, the factory just calls the constructor, and comparisons go
            /// straight to the fields without a case index.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static NonAuthenticatedMessage NewGetLatestVersionInfo(Version _appVersion, PlatformType.OS _platform)
            {
                return new NonAuthenticatedMessage(_appVersion, _platform);
            }

            internal NonAuthenticatedMessage(Version _appVersion, PlatformType.OS _platform)
            {
                this._appVersion = _appVersion;
                this._platform = _platform;
            }

            public override string ToString()
            {
                return FSUtils.ToStr.anyToString(this);
            }

            /// <summary>
            /// Orders platforms by the enum's underlying integer and returns exactly -1, 0 or 1;
            /// for example, values 0 and 2 give -1.
            /// </summary>
            private static int ComparePlatforms(PlatformType.OS left, PlatformType.OS right)
            {
                if ((int)left < (int)right)
                {
                    return -1;
                }

                return (int)left > (int)right ? 1 : 0;
            }

            /// <summary>
            /// Orders first by app version through the F# generic comparer, and by platform only
            /// when versions tie. A null argument sorts before this instance, giving 1.
            /// </summary>
            public int CompareTo(NonAuthenticatedMessage obj)
            {
                if (obj == null)
                {
                    return 1;
                }

                int versionComparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Version>(LanguagePrimitives.GenericComparer, _appVersion, obj._appVersion);
                if (versionComparison != 0)
                {
                    return versionComparison;
                }

                return ComparePlatforms(_platform, obj._platform);
            }

            /// <summary>
            /// The cast throws InvalidCastException when obj is another type. A null obj becomes a
            /// null message and so yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((NonAuthenticatedMessage)obj);
            }

            /// <summary>
            /// Same ordering as the typed CompareTo, but the supplied comparer is used for the
            /// version only; platforms are still compared by integer value.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                NonAuthenticatedMessage other = (NonAuthenticatedMessage)obj;
                if (other == null)
                {
                    return 1;
                }

                int versionComparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Version>(comp, _appVersion, other._appVersion);
                if (versionComparison != 0)
                {
                    return versionComparison;
                }

                return ComparePlatforms(_platform, other._platform);
            }

            /// <summary>
            /// Mixes platform, then version, each step computing -1640531527 + (field + (hash
            /// &lt;&lt; 6) + (hash &gt;&gt; 2)). With platform value 1, the first step gives
            /// -1640531527 + 1 + 0 = -1640531526, which is then shifted and mixed with the version
            /// hash. Swapping the two steps would change every hash value.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + ((int)_platform + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Version>(comp, _appVersion) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal when the versions are equal under the supplied comparer and the platform
            /// values match; null or another type gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                NonAuthenticatedMessage other = obj as NonAuthenticatedMessage;
                if (other == null)
                {
                    return false;
                }

                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Version>(comp, _appVersion, other._appVersion)
                    && _platform == other._platform;
            }

            /// <summary>
            /// Compares versions with F# structural equality rather than a passed comparer;
            /// otherwise matches the comparer overload.
            /// </summary>
            public bool Equals(NonAuthenticatedMessage obj)
            {
                if (obj == null)
                {
                    return false;
                }

                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Version>(_appVersion, obj._appVersion)
                    && _platform == obj._platform;
            }

            public sealed override bool Equals(object obj)
            {
                NonAuthenticatedMessage other = obj as NonAuthenticatedMessage;
                if (other != null)
                {
                    return Equals(other);
                }

                return false;
            }
        }


        /* ********************************** NonAuthenticatedResponse ********************************** */

        /// <summary>
        /// Models all possible responses to the NonAuthenticatedMessage message type.
        /// You need to know the type of the NonAuthenticatedMessage you've sent in order to detect
        /// which one(s) of the NonAuthenticatedResponse would be returned from the server.
        /// </summary>
        [Serializable]
        [RequireQualifiedAccess]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class NonAuthenticatedResponse : IEquatable<NonAuthenticatedResponse>, IStructuralEquatable, IComparable<NonAuthenticatedResponse>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The internal constructor keeps code outside this assembly from deriving new cases,
            /// which GetCaseIndex would not know about.
            /// </summary>
            internal NonAuthenticatedResponse()
            {
            }

            /// <summary>
            /// item is the error text. A null text is accepted by the ordering, hashing and
            /// equality below.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static NonAuthenticatedResponse NewError(string item)
            {
                return new Error(item);
            }

            /// <summary>
            /// Carries the newest version and whether upgrading to it is required.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static NonAuthenticatedResponse NewLatestVersionInfo(Version _latestVersion, bool _requiredUpgrade)
            {
                return new LatestVersionInfo(_latestVersion, _requiredUpgrade);
            }

            public override string ToString()
            {
                return FSUtils.ToStr.anyToString(this);
            }

            /// <summary>
            /// LatestVersionInfo is case 1 and every other response is case 0, so errors sort
            /// first. Comparing an Error with a LatestVersionInfo returns 0 - 1 = -1.
            /// </summary>
            private static int GetCaseIndex(NonAuthenticatedResponse value)
            {
                return value is LatestVersionInfo ? 1 : 0;
            }

            /// <summary>
            /// Requires other to be the same case as this, which callers check through GetCaseIndex
            /// first; otherwise the casts would throw. Error texts compare ordinally by character
            /// code, with null before any string. Version info compares by version through comp,
            /// then by the flag, where false sorts before true.
            /// </summary>
            private int CompareSameCase(NonAuthenticatedResponse other, IComparer comp)
            {
                if (this is Error error)
                {
                    return string.CompareOrdinal(error.item, ((Error)other).item);
                }

                LatestVersionInfo self = (LatestVersionInfo)this;
                LatestVersionInfo otherInfo = (LatestVersionInfo)other;
                int versionComparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Version>(comp, self._latestVersion, otherInfo._latestVersion);
                if (versionComparison != 0)
                {
                    return versionComparison;
                }

                return self._requiredUpgrade.CompareTo(otherInfo._requiredUpgrade);
            }

            /// <summary>
            /// Null sorts first, then case order decides, then fields, using the F# generic
            /// comparer for the version.
            /// </summary>
            public int CompareTo(NonAuthenticatedResponse obj)
            {
                if (obj == null)
                {
                    return 1;
                }

                int thisCase = GetCaseIndex(this);
                int otherCase = GetCaseIndex(obj);
                if (thisCase != otherCase)
                {
                    return thisCase - otherCase;
                }

                return CompareSameCase(obj, LanguagePrimitives.GenericComparer);
            }

            /// <summary>
            /// A wrongly typed argument throws on the cast; null yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((NonAuthenticatedResponse)obj);
            }

            /// <summary>
            /// Same as the typed overload, except that the supplied comparer reaches the version
            /// comparison.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                NonAuthenticatedResponse other = (NonAuthenticatedResponse)obj;
                if (other == null)
                {
                    return 1;
                }

                int thisCase = GetCaseIndex(this);
                int otherCase = GetCaseIndex(other);
                if (thisCase != otherCase)
                {
                    return thisCase - otherCase;
                }

                return CompareSameCase(other, comp);
            }

            /// <summary>
            /// Each case seeds the running hash with its case index before mixing in fields. The
            /// error text uses string.GetHashCode and ignores comp, counting null as 0, so a null
            /// error hashes to -1640531527. For version info, seed 1 gives (1 &lt;&lt; 6) + (1
            /// &gt;&gt; 2) = 64, so the flag step yields -1640531463, plus 1 when an upgrade is
            /// required, before the version hash is mixed in.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash;
                if (this is Error error)
                {
                    hash = 0;
                    int itemHash = error.item != null ? error.item.GetHashCode() : 0;
                    hash = -1640531527 + (itemHash + ((hash << 6) + (hash >> 2)));
                    return hash;
                }

                LatestVersionInfo info = (LatestVersionInfo)this;
                hash = 1;
                hash = -1640531527 + ((info._requiredUpgrade ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Version>(comp, info._latestVersion) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Different cases are never equal. Error texts use ordinal string equality, so two
            /// null texts are equal. Version info needs equal versions under comp and the same
            /// upgrade flag.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                NonAuthenticatedResponse other = obj as NonAuthenticatedResponse;
                if (other == null || GetCaseIndex(this) != GetCaseIndex(other))
                {
                    return false;
                }

                if (this is Error error)
                {
                    return string.Equals(error.item, ((Error)other).item);
                }

                LatestVersionInfo self = (LatestVersionInfo)this;
                LatestVersionInfo otherInfo = (LatestVersionInfo)other;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Version>(comp, self._latestVersion, otherInfo._latestVersion)
                    && self._requiredUpgrade == otherInfo._requiredUpgrade;
            }

            /// <summary>
            /// Same as the comparer overload, but with F# structural equality for the version.
            /// </summary>
            public bool Equals(NonAuthenticatedResponse obj)
            {
                if (obj == null || GetCaseIndex(this) != GetCaseIndex(obj))
                {
                    return false;
                }

                if (this is Error error)
                {
                    return string.Equals(error.item, ((Error)obj).item);
                }

                LatestVersionInfo self = (LatestVersionInfo)this;
                LatestVersionInfo otherInfo = (LatestVersionInfo)obj;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Version>(self._latestVersion, otherInfo._latestVersion)
                    && self._requiredUpgrade == otherInfo._requiredUpgrade;
            }

            /// <summary>
            /// Null and non-responses are unequal; otherwise this delegates to the typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                NonAuthenticatedResponse other = obj as NonAuthenticatedResponse;
                if (other != null)
                {
                    return Equals(other);
                }

                return false;
            }
        }
    }
}
