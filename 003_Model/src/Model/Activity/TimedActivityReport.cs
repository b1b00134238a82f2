using System;
using FSUtils;
using Model.Questions;

namespace Model.Activity
{
    /// <summary>
    /// Like TimedActivity, but for a named report with score and progress.
    /// </summary>
    [Serializable]
    public class TimedActivityReport
    {
        internal FSUtils.Instant time;

        internal Questions.Score score;

        internal Questions.Progress progress;

        internal string name;
        internal ActivityReport activityReport;
    }
}
