/*
 * Queries and writes timed activities in the general Realm database, opening and disposing a fresh
 * Realm instance on each call. New activities are stored unsynced, and fetching the unsynced ones
 * feeds an upload. SaveSyncData then flags them synced and stores the downloaded activities as
 * already synced. GetActivity finds the newest stored timing for one specific activity.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Realms;
using GeneralRealmTypes;
using Model.Activity;
using Microsoft.FSharp.Core;

namespace LocalDbTypesQueries
{
    public static class Activities
    {
        public static ImmutableArray<TimedActivity> GetAllUnsyncedActivities()
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                var timedActivities =
                    realm.All<R_TimedActivity>().Where(r_ta => !r_ta.IsSynced).ToImmutableArray();
                // Temporary action, until it is clearer where the deserialization bugs are coming from
                try
                {
                    // Conversion runs eagerly inside the try, so a failure on any record is caught
                    // here; the catch then calls R_TimedActivity.DeleteActivities and returns an
                    // empty array.
                    return timedActivities.Select(r_ta => r_ta.ToTimedActivity()).ToImmutableArray();
                }
                catch
                {
                    R_TimedActivity.DeleteActivities();
                    return ImmutableArray.Create<TimedActivity>();
                }
            }
        }

        public static void SaveSyncData(ImmutableArray<TimedActivity> download)
        {
            using (var realm = GeneralConfig.GetRealm())
            using (var transaction = realm.BeginWrite()) // Write Activities
            {
                // Marking and inserting share one transaction; leaving the block without Commit
                // rolls both back.
                foreach (var timedActivity in realm.All<R_TimedActivity>().Where(r_ta => !r_ta.IsSynced).AsEnumerable())
                {
                    timedActivity.IsSynced = true;
                }
                foreach (var x in download)
                {
                    var y = R_TimedActivity.FromTimedActivity(x, true);
                    // With update false, this inserts rather than upserts.
                    realm.Add(y, false);
                }
                transaction.Commit();
            }
        }

        public static void AddTimedActivity(TimedActivity ta)
        {
            var r_ta = R_TimedActivity.FromTimedActivity(ta, false);
            using (var realm = GeneralConfig.GetRealm())
            {
                realm.Write(() => realm.Add(r_ta, false));
            }
        }

        public static FSharpValueOption<TimedActivity> GetActivity(Activity activity)
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                var searchEnum = (int)activity.ToEnum;

                byte[] searchSerialization = Compression.EncodeAndCompress(Serialization.Model.σActivity(activity));
                var comparer = new Helpers.NullableArrayComparer();
                // The enum filter narrows candidates by activity kind, then the serialized bytes
                // are compared with NullableArrayComparer against the compressed encoding of the
                // searched activity; the latest ActivityTimestamp wins, and no match gives
                // ValueNone.
                var timedActivity =
                    realm.All<R_TimedActivity>().ToArray()
                        .Where(r_ta => r_ta.ActivityEnum == searchEnum)
                        .ToList()
                        .Where(r_ta => comparer.Equals(r_ta.ActivitySerialization, searchSerialization))
                        .OrderByDescending(r_ta => r_ta.ActivityTimestamp)
                        .FirstOrDefault();

                return timedActivity == null
                    ? FSharpValueOption<TimedActivity>.None
                    : FSharpValueOption<TimedActivity>.Some(timedActivity.ToTimedActivity());
            }
        }
    }
}
