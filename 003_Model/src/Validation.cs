using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;
using Microsoft.FSharp.Core;

public static class Validation
{
    /// <summary>
    /// Return true if the string
    /// 1. Is not empty
    /// 2. Has no trailing/leading whitespace
    /// 3. Starts with an alphanumeric character
    /// 4. Every other character is alphanumeric, whitespace, underscore, or dash.
    /// </summary>
    public static bool isValidWordString(string s)
    {
        return 
            s == s.Trim() &&
            Regex.IsMatch(s, @"^\w[\w-\s]*$");
    }

    /// <summary>
    /// Padded or blank input fails before the attribute check, which sees the address lowercased. A
    /// null s throws on Trim.
    /// </summary>
    public static bool isEmail(string s)
    {
        return
            s == s.Trim()
            && !string.IsNullOrWhiteSpace(s)
            && new EmailAddressAttribute().IsValid(s.ToLower());
    }

}
