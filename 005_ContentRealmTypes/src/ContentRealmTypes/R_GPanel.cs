/*
 * Stores a graph panel as a Realm row keyed by Code. The panel itself is kept as compressed bytes
 * that ToGPanel decodes on demand. ToGPanelRecord builds a small summary from just the code and
 * title. Contains passes only if every search term appears in SearchString, ignoring case, or
 * matches one of the tags.
 */
namespace ContentRealmTypes
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Realms;

    public class R_GPanel : RealmObject
    {
        [PrimaryKey, Indexed]
        public int Code { get; set; }

        public string Title { get; set; }

        public byte[] Serialization { get; set; }
        
        public string SearchString { get; set; }

        public bool ShowInSearch { get; set; }

        /// <summary>
        /// Has no setter, so callers change the tags by editing this list itself.
        /// </summary>
        public IList<R_Tag> Tags { get; }

        public GraphTypes.GPanel ToGPanel() =>
            global::Serialization.GPanels.δGPanel(Compression.DecompressAndDecode(Serialization));

        public EduTypes.GPanelRecord ToGPanelRecord() =>
            new EduTypes.GPanelRecord(Code, Title);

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
