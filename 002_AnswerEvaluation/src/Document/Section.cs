/*
 * Collects test items from a section tree in pre-order: a section's own content first, then each
 * subsection in list order, recursing to any depth. Each item comes paired with a bool from
 * DocumentElement.TestItems, and the optional lookup is handed unchanged to every level.
 */
using EduTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Immutable;

namespace Document
{
    [Serializable]
    public partial class Section
    {
        internal new string title;
        internal FSharpOption<InitSubsectionDisplay> SubsectionDisplay;
        internal DocumentElement content;
        internal new FSharpList<Section> subsections;


        static internal ImmutableArray<Tuple<Questions.TestItem, bool>> GetTestItems(FSharpOption<FSharpFunc<TestItemByCode, FSharpValueOption<Questions.TestItem>>> lookup, Section s)
        {
            ImmutableArray<Tuple<Questions.TestItem, bool>>.Builder builder = ImmutableArray.CreateBuilder<Tuple<Questions.TestItem, bool>>();
            builder.AddRange(DocumentElement.TestItems(lookup, s.content));
            FSharpList<Section> remaining = s.subsections;
            FSharpList<Section> tail = remaining.TailOrNull;
            // Runs once per subsection, since only the empty list at the end has a null tail; a
            // section without subsections returns just its own content's items.
            while (tail != null)
            {
                Section subsection = remaining.HeadOrDefault;
                builder.AddRange(Section.GetTestItems(lookup, subsection));
                remaining = tail;
                tail = remaining.TailOrNull;
            }
            ImmutableArray<Tuple<Questions.TestItem, bool>> r = builder.ToImmutable();
            return r;
        }

    }

}
