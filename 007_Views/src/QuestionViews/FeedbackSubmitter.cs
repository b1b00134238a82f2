/*
 * Submits feedback text to the server as an asynchronous workflow and then tells the user how it
 * went. The text and the view's feedback kind are posted, and the reply is reduced to a
 * success-or-error result. On success the user is thanked and the view is closed. On error the
 * user is asked whether to send the feedback by email, and the contact action runs only if they
 * agree.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Views;
using Views.Feedback;

namespace QuestionViews
{
    static partial class FeedbackSubmitter
    {
        internal static FSharpAsync<Unit> SubmitFeedback(ServerComm.ServerComm sc, XamarinHelpers.DisplayAlert displayAlert, FSharpFunc<Unit, Unit> close, FeedbackV @this, string text)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // Delay keeps the post from happening when this method is called; it runs only when
            // the returned async is started.
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
                builder.Bind(sc.PostToServer.Invoke(Model.ApiMessage.Message.NewSubmitFeedback(text, @this.feedbackKind)),
                    FSharpFunc<Model.ApiMessage.Response, FSharpAsync<Unit>>.FromConverter(rslt =>
                    {
                        // A response with union tag 0 counts as success; an Error carries its own
                        // message; any other case becomes an "Unexpected response" error.
                        var result =
                            rslt.Tag == 0 ? FSharpResult<Unit, string>.NewOk(null)
                            : rslt is Model.ApiMessage.Response.Error e ? FSharpResult<Unit, string>.NewError(e.Item)
                            : FSharpResult<Unit, string>.NewError("Unexpected response");
                        // The alerts and the close call run only after switching to the UI
                        // context.
                        return builder.Bind(XamarinHelpers.switchToUiCtx,
                            FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_2 =>
                            {
                                FSharpAsync<bool> yesAsync;
                                if (result.IsError)
                                {
                                    yesAsync = displayAlert.okCancel.Invoke(Tuple.Create("Feedback error: " + result.ErrorValue, "There was a problem submitting the feedback. " +
                                        "Would you like to try sending this to us by email?"));
                                }
                                else
                                {
                                    displayAlert.simple.Invoke(Tuple.Create("Thank you!", "Your feedback has been submitted."));
                                    close.Invoke(null);
                                    // Success yields false so the shared continuation below does
                                    // nothing more.
                                    yesAsync = builder.Return(false);
                                }
                                return builder.Bind(yesAsync, FSharpFunc<bool, FSharpAsync<Unit>>.FromConverter(yes =>
                                {
                                    // Only the error dialog's confirmation can make this true.
                                    if (yes)
                                    {
                                        @this.contactUs();
                                        close.Invoke(null);
                                    }
                                    return builder.Zero();
                                }));
                            }));
                    }))));
        }
    }
}
