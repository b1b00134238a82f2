/*
 * Gives three partial TeX and icon box views explicit IDisposable implementations. The framed box
 * disposes its TeX control directly, while the two iconed boxes forward Dispose to their
 * Disposables field.
 */
using System;
using FSUtils;
using Xamarin.Forms;

namespace Views
{
  namespace TexViews
  {
    [Serializable]
    internal partial class TexInColouredBoxFrame : Frame, IDisposable
    {
      internal TexView.TexView TexControl;

      /// <summary>
      /// The cast reaches the control's Dispose even when that method is implemented explicitly.
      /// </summary>
      void IDisposable.Dispose()
      {
        ((IDisposable)TexControl).Dispose();
      }
    }

    [Serializable]
    internal partial class ColouredIconedBoxView : AbsoluteLayout, IDisposable
    {

      internal SimpleCD Disposables;

      void IDisposable.Dispose()
      {
        Disposables.Dispose();
      }
    }

    [Serializable]
    internal partial class TexIconedBoxView : IDisposable
    {
      internal SimpleCD Disposables;
      internal ColouredIconedBoxView ColouredIcon;

      void IDisposable.Dispose()
      {
        Disposables.Dispose();
      }
    }
  }
}
