/*
 * Pairs a named activity report with the instant it was recorded, its score and its progress.
 */
using System;
using FSUtils;
using Questions;

namespace Model.Activity
{
    [Serializable]
    public partial class TimedActivityReport
    {
        internal FSUtils.Instant time;

        internal Questions.Score score;

        internal Questions.Progress progress;

        internal string name;
        internal ActivityReport activityReport;
    }
}
