using Gjallarhorn;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model;
using Model.UsersAndInstitutions;
using ServerComm;
using System;
using ViewModel.Members;

namespace ViewModel.Classes
{
    /// <summary>
    /// View Model representing all classes - users can select a class
    /// </summary>
    [Serializable]
    public partial class ClassesVM
    {
        internal ServerComm.ServerComm serverComm;
        internal Institution inst;
        internal ViewModel.Members.MembersVM membersVM;
        /// <summary>
        /// This is exposed as a mutable through SelectedClass, so the view sets the selected class
        /// directly rather than through a method.
        /// </summary>
        internal IMutatable<FSharpOption<Model.UsersAndInstitutions.Class>> selectedClass;
        internal IMutatable<FSharpOption<FSharpResult<string, string>>> classesMsgResult;
        
        /// <summary>
        /// Creates a class
        /// </summary>
        /// <param name="className">The name of the class to add</param>
        /// <returns>Query result</returns>
        public FSharpAsync<FSharpResult<string,string>> CreateClass(string className) {
            // Names failing isValidWordString never reach the server. An already-finished async
            // holding an Error is returned instead, so callers handle both paths the same way.
            // A class made is one of the user's own, so those are fetched again after it.
            if(Validation.isValidWordString(className))
                return ServerComm.ServerComm.Deferred(async () => {
                    FSharpResult<string, string> created = await ServerComm.ServerComm.AsTask(serverComm.CreateClass(className, inst.Id));
                    if (created.IsOk) await ServerComm.ServerComm.AsTask(serverComm.UpdateMyClasses.Invoke(null));
                    return created; });
            FSharpResult<string, string> res = FSharpResult<string, string>.NewError("Invalid class name");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(res);
        }

        /// <summary>
        /// The currently selected class
        /// </summary>
        public IMutatable<FSharpOption<Model.UsersAndInstitutions.Class>> SelectedClass => selectedClass;

        /// <summary>
        /// acess to the MembersVM using for this class
        /// </summary>
        public ViewModel.Members.MembersVM MembersVM => membersVM;

        /// <summary>
        /// Get the insitution of the current class
        /// </summary>
        public Institution Institution => inst;

        /// <summary>
        /// The result of the last class membership toggliong
        /// </summary>
        public ISignal<FSharpOption<FSharpResult<string, string>>> ClassesMsgResult => classesMsgResult.AsSignal;
    }
}
