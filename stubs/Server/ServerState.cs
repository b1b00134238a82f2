// The replacement backend: its state (users, institutions, roles, classes, invitations, join codes) and the answer to each message.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using FSUtils;
using Model.UsersAndInstitutions;
using static Model.ApiMessage;

namespace ReplacementBackend
{
    /// <summary>
    /// Everything the backend knows, in memory. Every batch is answered under one lock, message by
    /// message in order; a message that is refused gets Error(reason) and the others still run.
    /// </summary>
    public sealed partial class ServerState
    {
        sealed class UserRecord
        {
            public int Id;
            public string AccountId;
            public string FirstName = "", LastName = "", Email = "";
            public User ToUser() => new User(LastName, Id, FirstName, Email);
        }

        sealed class ClassRecord
        {
            public int Id;
            public short InstitutionId;
            public string Name;
            public bool AdHoc;
            public readonly HashSet<int> Members = new HashSet<int>();
            public Class ToClass() => new Class(Id, InstitutionId, Name, AdHoc);
        }

        sealed class InvitationRecord
        {
            public Invitation Invitation;
            public FSharpOption<int> ClassId;
        }

        sealed class JoinCode
        {
            public string Code;
            public short InstitutionId;
            public FSharpOption<int> ClassId;
            public FSharpOption<string> Domain;
        }

        /// <summary>A request the caller may not make, or that names what does not exist.</summary>
        sealed class Refusal : Exception
        {
            public Refusal(string message) : base(message) { }
        }

        readonly object gate = new object();
        readonly Dictionary<int, UserRecord> users = new Dictionary<int, UserRecord>();
        readonly Dictionary<string, int> accounts = new Dictionary<string, int>();
        readonly Dictionary<short, Institution> institutions = new Dictionary<short, Institution>();
        readonly Dictionary<(short, int), Role> roles = new Dictionary<(short, int), Role>();
        readonly Dictionary<int, ClassRecord> classes = new Dictionary<int, ClassRecord>();
        readonly Dictionary<(short, string), InvitationRecord> invitations = new Dictionary<(short, string), InvitationRecord>();
        readonly Dictionary<string, JoinCode> joinCodes = new Dictionary<string, JoinCode>();
        int nextUserId = 1, nextClassId = 1;
        short nextInstitutionId = 1;

        // ------------------------------------------------------------ set-up by whoever runs the backend

        /// <summary>Adds an institution; users whose e-mail is in autoAddDomain join it as students when they register.</summary>
        public Institution AddInstitution(string name, string autoAddDomain = null)
        {
            lock (gate)
            {
                var inst = new Institution(nextInstitutionId++, name, autoAddDomain == null ? null : FSharpOption<string>.Some(autoAddDomain), null);
                institutions[inst.Id] = inst;
                return inst;
            }
        }

        /// <summary>
        /// Gives the person with this e-mail the role at the institution. A person not yet known is
        /// added, and their account is joined to the record when they first sign in.
        /// </summary>
        public User AddMember(short institutionId, string email, Role role, string firstName = "", string lastName = "")
        {
            lock (gate)
            {
                if (!institutions.ContainsKey(institutionId)) throw new ArgumentException("No institution " + institutionId);
                var u = UserByEmail(email) ?? NewUser(null, firstName, lastName, email);
                roles[(institutionId, u.Id)] = role;
                return u.ToUser();
            }
        }

        // ------------------------------------------------------------ answering

        /// <summary>
        /// Answers the batch of the signed-in account; an account not met before is registered
        /// from what its token says (e-mail and name).
        /// </summary>
        public FSharpList<Response> AnswerBatch(string accountId, string email, string firstName, string lastName, FSharpList<Message> messages)
        {
            lock (gate)
            {
                var answers = new List<Response>();
                foreach (var m in messages)
                {
                    Response r;
                    try
                    {
                        if (!accounts.ContainsKey(accountId) && !(m is Message.CreateOrUpdateUser))
                            CreateOrUpdateUser(accountId, firstName, lastName, email);
                        r = Answer(accountId, m);
                    }
                    catch (Refusal e) { r = Response.NewError(e.Message); }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("Message " + m + " failed: " + e);
                        r = Response.NewError(e.Message);
                    }
                    answers.Add(r);
                }
                return ListModule.OfSeq(answers);
            }
        }

        Response Answer(string accountId, Message m)
        {
            if (m is Message.CreateOrUpdateUser cu) return CreateOrUpdateUser(accountId, cu._user.FirstName, cu._user.LastName, cu._user.Email);
            var me = users[accounts[accountId]];
            switch (m.Tag)
            {
                case Message.Tags.GetUserData:
                case Message.Tags.RefreshUserData:
                    return Response.NewUserData(me.ToUser());
                case Message.Tags.GetMyInstitutions:
                    return MyInstitutions(me);
                case Message.Tags.GetMyClasses:
                    return ClassesResponse(classes.Values.Where(c => c.Members.Contains(me.Id)));
                case Message.Tags.GetTestsICreated:
                    return TestsICreated(me);
                case Message.Tags.GetTestAssignmentsAssignedByMe:
                    return AssignmentsResponse(assignments.Values.Where(a => a.AssignedBy == me.Id));
                case Message.Tags.DeleteUserQuestionAttempts:
                    attempts.RemoveAll(a => a.UserId == me.Id);
                    return Response.Ok;
                case Message.Tags.GetOwnedAccess:
                    return Response.NewOwnedAccesses(OwnedBy(me.Id).ToArray());
                case Message.Tags.GetPurchasableSubscriptions:
                    return Response.NewPurchasableSubscriptions(purchasable.ToArray());
            }
            switch (m)
            {
                case Message.CreateClass x: return CreateClass(me, x._className, x._institutionId);
                case Message.GetInstitutionUsers x: return InstitutionUsers(me, x._institutionId);
                case Message.GetInstitutionInvitations x: return InstitutionInvitations(me, x._institutionId);
                case Message.GetInstitutionClasses x:
                    RequireStaff(me, x._institutionId);
                    return ClassesResponse(classes.Values.Where(c => c.InstitutionId == x._institutionId));
                case Message.GetClassUsers x: return ClassUsers(me, x._classId);
                case Message.AddUserToClassByUserId x: return AddUserToClass(me, x._userId, x._classId);
                case Message.RemoveUserFromClassByUserId x: return RemoveUserFromClass(me, x._userId, x._classId);
                case Message.InviteUserToInstitution x: return Invite(me, x.item, null);
                case Message.InviteMultipleUsers x: return InviteMany(me, x._invs, x._classIdOpt);
                case Message.CancelInvitation x: return CancelInvitation(me, x._email, x._institutionId);
                case Message.AcceptInvitationToInstitution x: return AcceptInvitation(me, x._institutionId);
                case Message.RemoveClass x: return RemoveClass(me, x._classId, x._institutionId);
                case Message.RenameClass x: return RenameClass(me, x._classId, x._institutionId, x._name);
                case Message.RemoveUserFromInstitution x: return RemoveUserFromInstitution(me, x._userId, x._institutionId);
                case Message.UpdateUserRole x: return UpdateUserRole(me, x._userId, x._role, x._institutionId);
                case Message.CreateCodeToAddToInstitution x: return CreateJoinCode(me, x._institutionId, x._classId, x._emailDomain);
                case Message.UseCodeToJoinInstitution x: return UseJoinCode(me, x._code);
                case Message.GetCodesForJoiningInstitution x: return JoinCodes(me, x._institutionId);
                case Message.RemoveInviteCode x: return RemoveJoinCode(me, x._code, x._institutionId);
                default: return AnswerWork(me, m);
            }
        }

        // ------------------------------------------------------------ users

        UserRecord NewUser(string accountId, string first, string last, string email)
        {
            var u = new UserRecord { Id = nextUserId++, AccountId = accountId, FirstName = first ?? "", LastName = last ?? "", Email = email ?? "" };
            users[u.Id] = u;
            if (accountId != null) accounts[accountId] = u.Id;
            return u;
        }

        UserRecord UserByEmail(string email) =>
            users.Values.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The signed-in account gets its user record, or its record is brought up to date. A record
        /// made beforehand for the same e-mail (a member added before signing in) becomes the account's.
        /// </summary>
        Response CreateOrUpdateUser(string accountId, string firstName, string lastName, string email)
        {
            var other = UserByEmail(email);
            if (accounts.TryGetValue(accountId, out var id))
            {
                if (other != null && other.Id != id) throw new Refusal("Another account already uses this e-mail address.");
                var u = users[id];
                u.FirstName = firstName ?? ""; u.LastName = lastName ?? ""; u.Email = email ?? "";
                return Response.Ok;
            }
            if (other != null && other.AccountId == null)
            {
                other.AccountId = accountId;
                accounts[accountId] = other.Id;
                other.FirstName = firstName ?? ""; other.LastName = lastName ?? "";
                return Response.Ok;
            }
            if (other != null)
                throw new Refusal("Another account already uses this e-mail address.");
            var created = NewUser(accountId, firstName, lastName, email);
            foreach (var inst in institutions.Values)
                if (inst.autoAddDomain != null && string.Equals(EmailDomain(created.Email), inst.autoAddDomain.Value, StringComparison.OrdinalIgnoreCase))
                    roles[(inst.Id, created.Id)] = Role.Student;
            return Response.Ok;
        }

        static string EmailDomain(string email)
        {
            int at = email == null ? -1 : email.LastIndexOf('@');
            return at < 0 ? "" : email.Substring(at + 1);
        }

        UserRecord UserById(int id) =>
            users.TryGetValue(id, out var u) ? u : throw new Refusal("No user " + id);

        // ------------------------------------------------------------ institutions and roles

        Role? RoleAt(short inst, int userId) => roles.TryGetValue((inst, userId), out var r) ? r : (Role?)null;

        Institution InstitutionById(short inst) =>
            institutions.TryGetValue(inst, out var i) ? i : throw new Refusal("No institution " + inst);

        void RequireMember(UserRecord me, short inst)
        {
            InstitutionById(inst);
            if (RoleAt(inst, me.Id) == null) throw new Refusal("You are not a member of this institution.");
        }

        void RequireStaff(UserRecord me, short inst)
        {
            RequireMember(me, inst);
            if (!RoleModule.isStaff(RoleAt(inst, me.Id).Value)) throw new Refusal("Only teachers and admins may do this.");
        }

        void RequireAdmin(UserRecord me, short inst)
        {
            RequireMember(me, inst);
            if (!RoleModule.isAdmin(RoleAt(inst, me.Id).Value)) throw new Refusal("Only admins may do this.");
        }

        /// <summary>Staff may look at the work of a user who is a member where they teach; anyone at their own.</summary>
        void RequireMayView(UserRecord me, int userId)
        {
            if (me.Id == userId) return;
            UserById(userId);
            bool teaches = roles.Keys.Any(k => k.Item2 == userId && RoleAt(k.Item1, me.Id) is Role r && RoleModule.isStaff(r));
            if (!teaches) throw new Refusal("You may not view this user's work.");
        }

        Response MyInstitutions(UserRecord me)
        {
            var mine = roles.Where(kv => kv.Key.Item2 == me.Id).OrderBy(kv => kv.Key.Item1)
                .Select(kv => new InstitutionalStatus(institutions[kv.Key.Item1], kv.Value));
            var invited = invitations.Values.Where(i => string.Equals(i.Invitation.Email, me.Email, StringComparison.OrdinalIgnoreCase))
                .OrderBy(i => i.Invitation.InstitutionalStatus.Institution.Id)
                .Select(i => i.Invitation.InstitutionalStatus);
            return Response.NewInstitutions(ListModule.OfSeq(mine), ListModule.OfSeq(invited));
        }

        Response InstitutionUsers(UserRecord me, short inst)
        {
            RequireStaff(me, inst);
            var members = roles.Where(kv => kv.Key.Item1 == inst).Select(kv => Tuple.Create(users[kv.Key.Item2].ToUser(), kv.Value))
                .OrderBy(t => t.Item1.LastName).ThenBy(t => t.Item1.FirstName).ThenBy(t => t.Item1.Id);
            return Response.NewInstitutionUsers(ListModule.OfSeq(members));
        }

        Response RemoveUserFromInstitution(UserRecord me, int userId, short inst)
        {
            RequireAdmin(me, inst);
            if (!roles.Remove((inst, userId))) throw new Refusal("This user is not a member of the institution.");
            foreach (var c in classes.Values.Where(c => c.InstitutionId == inst)) c.Members.Remove(userId);
            return Response.Ok;
        }

        Response UpdateUserRole(UserRecord me, int userId, Role role, short inst)
        {
            RequireAdmin(me, inst);
            if (RoleAt(inst, userId) == null) throw new Refusal("This user is not a member of the institution.");
            roles[(inst, userId)] = role;
            return Response.Ok;
        }

        // ------------------------------------------------------------ invitations

        static string Key(string email) => (email ?? "").Trim().ToLowerInvariant();

        /// <summary>Records an invitation (replacing an earlier one to the same person); a member is only put in the class.</summary>
        Response Invite(UserRecord me, Invitation inv, FSharpOption<int> classId)
        {
            short inst = inv.InstitutionalStatus.Institution.Id;
            RequireAdmin(me, inst);
            if (string.IsNullOrWhiteSpace(inv.Email)) throw new Refusal("An invitation needs an e-mail address.");
            if (classId != null && ClassAt(classId.Value, inst) == null) throw new Refusal("No such class at this institution.");
            var existing = UserByEmail(inv.Email);
            if (existing != null && RoleAt(inst, existing.Id) != null)
            {
                if (classId == null) throw new Refusal(inv.Email + " is already a member.");
                classes[classId.Value].Members.Add(existing.Id);
                return Response.Ok;
            }
            var status = new InstitutionalStatus(institutions[inst], inv.InstitutionalStatus.Role);
            invitations[(inst, Key(inv.Email))] = new InvitationRecord
            {
                Invitation = new Invitation(inv.FirstName, inv.LastName, inv.Email.Trim(), status, inv.InvitationDate, inv.InvitationType),
                ClassId = classId,
            };
            return Response.Ok;
        }

        Response InviteMany(UserRecord me, ImmutableArray<Invitation> invs, FSharpOption<int> classId)
        {
            foreach (var inv in invs) RequireAdmin(me, inv.InstitutionalStatus.Institution.Id);
            foreach (var inv in invs)
            {
                try { Invite(me, inv, classId); }
                catch (Refusal) when (classId == null && UserByEmail(inv.Email) is UserRecord u && RoleAt(inv.InstitutionalStatus.Institution.Id, u.Id) != null)
                {
                    // Members already there are left as they are.
                }
            }
            return Response.Ok;
        }

        Response InstitutionInvitations(UserRecord me, short inst)
        {
            RequireStaff(me, inst);
            var list = invitations.Where(kv => kv.Key.Item1 == inst).Select(kv => kv.Value.Invitation).OrderBy(i => i.InvitationDate.DT);
            return Response.NewInvitations(ListModule.OfSeq(list));
        }

        Response CancelInvitation(UserRecord me, string email, short inst)
        {
            RequireAdmin(me, inst);
            if (!invitations.Remove((inst, Key(email)))) throw new Refusal("There is no invitation for " + email + ".");
            return Response.Ok;
        }

        Response AcceptInvitation(UserRecord me, short inst)
        {
            if (!invitations.TryGetValue((inst, Key(me.Email)), out var inv)) throw new Refusal("You have no invitation to this institution.");
            invitations.Remove((inst, Key(me.Email)));
            roles[(inst, me.Id)] = inv.Invitation.InstitutionalStatus.Role;
            if (inv.ClassId != null && classes.TryGetValue(inv.ClassId.Value, out var c)) c.Members.Add(me.Id);
            return Response.Ok;
        }

        // ------------------------------------------------------------ classes

        ClassRecord ClassAt(int classId, short inst) =>
            classes.TryGetValue(classId, out var c) && c.InstitutionId == inst ? c : null;

        ClassRecord ClassById(int classId) =>
            classes.TryGetValue(classId, out var c) ? c : throw new Refusal("No class " + classId);

        static Response ClassesResponse(IEnumerable<ClassRecord> cs) =>
            Response.NewClasses(ListModule.OfSeq(cs.OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase).ThenBy(c => c.Id).Select(c => c.ToClass())));

        /// <summary>The new class has its maker as its first member.</summary>
        Response CreateClass(UserRecord me, string name, short inst)
        {
            RequireStaff(me, inst);
            if (string.IsNullOrWhiteSpace(name)) throw new Refusal("A class needs a name.");
            var c = new ClassRecord { Id = nextClassId++, InstitutionId = inst, Name = name.Trim() };
            c.Members.Add(me.Id);
            classes[c.Id] = c;
            return Response.Ok;
        }

        Response RemoveClass(UserRecord me, int classId, short inst)
        {
            RequireStaff(me, inst);
            if (ClassAt(classId, inst) == null) throw new Refusal("No such class at this institution.");
            classes.Remove(classId);
            foreach (var a in assignments.Values.Where(a => a.ClassId == classId).ToList()) assignments.Remove(a.Id);
            foreach (var i in invitations.Values.Where(i => i.ClassId != null && i.ClassId.Value == classId)) i.ClassId = null;
            foreach (var k in joinCodes.Values.Where(k => k.ClassId != null && k.ClassId.Value == classId).ToList()) joinCodes.Remove(k.Code);
            return Response.Ok;
        }

        Response RenameClass(UserRecord me, int classId, short inst, string name)
        {
            RequireStaff(me, inst);
            var c = ClassAt(classId, inst) ?? throw new Refusal("No such class at this institution.");
            if (string.IsNullOrWhiteSpace(name)) throw new Refusal("A class needs a name.");
            c.Name = name.Trim();
            return Response.Ok;
        }

        Response ClassUsers(UserRecord me, int classId)
        {
            var c = ClassById(classId);
            if (!c.Members.Contains(me.Id)) RequireStaff(me, c.InstitutionId);
            var list = c.Members.Select(id => Tuple.Create(users[id].ToUser(), RoleAt(c.InstitutionId, id) ?? Role.Student))
                .OrderBy(t => t.Item1.LastName).ThenBy(t => t.Item1.FirstName).ThenBy(t => t.Item1.Id);
            return Response.NewClassUsers(list.ToArray());
        }

        Response AddUserToClass(UserRecord me, int userId, int classId)
        {
            var c = ClassById(classId);
            RequireStaff(me, c.InstitutionId);
            if (RoleAt(c.InstitutionId, userId) == null) throw new Refusal("Only members of the institution can join its classes.");
            c.Members.Add(userId);
            return Response.Ok;
        }

        Response RemoveUserFromClass(UserRecord me, int userId, int classId)
        {
            var c = ClassById(classId);
            RequireStaff(me, c.InstitutionId);
            if (!c.Members.Remove(userId)) throw new Refusal("This user is not in the class.");
            return Response.Ok;
        }

        // ------------------------------------------------------------ codes for joining an institution

        /// <summary>
        /// A new code of the access-code form: ten of its characters, drawn at random, that is
        /// neither a join code nor an access code yet.
        /// </summary>
        string NewCode()
        {
            var chars = global::AccessCode.AccessCode.valid;
            while (true)
            {
                var code = new string(Enumerable.Range(0, 10).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]).ToArray());
                if (!joinCodes.ContainsKey(code) && !accessCodes.ContainsKey(code)) return code;
            }
        }

        static string Normalise(string code) => (code ?? "").Replace("-", "").Replace(" ", "").ToUpperInvariant();

        Response CreateJoinCode(UserRecord me, short inst, FSharpOption<int> classId, FSharpOption<string> domain)
        {
            RequireAdmin(me, inst);
            if (classId != null && ClassAt(classId.Value, inst) == null) throw new Refusal("No such class at this institution.");
            var d = domain == null || string.IsNullOrWhiteSpace(domain.Value) ? null : FSharpOption<string>.Some(domain.Value.Trim().TrimStart('@'));
            var code = NewCode();
            joinCodes[code] = new JoinCode { Code = code, InstitutionId = inst, ClassId = classId, Domain = d };
            return Response.NewCodeString(code);
        }

        /// <summary>Joins as a student (a member keeps their role), and the code's class too.</summary>
        Response UseJoinCode(UserRecord me, string code)
        {
            if (!joinCodes.TryGetValue(Normalise(code), out var jc)) throw new Refusal("Unknown code.");
            if (jc.Domain != null && !string.Equals(EmailDomain(me.Email), jc.Domain.Value, StringComparison.OrdinalIgnoreCase))
                throw new Refusal("This code is only for e-mail addresses at " + jc.Domain.Value + ".");
            if (RoleAt(jc.InstitutionId, me.Id) == null) roles[(jc.InstitutionId, me.Id)] = Role.Student;
            if (jc.ClassId != null && classes.TryGetValue(jc.ClassId.Value, out var c)) c.Members.Add(me.Id);
            return Response.Ok;
        }

        Response JoinCodes(UserRecord me, short inst)
        {
            RequireStaff(me, inst);
            var list = joinCodes.Values.Where(k => k.InstitutionId == inst).OrderBy(k => k.Code, StringComparer.Ordinal)
                .Select(k => new InviteCodeDisplayData(k.Code,
                    k.ClassId != null && classes.TryGetValue(k.ClassId.Value, out var c) ? FSharpOption<string>.Some(c.Name) : null,
                    k.Domain));
            return Response.NewCodesForJoiningInstitution(list.ToArray());
        }

        Response RemoveJoinCode(UserRecord me, string code, short inst)
        {
            RequireAdmin(me, inst);
            if (!joinCodes.TryGetValue(Normalise(code), out var jc) || jc.InstitutionId != inst) throw new Refusal("Unknown code.");
            joinCodes.Remove(jc.Code);
            return Response.Ok;
        }
    }
}
