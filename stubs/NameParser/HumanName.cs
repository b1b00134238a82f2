// Stand-in for the NameParser library: HumanName splits a full name into first and last name, as this app calls it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NameParser
{
    public class HumanName
    {
        private static readonly HashSet<string> Titles = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "mr", "mrs", "ms", "miss", "mx", "dr", "prof", "professor", "sir", "dame", "lord", "lady", "rev", "fr", "hon"
        };

        private static readonly HashSet<string> Suffixes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "jr", "sr", "ii", "iii", "iv", "phd", "md", "esq", "dds", "jd", "mba", "msc", "bsc"
        };

        /// Words that belong to the last name that follows them (e.g. "van" in "Ludwig van Beethoven").
        private static readonly HashSet<string> LastNamePrefixes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "van", "von", "de", "der", "den", "da", "di", "del", "della", "du", "la", "le", "st", "bin", "ibn", "al", "ter", "ten", "dos", "das"
        };

        /// Splits the name. "First Middle Last", "Last, First Middle", titles before the name and
        /// suffixes after it are recognised.
        public HumanName(string fullName)
        {
            First = "";
            Last = "";
            var text = (fullName ?? "").Trim();
            string lastFromComma = null;
            int comma = text.IndexOf(',');
            if (comma >= 0)
            {
                var before = Words(text.Substring(0, comma));
                var after = Words(text.Substring(comma + 1));
                if (after.Count > 0 && after.All(IsSuffix))
                    text = string.Join(" ", before);
                else
                {
                    lastFromComma = string.Join(" ", before.Where(w => !IsSuffix(w)));
                    text = string.Join(" ", after);
                }
            }
            var words = Words(text);
            while (words.Count > 0 && IsTitle(words[0])) words.RemoveAt(0);
            while (words.Count > 0 && IsSuffix(words[words.Count - 1])) words.RemoveAt(words.Count - 1);

            if (lastFromComma != null)
            {
                Last = lastFromComma;
                if (words.Count > 0) First = words[0];
            }
            else if (words.Count == 1)
            {
                First = words[0];
            }
            else if (words.Count > 1)
            {
                int lastStart = words.Count - 1;
                while (lastStart > 1 && LastNamePrefixes.Contains(words[lastStart - 1].TrimEnd('.'))) lastStart--;
                First = words[0];
                Last = string.Join(" ", words.Skip(lastStart));
            }
        }

        public string First { get; }

        public string Last { get; }

        /// True when no name could be found in the text.
        public bool IsUnparsable => First.Length == 0 && Last.Length == 0;

        private static List<string> Words(string s) =>
            s.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();

        private static bool IsTitle(string w) => Titles.Contains(w.TrimEnd('.'));

        private static bool IsSuffix(string w) => Suffixes.Contains(w.Replace(".", ""));
    }
}
