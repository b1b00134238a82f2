/*
 * Defines the values passed around a login flow: a tagged error type whose integer tag picks one
 * of seven cases, and two records carrying token data. Cases without data are shared instances
 * held in static fields, while the two cases that carry a string are nested subclasses built by
 * factory methods. Every method that needs the string branches on Tag and casts to the matching
 * subclass. UserErrorMessage turns an error into an FSharpResult of user-facing text. All three
 * types implement structural equality and hashing over their fields with the same shift-and-add
 * mixing; LoginError and RefreshAccessTokenResult also define an ordering.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Authentication
{
    [System.Serializable]
    [Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public partial class LoginError : System.IEquatable<LoginError>, System.Collections.IStructuralEquatable, System.IComparable<LoginError>, System.IComparable, System.Collections.IStructuralComparable
    {



        /// <summary>
        /// Builds a new AuthServiceError with tag 2 on each call, so two calls with the same detail
        /// give distinct objects that still compare equal through Equals.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        public static LoginError NewAuthServiceError(string _detail)
        {
            return new AuthServiceError(_detail);
        }


        /// <summary>
        /// Builds a new tag-6 case; UserErrorMessage later returns its message unchanged as the
        /// error text, so the caller decides the wording.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
        public static LoginError NewAuthenticatedButCreateUserError(string _errorMessage)
        {
            return new AuthenticatedButCreateUserError(_errorMessage);
        }



        /// <summary>
        /// Returns the single tag-0 instance created at type initialisation; UserErrorMessage sends
        /// tag 0 to its default branch, which yields Ok with an empty string.
        /// </summary>
        public static LoginError LoggedOut
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            get { return _unique_LoggedOut; }
        }


        /// <summary>
        /// Shared tag-1 instance; UserErrorMessage maps it to an Error asking the user to try
        /// again, with no extra detail.
        /// </summary>
        public static LoginError UserCancelledAuthentication
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            get { return _unique_UserCancelledAuthentication; }
        }


        /// <summary>
        /// Shared tag-3 instance, reported by UserErrorMessage as an Error about unparseable user
        /// info.
        /// </summary>
        public static LoginError CouldNotParseUserInfo
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
            get { return _unique_CouldNotParseUserInfo; }
        }


        /// <summary>
        /// Shared tag-4 instance; although it is a LoginError, UserErrorMessage reports it as
        /// Ok("Password reset."), so callers must check Ok versus Error and not assume every case
        /// is a failure.
        /// </summary>
        public static LoginError PasswordResetOk
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
            get { return _unique_PasswordResetOk; }
        }


        /// <summary>
        /// Shared tag-5 instance, reported by UserErrorMessage as an Error saying the password
        /// could not be reset.
        /// </summary>
        public static LoginError PasswordResetError
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
            get { return _unique_PasswordResetError; }
        }

        /// <summary>
        /// Case that carries a detail string; its constructor passes 2 to the base, which is the
        /// tag every switch uses before casting to this subclass.
        /// </summary>
        [System.Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        public class AuthServiceError : LoginError
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AuthServiceError(string _detail) : base(2) { this._detail = _detail; }

            /// <summary>
            /// Detail text kept for equality, ordering and hashing; UserErrorMessage appends it to
            /// the user message only when detailed is true.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly string _detail; }

        /// <summary>
        /// User has been authenticated, but there was an error creating a local user record.
        /// </summary>
        [System.Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        public class AuthenticatedButCreateUserError : LoginError
        {
            /// <summary>
            /// Fixes the tag at 6, which the switches rely on before casting to this subclass to
            /// read the message.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AuthenticatedButCreateUserError(string _errorMessage) : base(6) { this._errorMessage = _errorMessage; }

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly string _errorMessage; }
        /// <summary>
        /// Case number from 0 to 6, set once by the constructor; all equality, ordering, hashing
        /// and message selection start from it, and tags 2 and 6 must belong to their subclasses or
        /// the casts throw InvalidCastException.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal, so outside the assembly new values come only from the two factories and the
        /// five shared properties.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal LoginError(int _tag) { this._tag = _tag; }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag { [System.Diagnostics.DebuggerNonUserCodeAttribute] get { return this._tag; } }

        /// <summary>
        /// Created once when the type initialises; the shared-case properties return these same
        /// objects every time.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly LoginError _unique_LoggedOut = new LoginError(0);

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly LoginError _unique_UserCancelledAuthentication = new LoginError(1);

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly LoginError _unique_CouldNotParseUserInfo = new LoginError(3);

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly LoginError _unique_PasswordResetOk = new LoginError(4);

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly LoginError _unique_PasswordResetError = new LoginError(5);

        /// <summary>
        /// FSUtils.ToStr.anyToString prints the case name together with any carried string.
        /// </summary>
        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Match on the error. The first argument indicates if additional detail should be provided in the error message, if available.
        /// </summary>
        public Microsoft.FSharp.Core.FSharpResult<string, string> UserErrorMessage(bool detailed)
        {
            // Picks the message by tag; the result is Ok for outcomes that are not failures and
            // Error carrying the text to show otherwise.
            switch (Tag) {
                // Reached by tag 0, the logged-out case, which gives an empty Ok message so the
                // caller has nothing to show.
                default:
                    return Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("");

                case 1:
                    return Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("Please try again.");

                case 2:
                    {

                        // The tag-2 check above is what allows this cast to read the detail field.
                        var _detail = ((AuthServiceError)this)._detail;
			// With detail "timeout" and detailed true, the Error text ends "Please try again.
			// Detail: timeout"; with detailed false the suffix is empty and the detail stays
			// hidden. The leading space keeps the two sentences apart.
			var info = detailed ? " Detail: " + _detail : "";
                        return Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("An error occurred during the login process. Please try again." + info);}

                case 3:
                    return Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("Could not parse user info. Please try again.");

                case 4:
                    return Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("Password reset.");

                case 5:
                    return Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("Unable to reset the password.");

                case 6:
                    {

                        // The stored message goes out unchanged whatever the detailed flag, so any
                        // detail it holds is always shown.
                        var _errorMessage = ((AuthenticatedButCreateUserError)this)._errorMessage;
                        return Microsoft.FSharp.Core.FSharpResult<string, string>.NewError(_errorMessage);}
            }
        }

        /// <summary>
        /// Two errors are equal when their tags match and, for tags 2 and 6, their strings match
        /// under ordinal string.Equals; shared cases therefore equal any value with the same tag.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(LoginError obj)
        {
            if (this != null     ) {
                if (obj != null     ) {
                    int a = this._tag;
                    int b = obj._tag;
                    // Different tags are unequal even when the strings match, so
                    // AuthServiceError("x") and AuthenticatedButCreateUserError("x") differ.
                    if (a != b) {
                        return false;
                    } else {
                        switch (this.Tag) {
                            case 2:
                                {

                                    var _this = ((LoginError.AuthServiceError)this);
                                    var _obj = ((LoginError.AuthServiceError)obj);
                                    return string.Equals(_this._detail, _obj._detail); }

                            case 6:
                                {

                                    var _this = ((LoginError.AuthenticatedButCreateUserError)this);
                                    var _obj = ((LoginError.AuthenticatedButCreateUserError)obj);
                                    return string.Equals(_this._errorMessage, _obj._errorMessage); }

                        }
                        // Cases without data carry nothing beyond the tag, so a matching tag alone
                        // makes them equal.
                        return true;
                    }
                } else {
                    // A null argument is never equal to an existing instance.
                    return false;
                }
            } else {
                return obj == null;
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public sealed override bool Equals(object obj)
        {
            // Any object that is not a LoginError, null included, gives false without calling the
            // typed overload.
            var _tobj = obj as LoginError;
            if ( _tobj != null ) {
                return this.Equals(_tobj);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Orders by tag first, then by ordinal comparison of the carried string. For example,
        /// LoggedOut (0) against PasswordResetError (5) gives 0 - 5 = -5. Tags stay within 0 to 6,
        /// so the subtraction cannot overflow.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CompareTo(LoginError obj)
        {
            if (this != null     ) {
                if (obj != null     ) {
                    int a = this._tag;
                    int b = obj._tag;
                    // The delegate runs only when the tags match; otherwise the tag difference
                    // alone decides the order.
                    return (a == b ? new System.Func<int>(delegate () {
                        var matchValue = Tag;
                        switch (matchValue) {
                            case 2:
                                {
                                    var _this = ((LoginError.AuthServiceError)this);
                                    var _obj = ((LoginError.AuthServiceError)obj);
                                    // Ordinal order compares character codes, so "Z" sorts before
                                    // "a" whatever the culture.
                                    return string.CompareOrdinal(_this._detail, _obj._detail);}

                            case 6:
                                {
                                    var _this = ((LoginError.AuthenticatedButCreateUserError)this);
                                    var _obj = ((LoginError.AuthenticatedButCreateUserError)obj);
                                    return string.CompareOrdinal(_this._errorMessage, _obj._errorMessage);}

                            default:
                                // Equal tags with no carried data compare as equal.
                                return 0;
                        }
                    }
                    ) () : a - b);
                } else {
                    // A non-null instance sorts after null.
                    return 1;
                }
            } else {
                return (obj == null ? 0 : -1);
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CompareTo(object obj)
        {
            // The cast lets null through to the typed overload, which returns 1, but any other
            // type throws InvalidCastException.
            return this.CompareTo((LoginError)obj);
        }

        /// <summary>
        /// Gives the same tag-then-string ordering as the typed overload, for callers that compare
        /// structurally.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CompareTo(object obj , System.Collections.IComparer comp)
        {
            // Throws InvalidCastException when obj is not a LoginError; null passes and gives 1
            // below.
            var _tobj = ((LoginError)(obj));
            if (this != null     ) {
                if ((LoginError)obj != null     ) {
                    int a = this._tag;
                    int b = _tobj._tag;
                    return (a == b ? new System.Func<int>(delegate () {
                        var matchValue = Tag;
                        switch (matchValue) {
                            case 2:
                                {
                                    var _this = ((LoginError.AuthServiceError)this);
                                    var _obj = ((LoginError.AuthServiceError)_tobj);
                                    return string.CompareOrdinal(_this._detail, _obj._detail);}

                            case 6:
                                {
                                    var _this = ((LoginError.AuthenticatedButCreateUserError)this);
                                    var _obj = ((LoginError.AuthenticatedButCreateUserError)_tobj);
                                    return string.CompareOrdinal(_this._errorMessage, _obj._errorMessage);}

                            default:
                                return 0;
                        }
                    }
                    ) () : a - b);
                } else {
                    return 1;
                }
            } else {
                return (_tobj == null ? 0 : -1);
            }
        }

        /// <summary>
        /// Cases without data hash to 0. For tag 2 with a detail whose hash is h, the result is (0
        /// &lt;&lt; 6) + (0 &gt;&gt; 2) - 1640531527 + h. Tags 2 and 6 holding the same string hash
        /// alike, and Equals still tells them apart by tag.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null     ) {
                int hashcode = 0;
                switch (Tag) {
                    case 2:
                        {
                            var _this = ((LoginError.AuthServiceError)this);
                            hashcode = (hashcode << 6) + (hashcode >> 2) - 1640531527 + comp.GetHashCode(_this._detail); break;}

                    case 6:
                        {
                            var _this = ((LoginError.AuthenticatedButCreateUserError)this);
                            hashcode = (hashcode << 6) + (hashcode >> 2) - 1640531527 + comp.GetHashCode(_this._errorMessage); break;}

                }
                return hashcode;
            } else {
                return 0;
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public sealed override int GetHashCode()
        {
            // Uses the F# generic equality comparer, so the string hash matches the equality the
            // typed Equals applies.
            return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Applies the same rule as the typed Equals: tags must match, then the carried strings
        /// must be equal under ordinal string.Equals.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null     ) {
                // A non-LoginError argument, null included, gives false.
                var _tobj = obj as LoginError;
                if ( _tobj != null ) {
                    int a = this._tag;
                    int b = _tobj._tag;
                    if (a != b) {
                        return false;
                    } else {
                        switch (this.Tag) {
                            case 2:
                                {

                                    var _this = ((LoginError.AuthServiceError)this);
                                    var _obj = ((LoginError.AuthServiceError)_tobj);
                                    return string.Equals(_this._detail, _obj._detail); }

                            case 6:
                                {

                                    var _this = ((LoginError.AuthenticatedButCreateUserError)this);
                                    var _obj = ((LoginError.AuthenticatedButCreateUserError)_tobj);
                                    return string.Equals(_this._errorMessage, _obj._errorMessage); }

                        }
                        return true;
                    }
                } else {
                    return false;
                }
            } else {
                return obj == null;
            }
        }
    }

    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed partial class AuthenticationResult : System.IEquatable<AuthenticationResult>, System.Collections.IStructuralEquatable
    {
        /// <summary>
        /// Stores the four values as given with no checks, so null strings or user info are kept
        /// and later take part in equality and hashing.
        /// </summary>
        public AuthenticationResult(Model.UsersAndInstitutions.UserInfo userInfo , string accessToken , FSUtils.Instant accessTokenExpiration , string accountIdentifier)
        {
            this.User = userInfo;
            this.AccessToken = accessToken;
            this.AccessTokenExpiration = accessTokenExpiration;
            this.AccountIdentifier = accountIdentifier;
        }
        /// <summary>
        /// Compared and hashed through the Instant type's own Equals and GetHashCode overloads.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal FSUtils.Instant AccessTokenExpiration;
        /// <summary>
        /// Compared by F# generic equality in the typed Equals and by the supplied comparer in the
        /// structural one.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Model.UsersAndInstitutions.UserInfo User;
        /// <summary>
        /// Compared with ordinal string.Equals in both Equals overloads, so tokens differing only
        /// in letter case are unequal.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string AccessToken;
        /// <summary>
        /// The last field checked and mixed; it takes part in equality and hashing like the other
        /// three.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string AccountIdentifier;

        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Mixes the four fields in the fixed order User, AccessToken, AccessTokenExpiration,
        /// AccountIdentifier. Each step shifts the running value left 6 and right 2, subtracts the
        /// constant and adds the next field's hash, so swapping the order changes the result. The
        /// first step gives -1640531527 plus the hash of User.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null     ) {
                int hashcode = 0;
                hashcode = (hashcode << 6) + (hashcode >> 2) - 1640531527 + comp.GetHashCode(this.User ) ;
                hashcode = (hashcode << 6) + (hashcode >> 2) - 1640531527 + comp.GetHashCode(this.AccessToken);
                hashcode = (hashcode << 6) + (hashcode >> 2) - 1640531527 + this.AccessTokenExpiration.GetHashCode(comp);
                hashcode = (hashcode << 6) + (hashcode >> 2) - 1640531527 + comp.GetHashCode(this.AccountIdentifier);
                return hashcode;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Hashes with the F# generic equality comparer so the result agrees with Equals on the
        /// same four fields.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Checks the fields in the same order as the hash; User and the expiry use the supplied
        /// comparer, while the strings use ordinal string.Equals.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null     ) {
                var _tobj = obj as AuthenticationResult;
                if ( _tobj != null ) {
                    return new System.Func<bool>(delegate () {
                        // The result flag stops the checks at the first mismatch, so later fields
                        // are not compared once an earlier one differs.
                        var result = true;
                        if (result) {
                            result = comp.Equals(this.User, _tobj.User);
                        }
                        if (result) {
                            result = string.Equals(this.AccessToken, _tobj.AccessToken);
                        }
                        if (result) {
                            result = this.AccessTokenExpiration.Equals(_tobj.AccessTokenExpiration, comp);
                        }
                        if (result) {
                            result = string.Equals(this.AccountIdentifier, _tobj.AccountIdentifier);
                        }
                        return result;
                    }
                    ) ();
                } else {
                    return false;
                }
            } else {
                // The else branch treats a null receiver as equal only to a null argument.
                return obj == null;
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(AuthenticationResult obj)
        {
            if (this != null     ) {
                if (obj != null     ) {
                    return new System.Func<bool>(delegate () {
                        var result = true;
                        if (result) {
                            // F# generic equality on UserInfo uses that type's own structural
                            // equality, not reference identity.
                            result = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Model.UsersAndInstitutions.UserInfo>(this.User, obj.User);
                        }
                        if (result) {
                            result = string.Equals(this.AccessToken, obj.AccessToken);
                        }
                        if (result) {
                            // Uses the Instant type's Equals, with no comparer supplied.
                            result = this.AccessTokenExpiration.Equals(obj.AccessTokenExpiration);
                        }
                        if (result) {
                            result = string.Equals(this.AccountIdentifier, obj.AccountIdentifier);
                        }
                        return result;
                    }
                    ) ();
                } else {
                    return false;
                }
            } else {
                return obj == null;
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public sealed override bool Equals(object obj)
        {
            // Any object that is not an AuthenticationResult, null included, gives false.
            var _tobj = obj as AuthenticationResult;
            if ( _tobj != null ) {
                return this.Equals(_tobj);
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// Record pairing a renewed access token with its expiry; unlike AuthenticationResult it also
    /// defines an ordering, by token and then by expiry.
    /// </summary>
    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class RefreshAccessTokenResult : System.IEquatable<RefreshAccessTokenResult>, System.Collections.IStructuralEquatable, System.IComparable<RefreshAccessTokenResult>, System.IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Stores both values as given; a null token is allowed and hashes as 0 below.
        /// </summary>
        public RefreshAccessTokenResult(string accessToken , FSUtils.Instant accessTokenExpiration)
        {
            this.AccessTokenExpiration = accessTokenExpiration;
            this.AccessToken = accessToken;
        }
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal FSUtils.Instant AccessTokenExpiration;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string AccessToken;

        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Orders first by ordinal comparison of AccessToken and uses the expiry only to break
        /// ties. For example, tokens "a" and "b" give a negative result without looking at the
        /// expiries.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CompareTo(RefreshAccessTokenResult obj)
        {
            if (this != null     ) {
                if (obj != null     ) {
                    return new System.Func<int>(delegate () {
                        // A non-zero ordinal result decides at once; the two branches below return
                        // it unchanged.
                        int c = string.CompareOrdinal(this.AccessToken, obj.AccessToken);
                        if (c < 0) {
                            return c;
                        } else {
                            if (c > 0) {
                                return c;
                            } else {
                                return new System.Func<int>(delegate () {
                                    // When the tokens are equal, the expiry decides through the F#
                                    // generic comparer.
                                    var comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                    return this.AccessTokenExpiration.CompareTo(obj.AccessTokenExpiration, comparer);
                                }
                                ) ();
                            }
                        }
                    }
                    ) ();
                } else {
                    // A non-null instance sorts after null.
                    return 1;
                }
            } else {
                return (obj == null ? 0 : -1);
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CompareTo(object obj)
        {
            // Null passes the cast and gives 1; any object of another type throws
            // InvalidCastException.
            return this.CompareTo((RefreshAccessTokenResult)obj);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CompareTo(object obj , System.Collections.IComparer comp)
        {
            var _tobj = ((RefreshAccessTokenResult)(obj));
            if (this != null     ) {
                if ((RefreshAccessTokenResult)obj != null     ) {
                    return new System.Func<int>(delegate () {
                        int c = string.CompareOrdinal(this.AccessToken, _tobj.AccessToken);
                        if (c < 0) {
                            return c;
                        } else {
                            if (c > 0) {
                                return c;
                            } else {
                                return new System.Func<int>(delegate () {
                                    // The expiry tie-break here uses the caller's comparer instead
                                    // of the F# generic comparer.
                                    return this.AccessTokenExpiration.CompareTo(_tobj.AccessTokenExpiration, comp);
                                }
                                ) ();
                            }
                        }
                    }
                    ) ();
                } else {
                    return 1;
                }
            } else {
                return (_tobj == null ? 0 : -1);
            }
        }

        /// <summary>
        /// Mixes the expiry first and the token second, the reverse of the order Equals checks
        /// them, which does not matter for consistency. With a null token, the second step adds 0:
        /// h1 = -1640531527 + hash(expiry), then h2 = (h1 &lt;&lt; 6) + (h1 &gt;&gt; 2) -
        /// 1640531527.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null     ) {
                int hashcode = 0;
                hashcode = (hashcode << 6) + (hashcode >> 2) - 1640531527 + this.AccessTokenExpiration.GetHashCode(comp);
                hashcode = (hashcode << 6) + (hashcode >> 2) - 1640531527 + ((((object) (this.AccessToken)) != null) ? (comp.GetHashCode(this.AccessToken)) : (0));
                return hashcode;
            } else {
                return 0;
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public sealed override int GetHashCode()
        {
            // Hashes with the F# generic equality comparer so the result agrees with the typed
            // Equals.
            return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Token by ordinal string.Equals first, then the expiry through the supplied comparer; a
        /// mismatched token stops the check.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null     ) {
                var _tobj = obj as RefreshAccessTokenResult;
                if ( _tobj != null ) {
                    return new System.Func<bool>(delegate () {
                        var result = true;
                        if (result) {
                            result = string.Equals(this.AccessToken, _tobj.AccessToken);
                        }
                        if (result) {
                            result = this.AccessTokenExpiration.Equals(_tobj.AccessTokenExpiration, comp);
                        }
                        return result;
                    }
                    ) ();
                } else {
                    return false;
                }
            } else {
                return obj == null;
            }
        }

        /// <summary>
        /// Equal when both tokens match ordinally and both expiries are equal by Instant.Equals; a
        /// null argument is never equal.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(RefreshAccessTokenResult obj)
        {
            if (this != null     ) {
                if (obj != null     ) {
                    return new System.Func<bool>(delegate () {
                        var result = true;
                        if (result) {
                            result = string.Equals(this.AccessToken, obj.AccessToken);
                        }
                        if (result) {
                            result = this.AccessTokenExpiration.Equals(obj.AccessTokenExpiration);
                        }
                        return result;
                    }
                    ) ();
                } else {
                    return false;
                }
            } else {
                return obj == null;
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public sealed override bool Equals(object obj)
        {
            // Non-RefreshAccessTokenResult objects, null included, give false.
            var _tobj = obj as RefreshAccessTokenResult;
            if ( _tobj != null ) {
                return this.Equals(_tobj);
            } else {
                return false;
            }
        }
    }
}
