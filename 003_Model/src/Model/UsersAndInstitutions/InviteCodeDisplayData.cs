/*
 * Carries an invite code for display, with an optional domain and class name that may be absent.
 */
using System;
using Microsoft.FSharp.Core;

namespace Model.UsersAndInstitutions
{
    [Serializable]
    public partial class InviteCodeDisplayData
    {

        internal Microsoft.FSharp.Core.FSharpOption<string> domain;

        internal string code;

        internal Microsoft.FSharp.Core.FSharpOption<string> className;
    }

}
