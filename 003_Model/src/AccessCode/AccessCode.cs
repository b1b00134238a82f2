/*
 * Checks the shape of an entered code: dashes are removed and letters upper-cased, then a result
 * that is not exactly ten characters, or that holds a character
 * App.AccessCodeChars.InvalidCharFilter flags, yields an F# Error with a message; anything else
 * yields Ok.
 */
using System;
using Microsoft.FSharp.Core;

namespace AccessCode
{
    [Serializable]
    public class AccessCode
    {
        internal static string valid = null;

        internal static int nValid;

        internal static int CheckCounter;

        public static FSharpResult<Unit, string> IsValid(string code)
        {
            var code2 = capitalizedWithoutDashes(code);
            // Length is counted after cleanup, so "ab-cd-ef-gh-ij" becomes ABCDEFGHIJ and passes
            // this check.
            if (code2.Length != 10)
            {
                return FSharpResult<Unit, string>.NewError("10 digit code expected");
            }
            else if (Microsoft.FSharp.Collections.ArrayModule.Exists<char>(App.AccessCodeChars.InvalidCharFilter.Instance, code2.ToCharArray()))
            {
                return FSharpResult<Unit, string>.NewError("Invalid code format");
            }
            else
            {
                return FSharpResult<Unit, string>.NewOk(null);
            }
        }

        internal static string capitalizedWithoutDashes(string code)
        {
            return code.Replace("-", "").ToUpper();
        }

        static AccessCode()
        {
            App.AccessCodeChars.InitStage = 0;
            _ = App.AccessCodeChars.InitStage;
        }
    }

}
