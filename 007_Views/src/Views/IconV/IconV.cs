/*
 * Wraps content in a round, fixed-size, colored frame whose side is taken from the size field;
 * disposing it disposes cd.
 */
using System;
using Xamarin.Forms;

namespace Views.IconV {
  [Serializable]
  public partial class IconV : IDisposable {
    internal Double size;
    internal FSUtils.SimpleCD cd;
    internal View view;
    void IDisposable.Dispose() { cd.Dispose(); }
    /// <summary>
    /// A corner radius of half the side turns the square into a circle. The Start options keep the
    /// frame from stretching to its parent, and zero padding lets the content fill it.
    /// </summary>
    internal View constructFrame(View content) { var frame = new Frame(); frame.CornerRadius = (float)(size / 2d); frame.HeightRequest = size; frame.WidthRequest = size; frame.HorizontalOptions = LayoutOptions.Start; frame.VerticalOptions = LayoutOptions.Start; frame.BackgroundColor = Color.FromRgb(150,45,62); frame.Margin = new Xamarin.Forms.Thickness(0d); frame.Padding = new Xamarin.Forms.Thickness(0d); frame.Content = content; return frame; }
  }
}
