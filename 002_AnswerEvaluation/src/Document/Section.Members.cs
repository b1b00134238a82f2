using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Document
{
    public partial class Section
    {
        /// <summary>
        /// Subsections and their initial display are optional arguments: None gives no
        /// subsections, and the display then reads as HideAll.
        /// </summary>
        public Section(string title, DocumentElement content, FSharpOption<FSharpList<Section>> subsections, FSharpOption<InitSubsectionDisplay> initSubsectionDisplay)
        {
            this.title = title;
            this.content = content;
            this.subsections = subsections == null ? FSharpList<Section>.Empty : subsections.Value;
            this.SubsectionDisplay = initSubsectionDisplay;
        }

        public string Title => title;
        public DocumentElement Content => content;
        public FSharpList<Section> Subsections => subsections;
        public InitSubsectionDisplay InitSubsectionDisplay => SubsectionDisplay == null ? InitSubsectionDisplay.HideAll : SubsectionDisplay.Value;
    }

    public partial class DocumentElement
    {
        public bool IsEmpty => _tag == 0;
    }
}
