/*
 * Defines the access-code alphabet of uppercase letters and digits, stores it and its length on
 * AccessCode.AccessCode, and offers a character test and its negated F# predicate.
 */
using System;
using Microsoft.FSharp.Core;

namespace App
{
    internal static class AccessCodeChars
    {
        internal static int InitStage;

        static AccessCodeChars()
        {
            AccessCode.AccessCode.valid = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
            // CheckCounter marks progress: 1 once the alphabet is stored, 2 once its length (26
            // letters plus 10 digits, 36) is stored.
            AccessCode.AccessCode.CheckCounter = 1;
            AccessCode.AccessCode.nValid = AccessCode.AccessCode.valid.Length;  //36
            AccessCode.AccessCode.CheckCounter = 2;
        }

        /// <summary>
        /// The ranges match the alphabet string exactly, so lowercase letters are rejected.
        /// </summary>
        internal static bool IsValidChar(char c) { return (('A' <= c && c <= 'Z') ||
                                                ('0' <= c && c <= '9')); }

        [Serializable]
        internal sealed class InvalidCharFilter : FSharpFunc<char, bool>
        {
            /// <summary>
            /// One shared instance; it returns true only for characters outside the alphabet.
            /// </summary>
            internal static readonly InvalidCharFilter Instance = new InvalidCharFilter();

            public override bool Invoke(char x)
            {
                return !IsValidChar(x);
            }
        }
    }

}
