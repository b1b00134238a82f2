/*
 * Builds the pieces of one assignment row: a title link that opens the assigned test, an optional
 * edit button and a results button. Each control gets a closure object bound to this row, so
 * TestAssignment must be set before any of these members is read.
 */
using System;
using Xamarin.Forms;
using EduTypes;
using ViewModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using QuestionViews;
using static EduTypes.FolderRecord;
using static EduTypes.TestRecord;
using Views.BasicViewsAndStyling;
using static DevicePlatform;
using static Xamarin.Essentials.Permissions;
using static ViewModel.Question.DueVM;
using static ServerComm.ServerCommData;
using static PanCardView.CardsView;
using FSUtils;
using Questions;
using ServerComm;

namespace Views.Assignments
{
  [Serializable]
  internal partial class AssignmentRow
  {
    internal TestAssignment TestAssignment;

    /// <summary>
    /// Rebuilt on every read, so each access yields a fresh label; the font size is scaled by the
    /// platform factor.
    /// </summary>
    internal View NameV
    {
      get
      {
        var lb = new BasicViewsAndStyling.Labels.LinkLabel(this.TestAssignment.TestRecord.Title
                                                              , new AssignmentClosures.OpenAssignedTestAction(this)
                                                              , null);
        lb.FontSize = 18.0 * DevicePlatform.scaleFactor;
        lb.VerticalTextAlignment = TextAlignment.Center;
        lb.Padding = new Thickness(10.0, 0.0, 0.0, 0.0);
        return lb;
      }
    }

    /// <summary>
    /// Returns null when showB is false, so the caller gets no view; otherwise the edit action
    /// receives the list refresh callback, the alert helper and the server connection.
    /// </summary>
    internal View EditB(FSharpFunc<Unit, Unit> updateAssignmentsList, XamarinHelpers.DisplayAlert displayAlert, ServerComm.ServerComm sc, Boolean showB)
    {             
      if (showB)
      {
        var f = new AssignmentClosures.EditAssignmentAction(this, updateAssignmentsList, displayAlert, sc);
        var b = new BasicViewsAndStyling.StyledButton.Borderless() { Text = "\xE805" };    //Edit button
        b.FontFamily = DevicePlatform.SymbolFont;
        XamarinHelpers.AddButtonClick(b, f);
        return b;
      }
      else
        return null;
    }

    /// <summary>
    /// Zero padding and border with a scaled width keep the icon button compact.
    /// </summary>
    internal View MarksB
    {
      get 
      {
        var b = new BasicViewsAndStyling.StyledButton.Borderless();
        
        b.Text = "\xF201";    //View Results button

        b.FontFamily = DevicePlatform.SymbolFont;
        b.Padding = new Thickness(0.0);
        b.BorderWidth = 0.0;
        b.WidthRequest = 30.0 * DevicePlatform.scaleFactor;
        XamarinHelpers.AddButtonClick(b, new AssignmentClosures.OpenResultsAction(this));
        return b;
      }
    }
  }
}
