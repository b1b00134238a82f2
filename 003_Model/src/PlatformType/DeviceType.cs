using System;

namespace PlatformType
{
    /// <summary>
    /// The kind of device the app runs on. The lowercase names are the same values under the
    /// names some callers use.
    /// </summary>
    [Serializable]
    public enum DeviceType
    {
        Phone = 0,
        Tablet = 1,
        Desktop = 2,
        TV = 3,
        phone = Phone, tablet = Tablet, desktop = Desktop, tv = TV,
    }
}
