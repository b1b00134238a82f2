using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using GeneralRealmTypes;
using Questions;

namespace LocalDbTypesQueries
{
    /// <summary>
    /// Question-part attempts, hints used and the current sampling of each random question list,
    /// kept in General.realm.
    /// </summary>
    public static class Attempts
    {
        public static void AddAttempt(QorSampledRQLAttempt attempt)
        {
            var r_a = R_QPAttempt.FromQPAttempt(attempt, false);
            using (var realm = GeneralConfig.GetRealm())
            {
                realm.Write(() => realm.Add(r_a, false));
            }
        }

        /// <summary>
        /// Attempts on one question (isRQL false) or one random question list (isRQL true, every
        /// sampled variant) whose time stamp lies from fromTime to toTime inclusive, oldest first.
        /// </summary>
        public static ImmutableArray<QorSampledRQLAttempt> GetAttempts(int code, bool isRQL, FSUtils.Instant fromTime, FSUtils.Instant toTime)
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                return realm.All<R_QPAttempt>()
                    .Where(r_a => r_a.QuestionOrRQLCode == code)
                    .AsEnumerable()
                    .Where(r_a => (r_a.ReplacementsSerialization != null) == isRQL
                        && FSUtils.Instant.FromDateTimeOffset(r_a.TimeStamp) >= fromTime
                        && FSUtils.Instant.FromDateTimeOffset(r_a.TimeStamp) <= toTime)
                    .OrderBy(r_a => r_a.TimeStamp)
                    .Select(r_a => r_a.ToQPAttempt())
                    .ToImmutableArray();
            }
        }

        public static ImmutableArray<QorSampledRQLAttempt> GetAllUnsyncedAttempts()
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                return realm.All<R_QPAttempt>().Where(r_a => !r_a.IsSynced).AsEnumerable()
                    .Select(r_a => r_a.ToQPAttempt()).ToImmutableArray();
            }
        }

        /// <summary>
        /// After a sync: the local attempts that were sent are marked synced and the downloaded
        /// ones are stored as synced, in one transaction.
        /// </summary>
        public static void SaveSyncData(ImmutableArray<QorSampledRQLAttempt> download)
        {
            using (var realm = GeneralConfig.GetRealm())
            using (var transaction = realm.BeginWrite())
            {
                foreach (var r_a in realm.All<R_QPAttempt>().Where(r_a => !r_a.IsSynced).AsEnumerable())
                {
                    r_a.IsSynced = true;
                }
                foreach (var a in download)
                {
                    realm.Add(R_QPAttempt.FromQPAttempt(a, true), false);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Removes every stored attempt and hint record.
        /// </summary>
        public static void DeleteAttempts()
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                realm.Write(() =>
                {
                    realm.RemoveAll<R_QPAttempt>();
                    realm.RemoveAll<R_HintUsed>();
                });
            }
        }

        /// <summary>
        /// Records that the hint of a part was shown, once per code, RQL item and part.
        /// </summary>
        public static void AddHintIfNotPresent(int code, short? rqlItem, short partNumber)
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                realm.Write(() =>
                {
                    var present = realm.All<R_HintUsed>().AsEnumerable().Any(h =>
                        h.QuestionOrRQLCode == code && h.RqlItem == rqlItem && h.PartNumber == partNumber);
                    if (!present)
                        realm.Add(new R_HintUsed
                        {
                            QuestionOrRQLCode = code,
                            RqlItem = rqlItem,
                            PartNumber = partNumber,
                            Timestamp = DateTimeOffset.UtcNow,
                            IsSynced = false
                        }, false);
                });
            }
        }

        /// <summary>
        /// The sampling last drawn for the random question list, or None.
        /// </summary>
        public static FSharpOption<Replacements> GetRQLSampling(int rqlCode)
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                var r_s = realm.Find<R_RQLSampling>(rqlCode);
                return r_s == null
                    ? FSharpOption<Replacements>.None
                    : FSharpOption<Replacements>.Some(
                        Serialization.RandomQuestions.δReplacements(Compression.DecompressAndDecode(r_s.ReplacementsSerialization)));
            }
        }

        /// <summary>
        /// Replaces the stored sampling of the random question list.
        /// </summary>
        public static void SetRQLSampling(int rqlCode, Replacements replacements)
        {
            var r_s = new R_RQLSampling
            {
                RQLcode = rqlCode,
                ReplacementsSerialization = Compression.EncodeAndCompress(Serialization.RandomQuestions.σReplacements(replacements))
            };
            using (var realm = GeneralConfig.GetRealm())
            {
                realm.Write(() => realm.Add(r_s, true));
            }
        }

        public static void DeleteRQLSampling(int rqlCode)
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                realm.Write(() =>
                {
                    var r_s = realm.Find<R_RQLSampling>(rqlCode);
                    if (r_s != null) realm.Remove(r_s);
                });
            }
        }
    }
}
