/*
 * Converts user, class, institution, institutional-status and B2C login records to fixed-position
 * CBOR arrays (the σ methods), and reads institutions and emails back (the δ methods). Optional
 * fields go through Core.σOpt and Core.δOpt. Each of those calls takes one of the small FSharpFunc
 * singletons at the bottom, which converts a single wrapped value. Readers index these arrays by
 * position, so element order in each σ method is part of the stored format.
 */
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using PeterO.Cbor;
using System;
namespace Serialization
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class UsersAndInstitutions
  {
    /// <summary>
    /// Reads an email stored as a plain CBOR string first. If AsString throws, it retries the value
    /// as an option through Core.δOpt. An F# None is null, so the type pattern fails on it; that
    /// case logs an error and returns "@" rather than null.
    /// </summary>
    public static string δEmailBackwardsCompat(CBORObject a)
    {
      string email;
      try
      {
        email = a.AsString();
      }
      catch (Exception)
      {
        string value;
        if (Core.δOpt(BackCompatEmailReader.Instance, a) is FSharpOption<string> v)
        {
          value = v.Value;
        }
        else
        {
          Log.Error("null email detected");
          value = "@";
        }

        email = value;
      }

      return email;
    }

    /// <summary>
    /// Layout: access token, expiration as DateTime.ToBinary() long, user name, email, account
    /// identifier, provider as int. The email is always wrapped as Some, so it is written through
    /// the option encoding even though it is not optional here.
    /// </summary>
    public static CBORObject σB2CData(B2CData b2cd) => CBORObject.FromObject(new CBORObject[]
    {
      CBORObject.FromObject(b2cd.accessToken),
      CBORObject.FromObject(b2cd.accessTokenExpiration.DT.ToBinary()),
      CBORObject.FromObject(b2cd.userName),
      Core.σOpt(B2CEmailEncoder.Instance, FSharpOption<string>.Some(b2cd.email)),
      CBORObject.FromObject(b2cd.accountIdentifier),
      CBORObject.FromObject((int)b2cd.authProvider)
    });

    /// <summary>
    /// Four elements: id, name, then the optional auto-add domain and SSO provider. δInstitution
    /// reads them back from positions 0 to 3.
    /// </summary>
    internal static CBORObject σInstitution(Institution i) => CBORObject.FromObject(new CBORObject[]
    {
      CBORObject.FromObject(i.institutionId),
      CBORObject.FromObject(i.institutionName),
      Core.σOpt(InstitutionNameEncoder.Instance, i.autoAddDomain),
      Core.σOpt(AuthenticationProviderEncoder.Instance, i.ssoProviderOpt)
    });

    internal static Institution δInstitution(CBORObject a)
    {
      // Positions 2 and 3 are looked up with TryItem so that shorter arrays still decode.
      var cbor = Core.TryItem(a, 2);
      var cbor2 = Core.TryItem(a, 3);
      Institution result;
      // Both optional fields are decoded only when both lookups return non-null. If either is
      // null, the fallthrough below sets both to null.
      if (cbor != null)
      {
        var f = cbor;
        if (cbor2 != null)
        {
          var f2 = cbor2;
          var a2 = f.Value;
          var a3 = f2.Value;
          var a4 = a[0];
          // ToInt16Checked throws for an id outside the short range instead of wrapping it.
          result = new Institution(a4.AsNumber().ToInt16Checked(), a[1].AsString(), Core.δOpt(InstitutionNameDecoder.Instance, a2), Core.δOpt(AuthenticationProviderDecoder.Instance, a3));
          return result;
        }
      }

      var a5 = a[0];
      result = new Institution(a5.AsNumber().ToInt16Checked(), a[1].AsString(), null, null);
      return result;
    }

    /// <summary>
    /// The institution is nested as its own array, and the role is written as its int value.
    /// </summary>
    public static CBORObject σInstitutionalStatus(InstitutionalStatus @is) => CBORObject.FromObject(new CBORObject[]
    {
      σInstitution(@is.institutionValue),
      CBORObject.FromObject((int)@is.roleValue)
    });

    public static CBORObject σClass(Class c) => CBORObject.FromObject(new CBORObject[]
    {
      CBORObject.FromObject(c.id),
      CBORObject.FromObject(c.institutionId),
      CBORObject.FromObject(c.name),
      CBORObject.FromObject(c.adHoc)
    });

    /// <summary>
    /// Slots 1 and 2 are constants, not taken from u: an all-zero Guid and the integer 2. The email
    /// is always wrapped as Some.
    /// </summary>
    public static CBORObject σUser(User u) => CBORObject.FromObject(new CBORObject[]
    {
      CBORObject.FromObject(u.id),
      CBORObject.FromObject(new Guid()),
      CBORObject.FromObject(2),
      CBORObject.FromObject(u.firstName),
      CBORObject.FromObject(u.lastName),
      Core.σOpt(UserEmailEncoder.Instance, FSharpOption<string>.Some(u.email))
    });

    /// <summary>
    /// Unwraps the inner value for δEmailBackwardsCompat's option path. Instance is the shared
    /// object passed to Core.δOpt.
    /// </summary>
    [Serializable]
    internal sealed class BackCompatEmailReader : FSharpFunc<CBORObject, string>
    {
      internal BackCompatEmailReader()
      {
      }

      public override string Invoke(CBORObject cb) => cb.AsString();

      internal static readonly BackCompatEmailReader Instance = new BackCompatEmailReader();
    }

    [Serializable]
    internal sealed class B2CEmailEncoder : FSharpFunc<string, CBORObject>
    {
      internal B2CEmailEncoder()
      {
      }

      public override CBORObject Invoke(string s) => CBORObject.FromObject(s);

      internal static readonly B2CEmailEncoder Instance = new B2CEmailEncoder();
    }

    [Serializable]
    internal sealed class InstitutionNameEncoder : FSharpFunc<string, CBORObject>
    {
      internal InstitutionNameEncoder()
      {
      }

      public override CBORObject Invoke(string s) => CBORObject.FromObject(s);

      internal static readonly InstitutionNameEncoder Instance = new InstitutionNameEncoder();
    }

    [Serializable]
    internal sealed class AuthenticationProviderEncoder : FSharpFunc<AuthenticationProvider, CBORObject>
    {
      internal AuthenticationProviderEncoder()
      {
      }

      /// <summary>
      /// Writes the enum's underlying int, matching how σB2CData stores authProvider.
      /// </summary>
      public override CBORObject Invoke(AuthenticationProvider o) => CBORObject.FromObject((int)o);

      internal static readonly AuthenticationProviderEncoder Instance = new AuthenticationProviderEncoder();
    }

    [Serializable]
    internal sealed class InstitutionNameDecoder : FSharpFunc<CBORObject, string>
    {
      internal InstitutionNameDecoder()
      {
      }

      public override string Invoke(CBORObject cb) => cb.AsString();

      internal static readonly InstitutionNameDecoder Instance = new InstitutionNameDecoder();
    }

    [Serializable]
    internal sealed class AuthenticationProviderDecoder : FSharpFunc<CBORObject, AuthenticationProvider>
    {
      internal AuthenticationProviderDecoder()
      {
      }

      /// <summary>
      /// Casting an int to the enum does not check that the value is a defined member, so unknown
      /// numbers pass through unchanged.
      /// </summary>
      public override AuthenticationProvider Invoke(CBORObject v) => (AuthenticationProvider)v.AsInt32();

      internal static readonly AuthenticationProviderDecoder Instance = new AuthenticationProviderDecoder();
    }

    [Serializable]
    internal sealed class UserEmailEncoder : FSharpFunc<string, CBORObject>
    {
      internal UserEmailEncoder()
      {
      }

      public override CBORObject Invoke(string s) => CBORObject.FromObject(s);

      internal static readonly UserEmailEncoder Instance = new UserEmailEncoder();
    }
  }
}
