/*
 * Maps user roles and authentication providers to permission checks and display strings, and
 * caches the role list and role names in RoleCache. RoleModule's array properties return RoleCache
 * fields, and RoleCache's static constructor fills those fields by calling back into RoleModule.
 * The order of the steps in that constructor therefore matters.
 */
using Microsoft.FSharp.Core;
using App;
using Model.UsersAndInstitutions;

namespace Model.UsersAndInstitutions {
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class RoleModule {
        /// <summary>
        /// Only Admin counts as admin. Enum values outside the three cases throw
        /// MatchFailureException rather than returning false.
        /// </summary>
        public static bool isAdmin(
            Role _arg1) {
             switch (_arg1) { 
                 case Role.Teacher: return false;
                 case Role.Student: return false;
                 case Role.Admin: return true;
                 default:
                     throw new MatchFailureException("D:\\a\\1\\s\\Models\\UsersAndInstitutions.fs", 14, 18);
             }  
        }
        /// <summary>
        /// Teacher and Admin count as staff; Student does not.
        /// </summary>
        public static bool isStaff(
            Role _arg1) {
             switch (_arg1) { 
                 case Role.Teacher: return true;
                 case Role.Student: return false;
                 case Role.Admin: return true;
                 default:
                     throw new MatchFailureException("D:\\a\\1\\s\\Models\\UsersAndInstitutions.fs", 18, 18);
             }  
        }
        /// <summary>
        /// RoleCache uses these strings to build the name array, so allStrings lines up index for
        /// index with all.
        /// </summary>
        public static string toString(
            Role _arg1) {
             switch (_arg1) {
                 case Role.Teacher: 
                     return "Teacher";
                 case Role.Student: 
                     return "Student";
                 case Role.Admin:
                     return "Admin";
                 default:
                     throw new MatchFailureException("D:\\a\\1\\s\\Models\\UsersAndInstitutions.fs", 22, 19);
             }  
        }
        /// <summary>
        /// Returns the shared cached array itself, in the order Student, Teacher, Admin. A caller
        /// that writes into it changes what every later caller sees.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static Role[] all {
            get {
                return RoleCache.Roles;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        public static string[] allStrings {
            get {
                return RoleCache.RoleNames;
            }
        }
        /// <summary>
        /// Reads the same fields that RoleCache's constructor is writing. This lets the constructor
        /// fill in the names through RoleModule.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Role[] InternalRoles {
            get {
                return RoleCache.AllRoles;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static string[] InternalRoleNames {
            get {
                return RoleCache.AllRoleNames;
            }
        }
    }
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class AuthenticationProviderModule {
        /// <summary>
        /// Display names: WindowsLive and ActiveDirectory both show as Microsoft, and the AD suffix
        /// tells them apart. Unknown values throw MatchFailureException.
        /// </summary>
        public static string name(
            AuthenticationProvider _arg1) {
            switch (_arg1) {
                case AuthenticationProvider.WindowsLive: 
                    return "Microsoft";
                case AuthenticationProvider.Google:
                    return "Google";
                case AuthenticationProvider.ActiveDirectory:
                    return "Microsoft(AD)";
                case AuthenticationProvider.Local:
                    return "Local";
                case AuthenticationProvider.Apple:
                    return "Apple";
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\Models\\UsersAndInstitutions.fs", 72, 8);
            }
        }
    }
}

namespace App {
    internal static class RoleCache {
        internal static readonly Role[] Roles;
        internal static readonly string[] RoleNames;
        internal static readonly Role[] AllRoles;
        internal static readonly string[] AllRoleNames;

        /// <summary>
        /// Roles must be set first, because RoleModule.all reads it, so AllRoles ends up as the
        /// same array. AllRoleNames must be allocated before the loop, because InternalRoleNames
        /// returns it and the loop writes "Student", "Teacher", "Admin" into it. RoleNames then
        /// refers to that same array. If these steps are reordered, a property reads a null field
        /// and .Length throws NullReferenceException.
        /// </summary>
        static RoleCache() {
            Roles = new Role[] { Role.Student, Role.Teacher, Role.Admin };
            AllRoles = RoleModule.all;
            AllRoleNames = new string[RoleModule.InternalRoles.Length];
            for (int i = 0; i < RoleModule.InternalRoleNames.Length; i++) {
                RoleModule.InternalRoleNames[i] = RoleModule.toString(RoleModule.InternalRoles[i]);
            }
            RoleNames = RoleModule.InternalRoleNames;
        }
    }
}
