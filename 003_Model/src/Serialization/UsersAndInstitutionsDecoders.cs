using System;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using PeterO.Cbor;

namespace Serialization
{
  /// <summary>
  /// The readers that match the writers of UsersAndInstitutions, and the codecs of the user and
  /// invitation records that travel in messages.
  /// </summary>
  public static partial class UsersAndInstitutions
  {
    private static readonly FSharpFunc<string, CBORObject> σStr = FSharpFunc<string, CBORObject>.FromConverter(s => CBORObject.FromObject(s));
    private static readonly FSharpFunc<CBORObject, string> δStr = FSharpFunc<CBORObject, string>.FromConverter(cb => cb.AsString());

    /// <summary>Reads [token, expiry, user name, e-mail option, account id, provider], as σB2CData writes.</summary>
    public static B2CData δB2CData(CBORObject a) =>
      new B2CData(a[0].AsString(), Core.δInstant(a[1]), a[2].AsString(), δEmailBackwardsCompat(a[3]), a[4].AsString(), (AuthenticationProvider)a[5].AsInt32());

    public static InstitutionalStatus δInstitutionalStatus(CBORObject a) =>
      new InstitutionalStatus(δInstitution(a[0]), (Role)a[1].AsInt32());

    /// <summary>Reads [id, institution id, name, ad hoc], as σClass writes.</summary>
    public static Class δClass(CBORObject a) =>
      new Class(a[0].AsInt32(), a[1].AsNumber().ToInt16Checked(), a[2].AsString(), a[3].AsBoolean());

    /// <summary>Reads [id, (unused Guid), (format 2), first name, last name, e-mail], as σUser writes.</summary>
    public static User δUser(CBORObject a) =>
      new User(a[4].AsString(), a[0].AsInt32(), a[3].AsString(), δEmailBackwardsCompat(a[5]));

    public static CBORObject σUserInfo(UserInfo u) => CBORObject.FromObject(new CBORObject[]
    {
      CBORObject.FromObject(u.firstName),
      CBORObject.FromObject(u.lastName),
      CBORObject.FromObject(u.email),
      CBORObject.FromObject(u.aDUserId),
      CBORObject.FromObject((int)u.authProvider)
    });

    public static UserInfo δUserInfo(CBORObject a) =>
      new UserInfo(a[0].AsString(), a[1].AsString(), a[2].AsString(), a[3].ToObject<Guid>(), (AuthenticationProvider)a[4].AsInt32());

    public static CBORObject σInvitation(Invitation i) => CBORObject.FromObject(new CBORObject[]
    {
      CBORObject.FromObject(i.firstName),
      CBORObject.FromObject(i.lastName),
      CBORObject.FromObject(i.email),
      σInstitutionalStatus(i.instStatus),
      Core.σInstant(i.invitationDate),
      CBORObject.FromObject((int)i.invitationType)
    });

    public static Invitation δInvitation(CBORObject a) =>
      new Invitation(a[0].AsString(), a[1].AsString(), a[2].AsString(), δInstitutionalStatus(a[3]), Core.δInstant(a[4]), (InvitationType)a[5].AsInt32());

    public static CBORObject σInviteCodeDisplayData(InviteCodeDisplayData d) => CBORObject.FromObject(new CBORObject[]
    {
      CBORObject.FromObject(d.code),
      Core.σOpt(σStr, d.className),
      Core.σOpt(σStr, d.domain)
    });

    public static InviteCodeDisplayData δInviteCodeDisplayData(CBORObject a) =>
      new InviteCodeDisplayData(a[0].AsString(), Core.δOpt(δStr, a[1]), Core.δOpt(δStr, a[2]));

    /// <summary>A user with a role is the pair [user, role].</summary>
    public static CBORObject σUserAndRole(Tuple<User, Role> ur) =>
      CBORObject.FromObject(new CBORObject[] { σUser(ur.Item1), CBORObject.FromObject((int)ur.Item2) });

    public static Tuple<User, Role> δUserAndRole(CBORObject a) => new Tuple<User, Role>(δUser(a[0]), (Role)a[1].AsInt32());
  }
}
