using System;
using FSUtils;

namespace Model.Activity
{
    /// <summary>
    /// An activity for which an instant is recorded.
    /// </summary>
    [Serializable]
    public partial class TimedActivity
    {
        /// <summary>
        /// Instant recorded for this activity, from FSUtils rather than DateTime.
        /// </summary>
        internal Instant time;
        internal Model.Activity.Activity activity;
    }
}
