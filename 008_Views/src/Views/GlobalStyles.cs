/*
 * Builds one dictionary of keyless styles for labels, buttons and frames, then adds it to the
 * running application's resources, so Application.Current must already exist when this is called.
 */
using Xamarin.Forms;

namespace Views {
  internal static class GlobalStyles {
    internal static void applyGlobalStyles() {
      // Define the global styles
      ResourceDictionary globalResources = new ResourceDictionary();
      // Being keyless, the style applies implicitly, and ApplyToDerivedTypes extends the platform
      // font to Label subclasses too.
      Style labelStyle = new Style(typeof(Label)) {
        ApplyToDerivedTypes = true,
        Setters = { 
          new Setter {
            Property = Label.FontFamilyProperty, Value = DevicePlatform.FontOS
          }
        }
      };
      globalResources.Add( labelStyle );

      Style buttonStyle = new Style(typeof(Button)) {
        ApplyToDerivedTypes = true,
        Setters = {
          new Setter {
            // Padding sets only horizontal space, scaled per device: a scaleFactor of 2 gives 20
            // on the left and right and 0 on the top and bottom.
            Property = Button.FontFamilyProperty, Value = DevicePlatform.FontOS
          },
          new Setter {
            Property = Button.PaddingProperty, Value = new Thickness(10.0 * DevicePlatform.scaleFactor, 0)
          }
        }
      };
      globalResources.Add( buttonStyle );

      Style frameStyle = new Style(typeof(Frame)) {
        ApplyToDerivedTypes = true,
        Setters = {
          new Setter {
            Property = Frame.HasShadowProperty, Value = false
          }
        }
      };
      globalResources.Add( frameStyle );

      // Adding a dictionary to a dictionary merges it into the application's resources.
      Application.Current.Resources.Add(globalResources); 
    }
  }
}
