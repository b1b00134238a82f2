/*
 * Exposes the app access bundle of purchasable subscription info as a read-only property.
 */
namespace Model
{
  public static partial class Subscriptions
  {
    public partial class PurchasableSubscriptionCommonInfo
    {
      public EduTypes.AppAccessBundle AppAccessBundle => appAccessBundle;
    }
  }
}
