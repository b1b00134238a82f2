/*
 * Stack-layout view for one question attempt that releases its shared disposable set and builds
 * the error view shown when the answers do not fit the question.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using static Xamarin.Essentials.Permissions;
using EduTypes;
using Questions;


namespace Views.AssignmentResults
{
  [Serializable]
  public partial class QuestionAttemptView : StackLayout, IDisposable
  {
    internal FSUtils.SimpleCD compositeDisposable;
    void IDisposable.Dispose()
    {
      this.compositeDisposable.Dispose();
    }       

    /// <summary>
    /// Logs the code with invariant formatting and returns a fixed error label carrying the same
    /// code.
    /// </summary>
    internal View error(int code)
    {
      Log.Error("Incompatible answers in QuestionAttemptView. Code:" + code.ToString(CultureInfo.InvariantCulture));
      return XamarinHelpers.MsgLabel.FixedError("Answers not compatible with question. Try updating. Code: " + code.ToString(CultureInfo.InvariantCulture));
    }

  }
}
