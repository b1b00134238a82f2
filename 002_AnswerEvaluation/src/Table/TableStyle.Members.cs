/*
 * Exposes a table style's stored top and left header settings, main styling and after-rows line
 * list as read-only public properties.
 */
using Microsoft.FSharp.Collections;

namespace Table
{
    public partial class TableStyle
    {
        public HeaderSetting TopHeader => topHeader;
        public HeaderSetting LeftHeader => leftHeader;
        public MainTableStyling MainStyling => mainStyling;
        public FSharpList<int> ShowLinesAfterRows => showLinesAfterRows;
    }
}
