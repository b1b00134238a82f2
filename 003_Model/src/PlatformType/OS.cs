/*
 * Target platforms; later names are aliases, so iOS equals IOS and packedWindows equals UWP (0).
 */
using System;


namespace PlatformType
{
    [Serializable]
    public enum OS
    {
        UWP = 0,
        IOS = 1,
        Droid = 2,
        Mac = 3,
        WPFPreview = 4,
        CrossPlatform = 5,
        Unknown = 6,
        iOS = IOS, Android = Droid, macOS = Mac, WPF = WPFPreview, packedWindows = UWP,

    }


}
