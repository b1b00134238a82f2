using static Model.ApiMessage;

namespace ViewModel.Feedback
{
    public static class FeedbackVM
    {
        /// <summary>
        /// The subject of the feedback e-mail: what kind of feedback it is and, for feedback about a
        /// page, which page.
        /// </summary>
        public static string subjectLine(FeedbackType feedbackKind)
        {
            if (feedbackKind.IsGeneral) return "App feedback";
            if (feedbackKind.IsDontLikeApp) return "App feedback: something I don't like";
            return "App feedback about the page " + ((FeedbackType.FromNavPageRecord)feedbackKind).npr.ToString();
        }
    }
}
