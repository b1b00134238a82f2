using System;
using FSUtils;
using Xamarin.Forms;

namespace Views.BasicViewsAndStyling
{
  [Serializable]
  public partial class ImageV : ContentView, IDisposable
  {
    internal double maxWidth;
    internal SimpleCD disposables;

    /// <summary>
    /// Sets only the width of Content, so Content must be set first. With maxWidth 200, scale 0.5
    /// and DevicePlatform.scaleFactor 2, the width becomes 200.
    /// </summary>
    public void ScaleTo(double scale)
    {
      this.Content.WidthRequest = this.maxWidth * scale * DevicePlatform.scaleFactor;
    }

    /// <summary>
    /// Explicit implementation, so callers must cast to IDisposable to release what is held in
    /// disposables.
    /// </summary>
    void IDisposable.Dispose()
    {
      this.disposables.Dispose();
    }
  }
}
