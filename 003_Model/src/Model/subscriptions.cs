/*
 * Models subscription and access data as closed case hierarchies with structural equality and
 * hashing, plus ordering for periods and price and period text for display. Each abstract base has
 * an internal constructor and static New* factories. Its Equals, GetHashCode and
 * IStructuralEquatable members first test the concrete case with type checks, then compare that
 * case's fields. Hashes fold field hashes through CombineHash from a per-case starting value, so
 * the case itself takes part in the hash. OwnedAccess wraps either a PurchasedSubscription or an
 * AppAccessGrant. PurchasableSubscription carries PurchasableSubscriptionCommonInfo, whose
 * DisplayPrice builds its text from FormatPrice and SubscriptionPeriod.DisplayPeriod.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using FSU = FSUtils;

namespace Model
{
  public static partial class Subscriptions
  {
    #region structural.hash

    /// <summary>
    /// Added on every CombineHash step, so changing it changes every hash built here while leaving
    /// equality results unchanged.
    /// </summary>
    private const int HashSeed = -1640531527;

    /// <summary>
    /// Mixes one value into a running hash as seed plus value plus the hash shifted left by 6 plus
    /// the hash shifted right by 2; in an unchecked context the sum wraps on overflow. Example:
    /// CombineHash(2, 5) = HashSeed + 5 + 128 + 0 = -1640531394. Order matters, so the same fields
    /// folded in another order give a different hash.
    /// </summary>
    private static int CombineHash(int hash, int value)
    {
      return HashSeed + (value + ((hash << 6) + (hash >> 2)));
    }

    /// <summary>
    /// Null strings hash to 0 instead of throwing, which matches string.Equals treating two nulls
    /// as equal.
    /// </summary>
    private static int StringHash(string value)
    {
      return value != null ? value.GetHashCode() : 0;
    }

    #endregion

    #region purchased.subscription

    /// <summary>
    /// Folds the case's fields into a running value that starts at 0 for Stripe and 1 for InApp, so
    /// the case takes part in the hash. The grant is hashed through the given comparer, strings
    /// through StringHash, and the platform as its enum number. Any value that isn't Stripe is cast
    /// to InApp, so a null argument throws once its fields are read.
    /// </summary>
    internal static int PurchasedSubscriptionHash(IEqualityComparer comp, PurchasedSubscription subscription)
    {
      var stripe = subscription as PurchasedSubscription.Stripe;
      if (stripe != null)
      {
        int stripeHash = 0;
        // isActivated contributes 1 or 0; all six Stripe fields compared by the equality helpers
        // below are covered, which keeps equal values hashing alike.
        stripeHash = CombineHash(stripeHash, stripe._isActivated ? 1 : 0);
        stripeHash = CombineHash(stripeHash, stripe._codeAttempts);
        stripeHash = CombineHash(stripeHash, StringHash(stripe._accessCode));
        stripeHash = CombineHash(stripeHash, StringHash(stripe._stripeSubscriptionId));
        stripeHash = CombineHash(stripeHash, StringHash(stripe._stripeBillPayerId));
        return CombineHash(stripeHash, LanguagePrimitives.GenericHashWithComparer(comp, stripe.item1));
      }
      var inApp = (PurchasedSubscription.InApp)subscription;
      int inAppHash = 1;
      inAppHash = CombineHash(inAppHash, StringHash(inApp._receipt));
      inAppHash = CombineHash(inAppHash, StringHash(inApp._originalTransactionId));
      inAppHash = CombineHash(inAppHash, StringHash(inApp._transactionId));
      // The platform's underlying number enters the hash, so renumbering InAppPurchasePlatform
      // members changes InApp hashes.
      inAppHash = CombineHash(inAppHash, (int)inApp.item2);
      return CombineHash(inAppHash, LanguagePrimitives.GenericHashWithComparer(comp, inApp.item1));
    }

    /// <summary>
    /// Structural equality for IStructuralEquatable callers: the grant is compared through comp,
    /// every other field directly. Precondition: both arguments are the same case, because right is
    /// cast to left's case without a check; Equals(object, IEqualityComparer) checks the case
    /// before calling.
    /// </summary>
    internal static bool PurchasedSubscriptionEqualsWithComparer(PurchasedSubscription left, PurchasedSubscription right, IEqualityComparer comp)
    {
      var leftStripe = left as PurchasedSubscription.Stripe;
      if (leftStripe != null)
      {
        var rightStripe = (PurchasedSubscription.Stripe)right;
        // && stops at the first field that differs, returning false without reading the rest.
        return LanguagePrimitives.GenericEqualityWithComparer(comp, leftStripe.item1, rightStripe.item1)
          && string.Equals(leftStripe._stripeBillPayerId, rightStripe._stripeBillPayerId)
          && string.Equals(leftStripe._stripeSubscriptionId, rightStripe._stripeSubscriptionId)
          && string.Equals(leftStripe._accessCode, rightStripe._accessCode)
          && leftStripe._codeAttempts == rightStripe._codeAttempts
          && leftStripe._isActivated == rightStripe._isActivated;
      }
      var leftInApp = (PurchasedSubscription.InApp)left;
      var rightInApp = (PurchasedSubscription.InApp)right;
      return LanguagePrimitives.GenericEqualityWithComparer(comp, leftInApp.item1, rightInApp.item1)
        && leftInApp.item2 == rightInApp.item2
        && string.Equals(leftInApp._transactionId, rightInApp._transactionId)
        && string.Equals(leftInApp._originalTransactionId, rightInApp._originalTransactionId)
        && string.Equals(leftInApp._receipt, rightInApp._receipt);
    }

    /// <summary>
    /// Same field-by-field comparison as PurchasedSubscriptionEqualsWithComparer, but grants are
    /// compared with F# ER equality instead of a supplied comparer; the typed Equals uses this.
    /// Both arguments must already be the same case.
    /// </summary>
    internal static bool PurchasedSubscriptionEquivalent(PurchasedSubscription left, PurchasedSubscription right)
    {
      var leftStripe = left as PurchasedSubscription.Stripe;
      if (leftStripe != null)
      {
        var rightStripe = (PurchasedSubscription.Stripe)right;
        return LanguagePrimitives.GenericEqualityER(leftStripe.item1, rightStripe.item1)
          && string.Equals(leftStripe._stripeBillPayerId, rightStripe._stripeBillPayerId)
          && string.Equals(leftStripe._stripeSubscriptionId, rightStripe._stripeSubscriptionId)
          && string.Equals(leftStripe._accessCode, rightStripe._accessCode)
          && leftStripe._codeAttempts == rightStripe._codeAttempts
          && leftStripe._isActivated == rightStripe._isActivated;
      }
      var leftInApp = (PurchasedSubscription.InApp)left;
      var rightInApp = (PurchasedSubscription.InApp)right;
      return LanguagePrimitives.GenericEqualityER(leftInApp.item1, rightInApp.item1)
        && leftInApp.item2 == rightInApp.item2
        && string.Equals(leftInApp._transactionId, rightInApp._transactionId)
        && string.Equals(leftInApp._originalTransactionId, rightInApp._originalTransactionId)
        && string.Equals(leftInApp._receipt, rightInApp._receipt);
    }

    /// <summary>
    /// Two-case union of completed purchases: Stripe carries billing ids, an access code, an
    /// attempt count and an activation flag, and InApp carries the store platform, transaction ids
    /// and receipt. Both cases carry the AppAccessGrant the purchase gives. The internal
    /// constructor keeps other assemblies from adding cases, and the helpers above count on that
    /// when they treat every non-Stripe value as InApp.
    /// </summary>
    [Serializable]
    public abstract class PurchasedSubscription : IEquatable<PurchasedSubscription>, IStructuralEquatable
    {
      internal PurchasedSubscription()
      {
      }

      public static PurchasedSubscription NewStripe(Subscriptions.AppAccessGrant item1, string _stripeBillPayerId, string _stripeSubscriptionId, string _accessCode, int _codeAttempts, bool _isActivated)
      {
        return new Stripe(item1, _stripeBillPayerId, _stripeSubscriptionId, _accessCode, _codeAttempts, _isActivated);
      }

      public static PurchasedSubscription NewInApp(Subscriptions.AppAccessGrant item1, InAppPurchasePlatform item2, string _transactionId, string _originalTransactionId, string _receipt)
      {
        return new InApp(item1, item2, _transactionId, _originalTransactionId, _receipt);
      }

      public int GetHashCode(IEqualityComparer comp)
      {
        return Subscriptions.PurchasedSubscriptionHash(comp, this);
      }

      /// <summary>
      /// Sealed, so no case can override it; hashes the grant with F#'s generic equality comparer.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        var other = obj as PurchasedSubscription;
        if (other == null)
        {
          return false;
        }
        // Rejects mismatched cases before the helper casts other to this value's case; with only
        // two cases, one is-InApp test decides it.
        if ((this is InApp) != (other is InApp))
        {
          return false;
        }
        return Subscriptions.PurchasedSubscriptionEqualsWithComparer(this, other, comp);
      }

      public Subscriptions.AppAccessGrant AppAccessGrant
      {
        get
        {
          // Both cases keep the grant in item1, so the getter only picks which case to read it
          // from.
          var inApp = this as InApp;
          if (inApp != null)
          {
            return inApp.item1;
          }
          return ((Stripe)this).item1;
        }
      }

      /// <summary>
      /// Returns false for null and for different cases; otherwise defers to
      /// PurchasedSubscriptionEquivalent.
      /// </summary>
      public bool Equals(PurchasedSubscription obj)
      {
        if (obj == null)
        {
          return false;
        }
        if ((this is InApp) != (obj is InApp))
        {
          return false;
        }
        return Subscriptions.PurchasedSubscriptionEquivalent(this, obj);
      }

      /// <summary>
      /// Null and non-PurchasedSubscription objects are unequal; everything else goes through the
      /// typed Equals, so both overloads agree with GetHashCode.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        var other = obj as PurchasedSubscription;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }

      /// <summary>
      /// Every field is readonly and set only by the constructor, so which grant and strings a
      /// Stripe holds can't change after NewStripe builds it.
      /// </summary>
      [Serializable]
      public class Stripe : PurchasedSubscription
      {
        internal readonly Subscriptions.AppAccessGrant item1;
        internal readonly string _stripeBillPayerId;
        internal readonly string _stripeSubscriptionId;
        internal readonly string _accessCode;
        internal readonly int _codeAttempts;
        internal readonly bool _isActivated;

        internal Stripe(Subscriptions.AppAccessGrant item1, string _stripeBillPayerId, string _stripeSubscriptionId, string _accessCode, int _codeAttempts, bool _isActivated)
        {
          this.item1 = item1;
          this._stripeBillPayerId = _stripeBillPayerId;
          this._stripeSubscriptionId = _stripeSubscriptionId;
          this._accessCode = _accessCode;
          this._codeAttempts = _codeAttempts;
          this._isActivated = _isActivated;
        }

        public Subscriptions.AppAccessGrant Item1
        {
          get { return item1; }
        }

        /// <summary>
        /// Apart from the grant, only accessCode and isActivated are public; the ids and the
        /// attempt count are read only inside this assembly.
        /// </summary>
        public string accessCode
        {
          get { return _accessCode; }
        }

        public bool isActivated
        {
          get { return _isActivated; }
        }
      }

      /// <summary>
      /// item2 names the store platform; both transaction ids and the receipt take part in equality
      /// and hashing.
      /// </summary>
      [Serializable]
      public class InApp : PurchasedSubscription
      {
        internal readonly Subscriptions.AppAccessGrant item1;
        internal readonly InAppPurchasePlatform item2;
        internal readonly string _transactionId;
        internal readonly string _originalTransactionId;
        internal readonly string _receipt;

        internal InApp(Subscriptions.AppAccessGrant item1, InAppPurchasePlatform item2, string _transactionId, string _originalTransactionId, string _receipt)
        {
          this.item1 = item1;
          this.item2 = item2;
          this._transactionId = _transactionId;
          this._originalTransactionId = _originalTransactionId;
          this._receipt = _receipt;
        }

        public Subscriptions.AppAccessGrant Item1
        {
          get { return item1; }
        }
      }
    }

    #endregion

    #region owned.access

    /// <summary>
    /// Three-case union of how access is held: Subscribed wraps a PurchasedSubscription, Trial
    /// holds a grant, and ViaSchool holds a grant plus an AccessLevel. Equality and hashing test
    /// the case first, and Subscribed delegates both to the wrapped purchase.
    /// </summary>
    [Serializable]
    public abstract class OwnedAccess : IEquatable<OwnedAccess>, IStructuralEquatable
    {
      internal OwnedAccess()
      {
      }

      public static OwnedAccess NewSubscribed(PurchasedSubscription item)
      {
        return new Subscribed(item);
      }

      public static OwnedAccess NewTrial(Subscriptions.AppAccessGrant item)
      {
        return new Trial(item);
      }

      public static OwnedAccess NewViaSchool(Subscriptions.AppAccessGrant item1, AccessLevel item2)
      {
        return new ViaSchool(item1, item2);
      }

      /// <summary>
      /// Numbers the cases Subscribed 0, Trial 1 and ViaSchool 2; equality compares these numbers
      /// before casting, and GetHashCode uses them as starting hashes. Anything that isn't
      /// ViaSchool or Trial counts as Subscribed.
      /// </summary>
      private static int CaseIndex(OwnedAccess access)
      {
        if (access is ViaSchool)
        {
          return 2;
        }
        if (access is Trial)
        {
          return 1;
        }
        return 0;
      }

      /// <summary>
      /// Starts from the case number and folds in the payload: Subscribed adds the wrapped
      /// purchase's own structural hash, Trial adds the grant's, and ViaSchool adds the access
      /// level as its number and then the grant. Example: a ViaSchool at Full starts from
      /// CombineHash(2, 2) = HashSeed + 2 + 128 = -1640531397 before the grant is mixed in.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        var subscribed = this as Subscribed;
        if (subscribed != null)
        {
          return CombineHash(0, subscribed.item.GetHashCode(comp));
        }
        var trial = this as Trial;
        if (trial != null)
        {
          return CombineHash(1, LanguagePrimitives.GenericHashWithComparer(comp, trial.item));
        }
        var viaSchool = (ViaSchool)this;
        int hash = CombineHash(2, (int)viaSchool.item2);
        return CombineHash(hash, LanguagePrimitives.GenericHashWithComparer(comp, viaSchool.item1));
      }

      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        var other = obj as OwnedAccess;
        if (other == null)
        {
          return false;
        }
        // Case numbers must match first, so the casts below can't fail.
        if (CaseIndex(this) != CaseIndex(other))
        {
          return false;
        }
        var subscribed = this as Subscribed;
        if (subscribed != null)
        {
          // Passes comp on to the wrapped purchase, which checks its own case again.
          return subscribed.item.Equals(((Subscribed)other).item, comp);
        }
        var trial = this as Trial;
        if (trial != null)
        {
          return LanguagePrimitives.GenericEqualityWithComparer(comp, trial.item, ((Trial)other).item);
        }
        var viaSchool = (ViaSchool)this;
        var otherViaSchool = (ViaSchool)other;
        return LanguagePrimitives.GenericEqualityWithComparer(comp, viaSchool.item1, otherViaSchool.item1)
          && viaSchool.item2 == otherViaSchool.item2;
      }

      /// <summary>
      /// Subscribed has no grant of its own and reads it from the wrapped purchase, so every case
      /// yields a grant.
      /// </summary>
      public Subscriptions.AppAccessGrant AppAccessGrant
      {
        get
        {
          var trial = this as Trial;
          if (trial != null)
          {
            return trial.item;
          }
          var viaSchool = this as ViaSchool;
          if (viaSchool != null)
          {
            return viaSchool.item1;
          }
          return ((Subscribed)this).item.AppAccessGrant;
        }
      }

      /// <summary>
      /// Labels the access route: Trial and ViaSchool by their case, and Subscribed by whether its
      /// purchase is the Stripe case; any other purchase gives "In-app".
      /// </summary>
      public string SubscribedVia
      {
        get
        {
          if (this is Trial)
          {
            return "Trial";
          }
          if (this is ViaSchool)
          {
            return "School";
          }
          if (((Subscribed)this).item is PurchasedSubscription.Stripe)
          {
            return "Stripe";
          }
          return "In-app";
        }
      }

      /// <summary>
      /// Builds a new Trial on every read: a single-course bundle of one syllabus, starting at
      /// Instant.MinValue with no end date (None). Successive reads return distinct objects.
      /// </summary>
      public static OwnedAccess DefaultAccess
      {
        get
        {
          return NewTrial(new Subscriptions.AppAccessGrant(EduTypes.AppAccessBundle.SingleCourse(EduTypes.CourseRecord.SingleSyllabus("Sample Content", "A quick tour of WelviLin's main features.", new Guid("59d38ce0-2838-4f3a-a069-b5a739d70176"))), FSU.Instant.MinValue, FSharpOption<FSU.Instant>.None));
        }
      }

      /// <summary>
      /// Typed equality: same case first, then the payload; grants use F# ER equality, and
      /// Subscribed defers to PurchasedSubscription.Equals.
      /// </summary>
      public bool Equals(OwnedAccess obj)
      {
        if (obj == null)
        {
          return false;
        }
        if (CaseIndex(this) != CaseIndex(obj))
        {
          return false;
        }
        var subscribed = this as Subscribed;
        if (subscribed != null)
        {
          return subscribed.item.Equals(((Subscribed)obj).item);
        }
        var trial = this as Trial;
        if (trial != null)
        {
          return LanguagePrimitives.GenericEqualityER(trial.item, ((Trial)obj).item);
        }
        var viaSchool = (ViaSchool)this;
        var otherViaSchool = (ViaSchool)obj;
        return LanguagePrimitives.GenericEqualityER(viaSchool.item1, otherViaSchool.item1)
          && viaSchool.item2 == otherViaSchool.item2;
      }

      public sealed override bool Equals(object obj)
      {
        var other = obj as OwnedAccess;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }

      /// <summary>
      /// Item exposes the wrapped purchase; this is the only case whose grant lives in another
      /// object.
      /// </summary>
      [Serializable]
      public class Subscribed : OwnedAccess
      {
        internal readonly PurchasedSubscription item;

        internal Subscribed(PurchasedSubscription item)
        {
          this.item = item;
        }

        public PurchasedSubscription Item
        {
          get { return item; }
        }
      }

      [Serializable]
      public class Trial : OwnedAccess
      {
        internal readonly Subscriptions.AppAccessGrant item;

        internal Trial(Subscriptions.AppAccessGrant item)
        {
          this.item = item;
        }

        public Subscriptions.AppAccessGrant Item
        {
          get { return item; }
        }
      }

      /// <summary>
      /// Has no public accessors: callers reach the grant through AppAccessGrant, and the level is
      /// read only inside this assembly.
      /// </summary>
      [Serializable]
      public class ViaSchool : OwnedAccess
      {
        internal readonly Subscriptions.AppAccessGrant item1;
        internal readonly AccessLevel item2;

        internal ViaSchool(Subscriptions.AppAccessGrant item1, AccessLevel item2)
        {
          this.item1 = item1;
          this.item2 = item2;
        }
      }
    }

    #endregion

    #region subscription.period

    /// <summary>
    /// Billing period, either Monthly(n) or the single shared Yearly value. Ordering puts every
    /// Monthly before Yearly and sorts Monthly values by count, so Monthly(12) and even Monthly(24)
    /// sort before Yearly.
    /// </summary>
    [Serializable]
    public abstract class SubscriptionPeriod : IEquatable<SubscriptionPeriod>, IStructuralEquatable, IComparable<SubscriptionPeriod>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// The one Yearly instance, which Yearly always returns; _Yearly is internal, so code outside
      /// this assembly can't create another.
      /// </summary>
      internal static readonly SubscriptionPeriod _unique_Yearly = new _Yearly();

      internal SubscriptionPeriod()
      {
      }

      public static SubscriptionPeriod NewMonthly(int item)
      {
        return new Monthly(item);
      }

      public static SubscriptionPeriod Yearly
      {
        get { return _unique_Yearly; }
      }

      /// <summary>
      /// Null sorts first, because any period compares greater than null. Otherwise the case tag
      /// decides (Monthly 0, Yearly 1); for example Monthly(24) against Yearly gives 0 - 1 = -1.
      /// Two Monthly values compare by month count, and two Yearly values are equal.
      /// </summary>
      public int CompareTo(SubscriptionPeriod obj)
      {
        if (obj == null)
        {
          return 1;
        }
        int thisTag = this is _Yearly ? 1 : 0;
        int otherTag = obj is _Yearly ? 1 : 0;
        if (thisTag != otherTag)
        {
          return thisTag - otherTag;
        }
        var monthly = this as Monthly;
        if (monthly != null)
        {
          return monthly.item.CompareTo(((Monthly)obj).item);
        }
        return 0;
      }

      /// <summary>
      /// Casts without a check, so a non-period argument throws InvalidCastException, while null
      /// reaches the typed overload and yields 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((SubscriptionPeriod)obj);
      }

      /// <summary>
      /// The comparer isn't used; ordering is the same as the typed CompareTo.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        return CompareTo((SubscriptionPeriod)obj);
      }

      /// <summary>
      /// Monthly hashes as CombineHash(0, months) and Yearly as 1; comp goes unused since the only
      /// field is an int.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        var monthly = this as Monthly;
        if (monthly != null)
        {
          return CombineHash(0, monthly.item);
        }
        return this is _Yearly ? 1 : 0;
      }

      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// comp is not used; the result comes from the typed Equals, and null or non-period objects
      /// are unequal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        var other = obj as SubscriptionPeriod;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }

      /// <summary>
      /// Yearly reads "per year" and Monthly(1) reads "per month"; any other count n reads "every n
      /// months", so Monthly(12) gives "every 12 months" rather than the yearly text.
      /// </summary>
      public string DisplayPeriod
      {
        get
        {
          if (this is _Yearly)
          {
            return "per year";
          }
          int months = ((Monthly)this).item;
          if (months == 1)
          {
            return "per month";
          }
          return string.Format("every {0} months", months);
        }
      }

      public bool Equals(SubscriptionPeriod obj)
      {
        if (obj == null)
        {
          return false;
        }
        // Mismatched cases are unequal, which makes the cast below safe; two Yearly values, being
        // the shared instance, fall through to true.
        if ((this is _Yearly) != (obj is _Yearly))
        {
          return false;
        }
        var monthly = this as Monthly;
        if (monthly != null)
        {
          return monthly.item == ((Monthly)obj).item;
        }
        return true;
      }

      public sealed override bool Equals(object obj)
      {
        var other = obj as SubscriptionPeriod;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }

      /// <summary>
      /// The month count is stored as given with no range check, so zero or negative counts reach
      /// DisplayPeriod unchanged, e.g. "every 0 months".
      /// </summary>
      [Serializable]
      public class Monthly : SubscriptionPeriod
      {
        internal readonly int item;

        internal Monthly(int item)
        {
          this.item = item;
        }
      }

      [Serializable]
      internal class _Yearly : SubscriptionPeriod
      {
        internal _Yearly()
        {
        }
      }
    }

    #endregion

    #region display.price

    /// <summary>
    /// "0.##" keeps at most two decimals, drops trailing zeros and uses the current culture's
    /// separator: 4.50 gives "4.5", 10 gives "10", and 4.999 rounds to "5". GBP and USD get a
    /// leading £ or $. Any other code is appended right after the number with no space, e.g.
    /// "4.5EUR". The match is case-sensitive, so "gbp" takes the fallback.
    /// </summary>
    internal static string FormatPrice(PurchasableSubscriptionCommonInfo info, decimal price)
    {
      string amount = price.ToString("0.##");
      if (string.Equals(info.currencyCode, "GBP"))
      {
        return "£" + amount;
      }
      if (string.Equals(info.currencyCode, "USD"))
      {
        return "$" + amount;
      }
      return amount + info.currencyCode;
    }

    [Serializable]
    public partial class PurchasableSubscriptionCommonInfo
    {
      internal SubscriptionPeriod subPeriod;
      internal decimal localizedPrice;
      /// <summary>
      /// Introductory price and how many subPeriods it lasts; F# None is held as null, which
      /// DisplayPrice tests for.
      /// </summary>
      internal FSharpOption<Tuple<decimal, int>> introductoryPriceAndPeriods;
      internal string currencyCode;
      internal EduTypes.AppAccessBundle appAccessBundle;

      /// <summary>
      /// Without an introductory offer the text is price then period, e.g. "£9.99 per month". With
      /// an offer, Yearly counts the intro periods as years, while Monthly multiplies its month
      /// count by the intro periods. For example, Monthly(1) at 9.99 GBP with intro (4.99, 3) gives
      /// 1 × 3 = 3 months, so the text is "£9.99 per month (£4.99 for 3 months)".
      /// </summary>
      public string DisplayPrice
      {
        get
        {
          if (introductoryPriceAndPeriods == null)
          {
            return string.Format("{0} {1}", FormatPrice(this, localizedPrice), subPeriod.DisplayPeriod);
          }
          decimal introPrice = introductoryPriceAndPeriods.Value.Item1;
          int introPeriods = introductoryPriceAndPeriods.Value.Item2;
          if (subPeriod is SubscriptionPeriod._Yearly)
          {
            // A single intro year reads "for the first year", and n years read "for the first n
            // years".
            if (introPeriods == 1)
            {
              return string.Format("{0} {1} ({2} for the first year)", FormatPrice(this, localizedPrice), subPeriod.DisplayPeriod, FormatPrice(this, introPrice));
            }
            return string.Format("{0} {1} ({2} for the first {3} years)", FormatPrice(this, localizedPrice), subPeriod.DisplayPeriod, FormatPrice(this, introPrice), introPeriods);
          }
          // Any subPeriod that isn't _Yearly is taken to be Monthly. Example: Monthly(3) with two
          // intro periods gives 6 months; only a total of exactly 1 uses the singular "first
          // month" text.
          int introMonths = ((SubscriptionPeriod.Monthly)subPeriod).item * introPeriods;
          if (introMonths == 1)
          {
            return string.Format("{0} {1} ({2} for the first month)", FormatPrice(this, localizedPrice), subPeriod.DisplayPeriod, FormatPrice(this, introPrice));
          }
          return string.Format("{0} {1} ({2} for {3} months)", FormatPrice(this, localizedPrice), subPeriod.DisplayPeriod, FormatPrice(this, introPrice), introMonths);
        }
      }
    }

    #endregion

    #region purchasable.subscription

    /// <summary>
    /// Same scheme as PurchasedSubscriptionHash: start at 0 for Stripe or 1 for InApp, then mix in
    /// the string ids, the platform number for InApp, and the common info through comp.
    /// </summary>
    internal static int PurchasableSubscriptionHash(IEqualityComparer comp, PurchasableSubscription subscription)
    {
      var stripe = subscription as PurchasableSubscription.Stripe;
      if (stripe != null)
      {
        int stripeHash = 0;
        stripeHash = CombineHash(stripeHash, StringHash(stripe._pricingPlanId));
        stripeHash = CombineHash(stripeHash, StringHash(stripe._productId));
        return CombineHash(stripeHash, LanguagePrimitives.GenericHashWithComparer(comp, stripe.item1));
      }
      var inApp = (PurchasableSubscription.InApp)subscription;
      int inAppHash = 1;
      inAppHash = CombineHash(inAppHash, StringHash(inApp._productId));
      inAppHash = CombineHash(inAppHash, (int)inApp.item2);
      return CombineHash(inAppHash, LanguagePrimitives.GenericHashWithComparer(comp, inApp.item1));
    }

    /// <summary>
    /// Unlike the PurchasedSubscription helper, this one checks the type and the case itself, so it
    /// accepts any object. Common info is compared through comp, and ids with string.Equals.
    /// </summary>
    internal static bool PurchasableSubscriptionEquals(PurchasableSubscription subscription, object obj, IEqualityComparer comp)
    {
      var other = obj as PurchasableSubscription;
      if (other == null)
      {
        return false;
      }
      if ((subscription is PurchasableSubscription.InApp) != (other is PurchasableSubscription.InApp))
      {
        return false;
      }
      var stripe = subscription as PurchasableSubscription.Stripe;
      if (stripe != null)
      {
        var otherStripe = (PurchasableSubscription.Stripe)other;
        return LanguagePrimitives.GenericEqualityWithComparer(comp, stripe.item1, otherStripe.item1)
          && string.Equals(stripe._productId, otherStripe._productId)
          && string.Equals(stripe._pricingPlanId, otherStripe._pricingPlanId);
      }
      var inApp = (PurchasableSubscription.InApp)subscription;
      var otherInApp = (PurchasableSubscription.InApp)other;
      return LanguagePrimitives.GenericEqualityWithComparer(comp, inApp.item1, otherInApp.item1)
        && inApp.item2 == otherInApp.item2
        && string.Equals(inApp._productId, otherInApp._productId);
    }

    /// <summary>
    /// A subscription offered for sale, in the same two-case shape as PurchasedSubscription. Both
    /// cases carry PurchasableSubscriptionCommonInfo for price and period, and InApp also names its
    /// store platform.
    /// </summary>
    [Serializable]
    public abstract class PurchasableSubscription : IEquatable<PurchasableSubscription>, IStructuralEquatable
    {
      internal PurchasableSubscription()
      {
      }

      public static PurchasableSubscription NewStripe(PurchasableSubscriptionCommonInfo item1, string _productId, string _pricingPlanId)
      {
        return new Stripe(item1, _productId, _pricingPlanId);
      }

      public static PurchasableSubscription NewInApp(PurchasableSubscriptionCommonInfo item1, InAppPurchasePlatform item2, string _productId)
      {
        return new InApp(item1, item2, _productId);
      }

      public int GetHashCode(IEqualityComparer comp)
      {
        return Subscriptions.PurchasableSubscriptionHash(comp, this);
      }

      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        return Subscriptions.PurchasableSubscriptionEquals(this, obj, comp);
      }

      public PurchasableSubscriptionCommonInfo CommonInfo
      {
        get
        {
          var inApp = this as InApp;
          if (inApp != null)
          {
            return inApp.item1;
          }
          return ((Stripe)this).item1;
        }
      }

      /// <summary>
      /// An InApp offer is shown only on the OS matching its store, iOS for Apple and Android for
      /// Droid; a Stripe offer is shown only on UWP. Any other OS value hides every offer.
      /// </summary>
      public bool IsVisibleOnPlatform(PlatformType.OS deviceOS)
      {
        var inApp = this as InApp;
        if (inApp != null)
        {
          switch (deviceOS)
          {
            case PlatformType.OS.iOS:
              return inApp.item2 == InAppPurchasePlatform.Apple;
            case PlatformType.OS.Android:
              return inApp.item2 == InAppPurchasePlatform.Droid;
            default:
              return false;
          }
        }
        return deviceOS == PlatformType.OS.UWP;
      }

      /// <summary>
      /// Same checks as PurchasableSubscriptionEquals, but it uses no comparer and compares the
      /// common info with F# ER equality.
      /// </summary>
      public bool Equals(PurchasableSubscription obj)
      {
        if (obj == null)
        {
          return false;
        }
        if ((this is InApp) != (obj is InApp))
        {
          return false;
        }
        var stripe = this as Stripe;
        if (stripe != null)
        {
          var otherStripe = (Stripe)obj;
          return LanguagePrimitives.GenericEqualityER(stripe.item1, otherStripe.item1)
            && string.Equals(stripe._productId, otherStripe._productId)
            && string.Equals(stripe._pricingPlanId, otherStripe._pricingPlanId);
        }
        var inApp = (InApp)this;
        var otherInApp = (InApp)obj;
        return LanguagePrimitives.GenericEqualityER(inApp.item1, otherInApp.item1)
          && inApp.item2 == otherInApp.item2
          && string.Equals(inApp._productId, otherInApp._productId);
      }

      public sealed override bool Equals(object obj)
      {
        var other = obj as PurchasableSubscription;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }

      /// <summary>
      /// productId and pricingPlanId both take part in equality and hashing; of the fields, only
      /// the common info is public.
      /// </summary>
      [Serializable]
      public class Stripe : PurchasableSubscription
      {
        internal readonly PurchasableSubscriptionCommonInfo item1;
        internal readonly string _productId;
        internal readonly string _pricingPlanId;

        internal Stripe(PurchasableSubscriptionCommonInfo item1, string _productId, string _pricingPlanId)
        {
          this.item1 = item1;
          this._productId = _productId;
          this._pricingPlanId = _pricingPlanId;
        }

        public PurchasableSubscriptionCommonInfo Item1
        {
          get { return item1; }
        }
      }

      /// <summary>
      /// Item2 and productId expose the platform and product id; the common info is reached through
      /// CommonInfo.
      /// </summary>
      [Serializable]
      public class InApp : PurchasableSubscription
      {
        internal readonly PurchasableSubscriptionCommonInfo item1;
        internal readonly InAppPurchasePlatform item2;
        internal readonly string _productId;

        internal InApp(PurchasableSubscriptionCommonInfo item1, InAppPurchasePlatform item2, string _productId)
        {
          this.item1 = item1;
          this.item2 = item2;
          this._productId = _productId;
        }

        public InAppPurchasePlatform Item2
        {
          get { return item2; }
        }

        public string productId
        {
          get { return _productId; }
        }
      }
    }

    #endregion

    #region app.access.grant

    [Serializable]
    public enum AccessLevel
    {
      /// <summary>
      /// Full is the only member, with value 2; ViaSchool hashes the level as this number, so
      /// renumbering it changes hashes.
      /// </summary>
      Full = 2,
    }

    [Serializable]
    public partial class AppAccessGrant
    {
      internal FSU.Instant startDate;
      /// <summary>
      /// F# option where None is stored as null; DefaultAccess passes None.
      /// </summary>
      internal FSharpOption<FSU.Instant> endDate;
      internal EduTypes.AppAccessBundle appAccessBundle;
    }

    #endregion

    #region in.app.purchase

    [Serializable]
    public enum InAppPurchasePlatform
    {
      /// <summary>
      /// These numbers go into both subscription hashes, and IsVisibleOnPlatform pairs Apple with
      /// iOS and Droid with Android.
      /// </summary>
      Apple = 0,
      Droid = 1,
    }

    [Serializable]
    public partial class InAppReceipt
    {
      internal string transactionId;
      internal string signedData;
      internal string signature;
      internal string productId;
      /// <summary>
      /// Records the receipt's store with the same enum the purchase cases use.
      /// </summary>
      internal InAppPurchasePlatform iarp;
    }

    [Serializable]
    public partial class SavedInAppBillingPendingPurchase
    {
      /// <summary>
      /// Holds a pending billing purchase's token, product id and id as plain strings, with no
      /// checks on them.
      /// </summary>
      internal string purchaseToken;
      internal string productId;
      internal string id;
    }

    #endregion
  }
}
