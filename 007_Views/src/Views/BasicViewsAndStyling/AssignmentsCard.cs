/*
 * Formats a due instant as card text, adding a remaining-time suffix only while the due moment
 * still lies ahead; disposing the card disposes cd.
 */
using System;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Microsoft.FSharp.Control;
using ViewModel.Question;

namespace Views.BasicViewsAndStyling {
  [Serializable]
  public partial class AssignmentsCard : Card.Standard, IDisposable {
    internal FSUtils.SimpleCD cd;
    void IDisposable.Dispose() { cd.Dispose(); }
    internal String getDueText(FSUtils.Instant dueDto) {
      // An instant equal to or earlier than now gets only its local time string.
      if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic<FSUtils.Instant>(dueDto,FSUtils.Instant.Now))
          return dueDto.LocalTimeString(null) + DueVM.RemainingTimeUserDisplay.Invoke(dueDto);
        else return dueDto.LocalTimeString(null);
      }
  }
}
