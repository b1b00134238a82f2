/*
 * Reads and writes typed values in a keyed local dictionary. Each getter passes a DictionaryKey
 * and a CBOR decoder to getFromDictionary, which returns an F# option. Each setter passes a key,
 * an option and a CBOR encoder to saveToDictionary. List entries are built from per-element
 * codecs: σFromSeq on write, and δToList or δToImmArray on read. When nothing is stored, the
 * getters give an empty collection, null, the raw None, or, for the course selection, a newly made
 * value. The element codecs come from the Serialization classes, except the pending-purchase
 * codec, which is defined here.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using static LocalDbTypesQueries.DictionaryLoadSave;
using EduTypes;
using Model;
using static Model.Subscriptions;
using Model.UsersAndInstitutions;
using static Serialization.Core;
using Questions;

namespace LocalDb {
    public static partial class Dictionary {

        #region RowVersion

        /// <summary>
        /// null (no row version, as F# None) when nothing has been synced yet: the server then
        /// sends every row.
        /// </summary>
        public static RowVersion getRowVersion() =>
            rowVersionOrNull(getFromDictionary(DictionaryKey.RowVersion
                , FuncConvert.FromFunc<CBORObject, RowVersion>(Serialization.Server.δRowVersion)));

        /// <summary>
        /// Decodes the same way as getRowVersion but reads its own key, ActivityRowVersion; it
        /// gives null when that key holds nothing.
        /// </summary>
        public static RowVersion getActivityRowVersion() =>
            rowVersionOrNull(getFromDictionary(DictionaryKey.ActivityRowVersion
                , FuncConvert.FromFunc<CBORObject, RowVersion>(Serialization.Server.δRowVersion)));

        /// <summary>
        /// At run time F# represents None as null, so a null option maps to a null RowVersion and
        /// Some maps to its value.
        /// </summary>
        static RowVersion rowVersionOrNull(FSharpOption<RowVersion> rvo) => rvo == null ? null : rvo.Value;

        #endregion

        #region Institutions

        /// <summary>
        /// Empty when nothing is stored.
        /// </summary>
        public static FSharpList<InstitutionalStatus> getCurrentInstitutions() =>
            OptionModule.DefaultValue(FSharpList<InstitutionalStatus>.Empty
                , getFromDictionary(DictionaryKey.CurrentInstitutions
                    , FuncConvert.FromFunc<CBORObject, FSharpList<InstitutionalStatus>>(cb => δToList(
                        FuncConvert.FromFunc<CBORObject, InstitutionalStatus>(Serialization.UsersAndInstitutions.δInstitutionalStatus), cb))));

        /// <summary>
        /// The list is always wrapped in Some, so an empty list is still written rather than
        /// clearing the key; getCurrentInstitutions reads both back as an empty list.
        /// </summary>
        public static void saveCurrentInstitutions(FSharpList<InstitutionalStatus> isl) =>
            saveToDictionary(DictionaryKey.CurrentInstitutions
                , new FSharpOption<FSharpList<InstitutionalStatus>>(isl)
                , FuncConvert.FromFunc<FSharpList<InstitutionalStatus>, CBORObject>(l => σFromSeq(
                    FuncConvert.FromFunc<InstitutionalStatus, CBORObject>(Serialization.UsersAndInstitutions.σInstitutionalStatus), l)));

        #endregion

        #region Classes

        /// <summary>
        /// A set of classes is stored; an error clears the key, which getInstitutionClasses then
        /// reports as not received yet.
        /// </summary>
        public static void saveInstitutionClasses(FSharpChoice<FSharpSet<Class>, string> classes) =>
            saveToDictionary(DictionaryKey.ClassesOfInstitution, classesToSave(classes), classesSerializer);

        /// <summary>
        /// Works like saveInstitutionClasses but writes under ClassesOfUser instead of
        /// ClassesOfInstitution.
        /// </summary>
        public static void saveUserClasses(FSharpChoice<FSharpSet<Class>, string> classes) =>
            saveToDictionary(DictionaryKey.ClassesOfUser, classesToSave(classes), classesSerializer);

        /// <summary>
        /// Choice1Of2 carries its set into Some; the other case, the error string, becomes None, so
        /// the error text itself is never stored.
        /// </summary>
        static FSharpOption<FSharpSet<Class>> classesToSave(FSharpChoice<FSharpSet<Class>, string> classes) =>
            classes is FSharpChoice<FSharpSet<Class>, string>.Choice1Of2 set
                ? new FSharpOption<FSharpSet<Class>>(set.Item)
                : FSharpOption<FSharpSet<Class>>.None;

        /// <summary>
        /// A single static encoder shared by both class setters. It writes the set as a sequence of
        /// σClass encodings, in the set's enumeration order, which for an F# set is ascending.
        /// </summary>
        static readonly FSharpFunc<FSharpSet<Class>, CBORObject> classesSerializer =
            FuncConvert.FromFunc<FSharpSet<Class>, CBORObject>(set => σFromSeq(
                FuncConvert.FromFunc<Class, CBORObject>(Serialization.UsersAndInstitutions.σClass), set));

        #endregion

        #region Test_Assignments

        /// <summary>
        /// Empty when nothing is stored.
        /// </summary>
        public static ImmutableArray<TestAssignment> getTestAssignmentsAssignedToMe() =>
            OptionModule.DefaultValue(ImmutableArray<TestAssignment>.Empty
                , getFromDictionary(DictionaryKey.TestsAssignedToMe
                    , FuncConvert.FromFunc<CBORObject, ImmutableArray<TestAssignment>>(cb => δToImmArray(
                        FuncConvert.FromFunc<CBORObject, TestAssignment>(Serialization.Server.δTestAssignment), cb))));

        #endregion

        #region CourseSelectionStatus

        /// <summary>
        /// With nothing stored, the selection for the demo syllabus is made, stored and returned.
        /// </summary>
        public static CourseSelectionStatus getCourseSelectionStatus() {
            // The option is null (None) when the key holds nothing; otherwise it holds the decoded
            // status.
            var cssOpt = getFromDictionary(DictionaryKey.CourseSelectionStatus
                , FuncConvert.FromFunc<CBORObject, CourseSelectionStatus>(Serialization.Model.δCourseSelectionStatus));
            // Only a null option leads to initializeCourseSelectionStatusForDemo, with null as its
            // argument; a stored value is returned as read.
            return cssOpt == null ? initializeCourseSelectionStatusForDemo(null) : cssOpt.Value;
        }

        #endregion

        #region Subscriptions

        /// <summary>
        /// Empty when nothing is stored.
        /// </summary>
        public static FSharpList<OwnedAccess> getOwnedAccesses() =>
            OptionModule.DefaultValue(FSharpList<OwnedAccess>.Empty
                , getFromDictionary(DictionaryKey.OwnedAccesses
                    , FuncConvert.FromFunc<CBORObject, FSharpList<OwnedAccess>>(cb => δToList(
                        FuncConvert.FromFunc<CBORObject, OwnedAccess>(Serialization.Server.δOwnedAccess), cb))));

        /// <summary>
        /// Like saveCurrentInstitutions, the list is wrapped in Some, so an empty list is written
        /// and getOwnedAccesses reads it back as empty.
        /// </summary>
        public static void saveOwnedAccesses(FSharpList<OwnedAccess> l) =>
            saveToDictionary(DictionaryKey.OwnedAccesses
                , new FSharpOption<FSharpList<OwnedAccess>>(l)
                , FuncConvert.FromFunc<FSharpList<OwnedAccess>, CBORObject>(oas => σFromSeq(
                    FuncConvert.FromFunc<OwnedAccess, CBORObject>(Serialization.Server.σOwnedAccess), oas)));

        // Pending purchases are kept only on this device: [id, productId, purchaseToken].
        static CBORObject σPendingPurchase(SavedInAppBillingPendingPurchase p) =>
            CBORObject.NewArray().Add(p.Id).Add(p.ProductId).Add(p.PurchaseToken);

        /// <summary>
        /// Reads by position in the order σPendingPurchase adds the fields (0 id, 1 product id, 2
        /// purchase token); an array written in another order would swap fields without any error.
        /// </summary>
        static SavedInAppBillingPendingPurchase δPendingPurchase(CBORObject cb) =>
            new SavedInAppBillingPendingPurchase(cb[0].AsString(), cb[1].AsString(), cb[2].AsString());

        /// <summary>
        /// Unlike the other list getters, this returns the option as it is, so a caller can tell
        /// None (nothing stored) from an empty stored list.
        /// </summary>
        public static FSharpOption<FSharpList<SavedInAppBillingPendingPurchase>> getPendingPurchases() =>
            getFromDictionary(DictionaryKey.PendingPurchases
                , FuncConvert.FromFunc<CBORObject, FSharpList<SavedInAppBillingPendingPurchase>>(cb => δToList(
                    FuncConvert.FromFunc<CBORObject, SavedInAppBillingPendingPurchase>(δPendingPurchase), cb)));

        /// <summary>
        /// None clears the stored list.
        /// </summary>
        public static void savePendingPurchases(FSharpOption<FSharpList<SavedInAppBillingPendingPurchase>> ppso) =>
            saveToDictionary(DictionaryKey.PendingPurchases
                , ppso
                , FuncConvert.FromFunc<FSharpList<SavedInAppBillingPendingPurchase>, CBORObject>(l => σFromSeq(
                    FuncConvert.FromFunc<SavedInAppBillingPendingPurchase, CBORObject>(σPendingPurchase), l)));

        #endregion

        #region RecentItems

        /// <summary>
        /// Empty when nothing is stored.
        /// </summary>
        public static FSharpList<SearchResult> loadRecentItems() =>
            OptionModule.DefaultValue(FSharpList<SearchResult>.Empty
                , getFromDictionary(DictionaryKey.RecentItems
                    , FuncConvert.FromFunc<CBORObject, FSharpList<SearchResult>>(cb => δToList(
                        FuncConvert.FromFunc<CBORObject, SearchResult>(Serialization.EduTypesRecords.SearchResult.δSearchResult), cb))));

        /// <summary>
        /// Each element is encoded with σSearchResult, the inverse of the δSearchResult used by
        /// loadRecentItems; wrapping in Some means an empty list is still written.
        /// </summary>
        public static void saveRecentItems(FSharpList<SearchResult> items) =>
            saveToDictionary(DictionaryKey.RecentItems
                , new FSharpOption<FSharpList<SearchResult>>(items)
                , FuncConvert.FromFunc<FSharpList<SearchResult>, CBORObject>(l => σFromSeq(
                    FuncConvert.FromFunc<SearchResult, CBORObject>(Serialization.EduTypesRecords.SearchResult.σSearchResult), l)));

        #endregion
    }
}
