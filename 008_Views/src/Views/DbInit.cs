using GeneralRealmTypes;

namespace Views
{
  internal static class DbInit
  {
    /// <summary>
    /// Opens the local databases once before anything reads them: the app's own (created on the
    /// first start, its schema brought to the current version) and the read-only content shipped
    /// with the app.
    /// </summary>
    internal static void init()
    {
      using (GeneralConfig.GetRealm()) { }
      using (ContentRealmTypes.ContentConfig.GetAppReadOnlyRealm()) { }
    }
  }
}
