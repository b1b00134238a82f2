using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Model.UsersAndInstitutions;
using ViewModel.Admin;

namespace GraphRendering
{
    /// <summary>
    /// The admin's invitation steps as function objects: the invite-code and upload view models
    /// delay them, and each runs the matching workflow of its view model.
    /// </summary>
    internal static class InvitationHandlers
    {
        [Serializable]
        internal sealed class CreateInviteCodeSubmit : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public InviteCodesVM vm;
            public FSharpOption<Class> classOpt;
            public FSharpOption<string> domainOpt;
            internal CreateInviteCodeSubmit(InviteCodesVM vm, FSharpOption<Class> classOpt, FSharpOption<string> domainOpt) { this.vm = vm; this.classOpt = classOpt; this.domainOpt = domainOpt; }
            public override FSharpAsync<Unit> Invoke(Unit _) => InviteCodesVM.addInviteCode(vm, classOpt, domainOpt);
        }

        [Serializable]
        internal sealed class RemoveInviteCodeSubmit : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public InviteCodesVM vm;
            public string code;
            internal RemoveInviteCodeSubmit(InviteCodesVM vm, string code) { this.vm = vm; this.code = code; }
            public override FSharpAsync<Unit> Invoke(Unit _) => InviteCodesVM.removeCode(vm, code);
        }

        [Serializable]
        internal sealed class UploadUsersSubmit : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public UploadUsersVM vm;
            public FSharpOption<int> classIdOpt;
            internal UploadUsersSubmit(UploadUsersVM vm, FSharpOption<int> classIdOpt) { this.vm = vm; this.classIdOpt = classIdOpt; }
            public override FSharpAsync<Unit> Invoke(Unit _) => UploadUsersVM.addInvitedUsers(vm, classIdOpt);
        }

        /// <summary>
        /// Reads the loaded files as lines "first name,last name,e-mail" (blank lines skipped) and
        /// makes one student invitation of the given kind per line into vm's institution. The first
        /// line that does not read gives an error naming it; no lines at all is an error too.
        /// </summary>
        internal static FSharpResult<ImmutableArray<Invitation>, string> TryCombineFileText(UploadUsersVM vm, InvitationType invType, string[] fileText)
        {
            var lines = fileText
                .SelectMany(text => (text ?? "").Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
                .Select(l => l.Trim())
                .Where(l => l.Length > 0)
                .ToArray();
            if (lines.Length == 0)
                return FSharpResult<ImmutableArray<Invitation>, string>.NewError("The file holds no members.");
            var invitations = ImmutableArray.CreateBuilder<Invitation>(lines.Length);
            foreach (var line in lines)
            {
                var cells = line.Split(',').Select(c => c.Trim().Trim('"').Trim()).ToArray();
                if (cells.Length != 3)
                    return FSharpResult<ImmutableArray<Invitation>, string>.NewError($"Expected first name, last name and e-mail in: {line}");
                var valid = InviteUserVM.Validate(cells[0], cells[1], cells[2]);
                if (valid.IsError)
                    return FSharpResult<ImmutableArray<Invitation>, string>.NewError($"{valid.ErrorValue} ({line})");
                invitations.Add(new Invitation(cells[0], cells[1], cells[2].ToLower(), new InstitutionalStatus(vm.institution, Role.Student), FSUtils.Instant.Now, invType));
            }
            return FSharpResult<ImmutableArray<Invitation>, string>.NewOk(invitations.MoveToImmutable());
        }
    }
}
