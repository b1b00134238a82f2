/*
 * Builds the pieces of a row for one custom question set: a title link that opens the test, an
 * edit button that opens the test creator and a marker for sets the current user made. Each getter
 * creates new controls bound to this row's TestRecord.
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
  internal partial class CustomQuestionSetRow
  {
    internal TestRecord TestRecord;

    internal View NameV
    {
      get
      {
        var f = new AssignmentClosures.OpenTestAction(this);
        var s = new BasicViewsAndStyling.Labels.LinkLabel(this.TestRecord.Title, f, null);
        s.FontSize = 18.0 * DevicePlatform.scaleFactor;
        s.Padding = new Thickness(10.0, 0.0, 0.0, 0.0);
        return s;
      }
    }

    internal View EditAssignV
    {
      get
      {
        var f = new AssignmentClosures.OpenTestCreatorAction(this);
        var b = new BasicViewsAndStyling.StyledButton.Borderless();
        b.Text = "\xE805";    //Edit button
        b.FontFamily = DevicePlatform.SymbolFont;
        XamarinHelpers.AddButtonClick(b, f);

        b.Padding = new Thickness(0.0);
        b.WidthRequest = 30.0 * DevicePlatform.scaleFactor;
        return b;
      }
    }

    /// <summary>
    /// Shows the symbol only when CreatedByUser and UserData both hold values and the creator id
    /// equals the user's Id; in every other case it returns null, so a record with no creator gets
    /// no marker.
    /// </summary>
    internal View CreatedByMeV
    {
      get
      {
        var x = this.TestRecord.CreatedByUser;
        var y = ServerCommData.UserData.Value;
        if (x != null)
        {
          if (y != null)
            if(x.Value == y.Value.Id)
            { 
              var s = new BasicViewsAndStyling.Labels.StandardSized();
                s.Text = "\xE834";
                s.FontFamily = DevicePlatform.SymbolFont;

              return s;
            }
        }
        return null;
      }
    }
  }
}
