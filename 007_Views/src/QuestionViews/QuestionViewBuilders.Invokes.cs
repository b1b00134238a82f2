using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Views.BasicViewsAndStyling;

namespace QuestionViews
{
    internal static partial class QuestionViewBuilders
    {
        internal sealed partial class MediumLargeEntryFactory
        {
            /// <summary>
            /// Entry i of a row of length entries; a previous answer of the same length puts its
            /// i-th value back in the entry.
            /// </summary>
            public override Entries.MediumLarge Invoke(int i)
            {
                var e = new Entries.MediumLarge();
                if (prevAns != null && prevAns.Value.Length == length && i < length)
                    e.Text = prevAns.Value[i].ToTex;
                return e;
            }
        }
    }
}
