namespace Model.UsersAndInstitutions
{
    public static partial class RoleModule
    {
        /// <summary>The display names of the roles, in the order of RoleModule.all.</summary>
        public static string[] names => allStrings;
    }
}
