/*
 * Persists a question as a Realm row keyed by Code and rebuilds it in two shapes. ToQuestion
 * decodes the full Question, converting each R_QPart and R_Tag and the optional linked R_GPanel.
 * ToQuestionRecord gives a lighter summary without parts, panel or links. Level and
 * RelativeDifficulty are stored as plain ints and cast back to their enum types on both paths.
 * Contains matches search terms against the main TeX, each part's TeX and the tags, and an empty
 * term array matches every question.
 */
namespace ContentRealmTypes
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.Immutable;
    using Realms;
    using EduTypes;
    using Questions;
    using Microsoft.FSharp.Core;
    using static EduTypes.DifficultyModule;

    public class R_Question : RealmObject
    {
        [PrimaryKey, Indexed]
        public int Code { get; set; }

        public string MainTeX { get; set; }

        public IList<R_QPart> QParts { get; }

        public IList<R_Tag> Tags { get; }

        public R_GPanel GPanel { get; set; }
        
        public string Title { get; set; }
        
        /// <summary>
        /// Cast straight to Level with no range check, as RelativeDifficulty is below.
        /// </summary>
        public int Level { get; set; }

        public int RelativeDifficulty { get; set; }

        public byte[] LinksSerialization { get; set; }

        /// <summary>
        /// Parts and tags keep their list order, and a null GPanel or Title becomes None. Links,
        /// however, are always wrapped in Some after LinksSerialization is decoded.
        /// </summary>
        public Question ToQuestion() =>
            new Question(Code,
                MainTeX,
                QParts.Select(qpart => qpart.ToQPart()).ToImmutableArray(),
                Tags.Select(t => t.ToTag()).ToImmutableArray(),
                new Difficulty((Level)Level, (RelativeDifficulty)RelativeDifficulty),
                OptionModule.OfObj(GPanel?.ToGPanel()),
                OptionModule.OfObj(Title),
                FSharpOption<IReadOnlyCollection<Link>>.Some(Serialization.EduTypesRecords.Links.δLinks(Compression.DecompressAndDecode(LinksSerialization))));
       
        public QuestionRecord ToQuestionRecord() =>
            new QuestionRecord(Code,
                MainTeX,
                OptionModule.OfObj(Title),
                Tags.Select(r_t => r_t.ToTag()).ToImmutableArray(),
                DisplayDifficulty());

        // Is every String in the list in either the TeX string, one of the QParts' TeX strings, or one of the Tags?
        public bool Contains(string[] searchStrings) =>
            searchStrings.All(
                s => MainTeX.Contains(s, System.StringComparison.InvariantCultureIgnoreCase) ||
                QParts.Any(
                    qpart => qpart.TeX.Contains(s, System.StringComparison.InvariantCultureIgnoreCase)
                    ) ||
                Tags.Any(
                    t => t.Matches(s)
                )
            );

        public DisplayDifficulty DisplayDifficulty() => new DisplayDifficulty(new Difficulty((Level)Level, (RelativeDifficulty)RelativeDifficulty));
    }
}
