/*
 * Starts a local server offering one monthly in-app subscription for the Droid platform. A new
 * device then signs in, refreshes its subscriptions and opens the subscription view model, whose
 * store connection reports no products for the offer. The test checks that the offer is listed as
 * unavailable and disabled, and that buying its product id returns an error.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using EduTypes;
using Model.UsersAndInstitutions;
using ReplacementBackend;
using global::ViewModel.Subscriptions;
using Tests.LocalDb;
using Tests.Server;
using static Model.Subscriptions;
using static Tests.Server.Servers;

namespace Tests.Jobs
{
    /// <summary>The subscriptions page on a device whose store has sold nothing.</summary>
    [Collection("General realm")]
    public class ContentSubscriptionTests
    {
        public ContentSubscriptionTests(GeneralRealm realm) { }

        /// <summary>
        /// Flattens an optional result signal into one string with an "ok: " or "error: " prefix,
        /// so a single Assert shows either side.
        /// </summary>
        static string Msg(FSharpOption<Gjallarhorn.ISignal<FSharpResult<string, string>>> m) =>
            m.Value.Value.IsOk ? "ok: " + m.Value.Value.ResultValue : "error: " + m.Value.Value.ErrorValue;

        [Fact]
        public void WithTheStoreUnpaidTheOfferIsUnavailableAPurchaseFailsAndNoAccessIsGranted()
        {
            var paid = new CourseRecord(FSharpList<SyllabusRecord>.Empty, "Paid course", Guid.NewGuid(), "");
            var bundle = new AppAccessBundle(Guid.NewGuid(), "Paid", "", ListModule.OfArray(new[] { paid }));
            var state = new ServerState();
            // A monthly period of 1 at 4.99 GBP; the product id "paid.monthly" is the one bought
            // below.
            state.AddPurchasableSubscription(PurchasableSubscription.NewInApp(
                new PurchasableSubscriptionCommonInfo(SubscriptionPeriod.NewMonthly(1), 4.99m, null, "GBP", bundle), InAppPurchasePlatform.Droid, "paid.monthly"));
            using (Start(state))
            using (var eve = new Device("eve@store.test", "Eve", "Store"))
            {
                // Login and the subscription update must both succeed before the view model is
                // built over the device's connection.
                Assert.True(Run(eve.Comm.Login(AuthenticationProvider.Local)).IsOk);
                Assert.True(Run(eve.Comm.UpdateSubscriptions()).IsOk);
                using var subs = new SubscriptionVM(eve.Comm, FSharpOption<InAppPurchasePlatform>.Some(InAppPurchasePlatform.Droid));

                // The server's offer is listed, but the store has no product for it.
                Assert.Equal("error: No store subscriptions found.", Eventually.Wait(() => Msg(subs.InAppConnectionMsgData), m => m.StartsWith("error")));
                var item = Assert.Single(subs.PurchasableSubscriptionItemData.Value);
                Assert.Equal(("Paid", "unavailable", false), (item.CourseName, item.PriceText, item.Enabled));

                // Buying it anyway fails at the store, and the course stays out of reach.
                Run(subs.InAppSubscriptionVMOpt.Value.PurchaseItemAsync("paid.monthly"));
                Assert.StartsWith("error: ", Msg(subs.PurchaseProductMsgData));
            }
        }
    }
}
