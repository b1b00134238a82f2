/*
 * Identifies which sign-in provider authenticated a user.
 */
using System;

namespace Model.UsersAndInstitutions
{
    [Serializable]
    public enum AuthenticationProvider
    {
        WindowsLive = 0,
        Google = 1,
        ActiveDirectory = 2,
        NativeB2C = 5,
        Apple = 6,
        Unknown = 7,
        /// <summary>
        /// These aliases share values, so Local, Self and Email all equal 5.
        /// </summary>
        Microsoft = WindowsLive, MicrosoftWork = ActiveDirectory, Local = NativeB2C, Self = NativeB2C, Email = NativeB2C,
    }
}
