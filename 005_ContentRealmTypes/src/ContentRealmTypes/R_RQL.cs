/*
 * Stores a RandomQuestionList as a Realm row keyed by Code. The full list is held as compressed
 * bytes that ToRQL decodes. ToRQLRecord uses only the separate summary fields and never touches
 * those bytes. Contains requires every search term to appear in SearchString, ignoring case, or to
 * match a tag, so an empty term array matches every row.
 */
namespace ContentRealmTypes
{
    using System;
    using Realms;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using EduTypes;
    using Questions;
    using static EduTypes.DifficultyModule;

    public class R_RQL : RealmObject
    {
        [PrimaryKey, Indexed]
        public int Code { get; set; }

        public byte[] Serialization { get; set; }

        public string SampleTex { get; set; }

        public string SearchString { get; set; }

        public string Title { get; set; }

        public IList<R_Tag> Tags { get; }

        /// <summary>
        /// Passed straight to DisplayDifficulty, whereas R_Question builds its difficulty from a
        /// level and a relative difficulty.
        /// </summary>
        public double DifficultyValue { get; set; }

        public RandomQuestionList ToRQL() =>  
            global::Serialization.RandomQuestions.δRQL(Compression.DecompressAndDecode(Serialization));

        public RQLRecord ToRQLRecord() =>
            new RQLRecord(Code,
                SampleTex,
                Microsoft.FSharp.Core.OptionModule.OfObj(Title),
                Tags.Select(r_t => r_t.ToTag()).ToImmutableArray(),
                new DisplayDifficulty(DifficultyValue));
               

        // Is every String in the list in either the TeX string or one of the Tags?
        public bool Contains(string[] searchStrings) =>
            searchStrings.All(
                s => SearchString.Contains(s, StringComparison.InvariantCultureIgnoreCase) ||
                Tags.Any(
                    t => t.Matches(s)
                )
            );
    }
}
