using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace EduTypes
{
    public static class TagModule
    {
        /// <summary>
        /// The tag's name with a space before each inner capital, e.g. SecondDerivative gives
        /// "Second Derivative".
        /// </summary>
        public static string Name(Tag tag)
        {
            var s = tag.ToString();
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (i > 0 && char.IsUpper(s[i]) && !char.IsUpper(s[i - 1]))
                    sb.Append(' ');
                sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}
