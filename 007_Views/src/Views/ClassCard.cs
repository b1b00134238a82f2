/*
 * A class card that shows selection through its border colour: dark red when selected, transparent
 * otherwise.
 */
using System;

using Xamarin.Forms;

using Microsoft.FSharp.Core;

namespace Views {
  namespace Classes { 
    [Serializable]
    internal partial class ClassCard : BasicViewsAndStyling.Card.Standard {
      internal Model.UsersAndInstitutions.Class Class;
      internal bool selected;

      /// <summary>
      /// Write-only: it changes only the border colour and leaves the selected field as it is.
      /// </summary>
      internal bool Selected {
        set {
          base.BorderColor = value ? 
              Xamarin.Forms.Color.FromRgb(150, 45, 62) : Xamarin.Forms.Color.Transparent;
        }
      }

    }// class
  }// ns
}// ns
