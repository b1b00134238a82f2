/*
 * Formats a due instant for display, highlighting deadlines still to come.
 */
using System;
using Xamarin.Forms;
using EduTypes;
using ViewModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static EduTypes.FolderRecord;
using Views.BasicViewsAndStyling;
using static DevicePlatform;
using static Xamarin.Essentials.Permissions;
using static ViewModel.Question.DueVM;
using FSUtils;

namespace Views.Assignments
{
  [Serializable]
  internal partial class InstAssignmentDetailsV : BasicViewsAndStyling.Labels.Standard
  {
    /// <summary>
    /// A due time strictly after now is red with the remaining time appended; one at or before now
    /// is gray and shows only the local time.
    /// </summary>
    internal Tuple<String, Color> getDueTextAndColor(Instant dueDto)
    {
      if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic(dueDto, Instant.Now))
        return new Tuple<String, Color>(dueDto.LocalTimeString(null) + RemainingTimeUserDisplay.Invoke(dueDto), Color.Red);
      else
        return new Tuple<String, Color>(dueDto.LocalTimeString(null), Color.Gray);
    }
  }
}
