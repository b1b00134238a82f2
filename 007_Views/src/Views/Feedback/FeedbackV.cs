/*
 * Shows a feedback form in a pop-up page, and also lets the user send feedback by email instead.
 * Show wraps a new FeedbackV in a padded pop-up, while contactUs reads feedbackKind and editorV,
 * so both must be set before it runs.
 */
using System;
using Xamarin.Forms;
using XFUtils = Views.XamarinHelpers;

using M = Model;

#nullable disable

namespace Views.Feedback
{
    public partial class FeedbackV : Grid
    {
        internal M.ApiMessage.FeedbackType feedbackKind;
        internal MinSizeEditor editorV;

        /// <summary>
        /// Shows a pop-up page where the user can submit feedback.
        /// </summary>
        public static void Show(M.ApiMessage.FeedbackType feedbackType, ServerComm.ServerComm sc, XFUtils.DisplayAlert displayAlert) {
            // A failure while building or showing the form is only logged, so callers never
            // receive the exception.
            try {
                var content = new BasicViewsAndStyling.PaddedPopupPage(null) { Content = new FeedbackV(feedbackType, sc, displayAlert, QuestionViews.FeedbackSubmitter.ClosePopUpAction.Instance) };
                XFUtils.PopUp.show(null, content);
            }
            catch (Exception e) {
                Log.Exception(e, "Unable to show feedback form");
            }
        }

        internal void contactUs() {
            var subject = ViewModel.Feedback.FeedbackVM.subjectLine(feedbackKind);
            var editorText = XamarinHelpers.GetEditorText(editorV);
            // The email subject comes from the feedback kind and the body is whatever the user has
            // typed in the editor so far.
            SharingContent.ShareContent.openEmail("contact@welvilin.example", subject, editorText);
        }
    }
}
